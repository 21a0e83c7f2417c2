/*
 * An empty MonoBehaviour: its Start and Update methods do nothing.
 */
using UnityEngine;

public class PLStockStatusScreen : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
