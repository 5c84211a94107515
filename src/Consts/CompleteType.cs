/*
 * What was just completed, as the int that CheckAchievement and CheckLeaderboard take.
 */
namespace Consts
{
    public class CompleteType
    {
        public const int CT_STAGE = 0;
        public const int CT_MULTI = 1;
        public const int CT_CHALLENGE = 2;
    }
}
