/*
 * Opens the appearance editor for one player. Start records the player as LastTargetedPlayer and
 * as the target of the shared appearance UI, and Draw and OnClose just activate and exit that UI.
 * OtherUpdated writes selector indices into numbered CustomPawnData slots and sends any gender
 * change to the master client.
 */
using UnityEngine;

public class PLCustomPawnMenu : PLMenu
{
	/// <summary>
	/// Static, so it keeps the last player this menu was opened for after the menu closes.
	/// </summary>
	public static PLPlayer LastTargetedPlayer;

	public PLPlayer MyPlayer;

	private PLPlayer MyCurrentPlayer;

	private CustomPawnData MyCurrentCustomPawnData;

	private PLLeftRightSelector GenderSelector;

	private PLLeftRightSelector BakedFaceSelector;

	private PLLeftRightSelector TattooIDSelector;

	private PLLeftRightSelector ScarIDSelector;

	private PLLeftRightSelector EyeColorIDSelector;

	private PLLeftRightSelector HairIDSelector;

	private PLLeftRightSelector FacialHairIDSelector;

	private PLLeftRightSelector TechIDSelector;

	private PLSlider HairColorRSelector;

	private PLSlider HairColorGSelector;

	private PLSlider HairColorBSelector;

	private PLSlider SkinColorRSelector;

	private PLSlider SkinColorGSelector;

	private PLSlider SkinColorBSelector;

	private PLSlider TattooColorRSelector;

	private PLSlider TattooColorGSelector;

	private PLSlider TattooColorBSelector;

	private PLSlider LipColorRSelector;

	private PLSlider LipColorGSelector;

	private PLSlider LipColorBSelector;

	private PLSlider TechColorRSelector;

	private PLSlider TechColorGSelector;

	private PLSlider TechColorBSelector;

	private Rect GridDrawRect;

	private Vector2 m_ScrollPositionGrid = Vector2.zero;

	public PLCustomPawnMenu(PLPlayer player)
	{
		MyPlayer = player;
	}

	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		MenuTitle = "Customize Appearance";
		borderMaxWidth = 550f;
		fullScreenDark = false;
		LastTargetedPlayer = MyPlayer;
		PLUIPawnAppearanceMenu.Instance.MenuTarget = MyPlayer;
		PLUIPawnAppearanceMenu.Instance.Enter();
	}

	/// <summary>
	/// Does nothing until MyCurrentCustomPawnData is set. The second SetData argument chooses which
	/// appearance slot receives the value.
	/// </summary>
	private void OtherUpdated()
	{
		if (MyCurrentCustomPawnData != null)
		{
			MyCurrentCustomPawnData.SetData(TattooIDSelector.CurrentIndex, 2);
			MyCurrentCustomPawnData.SetData(ScarIDSelector.CurrentIndex, 4);
			MyCurrentCustomPawnData.SetData(EyeColorIDSelector.CurrentIndex, 5);
			// Hair, tech and facial hair indices are shifted down by one, so selector index 0
			// stores -1 and index 3 stores 2.
			MyCurrentCustomPawnData.SetData(HairIDSelector.CurrentIndex - 1, 13);
			MyCurrentCustomPawnData.SetData(TechIDSelector.CurrentIndex - 1, 16);
			MyCurrentCustomPawnData.SetData(BakedFaceSelector.CurrentIndex, 26);
			// Gender selector index 0 means male.
			bool flag = GenderSelector.CurrentIndex == 0;
			if (MyPlayer.IsBot)
			{
				// Bots keep gender in their AI data, and other players keep it on the player.
				// Either way an RPC is sent only when the value actually changes, not every time
				// this runs.
				if (MyPlayer.GetAIData() != null && MyPlayer.GetAIData().Gender_IsMale != flag)
				{
					MyPlayer.GetAIData().Gender_IsMale = flag;
					MyPlayer.photonView.RPC("SetAIGender", PhotonTargets.MasterClient, flag);
				}
			}
			else if ((bool)MyPlayer.Gender_IsMale != flag)
			{
				MyPlayer.Gender_IsMale = flag;
				// Records when the local player last changed gender.
				MyPlayer.LocalEditGenderTime = Time.time;
				MyPlayer.photonView.RPC("SetGender", PhotonTargets.MasterClient, flag);
			}
			// Facial hair is written only when that selector exists.
			if (FacialHairIDSelector != null)
			{
				MyCurrentCustomPawnData.SetData(FacialHairIDSelector.CurrentIndex - 1, 15);
			}
		}
	}

	public override void OnClose()
	{
		base.OnClose();
		PLUIPawnAppearanceMenu.Instance.Exit();
	}

	public override void Draw(bool inputEnabled = true)
	{
		PLUIPawnAppearanceMenu.Instance.Activate();
	}

	public override void Update()
	{
		base.Update();
	}
}
