/*
 * Stores one trader's stock: regular wares and specials, each keyed by an int ID, plus the jump ID
 * of the last special refresh. ServerAddWare gives each added ware a rising ID from
 * ServerWareIDCounter and stamps it on the ware's NetID.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class TraderPersistantDataEntry : IPersitantDataEntry
{
    public void ToBytes(out int size, out byte[] output)
    {
        size = 0;
        output = null;
    }

    public int LastSpecialRefreshJumpID
    {
        get
        {
            return this.m_LastSpecialRefreshJumpID;
        }
        set
        {
            this.m_LastSpecialRefreshJumpID = value;
        }
    }

    public Dictionary<int, PLWare> Wares
    {
        get
        {
            return this.m_Wares;
        }
        set
        {
            this.m_Wares = value;
        }
    }

    public Dictionary<int, PLWare> Specials
    {
        get
        {
            return this.m_Specials;
        }
        set
        {
            this.m_Specials = value;
        }
    }

    public int ServerAddWare(PLWare inShipComp)
    {
        // With the counter at 5, the ware gets NetID 5 and key 5, the counter moves to 6, and 5 is
        // returned. Dictionary.Add throws if that key is already in Wares.
        inShipComp.NetID = this.ServerWareIDCounter;
        this.Wares.Add(this.ServerWareIDCounter, inShipComp);
        this.ServerWareIDCounter++;
        return this.ServerWareIDCounter - 1;
    }

    private Dictionary<int, PLWare> m_Wares = new Dictionary<int, PLWare>();

    private Dictionary<int, PLWare> m_Specials = new Dictionary<int, PLWare>();

    /// <summary>
    /// -1 until a refresh jump ID is set.
    /// </summary>
    private int m_LastSpecialRefreshJumpID = -1;

    public int ServerWareIDCounter;
}
