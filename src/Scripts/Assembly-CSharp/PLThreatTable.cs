/*
 * Adds up the damage taken from each pawn base ID. An ID of -1 is ignored. An ID never seen reads
 * as 0, so hits of 10 and 5 from ID 3 give 15.
 */
using System.Collections.Generic;

public class PLThreatTable
{
    public void OnTakeDamage(float dmg, int pbid)
    {
        if (pbid == -1)
        {
            return;
        }
        if (!this.threatTableDmgByID.ContainsKey(pbid))
        {
            this.threatTableDmgByID[pbid] = dmg;
            return;
        }
        this.threatTableDmgByID[pbid] += dmg;
    }

    public float GetDmgFromPawnBaseID(int pbid)
    {
        if (this.threatTableDmgByID.ContainsKey(pbid))
        {
            return this.threatTableDmgByID[pbid];
        }
        return 0f;
    }

    private Dictionary<int, float> threatTableDmgByID = new Dictionary<int, float>();
}
