/*
 * Wraps the PLUICreateOrEditLanguageMenu singleton as a menu. Either constructor hands it the
 * language to edit, with Steam details first converted through PLLocalize. After that, Start, Draw
 * and OnClose call the singleton's Enter, Activate and Exit.
 */
using UnityEngine;

public class PLCreateOrEditLanguageMenu : PLMenu
{
	public PLCreateOrEditLanguageMenu(UGCLanguage lang) {
		PLUICreateOrEditLanguageMenu.Instance.SetLanguageToEdit(lang);
	}
	public PLCreateOrEditLanguageMenu(Steamworks.SteamUGCDetails_t lang) {
		PLUICreateOrEditLanguageMenu.Instance.SetLanguageToEdit(PLLocalize.Instance.GetUGCLanguageFromSteamDetails(lang));
	}
	public override void Start(PLMainMenu inMainMenu) {
		base.Start(inMainMenu);
		PLUICreateOrEditLanguageMenu.Instance.Enter ();
	}
	public override void OnClose() {
		PLUICreateOrEditLanguageMenu.Instance.Exit ();
		base.OnClose();
	}
	public override void Draw(bool inputEnabled = true) {
		PLUICreateOrEditLanguageMenu.Instance.Activate();
	}
}
