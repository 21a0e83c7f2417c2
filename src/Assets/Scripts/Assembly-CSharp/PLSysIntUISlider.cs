using UnityEngine.UI;

// Desc: The slider of a PLSysInstPowerBarUI; its value is the conduit's power percent (PLShipInfo listens to it).
public class PLSysIntUISlider : Slider
{
	public PLSysInstPowerBarUI UI;
}
