/*
 * Every frame, stamps the current time on each living pawn whose player's OnPlanet flag matches
 * this volume and whose position lies strictly inside a world-axis-aligned box. The box is centred
 * on this transform and sized by Dimensions, ignoring rotation and scale. It is drawn as a yellow
 * wire cube when selected in the editor.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PLKillJetpackVolume : MonoBehaviour
{
	public Vector3 Dimensions;

	public bool OnPlanet = true;

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(base.transform.position, this.Dimensions);
	}

	private void Start()
	{
		// A negative size would swap the min and max corners computed below, and then no position
		// could pass the strict bounds test.
		this.Dimensions.x = Mathf.Abs(this.Dimensions.x);
		this.Dimensions.y = Mathf.Abs(this.Dimensions.y);
		this.Dimensions.z = Mathf.Abs(this.Dimensions.z);
	}

	private void Update()
	{
		if (PLNetworkManager.Instance && 
            PLNetworkManager.Instance.CurrentGame && 
            PLGameStatic.Instance.AllPawnBases != null)
		{
			foreach (PLPawnBase plpawnBase in PLGameStatic.Instance.AllPawnBases)
			{
				if (plpawnBase && 
                    !plpawnBase.IsDead && 
                    plpawnBase.GetPlayer() && 
                    plpawnBase.GetPlayer().OnPlanet == this.OnPlanet)
				{
					Vector3 vector = base.transform.position + this.Dimensions * 0.5f;
					Vector3 vector2 = base.transform.position - this.Dimensions * 0.5f;
					Vector3 position = plpawnBase.transform.position;
					// The comparisons are strict, so a pawn exactly on a face is outside. For
					// example, a centre at the origin with Dimensions (4,2,4) accepts x and z in
					// (-2,2) and y in (-1,1).
					if (position.x > vector2.x && 
                        position.x < vector.x && 
                        position.y > vector2.y && 
                        position.y < vector.y && 
                        position.z > vector2.z && 
                        position.z < vector.z)
					{
						// This is rewritten every frame while the pawn stays inside, so the stamp
						// keeps pace with Time.time until the pawn leaves.
						plpawnBase.LastJetpackDisabledTime = Time.time;
					}
				}
			}
		}
	}
}
