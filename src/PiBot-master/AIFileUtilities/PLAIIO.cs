/*
 * Saves and loads AI configurations as binary files. CreateAIDataFromCurrentState snapshots the
 * first team-0 bot of each class into an AIData, WriteToAIFile serializes it through WriteToBinary
 * and sometimes uploads it to Steam Cloud, and ReadFromAIFile with ReadBinary rebuilds it, filling
 * defaults for fields older versions lack. The layout is a version int, a class count, then per
 * class a 0 or -1 presence marker followed by priorities, four appearance records, name, gender
 * flag and race. Count-prefixed helpers read and write multimaps, dictionaries and priority lists.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using Steamworks;
using System.Linq;

public partial class PLAIIO : MonoBehaviour
{
    /// <summary>
    /// Updated to Time.time at the start of every ReadBinary call, including calls that then reject
    /// the file's version.
    /// </summary>
    public static float LastAIFileLoadTime = 0.0f;


    /// <summary>
    /// Builds four class entries, slot i taken from class ID i + 1, so slot 0 holds class 1.
    /// </summary>
    public static AIData CreateAIDataFromCurrentState()
    {
        AIData data = new AIData();

        data.ClassData = new AIDataIndividual[4];
        for (int i = 0; i < data.ClassData.Length; i++)
        {
            data.ClassData[i] = PLAIIO.CreateClassAIDataFromCurrentState(i + 1);
        }

        return data;
    }

    /// <summary>
    /// Uses the first bot on team 0 whose class ID matches; the priority list is a new list sharing
    /// the same AIPriority objects with the bot's own data. Name, gender and race stay at defaults,
    /// and with no matching bot or no AI data an empty entry is returned.
    /// </summary>
    private static AIDataIndividual CreateClassAIDataFromCurrentState(int index)
    {
        PLPlayer p = null;
        foreach (PLPlayer ply in PLServer.Instance.AllPlayers)
        {
            if (ply != null && ply.GetClassID() == index && ply.IsBot && ply.TeamID == 0)
            {
                p = ply;
                break;
            }
        }

        if (p != null && p.GetAIData() != null)
        {
            AIDataIndividual data = new AIDataIndividual();
            data.Priorities = new List<AIPriority>(p.GetAIData().Priorities);
            data.CustomPawnAppearanceData_Male = p.MyCustomPawnData[(int)EPersonGender.E_MALE];
            data.CustomPawnAppearanceData_Female = p.MyCustomPawnData[(int)EPersonGender.E_FEMALE];
            data.CustomPawnAppearanceData_Sylvassi = p.MyCustomPawnData[(int)EPersonGender.E_SYLVASSI];
            data.CustomPawnAppearanceData_Robot = p.MyCustomPawnData[(int)EPersonGender.E_ROBOT];
            return data;
        }
        else
        {
            return new AIDataIndividual();
        }
    }

    /// <summary>
    /// Written at the start of every file by WriteToBinary; ReadBinary accepts 29 and up and gates
    /// later fields on versions 30, 31, 36 and 37.
    /// </summary>
    public const int CurrentAIFileVersion = 41;//NEED TO UPDATE EVERYTIME THIS SET CHANGES
	/// <summary>
	/// Puts the file under Saves/AI in the working directory, replacing spaces, dots and path or
	/// wildcard characters with underscores; "My Bot v1.2" becomes My_Bot_v1_2.aidata.
	/// </summary>
	public static string GenerateNewSaveFileName(string inName)
	{
		return Directory.GetCurrentDirectory() + "/Saves/AI/" + inName.Replace(" ","_").Replace(".","_").Replace("\"", "_").Replace("\\", "_").Replace("/", "_").Replace("?", "_").Replace("%", "_").Replace("*", "_").Replace(":", "_").Replace("|", "_").Replace("<", "_").Replace(">", "_") + ".aidata";
	}

    /// <summary>
    /// Null data, or a null class array, is written as a lone 0, which ReadBinary treats as a
    /// version below 29 and answers with null.
    /// </summary>
    public static void WriteToBinary(AIData aiData, BinaryWriter writer)
    {
        if (aiData == null || aiData.ClassData == null)
        {
            writer.Write(0);
            return;
        }

        writer.Write(PLAIIO.CurrentAIFileVersion);

        // Writes the array's actual length, which ReadBinary uses to size the loaded array.
        writer.Write(aiData.ClassData.Length);
        for (int i = 0; i < aiData.ClassData.Length; i++)
        {
            if (aiData.ClassData[i] != null)
            {
                // Marker 0 means an entry follows and -1 means an empty slot; the four appearance
                // records of a present entry must be non-null.
                writer.Write(0);

                WriteListAIPriority(aiData.ClassData[i].Priorities, writer);

                aiData.ClassData[i].CustomPawnAppearanceData_Male.Write(writer);
                aiData.ClassData[i].CustomPawnAppearanceData_Female.Write(writer);
                aiData.ClassData[i].CustomPawnAppearanceData_Sylvassi.Write(writer);
                aiData.ClassData[i].CustomPawnAppearanceData_Robot.Write(writer);
                writer.Write(aiData.ClassData[i].PlayerName);
                writer.Write(aiData.ClassData[i].Gender_IsMale);
                writer.Write(aiData.ClassData[i].RaceID);
            }
            else
            {
                writer.Write(-1);
            }
        }
    }


	/// <summary>
	/// Creates or truncates the file, writes the data and closes both writer and stream before the
	/// optional Steam Cloud upload, whose completion callback receives the same file name.
	/// </summary>
	public static void WriteToAIFile(AIData aiData, string inFileName, bool fromUserInput = false)
	{
        FileStream fStream = File.Create(inFileName);
        BinaryWriter writer = new BinaryWriter(fStream);

        if (fStream != null && fStream.CanWrite && writer != null)
        {
            WriteToBinary(aiData, writer);
        }

        writer.Close();
        fStream.Close();

        // Uploads on every user-triggered save, and otherwise on about one call in twenty, since
        // Random.value must fall below 0.05.
        if (fromUserInput || UnityEngine.Random.value < 0.05f)
        {
            PLNetworkManager.Instance.SteamCloud_WriteFileName(inFileName, delegate (RemoteStorageFileWriteAsyncComplete_t pCallback, bool bIOFailure) { OnWriteSteamFile(pCallback, bIOFailure, inFileName); });
        }
	}


    /// <summary>
    /// Runs when an upload finishes: aligns the local file's timestamp with the remote copy and
    /// logs Steam's result code.
    /// </summary>
    static void OnWriteSteamFile(RemoteStorageFileWriteAsyncComplete_t pCallback, bool bIOFailure, string inFileName)
	{
        PLNetworkManager.SyncTimestampOnLocalFileToRemote(inFileName);
        Debug.Log("OnRemoteFileWriteAsyncComplete: " + pCallback.m_eResult.ToString());
    }

    /// <summary>
    /// Handles a finished cloud read: on an IO failure it only logs; on an OK result it copies
    /// m_cubRead bytes and, if that call reports success, overwrites the local file and syncs its
    /// timestamp. Other results are only logged.
    /// </summary>
    static void OnReadSteamFile(RemoteStorageFileReadAsyncComplete_t pCallback, bool bIOFailure, string inFileName)
    {
        Debug.Log("OnRemoteFileReadAsyncComplete: " + pCallback.m_eResult.ToString() + "      m_cubRead: " + pCallback.m_cubRead.ToString());
        
        if (bIOFailure)
        {
            Debug.Log("OnRemoteFileReadAsyncComplete:        bIOFailure: " + bIOFailure.ToString());
            return;
        }
        if (pCallback.m_eResult == EResult.k_EResultOK)
        {
            byte[] buf = new byte[pCallback.m_cubRead];

            bool worked = SteamRemoteStorage.FileReadAsyncComplete(pCallback.m_hFileReadAsync, buf, pCallback.m_cubRead);
            if (worked)
            {
                File.WriteAllBytes(inFileName, buf);
                PLNetworkManager.SyncTimestampOnLocalFileToRemote(inFileName);
            }

            Debug.Log("FileReadAsyncComplete called:" + "    result:" + worked.ToString());
        }
    }


    /// <summary>
    /// Opens the file read-only and parses it; a parse exception is logged and gives null, as does
    /// a version below 29. Only parsing sits inside the try, so an error opening the file reaches
    /// the caller.
    /// </summary>
    public static AIData ReadFromAIFile(string inFileName)
	{
        AIData aiData = null;

        FileStream fStream = File.Open(inFileName, FileMode.Open, FileAccess.Read);
        BinaryReader reader = new BinaryReader(fStream);

        if (fStream != null && fStream.CanRead && reader != null)
        {
            try
            {
                aiData = ReadBinary(reader);
            }
            catch (Exception ex)
            {
                aiData = null;
                Debug.Log("ReadFromAIFile EXCEPTION" + ex.Message);
            }
        }

        reader.Close();
        fStream.Close();

        return aiData;
    }

    /// <summary>
    /// Returns null for versions below 29; otherwise keeps the file's version in AIData.Version and
    /// sizes ClassData by the stored count, leaving slots marked -1 as null.
    /// </summary>
    public static AIData ReadBinary(BinaryReader reader)
    {
        LastAIFileLoadTime = Time.time;

        //SUPPORT OLD SAVE FILES BY CHECKING IF THIS INT VALUE IS OUT OF BOUNDS
        int file_ay_version_num = reader.ReadInt32();
        if (file_ay_version_num >= 29) // version 29 is the first one that should work
        {
            AIData aiData = new AIData();
            aiData.Version = file_ay_version_num;

            int c = reader.ReadInt32();
            aiData.ClassData = new AIDataIndividual[c];
            for (int i = 0; i < c; i++)
            {
                if (reader.ReadInt32() != -1)
                {
                    aiData.ClassData[i] = new AIDataIndividual();

                    aiData.ClassData[i].Priorities = PLAIIO.ReadListAIPriority(reader);

                    aiData.ClassData[i].CustomPawnAppearanceData_Male = CustomPawnData.Read(reader);
                    aiData.ClassData[i].CustomPawnAppearanceData_Female = CustomPawnData.Read(reader);
                    // Only version 37 and later store the Sylvassi and Robot records; older files
                    // get fresh defaults, so a version 36 file reads just two records here.
                    if (file_ay_version_num >= 37)
                    {
                        aiData.ClassData[i].CustomPawnAppearanceData_Sylvassi = CustomPawnData.Read(reader);
                        aiData.ClassData[i].CustomPawnAppearanceData_Robot = CustomPawnData.Read(reader);
                    }
                    else
                    {
                        aiData.ClassData[i].CustomPawnAppearanceData_Sylvassi = new CustomPawnData();
                        aiData.ClassData[i].CustomPawnAppearanceData_Robot = new CustomPawnData();
                    }

                    // Version 30 adds the name, 31 the gender flag and 36 the race; a version 30
                    // file therefore loads with Gender_IsMale false and RaceID 0.
                    if (file_ay_version_num >= 30)
                    {
                        aiData.ClassData[i].PlayerName = reader.ReadString();
                        if (file_ay_version_num >= 31)
                        {
                            aiData.ClassData[i].Gender_IsMale = reader.ReadBoolean();
                            if (file_ay_version_num >= 36)
                            {
                                aiData.ClassData[i].RaceID = reader.ReadInt32();
                            }
                            else
                            {
                                // The int overload of Random.Range excludes its upper bound, so
                                // the race is 0, 1 or 2.
                                aiData.ClassData[i].RaceID = UnityEngine.Random.Range(0, 3);
                            }
                        }
                    }
                    else
                    {
                        // Files older than version 30 get a default name and gender by slot, where
                        // slot i is compared with class i + 1; a slot matching no case keeps an
                        // empty name.
                        switch (i + 1)
                        {
                            case (int)EClass.Pilot:
                                aiData.ClassData[i].PlayerName = "PiBot";
                                aiData.ClassData[i].Gender_IsMale = true;
                                break;
                            case (int)EClass.Science:
                                aiData.ClassData[i].PlayerName = "SciBot";
                                aiData.ClassData[i].Gender_IsMale = false;
                                break;
                            case (int)EClass.Weapons:
                                aiData.ClassData[i].PlayerName = "WeapBot";
                                aiData.ClassData[i].Gender_IsMale = false;
                                break;
                            case (int)EClass.Engineer:
                                aiData.ClassData[i].PlayerName = "EngBot";
                                aiData.ClassData[i].Gender_IsMale = true;
                                break;
                        }
                    }
                }
            }
            return aiData;
        }
        return null;
    }

    /// <summary>
    /// Writes the key count, then for each key the key, its item count and every item; ReadMultimap
    /// reads the same layout and needs T to have a parameterless constructor.
    /// </summary>
    private static void WriteMultimap<T>(PLMultiMap<T> inMap, BinaryWriter inWriter) where T : PLBinarySerializable
    {
        int c = 0;
        foreach (int key in inMap.Keys)
        {
            c++;
        }

        inWriter.Write(c);
        foreach (int key in inMap.Keys)
        {
            inWriter.Write(key);
            inWriter.Write(inMap[key].Count);

            foreach (T pri in inMap[key])
            {
                pri.Write(inWriter);
            }
        }
    }

    /// <summary>
    /// Same layout as WriteMultimap, except each item is prefixed with its MetadataType so the
    /// reader can rebuild the right concrete type.
    /// </summary>
    private static void WritePriorityMetadata(PLMultiMap<PLPriorityMetadata> inMap, BinaryWriter inWriter)
    {
        int c = 0;
        foreach (int key in inMap.Keys)
        {
            c++;
        }

        inWriter.Write(c);
        foreach (int key in inMap.Keys)
        {
            inWriter.Write(key);
            inWriter.Write(inMap[key].Count);

            foreach (PLPriorityMetadata md in inMap[key])
            {
                inWriter.Write(md.MetadataType);
                md.Write(inWriter);
            }
        }
    }

    private static PLMultiMap<PLPriorityMetadata> ReadPriorityMetadata(BinaryReader inReader)
    {
        PLMultiMap<PLPriorityMetadata> retMap = new PLMultiMap<PLPriorityMetadata>();

        int c = inReader.ReadInt32();
        for(int i = 0; i < c; i++)
        {
            int key = inReader.ReadInt32();
            int c2 = inReader.ReadInt32();
            for(int j = 0; j < c2; j++)
            {
                // The tag picks the concrete class through CreateFromType before that object reads
                // its own fields.
                PLPriorityMetadata md = PLPriorityMetadata.CreateFromType(inReader.ReadInt32());
                md.Read(inReader);
                retMap.Add(key, md);
            }
        }

        return retMap;
    }

    private static PLMultiMap<T> ReadMultimap<T>(BinaryReader inReader) where T : PLBinarySerializable, new()
    {
        PLMultiMap<T> retMap = new PLMultiMap<T>();

        int c = inReader.ReadInt32();
        for (int i = 0; i < c; i++)
        {
            int key = inReader.ReadInt32();
            int c2 = inReader.ReadInt32();
            for (int j = 0; j < c2; j++)
            {
                // Each item is created empty and then filled from the stream by its own Read.
                T createdObj = new T();
                createdObj.Read(inReader);
                retMap.Add(key, createdObj);
            }
        }

        return retMap;
    }

    /// <summary>
    /// Writes the pair count followed by each key and value as ints.
    /// </summary>
    private static void WriteDictionaryIntInt (Dictionary<int, int> inDictionary, BinaryWriter inWriter)
    {
        int c = 0;
        foreach (int key in inDictionary.Keys)
        {
            c++;
        }

        inWriter.Write(c);
        foreach (int key in inDictionary.Keys)
        {
            inWriter.Write(key);
            inWriter.Write(inDictionary[key]);
        }
    }

    private static Dictionary<int, int> ReadDictionaryIntInt(BinaryReader inReader)
    {
        Dictionary<int, int> retDictionary = new Dictionary<int, int>();

        int c = inReader.ReadInt32();
        for (int i = 0; i < c; i++)
        {
            int key = inReader.ReadInt32();
            int val = inReader.ReadInt32();
            // Add throws if a key repeats in the stream, so a duplicated key aborts the read.
            retDictionary.Add(key, val);
        }

        return retDictionary;
    }

    /// <summary>
    /// Writes the entry count, then each key followed by the full AIPriority record; every value
    /// must be non-null.
    /// </summary>
    private static void WriteDictionaryIntAIPriority(Dictionary<int, AIPriority> inDictionary, BinaryWriter inWriter)
    {
        int c = 0;
        foreach (int key in inDictionary.Keys)
        {
            c++;
        }

        inWriter.Write(c);
        foreach (int key in inDictionary.Keys)
        {
            inWriter.Write(key);
            inDictionary[key].Write(inWriter);
        }
    }

    private static Dictionary<int, AIPriority> ReadDictionaryIntAIPriority(BinaryReader inReader)
    {
        Dictionary<int, AIPriority> retDictionary = new Dictionary<int, AIPriority>();

        int c = inReader.ReadInt32();
        for (int i = 0; i < c; i++)
        {
            int key = inReader.ReadInt32();
            // Each value is rebuilt by AIPriority.Read, so it receives a new PriID.
            AIPriority val = AIPriority.Read(inReader);
            retDictionary.Add(key, val);
        }

        return retDictionary;
    }

    /// <summary>
    /// Writes the count then each priority's record with no presence markers, so list entries must
    /// be non-null; ReadListAIPriority mirrors this.
    /// </summary>
    private static void WriteListAIPriority(List<AIPriority> inList, BinaryWriter inWriter)
    {
        inWriter.Write(inList.Count);
        foreach (AIPriority priority in inList)
        {
            priority.Write(inWriter);
        }
    }

    private static List<AIPriority> ReadListAIPriority (BinaryReader inReader)
    {
        List<AIPriority> retList = new List<AIPriority>();

        int c = inReader.ReadInt32();
        for (int i = 0; i < c; i++)
        {
            retList.Add(AIPriority.Read(inReader));
        }

        return retList;
    }
}
