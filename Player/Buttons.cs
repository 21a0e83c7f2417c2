// The menus' buttons as the scenes hold them, each wired to the handler of its menu that it runs when clicked (its onClick,
// as the scene sets it). A button the menu keeps (a field; a caption or a part the menu keeps, made the button) sits in
// the menu's visuals, shown and hidden with them; one the menu keeps no reference to is built there with its caption.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static void BuildButtons()
        {
            // The main menu.
            var main = Built<PLUIMainMenu>();
            Buttons(main.MainMenuVisuals, ("Play", main.ClickPlay), ("Load Game", main.ClickLoadGame), ("Academy", main.ClickAcademy),
                ("Combat Training", main.ClickCombatTraining), ("Customize", main.ClickCustomize), ("Stats", main.ClickStats),
                ("Options", main.ClickOptions), ("Manual", main.ClickManual), ("Credits", main.ClickCredits), ("Quit", main.ClickQuit));

            // The settings screens: the top bar's tabs (video, audio, game, controls, VR) and each screen's own buttons.
            var bar = Built<PLUISettingsTopBar>();
            Wire(new[] { bar.VideoSettings, bar.AudioSettings, bar.GameSettings, bar.ControlsSettings, bar.VRSettings }, bar.ClickNav, bar.Visuals);
            var video = Built<PLUIVideoSettingsMenu>();
            Buttons(video.Visuals, ("Apply", video.Apply));
            var audio = Built<PLUIAudioSettingsMenu>();
            Buttons(audio.Visuals, ("Apply", audio.Apply));
            var game = Built<PLUIGameSettingsMenu>();
            Wire(game.ChangeRegionButton, game.ChangeRegion, game.Visuals);
            Buttons(game.Visuals, ("Change Language", game.ChangeLang), ("Manage Bans", game.ManageBans), ("Apply", game.Apply));
            var vr = Built<PLUIVRSettings>();
            Buttons(vr.Visuals, ("Apply", vr.Apply));
            Buttons(vr.MainBG, ("Modify Offsets", vr.ModifyCustomOffsets));
            Buttons(vr.OffsetsBG, ("Back", vr.DontModifyCustomOffsets), ("Reset Offsets", vr.ResetOffsets), ("Apply Offsets", vr.ApplyOffsets));
            // The controls screen: profiles, the bindings' pages, the input settings, and closing the edit of an action or axis.
            var controls = Built<PLUIControlsMenu>();
            Buttons(controls.Visuals, ("Save Profile", controls.ClickSaveProfile), ("Load Profile", controls.ClickLoadProfile),
                ("Reset Bindings", controls.ClickResetBindings), ("Input Settings", controls.ToggleInputSettings));
            Wire(controls.LeftNav, controls.PrevPage);
            Wire(controls.RightNav, controls.NextPage);
            Buttons(controls.ActionVisuals, ("Done", controls.ClearEditAction));
            Buttons(controls.AxisVisuals, ("Done", controls.ClearEditAxis));
            Buttons(controls.Virtual_AxisVisuals, ("Done", controls.ClearEditVirtualAxis));

            // The play screen: starting a crew alone or online, the crew list's filters and sort modes, the offline notice's
            // way online, and the password window of a private crew.
            var play = Built<PLUIPlayMenu>();
            Buttons(play.Visuals, ("Singleplayer", play.StartSingleplayer), ("Start A Crew", play.StartCrew), ("Clear Filters", play.ClearFilters));
            Wire(play.SortModeButtons, play.SetSortMode, play.Visuals);
            Buttons(play.OfflineModeMsgRoot, ("Go Online", play.GoOnline));
            Buttons(play.PrivateGameWindow, ("Join", play.AttemptJoinPrivateGame), ("Cancel", play.ClosePrivateWindow));

            // The new-crew menu: a button per starting ship, the campaigns' pictures, the galaxy settings, the ship's full
            // description and Engage.
            var create = Built<PLUICreateGameMenu>();
            Wire(create.ShipSelectionButtons, create.ChooseShip, create.Visuals);
            Wire(create.LCCampaignImageRoot.gameObject, create.SetToLCCampaign);
            Wire(create.PTCampaignImageRoot.gameObject, create.SetToPTCampaign);
            Wire(create.AbyssCampaignImageRoot.gameObject, create.SetToAbyssCampaign);
            Wire(create.StandardGalaxyButton, create.SetToStandardSettings, create.Visuals);
            Wire(create.VeteranGalaxyButton, create.SetToHardSettings, create.Visuals);
            Wire(create.CustomGalaxyButton, create.OpenEditGalaxyMenu, create.Visuals);
            Buttons(create.Visuals, ("Ship Info", create.Click_ViewShipFullInfo), ("Engage", create.ClickEngage));

            // The load menu: the list's pages; a picked save's galaxy settings and Engage.
            var load = Built<PLUILoadMenu>();
            Buttons(load.Visuals, ("<", load.PrevPage), (">", load.NextPage));
            Wire(load.StandardGalaxyButton, load.SetToStandardSettings, load.GameInfo);
            Wire(load.VeteranGalaxyButton, load.SetToHardSettings, load.GameInfo);
            Wire(load.CustomGalaxyButton, load.EditGalaxySettings, load.GameInfo);
            Buttons(load.GameInfo, ("Engage", load.ClickEngage));

            // The escape menu (its game settings, save and load buttons are their captions).
            var escape = Built<PLUIEscapeMenu>();
            Wire(escape.ShipComponentsBtn, escape.OnClick_ShipComponents, escape.Visuals);
            Wire(escape.CustomizeAppearanceBtn, escape.OnClick_CustomAppearance, escape.Visuals);
            Wire(escape.EditGameSettingsBtn.gameObject, escape.OnClick_EditGameSettings, escape.Visuals);
            Wire(escape.SaveBtnText.gameObject, escape.OnClick_Save, escape.Visuals);
            Wire(escape.LoadBtnText.gameObject, escape.OnClick_Load, escape.Visuals);
            Buttons(escape.Visuals, ("Stats", escape.OnClick_Stats), ("Video Settings", escape.OnClick_VideoSettings),
                ("Audio Settings", escape.OnClick_AudioSettings), ("Game Settings", escape.OnClick_GameSettings), ("Controls", escape.OnClick_ViewControls),
                ("VR Settings", escape.OnClick_VRSettings), ("Manual", escape.OnClick_ViewManual), ("Disconnect", escape.OnClick_Disconnect), ("Quit", escape.OnClick_Quit));

            // The appearance menu: its tabs, pages of cosmetics, skin colours, races, faction colours, turning the preview,
            // randomizing and closing.
            var appearance = Built<PLUIPawnAppearanceMenu>();
            Wire(appearance.TabButtons, appearance.OpenTab, appearance.Visuals);
            Wire(appearance.NextPageBtn, appearance.ClickNextPage, appearance.Visuals);
            Wire(appearance.PrevPageBtn, appearance.ClickPrevPage, appearance.Visuals);
            Wire(appearance.SkinColorButtons, appearance.SetSkinID, appearance.Visuals);
            Buttons(appearance.Visuals, ("Human Male", () => appearance.SetRaceAndGender("HumanMale")), ("Human Female", () => appearance.SetRaceAndGender("HumanFemale")),
                ("Sylvassi", () => appearance.SetRaceAndGender("Sylvassi")), ("Android", () => appearance.SetRaceAndGender("Android")),
                ("Rotate Left", appearance.RotateLeft), ("Rotate Right", appearance.RotateRight), ("Randomize", appearance.ClickRandomize), ("Close", appearance.ClickClose));
            for (int i = 0; i < AppearanceFactions; i++)
            {
                int faction = i;
                Buttons(appearance.FactionPreviewRoot, (PLGlobal.GetFactionTextForFactionID(faction), () => appearance.SetFactionPreview(faction)));
            }

            // The class menu: a button per class, and Ready.
            var classMenu = Built<PLUIClassSelectionMenu>();
            Wire(classMenu.ClassButtons, classMenu.SelectClassID, classMenu.Visuals);
            Wire(classMenu.ReadyButton, classMenu.ClickReady, classMenu.Visuals);

            // The translation editor (the content folder's and the thumbnail's buttons show on Windows only).
            var translation = Built<PLUICreateOrEditLanguageMenu>();
            Wire(translation.WindowsOpenExplorerToContentButton, translation.BrowseContentFolder);
            Wire(translation.WindowsSelectThumbnailFileButton, translation.SelectThumbnailFile);
            translation.WindowsOpenExplorerToContentButton.SetActive(false);
            translation.WindowsSelectThumbnailFileButton.SetActive(false);
            Wire(translation.UpgradeLanguageFilesBtn, translation.UpdateLangFiles);
            Buttons(translation.Visuals, ("Submit", translation.SubmitChanges), ("Delete", translation.Delete), ("View In Workshop", translation.OpenInWorkshop),
                ("Close", translation.Close));

            // The tab menu: the ship page's component categories; the inventory page's use, discard and send buttons, its
            // equipment slots (slot i runs ClickEquipmentSlot(i + 1)) and the crewmen to send to, the bots' inventories and
            // back to one's own, resetting the bots' talents; the order menu's equipment.
            var tab = Built<PLTabMenu>();
            Wire(tab.ComponentCategoryButtons, tab.SetComponentCategory);
            Wire(tab.UseItemButton, tab.ClickUseItem);
            Wire(tab.DiscardItemButton, tab.ClickDiscardItem);
            Buttons(tab.UseItemButton.transform.parent.gameObject, ("Send", tab.ClickSendItem));
            for (int i = 0; i < tab.Slots.Length; i++)
            {
                int slot = i + 1;
                Wire(tab.Slots[i].gameObject, () => tab.ClickEquipmentSlot(slot));
            }
            for (int i = 0; i < tab.SendItem_Targets.Length; i++)
            {
                int target = i;
                Wire(tab.SendItem_Targets[i].gameObject, () => tab.ClickSendItemOfIndex(target));
            }
            Wire(tab.BotInvBtns, tab.BotInvClicked);
            Wire(tab.EditPlayerInvBtn_Reset, tab.BotInvResetClicked);
            Wire(tab.ResetBotTalentsBtn, tab.ClickResetBotTalents);
            Wire(tab.OrderDisplay_EquipmentButtons, tab.SelectEquipmentFromOrderMenu);
        }

        // The factions whose colours the appearance menu previews (as many as its Randomize picks from).
        const int AppearanceFactions = 4;

        // A button the menu keeps, wired to its handler; in visuals if given.
        static void Wire(Button button, UnityAction handler, GameObject visuals = null)
        {
            if (visuals != null) button.transform.SetParent(visuals.transform, false);
            button.onClick.AddListener(handler);
        }

        // A part the menu keeps that is a button (a caption, a picture, an arrow), wired to its handler.
        static void Wire(GameObject part, UnityAction handler, GameObject visuals = null)
        {
            Add(part, typeof(Button));
            Wire(part.GetComponent<Button>(), handler, visuals);
        }

        // The buttons of an array, button i running handler(i).
        static void Wire(Button[] buttons, Action<int> handler, GameObject visuals = null)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                int index = i;
                Wire(buttons[i], () => handler(index), visuals);
            }
        }

        // Buttons the scene holds in visuals that the menu keeps no reference to, each with its caption, wired to its handler.
        static void Buttons(GameObject visuals, params (string caption, UnityAction handler)[] buttons)
        {
            foreach (var (caption, handler) in buttons)
            {
                var go = Child(visuals, caption, typeof(Image), typeof(Button));
                Child(go, "Text", typeof(Text)).GetComponent<Text>().text = caption;
                var button = go.GetComponent<Button>();
                button.targetGraphic = go.GetComponent<Image>();
                button.onClick.AddListener(handler);
            }
        }
    }
}
