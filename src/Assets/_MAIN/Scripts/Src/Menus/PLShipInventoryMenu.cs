/*
 * Pairs a UI text label with the pawn item that row shows in an inventory list.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayInvLine
{
    public Text Label;

    public PLPawnItem Item;
}
