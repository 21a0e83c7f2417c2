/*
 * Credits menu that makes its most recently awakened instance reachable through a static field.
 */
using UnityEngine;

public class PLUICreditsMenu : PLUIMenu
{
	public static PLUICreditsMenu Instance;

	private void Awake()
	{
		Instance = this;
	}
}
