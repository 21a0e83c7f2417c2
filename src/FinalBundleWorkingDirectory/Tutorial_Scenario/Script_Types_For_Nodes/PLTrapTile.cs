/*
 * Its Start and Update hooks are empty, so the component has no runtime behavior.
 */
using UnityEngine;

public class PLTrapTile : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
