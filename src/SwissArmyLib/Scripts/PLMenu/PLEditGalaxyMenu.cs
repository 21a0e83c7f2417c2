/// <summary>
/// Wraps the PLUIEditGalaxySettingsMenu singleton. The constructor passes it the save data to edit
/// (null by default), Start enters it, OnClose exits it before the base close runs, and each Draw
/// only activates it.
/// </summary>
public class PLEditGalaxyMenu : PLMenu
{
    public PLEditGalaxyMenu(SaveGameData saveGameData = null)
    {
        PLUIEditGalaxySettingsMenu.Instance.SetSaveDataToEdit(saveGameData);
    }

    public override void Start(PLMainMenu inMainMenu)
    {
        base.Start(inMainMenu);
        PLUIEditGalaxySettingsMenu.Instance.Enter();
    }

    public override void OnClose()
    {
        PLUIEditGalaxySettingsMenu.Instance.Exit();
        base.OnClose();
    }

    public override void Draw(bool inputEnabled = true)
    {
        PLUIEditGalaxySettingsMenu.Instance.Activate();
    }
}
