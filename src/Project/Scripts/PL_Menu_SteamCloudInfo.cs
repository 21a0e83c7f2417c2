/*
 * Lists the Steam Cloud files that SteamRemoteStorage reports as persisted, with each file's size
 * in bytes and a delete button. The entries are built once in OnEnter as dynamic menu commands. A
 * delete removes the file and then reopens a fresh copy of this menu, so the list is rebuilt.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PLSteamCloudInfoMenu : PLMenu
{
    public override void Start(PLMainMenu inMainMenu)
    {
        base.Start(inMainMenu);

        this.borderWidth    = 0.6f;
        this.borderHeight   = 0.4f;
        this.borderMinWidth = 580f;
        this.borderMinHeight = 340f;

        this.MenuTitle      = "Steam Cloud Saves / Files";
    }

    public override void OnEnter()
    {
        base.OnEnter();

        PLUIDynamicBasicMenu.Instance.Enter();
        PLUIDynamicBasicMenu.Instance.ClearCommands();
        PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f), new Vector2(900f, 780f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Tiled));
        PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, 320f), new Vector2(800f, 420f)), Color.white, MenuTitle, 30, TextAnchor.MiddleCenter));

        // Files that are not persisted are skipped, so filesFound can be smaller than fileCount.
        int fileCount = Steamworks.SteamRemoteStorage.GetFileCount();
        int filesFound = 0;
        float ypos = 200f;

        for (int i = 0; i < fileCount; i++)
        {
            int sizeinbytes;
            // fileName is declared inside the loop, so each delete closure captures its own file's
            // name.
            string fileName = Steamworks.SteamRemoteStorage.GetFileNameAndSize(i, out sizeinbytes);
            bool persisted = Steamworks.SteamRemoteStorage.FilePersisted(fileName);
            if (persisted)
            {
                filesFound ++;
                PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(-200f, ypos), new Vector2(800f, 420f)), Color.white, fileName + " ("+sizeinbytes+")", 20, TextAnchor.MiddleCenter));
                ColorBlock button_color;
                button_color                        = default(ColorBlock);
                button_color.normalColor            = Color.gray;
                button_color.highlightedColor       = Color.white;
                PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(new Vector2(400f, ypos), new Vector2(200f, 50f)), Color.red,"x"
                    ,delegate()
                    {
                        Steamworks.SteamRemoteStorage.FileDelete(fileName);
                        // Closing and re-adding the menu runs OnEnter again, which rebuilds the
                        // list without the deleted file.
                        MainMenu.CloseActiveMenu();
                        MainMenu.AddActiveMenu(new PLSteamCloudInfoMenu());
                    }
                    , button_color));
                // Rows step down 40 px from y = 200.
                ypos -= 40f;
            }
        }
        PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, 260f), new Vector2(800f, 420f)), Color.white, filesFound.ToString() + PLLocalize.Localize(" files found in the Steam Cloud"), 20, TextAnchor.MiddleCenter));
    }

    /// <summary>
    /// All content is built in OnEnter. Draw only keeps the dynamic menu active.
    /// </summary>
    public override void Draw(bool inputEnabled = true)
    {
        PLUIDynamicBasicMenu.Instance.Activate();
    }

}
