/*
 * Item kinds sold in the shop as indexes of UserInfo.itemList; TILE_FAST is the shield.
 */
namespace Consts
{
    public enum ItemType
    {
        TILE_FAST = 0
    }
}
