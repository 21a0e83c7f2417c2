/*
 * Keeps a static Instance and reassigns it every frame. Whenever no PLCameraSystem instance
 * exists, it creates one from CameraSystemPrefab.
 */
using System;
using UnityEngine;

public class PLCameraManager : MonoBehaviour
{
	private void Awake()
	{
		PLCameraManager.Instance = this;
	}

	private void Update()
	{
		PLCameraManager.Instance = this;
		if (PLCameraSystem.Instance == null)
		{
			UnityEngine.Object.Instantiate<GameObject>(this.CameraSystemPrefab);
		}
	}

	public static PLCameraManager Instance;

	public GameObject CameraSystemPrefab;
}
