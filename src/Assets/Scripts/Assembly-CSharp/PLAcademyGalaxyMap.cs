using System;
using System.Collections.Generic;
using UnityEngine;

// Token: 0x02000A4A RID: 2634
public class PLAcademyGalaxyMap : MonoBehaviour
{
	// Token: 0x06004766 RID: 18278 RVA: 0x002796C6 File Offset: 0x002778C6
	private void Start()
	{
		this.System = base.GetComponent<ParticleSystem>();
	}

	// Token: 0x06004767 RID: 18279 RVA: 0x002797F4 File Offset: 0x002779F4
	private void Update()
	{
		// The map is rebuilt at most every 5 s, and only when the sector count has changed.
		// Changes that keep the count the same are not shown.
		if (Time.time - this.LastSetupTime > 5f && PLGlobal.Instance.Galaxy != null && PLGlobal.Instance.Galaxy.AllSectorInfos.Count != this.LastSetupSectorCount)
		{
			this.LastSetupTime = Time.time;
			this.LastSetupSectorCount = PLGlobal.Instance.Galaxy.AllSectorInfos.Count;
			// The particle cap is set to the sector count, so every sector gets exactly one
			// particle.
			this.System.maxParticles = PLGlobal.Instance.Galaxy.AllSectorInfos.Count;
			List<ParticleSystem.Particle> list = new List<ParticleSystem.Particle>();
			foreach (PLSectorInfo plsectorInfo in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
			{
				ParticleSystem.Particle particle = default(ParticleSystem.Particle);
				particle.color = PLGlobal.Instance.Galaxy.GetFactionColorForID(plsectorInfo.MySPI.Faction);
				particle.size = 0.1f;
				// Y and Z are swapped so the galaxy's XY plane lies on the local XZ plane, scaled
				// by Size.
				particle.position = base.transform.TransformPoint(new Vector3(plsectorInfo.Position.x, plsectorInfo.Position.z, plsectorInfo.Position.y) * this.Size);
				particle.remainingLifetime = 10f;
				list.Add(particle);
			}
			this.System.SetParticles(list.ToArray(), list.Count);
		}
	}

	// Token: 0x04004251 RID: 16977
	public float LastSetupTime;

	// Token: 0x04004252 RID: 16978
	public float Size = 5f;

	// Token: 0x04004253 RID: 16979
	private int LastSetupSectorCount;

	// Token: 0x04004254 RID: 16980
	private ParticleSystem System;
}
