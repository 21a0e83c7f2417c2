// The scene objects and assets of the main menu's other jobs (play online, credits, manual, customize, translations):
// the menus' canvases with the widgets their code looks up, and blank art where the code reads an image's size.
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
    public static partial class Scenes
    {
        static void BuildMainMenuExtras(PLGlobal global)
        {
            // The translation editor.
            Menu<PLUICreateOrEditLanguageMenu>();

            // The manual's pages are images per category.
            global.ManualPages_Images_Intro = Pages("Intro");
            global.ManualPages_Images_Captain = Pages("Captain");
            global.ManualPages_Images_Pilot = Pages("Pilot");
            global.ManualPages_Images_Scientist = Pages("Scientist");
            global.ManualPages_Images_Weapons = Pages("Weapons");
            global.ManualPages_Images_Engineer = Pages("Engineer");
            global.ManualPages_Images_Galaxy = Pages("Galaxy");
            global.ManualPages_Images_CrewAI = Pages("CrewAI");

            // The logos at the end of the credits.
            foreach (var logo in new[] { "Powered_By_Teamspeak", "POWEREDBY_WWISE_LOGO_REV_Med_PNG", "Leafy_Logo" })
                ResourceRegistry.Register(logo, (Sprite)Placeholders.Make(typeof(Sprite), logo));
        }

        static Sprite[] Pages(string category) => Placeholders.Many<Sprite>(2, "Manual_" + category + "_");
    }
}
