/*
 * Indexes of UserInfo.score: races won and challenge missions cleared.
 */
namespace Consts
{
    public enum GAMEMODE
    {
        MULTI = 0,
        CHALLENGE = 1
    }
}
