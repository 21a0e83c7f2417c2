// What a crewman does with his character and crew in game (the tab menu's crew pages): the ship components' and items'
// default icon the tab menu draws them with.
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static void BuildCrew(PLTabMenu tab)
        {
            // The icon a ware shows until it has its own (PLWare.IconTexture).
            ResourceRegistry.Register("defaultShipCompIcon", (Texture2D)Placeholders.Make(typeof(Texture2D), "defaultShipCompIcon"));
            // The ship component a crewman drags over the tab menu, drawn at the pointer.
            Child(tab.gameObject, "PLDraggedShipCompUI", typeof(RawImage), typeof(PLDraggedShipCompUI));
        }
    }
}
