/*
 * When the player enters its trigger, it moves its parent up one level, tells GameView to refresh
 * the mission, plays a sound and destroys the parent.
 */
using UnityEngine;

public class CrossObject : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer != LayerMask.NameToLayer("Player"))
            return;

        // Destroy only happens at frame end, so lifting the parent out of its group first removes
        // it from that group's children at once, including for the RefreshMission call just after.
        transform.parent.parent = transform.parent.parent.parent;
        GameObject.Find("GameView").GetComponent<GameView>().RefreshMission(false, true);

        MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn9");

        Destroy(transform.parent.gameObject);
    }

    void OnTriggerStay(Collider other)
    {
    }

    void OnTriggerExit(Collider other)
    {
    }
}
