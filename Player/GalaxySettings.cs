// The new-crew menu's custom galaxy settings (its Custom button opens them): the settings menu with a slider per
// setting over the range the setting takes, the custom seed's field, the ship modifiers' sliders (the crew's and the
// others', each with its label) and its buttons: Apply (closing it with the settings chosen), Standard and Veteran.
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        // The galaxy's size in sectors (the standard galaxy's 1736 among them); the scalars' and the chaos level's most.
        const float GalaxySizeMin = 500f, GalaxySizeMax = 5000f, GalaxyScalarMax = 10f;
        // The ship modifiers: shield charge, warp charge, thrusters, reactor, energy damage, physical damage.
        const int GalaxyShipModifiers = 6;

        static void BuildGalaxySettings()
        {
            var menu = Menu<PLUIEditGalaxySettingsMenu>();
            foreach (var field in typeof(PLUIEditGalaxySettingsMenu).GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.FieldType == typeof(Slider)))
            {
                var slider = (Slider)field.GetValue(menu);
                slider.transform.SetParent(menu.Visuals.transform, false);
                slider.maxValue = GalaxyScalarMax;
            }
            menu.CustomGalaxySettings_SizeSlider.maxValue = GalaxySizeMax;
            menu.CustomGalaxySettings_SizeSlider.minValue = GalaxySizeMin;
            menu.CustomGalaxySettings_CustomSeed.transform.SetParent(menu.Visuals.transform, false);
            menu.Mods_PS = ShipModifiers(menu, "Mod_PS");
            menu.Mods_Other = ShipModifiers(menu, "Mod_Other");
            Buttons(menu.Visuals, ("Apply", menu.CLoseCustomGalaxySettings), ("Standard", menu.ResetGalaxySettings), ("Veteran", menu.ResetGalaxySettingsVeteran));
        }

        static Slider[] ShipModifiers(PLUIEditGalaxySettingsMenu menu, string name) => Enumerable.Range(0, GalaxyShipModifiers).Select(i =>
        {
            var slider = Child(menu.Visuals, name + i, typeof(Slider)).GetComponent<Slider>();
            slider.maxValue = GalaxyScalarMax;
            Child(slider.gameObject, "Label", typeof(Text));
            return slider;
        }).ToArray();
    }
}
