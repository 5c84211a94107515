/*
 * Removes its own object as soon as any collider starts overlapping its trigger, whatever that
 * collider's layer; the other physics callbacks do nothing, and Destroy takes effect at the end of
 * the frame.
 */
using UnityEngine;

public class ArrowObject : MonoBehaviour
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
        Destroy(gameObject);
    }

    void OnTriggerStay(Collider other)
    {
    }

    void OnTriggerExit(Collider other)
    {
    }

    void OnCollisionEnter(Collision collision)
    {
    }

    void OnCollisionStay(Collision collision)
    {
    }

    void OnCollisionExit(Collision collision)
    {
    }
}
