/*
 * Moves an object from StartPos to End over one second while its child particle systems emit, then
 * stops emission and holds at End; at 0.5 seconds it sits halfway.
 */
using UnityEngine;
public class PLPhaseTrail : MonoBehaviour
{
	private void Start()
	{
		this.MyPSs = base.GetComponentsInChildren<ParticleSystem>();
	}
	private void Update()
	{
		this.Lifetime += Time.deltaTime;
		float num = Mathf.Clamp01(this.Lifetime);
		for (int i = 0; i < this.MyPSs.Length; i++)
		{
			this.MyPSs[i].enableEmission = (num < 1f);
		}
		if (this.End != null)
		{
			base.transform.position = Vector3.Lerp(this.StartPos, this.End.position, num);
		}
	}
	public ParticleSystem[] MyPSs;
	public Vector3 StartPos;
	public Transform End;
	private float Lifetime;
}
