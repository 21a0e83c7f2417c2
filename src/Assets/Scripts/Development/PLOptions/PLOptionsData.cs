/*
 * Keeps named options in a string dictionary and a float dictionary, plus a list of blocked Steam
 * user IDs. Typed getters return fallback values instead of throwing when a key is missing.
 * CopyFrom builds new collections from another instance. Equals compares all three collections by
 * content, and WriteToXmlDocument writes them out as three child elements. Galaxy generation
 * settings are stored as a single string option.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System.Globalization;
using Steamworks;

public class PLOptionsData
{
    private Dictionary<string, string> m_StringOptions = new Dictionary<string, string>();
    public Dictionary<string, string> StringOptions
    {
        get { return m_StringOptions; }
        set { m_StringOptions = value; }
    }

    private Dictionary<string, float> m_FloatOptions = new Dictionary<string, float>();
    public Dictionary<string, float> FloatOptions
    {
        get { return m_FloatOptions; }
        set { m_FloatOptions = value; }
    }

    private List<ulong> m_BlockedSteamUserIDs = new List<ulong>();
    public List<ulong> BlockedSteamUserIDs
    {
        get { return m_BlockedSteamUserIDs; }
        set { this.m_BlockedSteamUserIDs = value; }
    }

    /// <summary>
    /// Copies through CopyFrom, so this object gets its own dictionaries and list rather than
    /// sharing the source's.
    /// </summary>
    public PLOptionsData(PLOptionsData inData)
    {
        CopyFrom(inData);
    }

    public PLOptionsData()
    {
    }

    /// <summary>
    /// This is an overload, not an override of object.Equals, so it runs only when the argument is
    /// statically typed as PLOptionsData. Values are read through the getters, so a key missing
    /// from p yields the fallback value for comparison.
    /// </summary>
    public bool Equals(PLOptionsData p)
    {
        // If parameter is null return false.
        if ((object)p == null)
        {
            return false;
        }

        // Compares the combined count of both dictionaries and the blocked list before looking at
        // any values.
        if (NumberOfOptions() != p.NumberOfOptions())
        {
            return false;
        }

        foreach (string optionKey in this.m_StringOptions.Keys)
        {
            if (GetStringValue(optionKey) != p.GetStringValue(optionKey))
            {
                return false;
            }
        }

        foreach (string optionKey in this.m_FloatOptions.Keys)
        {
            if (GetFloatValue(optionKey) != p.GetFloatValue(optionKey))
            {
                return false;
            }
        }

        if (BlockedSteamUserIDs.Count != p.BlockedSteamUserIDs.Count)
        {
            return false;
        }

        // The check is position by position, so the same IDs added in a different order make the
        // two objects unequal.
        for (int iSteamUserID = 0; iSteamUserID < BlockedSteamUserIDs.Count; iSteamUserID++)
        {
            if (BlockedSteamUserIDs[iSteamUserID] != p.BlockedSteamUserIDs[iSteamUserID])
            {
                return false;
            }
        }

        return true;
    }

    public void SetGalaxySettingsData(PLGalaxy_GenerationSettings settings)
    {
        this.SetStringValue("GalaxySettings", settings.CreateDataString());
    }

    /// <summary>
    /// A missing or empty stored string gives freshly constructed default settings.
    /// </summary>
    public PLGalaxy_GenerationSettings GetCurrentGalaxySettings()
    {
        if (this.HasStringValue("GalaxySettings"))
        {
            return new PLGalaxy_GenerationSettings(this.GetStringValue("GalaxySettings"));
        }
        else
        {
            return new PLGalaxy_GenerationSettings();
        }
    }

    public int NumberOfOptions()
    {
        return m_FloatOptions.Count + m_StringOptions.Count + BlockedSteamUserIDs.Count;
    }

    /// <summary>
    /// A missing key and a stored null both yield string.Empty.
    /// </summary>
    public string GetStringValue(string inName)
    {
        if (m_StringOptions.ContainsKey(inName))
        {
            string returnString = m_StringOptions[inName];
            if (returnString != null)
            {
                return returnString;
            }
            else
            {
                return string.Empty;
            }
        }

        return string.Empty;
    }

    public bool HasFloatValue(string inName)
    {
        if (m_FloatOptions.ContainsKey(inName))
        {
            return true;
        }
        return false;
    }

    public bool HasStringValue(string inName)
    {
        // An empty string counts as absent here, while HasFloatValue only checks that the key
        // exists.
        if (m_StringOptions.ContainsKey(inName) && m_StringOptions[inName] != "")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns -1 when the key is missing, empty or not an integer. For example "12" gives 12 and
    /// "abc" gives -1, so a stored "-1" cannot be told apart from failure.
    /// </summary>
    public int GetStringValueAsInt(string inName)
    {
        if (m_StringOptions.ContainsKey(inName) && m_StringOptions[inName] != "")
        {
            int outValue = 0;
            if (int.TryParse(m_StringOptions[inName], out outValue))
            {
                return outValue;
            }

        }
        return -1;
    }

    public void SetStringValue(string inName, string inValue)
    {
        m_StringOptions[inName] = inValue;
    }

    public float GetFloatValue(string inName)
    {
        if (m_FloatOptions.ContainsKey(inName))
        {
            return m_FloatOptions[inName];
        }

        // A missing key gives -1f, the same as a stored -1.
        return -1f;
    }

    public void SetFloatValue(string inName, float inValue)
    {
        m_FloatOptions[inName] = inValue;
    }

    /// <summary>
    /// Replaces all three collections rather than merging, and copies the entries into new
    /// collections.
    /// </summary>
    public void CopyFrom(PLOptionsData inData)
    {
        m_FloatOptions = new Dictionary<string, float>(inData.FloatOptions);
        m_StringOptions = new Dictionary<string, string>(inData.StringOptions);
        BlockedSteamUserIDs = new List<ulong>(inData.BlockedSteamUserIDs);
    }

    /// <summary>
    /// Ignores Nil and IDs that fail IsValid; otherwise it blocks the raw 64-bit value.
    /// </summary>
    public void OnSteamUserKicked( CSteamID id )
    {
        if (id == CSteamID.Nil) // if we're completely missing out CSteamID
        {
            return;
        }

        if (!id.IsValid()) // if the steamID looks corrupted
        {
            return;
        }

        OnSteamIDKicked(id.m_SteamID);
    }

    public void OnSteamIDKicked(ulong id)
    {
        // Skips duplicates, and the list keeps the order in which IDs were first kicked.
        if (BlockedSteamUserIDs.Contains(id) == false)
        {
            BlockedSteamUserIDs.Add(id);
        }
    }

    // when we see a steamID, we do a check to see if it was a user we blocked in the past
    public bool IsSteamIDBlockedInPast(ulong id)
    {
        return BlockedSteamUserIDs.Contains(id);
    }

    /// <summary>
    /// Appends three container elements to inRootNode. Option keys become element names, so a key
    /// that is not a valid XML name makes CreateElement throw.
    /// </summary>
    public void WriteToXmlDocument(XmlDocument inDoc, XmlNode inRootNode)
    {
        XmlNode stringNode = inDoc.CreateElement("StringOptions");
        inRootNode.AppendChild(stringNode);
        XmlNode floatNode = inDoc.CreateElement("FloatOptions");
        inRootNode.AppendChild(floatNode);
        XmlNode blockedSteamUserIDsNode = inDoc.CreateElement("BlockedSteamUserIDs");
        inRootNode.AppendChild(blockedSteamUserIDsNode);

        foreach (string optionKey in this.m_StringOptions.Keys)
        {
            XmlNode subElement = inDoc.CreateElement(optionKey);
            subElement.AppendChild(inDoc.CreateTextNode(GetStringValue(optionKey)));
            stringNode.AppendChild(subElement);
        }

        foreach (string optionKey in this.m_FloatOptions.Keys)
        {
            XmlNode subElement = inDoc.CreateElement(optionKey);
            // Floats are written with three decimals in invariant culture, for example 0.12345
            // becomes "0.123", so finer precision is lost.
            subElement.AppendChild(inDoc.CreateTextNode(GetFloatValue(optionKey).ToString("0.000", CultureInfo.InvariantCulture)));
            floatNode.AppendChild(subElement);
        }

        for(int i = 0;i<BlockedSteamUserIDs.Count;i++)
        { 
            XmlNode subElement = inDoc.CreateElement("id_64");
            // Each ID is written as invariant decimal text inside its own "id_64" element.
            subElement.AppendChild(inDoc.CreateTextNode(this.BlockedSteamUserIDs[i].ToString(CultureInfo.InvariantCulture)));
            blockedSteamUserIDsNode.AppendChild(subElement);
        }

    }
}
