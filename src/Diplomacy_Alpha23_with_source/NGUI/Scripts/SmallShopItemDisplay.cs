/*
 * Plain holder for one small shop entry's UI widgets and its ware.
 */
using UnityEngine;
using UnityEngine.UI;

public class SmallShopItemDisplay
{
	public Text Name;

	public Text Price;

	public Text Desc;

	public Text StatLeft;

	public Text StatRight;

	public Image BG;

	public Button Button;

	public PLWare Ware;
}
