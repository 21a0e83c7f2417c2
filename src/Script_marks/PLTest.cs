/*
 * Each frame writes the elapsed game time, to two decimals, into the label on the TestLabel
 * object.
 */
using UnityEngine;

public class PLTest : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		GameObject.Find("TestLabel").GetComponent<UILabel>().text = "test: \n" + Time.time.ToString("0.00");
	}
}
