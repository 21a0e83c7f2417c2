using UnityEngine;

public class PLSensorSystem : PLMainSystem
{
	private float ScanProgress;

	private void Update()
	{
	}
}
