/*
 * Draws one objective row. Each frame it copies its fade from the owning panel's description,
 * shows either the custom or the default objective text, and switches the checkbox texture by
 * completion state.
 */
using UnityEngine;

public class PLMissionObjectiveDisplay : MonoBehaviour
{
	public UILabel Text;

	public UITexture Texture;

	public PLMissionObjective MyDisplayedObjective;

	public Texture2D CompletedTexture;

	public Texture2D InCompletedTexture;

	public PLMissionDisplay MyMissionDisplay;

	private void Start()
	{
	}

	private void Update()
	{
		if (MyMissionDisplay != null)
		{
			// Ties the row's visibility to the panel's expansion fade.
			Text.alpha = MyMissionDisplay.Desc.alpha;
		}
		if (!(MyDisplayedObjective != null))
		{
			return;
		}
		// An empty RawCustomText means there is no override, and ObjectiveText is shown instead.
		if (MyDisplayedObjective.RawCustomText == "")
		{
			Text.text = MyDisplayedObjective.ObjectiveText;
		}
		else
		{
			Text.text = MyDisplayedObjective.CustomText;
		}
		if (MyDisplayedObjective.IsCompleted)
		{
			// Assigns the texture only when it differs, so the same texture is not set again every
			// frame.
			if (Texture.mainTexture != CompletedTexture)
			{
				Texture.mainTexture = CompletedTexture;
			}
		}
		else if (Texture.mainTexture != InCompletedTexture)
		{
			Texture.mainTexture = InCompletedTexture;
		}
	}
}
