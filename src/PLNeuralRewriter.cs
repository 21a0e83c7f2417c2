/*
 * Component whose empty Start and Update leave it doing nothing.
 */
using UnityEngine;

public class PLNeuralRewriter : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
