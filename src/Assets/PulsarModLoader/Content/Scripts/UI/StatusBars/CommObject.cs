/*
 * Plain holder that groups a hail target with its root widget, name label, background sprite and a
 * destroy flag.
 */
using UnityEngine;

public class CommObject
{
	public UIWidget RootPanel;

	public UILabel NameLabel;

	public UISprite BGSprite;

	public PLHailTarget HailTarget;

	public bool ShouldDestroy;
}
