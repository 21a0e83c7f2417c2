/*
 * Marks a box-shaped volume that, every frame, checks each team-0 player's pawn against its
 * bounds. For each pawn inside, it reports the volume's name to the enter-volume mission
 * objective. Start caches the parent interior and whether a ship connection is among the parents.
 */
using System.Collections.Generic;
using UnityEngine;


public class PLObjectiveVolume : PLAABB
{
    protected override void Start()
    {
        base.Start();
        this.Interior = base.GetComponentInParent<PLInterior>();
        this.m_IsOnShip = (base.GetComponentInParent<PLShipConnection>() != null);
    }

    protected override void Update()
    {
        base.Update();
        using (List<PLPlayer>.Enumerator enumerator = PLServer.Instance.AllPlayers.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                PLPlayer plplayer = enumerator.Current;
                // Players are tested one by one without stopping at the first hit, so two players
                // inside the volume report the same name twice in one frame.
                if (plplayer != null && plplayer.TeamID == 0 && plplayer.GetPawn() != null && base.Contains(plplayer.GetPawn().transform.position, 1f))
                {
                    PLMissionObjective_EnterVolumeOfName.PlayerInVolumeOfName(this.VolumeName);
                }
            }
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        // The gizmo draws the box as a yellow wireframe in the editor and then resets the color,
        // so later gizmos are not drawn yellow.
        Gizmos.DrawWireCube(base.transform.position, this.Dimensions);
        Gizmos.color = Color.white;
    }

    private bool m_IsOnShip;

    [HideInInspector]
    public PLInterior Interior;

    public string VolumeName;
}
