/*
 * Runs a menu that saves the current input bindings to a ".bindings" file in the working
 * directory. The save name can be typed or picked from a paged list of existing binding files.
 * OnEnter rescans the files and builds the fixed widgets. Draw then fills the name field from the
 * saved option once, wraps the page index, and creates or positions up to seven file buttons per
 * page. Changing page destroys the displayed buttons so that Draw rebuilds them for the new page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class PLSaveInputBindingsMenu : PLMenu
{
    public override void Start(PLMainMenu inMainMenu)
    {
        base.Start(inMainMenu);

        this.Page = 0;
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // Rescans the file list every time the menu is entered, so files saved since the last
        // visit appear.
        this.UpdateAllBindingFilenames();

        PLUIDynamicBasicMenu.Instance.Enter();
        PLUIDynamicBasicMenu.Instance.ClearCommands();

        // Removes list buttons left over from an earlier visit before the command list is rebuilt.
        this.ClearDisplayedSaveFiles();

        PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f), new Vector2(600f, 800f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Tiled));

        PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 335f), new Vector2(600f, 135f)), Color.grey, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Tiled));
        float num = 0f;
        this.SaveGameNameInput = new DBM_InputField(new Rect(new Vector2(-110f, num + 330f), new Vector2(320f, 80f)));

        PLUIDynamicBasicMenu.Instance.AddCommand(this.SaveGameNameInput);
        DBM_Button command = new DBM_Button(new Rect(170f, 330f, 200f, 80f), Color.white, PLLocalize.Localize("SAVE"), new ButtonClick(this.ClickSave), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);

        PLUIDynamicBasicMenu.Instance.AddCommand(command);

        DBM_Button command2 = new DBM_Button(new Rect(-170f, -350f, 240f, 80f), Color.white, PLLocalize.Localize("Cancel"), new ButtonClick(this.ClickCancel), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);

        PLUIDynamicBasicMenu.Instance.AddCommand(command2);

        DBM_Button command3 = new DBM_Button(new Rect(240f, -350f, 80f, 80f), Color.white, ">", new ButtonClick(this.ClickNext), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);

        PLUIDynamicBasicMenu.Instance.AddCommand(command3);

        DBM_Button command4 = new DBM_Button(new Rect(140f, -350f, 80f, 80f), Color.white, "<", new ButtonClick(this.ClickPrev), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);

        PLUIDynamicBasicMenu.Instance.AddCommand(command4);
    }

    private void ClickSave()
    {
        // An empty name is ignored and the menu stays open.
        if (this.SaveGameNameInput.Field != null && this.SaveGameNameInput.Field.text != "")
        {
            // For example, typing "mykeys" saves to "mykeys.bindings" and stores that name as the
            // option that Draw uses to prefill the field next time.
            string text = this.SaveGameNameInput.Field.text + ".bindings";

            PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("InputBindingsFilename", text);

            PLInput.Instance.SaveToXmlFile(text, true);

            MainMenu.CloseActiveMenu();
        }
    }

    private void ClickNext()
    {   
        this.Page++;
        // Page is only incremented here. Draw wraps it back into range and rebuilds the buttons.
        this.ClearDisplayedSaveFiles();
    }

    private void ClickPrev()
    {
        this.Page--;
        this.ClearDisplayedSaveFiles();
    }

    private void ClickCancel()
    {
        MainMenu.CloseActiveMenu();
    }

    private void ClickListElement(DBM_Button inButton)
    {
        this.SaveGameNameInput.Field.text = inButton.Label.text;
    }

    private void ClearDisplayedSaveFiles()
    {   
        foreach (DBM_Button dbm_Button in this.DisplayedSaveFiles)
        {
            // Only buttons whose UI root exists are removed from the menu and destroyed. The list
            // is cleared either way.
            if (dbm_Button != null && dbm_Button.element != null && dbm_Button.element.Root != null)
            {
                PLUIDynamicBasicMenu.Instance.RemoveCommand(dbm_Button);
                UnityEngine.Object.Destroy(dbm_Button.element.Root);
            }
        }

        this.DisplayedSaveFiles.Clear();
    }

    private string GetLastPartFileName(string inFileName)
    {
        // Splits on both slash kinds. For example, "dir\\sub/foo.bindings" gives "foo".
        string[] array = inFileName.Split(new char[]
        {
            '\\',
            '/'
        });

        if (array.Length != 0)
        {
            return array[array.Length - 1].Replace(".bindings", "");
        }

        return "";
    }

    private DBM_Button GetElementForFileName(string inFileName)
    {
        foreach (DBM_Button dbm_Button in this.DisplayedSaveFiles)
        {
            // Matches by the shown text, which is the file name without its extension.
            if (dbm_Button != null && dbm_Button.ButtonText == inFileName)
            {
                return dbm_Button;
            }
        }

        return null;
    }

    private void UpdateAllBindingFilenames()
    {   
        this.m_AllBindingFilenames.Clear();

        // Scans only the current working directory, with no recursion.
        string[] files = Directory.GetFiles(Directory.GetCurrentDirectory());
        foreach (string file in files)
        {
            string[] array = file.Split(new char[]
            {
                '.'
            });
            // Compares the text after the last dot, so "a.b.bindings" matches but "a.bindings.bak"
            // does not.
            if (array[array.Length - 1] == "bindings")
            {
                this.m_AllBindingFilenames.Add(Path.GetFileName(file));
            }
        }
    }

    public override void Draw(bool inputEnabled = true)
    {
        PLUIDynamicBasicMenu.Instance.Activate();

        // The input field may not exist on the first Draw. The saved file name is copied in once,
        // on the first frame that it does exist.
        if (this.SaveGameNameInput.Field != null && !this.setupSaveGameNameInput)
        {
            this.setupSaveGameNameInput = true;
            this.SaveGameNameInput.Field.text = this.GetLastPartFileName(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InputBindingsFilename"));
        }

        int num = 7;
        // Gives the last page index for seven files per page. For example, 15 files give 14 / 7 =
        // 2 (pages 0 to 2). 0 files give -1 / 7, which C# truncates to 0.
        int num2 = (this.m_AllBindingFilenames.Count - 1) / num;

        // Wraps around: going past the last page returns to page 0, and going below 0 jumps to the
        // last page. The old buttons are cleared in both cases.
        if (this.Page > num2)
        {
            this.Page = 0;
            this.ClearDisplayedSaveFiles();
        }

        if (this.Page < 0)
        {
            this.Page = num2;
            this.ClearDisplayedSaveFiles();
        }

        // The list is not built until the name field has been initialised.
        if (!this.setupSaveGameNameInput)
        {
            return;
        }

        float num3 = 220f;
        int num4 = 0;
        foreach (string inFileName in this.m_AllBindingFilenames)
        {
            // Keeps only the files whose index falls on the current page. For page 1 that is
            // indices 7 to 13.
            if (num4 >= this.Page * num && num4 < (this.Page + 1) * num)
            {
                string lastPartFileName = this.GetLastPartFileName(inFileName);
                DBM_Button uiElement = this.GetElementForFileName(lastPartFileName);
                
                // A new button is only created here. It is positioned on a later Draw, when this
                // lookup finds it.
                if (uiElement == null)
                {
                    uiElement = new DBM_Button(new Rect(0f, 0f, 550f, 60f), Color.white, lastPartFileName, delegate ()
                    {
                        this.ClickListElement(uiElement);
                    }, PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);

                    DisplayedSaveFiles.Add(uiElement);
                    PLUIDynamicBasicMenu.Instance.AddCommand(uiElement);
                }
                else
                {
                    if (uiElement.element != null)
                    {                        
                        // Highlights the entry that matches the typed name and dims the rest to
                        // 80% white.
                        if (lastPartFileName == this.SaveGameNameInput.Field.text)
                        {
                            uiElement.Label.color = PLGlobal.Instance.ClassColors[0];
                        }
                        else
                        {
                            uiElement.Label.color = Color.white * 0.8f;
                        }

                        uiElement.element.Root.transform.localPosition = new Vector2(0f, num3);
                    }
                    // Moves down 70 px per positioned button, starting at y = 220.
                    num3 -= 70f;
                }
            }
            num4++;
        }
    }

    private List<DBM_Button> DisplayedSaveFiles = new List<DBM_Button>();
    private DBM_InputField SaveGameNameInput;
    private bool setupSaveGameNameInput;
    private int Page;
    private List<string> m_AllBindingFilenames = new List<string>();
}
