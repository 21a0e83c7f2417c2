/*
 * Intro scene: after 10 seconds, or on the start-menu button, it marks the intro finished once and
 * queues two loads, first a request that starts the intro video, then the main menu level.
 */
using UnityEngine;

public class PLIntro : MonoBehaviour
{
	public GameObject CanvasRoot;

	private float LifeTime;

	private bool LevelLoadRequestMade;

	private void Start()
	{
		CanvasRoot.SetActive(true);
	}

	private void Update()
	{
		LifeTime += Time.deltaTime;
		if (!((double)LifeTime > 10.0) && (!(PLInput.Instance != null) || !PLInput.Instance.GetButton(PLInputBase.EInputActionName.E_START_MENU)))
		{
			return;
		}
		if (!LevelLoadRequestMade)
		{
			LevelLoadRequestMade = true;
			PLGlobal.IntroFinished = true;
			PLLoader.Instance.LoadThis(new PLLoadRequest(delegate
			{
				PLCameraSystem.Instance.SetCurrentlyPlayingVideoClip(PLGlobal.Instance.GameIntroVideo, PLGlobal.Instance.GameIntroVideo_VP8, true, "test_movie");
			}, 0, 0));
			PLLoader.Instance.LoadThis(new PLLoadRequest(PLGlobal.MainMenuLevelID));
		}
	}
}
