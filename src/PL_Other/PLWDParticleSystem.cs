/*
 * Draws the galaxy as a star map, with one particle per sector. It rebuilds at most once every 5
 * seconds, and only when the sector count differs from the last build. Sectors of faction 2 are
 * drawn larger and in that faction's colour, and all others are small dimmed white dots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class PLWDParticleSystem : MonoBehaviour
{
	public float Size = 5f;
	public float LastSetupTime;
	private int LastSetupSectorCount;
	private ParticleSystem System;
	private void Start()
	{
		this.System = base.GetComponent<ParticleSystem>();
	}
	private void Update()
	{
		// Because only the count is compared, changes that leave the number of sectors the same do
		// not trigger a rebuild.
		if (Time.time - this.LastSetupTime > 5f && PLGlobal.Instance.Galaxy != null && PLGlobal.Instance.Galaxy.AllSectorInfos.Count != this.LastSetupSectorCount)
		{
			this.LastSetupTime = Time.time;
			this.LastSetupSectorCount = PLGlobal.Instance.Galaxy.AllSectorInfos.Count;
			// Capping the particle count at the sector count lets SetParticles hold exactly one
			// particle per sector.
			this.System.maxParticles = PLGlobal.Instance.Galaxy.AllSectorInfos.Count;
			List<ParticleSystem.Particle> list = new List<ParticleSystem.Particle>();
			foreach (PLSectorInfo plsectorInfo in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
			{
				ParticleSystem.Particle item = default(ParticleSystem.Particle);
				if (plsectorInfo.MySPI.Faction != 2)
				{
					item.color = Color.white * 0.8f;
					item.size = 0.25f;
				}
				else
				{
					item.color = PLGlobal.Instance.Galaxy.GetFactionColorForID(2);
					item.size = 0.4f;
				}
				// The sector's y and z are swapped, placing the sector's (x, y, z) at (x, z, y).
				// Scaled by Size 5, a sector at (1, 2, 3) lands 5, 15 and 10 units from this
				// object.
				item.position = base.transform.position + new Vector3(plsectorInfo.Position.x, plsectorInfo.Position.z, plsectorInfo.Position.y) * this.Size;
				item.remainingLifetime = 10f;
				list.Add(item);
			}
			this.System.SetParticles(list.ToArray(), list.Count);
		}
	}
}
