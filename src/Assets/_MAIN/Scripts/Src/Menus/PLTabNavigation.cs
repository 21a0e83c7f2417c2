/*
 * Groups the widgets of one priority-list row with its list type, owning player and a deletion
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayOrder
{
    public Text LeftLabel;

    public Image[] RightTextures = new Image[5];

    public GameObject Root;

    public RectTransform RootWidget;

    public EAIPriorityListDisplayed MyType;

    public bool ShouldDelete;

    public PLPlayer MyPlayer;
}
