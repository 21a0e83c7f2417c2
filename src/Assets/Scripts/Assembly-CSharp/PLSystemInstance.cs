/*
 * On Start, links itself into its main system as that system's instance. Each frame it shows the
 * repair effect while the last repair mark is under half a second old.
 */
using UnityEngine;

public class PLSystemInstance : PLMonoBehaviour
{
	public PLMainSystem MySystem;

	public Transform FireSpawnLoc;

	public GameObject RepairPS;

	[HideInInspector]
	public float LastRepairActiveTime = float.MinValue;

	protected override void Start()
	{
		base.Start();
		if (MySystem != null)
		{
			MySystem.MyInstance = this;
		}
	}

	protected override void Update()
	{
		base.Update();
		PLGlobal.SafeGameObjectSetActive(RepairPS, Time.time - LastRepairActiveTime < 0.5f);
	}
}
