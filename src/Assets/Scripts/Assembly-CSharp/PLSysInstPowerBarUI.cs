using UnityEngine;
using UnityEngine.UI;

// Desc: One power bar of a ship's system-instance power panel (built by PLShipInfo.CreatePowerBar): the conduit it sets,
// its slider, the usage fill, the handle triangle and the label; PLShipInfo updates usage and label each frame.
public class PLSysInstPowerBarUI : MonoBehaviour
{
	public PLShipInfo Ship;

	public int ID;

	public PLSysIntUISlider Slider;

	public Image Usage;

	public Image Triangle;

	public Text Name;
}
