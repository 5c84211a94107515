/*
 * Picks a random cell of a 2 by 3 texture grid at start by shifting the material's texture offset.
 */
using UnityEngine;

public class BillboardObject : MonoBehaviour
{
    float index = 0;

    float maxIndexX = 2;
    float maxIndexY = 3;

    // Use this for initialization
    void Start ()
    {
        // Random.Range with ints excludes the maximum, so X is 0 or 1 and Y is 0, 1 or 2, giving
        // offsets of 0 or 0.5 and 0, 1/3 or 2/3.
        float randomIndexX = Random.Range(0, (int)maxIndexX);
        float randomIndexY = Random.Range(0, (int)maxIndexY);
        GetComponent<MeshRenderer>().material.mainTextureOffset = new Vector2(randomIndexX * (1f / maxIndexX), randomIndexY * (1f / maxIndexY));
    }

}
