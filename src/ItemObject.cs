/*
 * A coin, life or star lying on the stage. When the player's collider enters its trigger it tells
 * GameView which kind was picked up (with the coin's index, which GameScene numbers in map order)
 * and removes itself. The map data and GameScene use the top-level ItemType below; GameView takes
 * the nested one, in the same order.
 */
using UnityEngine;

public class ItemObject : MonoBehaviour
{
    public enum ItemType
    {
        coin,
        life,
        star
    }

    public global::ItemType type;
    public int itemIndex;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer != LayerMask.NameToLayer("Player"))
            return;

        MonoSingleton<UIManager>.Instance.GetView<GameView>().GetItem((ItemType)type, itemIndex);

        Destroy(gameObject);
    }
}

public enum ItemType
{
    Coin,
    Life,
    Star
}
