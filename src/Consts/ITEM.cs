/*
 * Items as indexes of UserInfo.itemList; HP is the shield that reward gifts add.
 */
namespace Consts
{
    public enum ITEM
    {
        HP = 0
    }
}
