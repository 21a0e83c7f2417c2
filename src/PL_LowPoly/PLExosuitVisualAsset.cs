using System;
using System.Collections.Generic;
using UnityEngine;

// Token: 0x02000520 RID: 1312
public class PLExosuitVisualAsset : MonoBehaviour
{
	// Token: 0x060027E7 RID: 10215 RVA: 0x00139A18 File Offset: 0x00137C18
	private void Start()
	{
		this.meshRenderer = base.GetComponent<MeshRenderer>();
	}

	// Token: 0x060027E8 RID: 10216 RVA: 0x00139A26 File Offset: 0x00137C26
	private void OnEnable()
	{
		// This is a static registry of enabled instances. The Contains checks keep each entry
		// single.
		if (!PLExosuitVisualAsset.AllEVAs.Contains(this))
		{
			PLExosuitVisualAsset.AllEVAs.Add(this);
		}
	}

	// Token: 0x060027E9 RID: 10217 RVA: 0x00139A40 File Offset: 0x00137C40
	private void OnDisable()
	{
		if (PLExosuitVisualAsset.AllEVAs.Contains(this))
		{
			PLExosuitVisualAsset.AllEVAs.Remove(this);
		}
	}

	// Token: 0x060027EA RID: 10218 RVA: 0x00139A5C File Offset: 0x00137C5C
	private void Update()
	{
		if (this.meshRenderer != null)
		{
			PLPlayer plplayer = null;
			// With a ship, the first player on that team whose class equals SuitID is used.
			// Without a ship, the local player is used.
			if (this.MyShipInfo != null)
			{
				if (PLServer.Instance != null)
				{
					foreach (PLPlayer plplayer2 in PLServer.Instance.AllPlayers)
					{
						if (plplayer2 != null && (int)plplayer2.TeamID == this.MyShipInfo.TeamID && plplayer2.GetClassID() == this.SuitID)
						{
							plplayer = plplayer2;
							break;
						}
					}
				}
			}
			else
			{
				plplayer = PLNetworkManager.Instance.LocalPlayer;
			}

			if (plplayer != null && plplayer.GetPawn() != null)
			{
				// The mesh is hidden when the player's pawn wears the exosuit or RaceID is 2. It
				// is shown otherwise, including when no player matches.
				if (plplayer.GetPawn().GetExosuitIsActive() || (int)plplayer.RaceID == 2)
				{
					this.meshRenderer.enabled = false;
					return;
				}
			}
			this.meshRenderer.enabled = true;
		}
	}

	// Token: 0x04002CA4 RID: 11428
	public PLShipInfo MyShipInfo;

	// Token: 0x04002CA5 RID: 11429
	public static List<PLExosuitVisualAsset> AllEVAs = new List<PLExosuitVisualAsset>();

	// Token: 0x04002CA6 RID: 11430
	public int SuitID;

	// Token: 0x04002CA7 RID: 11431
	private MeshRenderer meshRenderer;
}
