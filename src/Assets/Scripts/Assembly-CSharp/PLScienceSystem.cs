using UnityEngine;

public class PLScienceSystem : PLMainSystem
{
	protected override void Start()
	{
		base.Start();
		if ((bool)MyInstance)
		{
			NGUITools.AddMissingComponent<PLAmbientSFXControl>(MyInstance.gameObject).Event = "ship_generic_internal_ambience_sciencelab_globe";
		}
	}
}
