/*
 * Holds one unit of deferred work for PLLoader: instantiating a prefab, loading a level by ID, or
 * calling one of three custom callbacks with stored arguments. Each constructor fills only the
 * fields its kind needs and sets the matching flag. Execute later reads those flags and runs
 * exactly one kind. Only the prefab kind returns an object, which the loader then waits on until
 * its PLLoaderNotify reports loaded.
 */
using ExitGames.Client.Photon;
using UnityEngine;

public class PLLoadRequest
{
    public delegate void OnObjectCreateDel(GameObject inObj);

    public GameObject Prefab;

    public Vector3 Pos;

    public Quaternion Rot;

    public Transform Parent;

    public OnObjectCreateDel OnObjectCreate;

    public bool SlowFade;

    public int LevelID;

    public bool IsLevelRequest;

    public int Custom_Data0;

    public int Custom_Data1;

    public Vector3 Custom_Data1_Vec;

    public bool Custom_Data2;

    public CustomRequestExecuteFuntion MyCustomFunc;

    public CustomRequestExecuteFuntion2 MyCustomFunc2;

    public CustomRequestExecuteFuntion3 MyCustomFunc3;

    public bool IsCustomRequest;

    public bool IsCustomRequest2;

    public bool IsCustomRequest3;

    public GameObject FinalObject;

    public PLLoadRequest(GameObject inPrefab, Vector3 inPos, Quaternion inRot, OnObjectCreateDel inObjCreate, Transform inParent = null)
    {
        Prefab = inPrefab;
        Pos = inPos;
        Rot = inRot;
        Parent = inParent;
        OnObjectCreate = inObjCreate;
        IsLevelRequest = false;
    }

    public PLLoadRequest(int inLevel)
    {
        LevelID = inLevel;
        IsLevelRequest = true;
    }

    public PLLoadRequest(CustomRequestExecuteFuntion inCustomFunc, int inData0, int inData1)
    {
        Custom_Data0 = inData0;
        Custom_Data1 = inData1;
        MyCustomFunc = inCustomFunc;
        IsCustomRequest = true;
    }

    public PLLoadRequest(CustomRequestExecuteFuntion2 inCustomFunc, int inData0, Vector3 inData1)
    {
        Custom_Data0 = inData0;
        Custom_Data1_Vec = inData1;
        MyCustomFunc2 = inCustomFunc;
        IsCustomRequest2 = true;
    }

    public PLLoadRequest(CustomRequestExecuteFuntion3 inCustomFunc, int inData0, int inData1, bool inData2)
    {
        Custom_Data0 = inData0;
        Custom_Data1 = inData1;
        Custom_Data2 = inData2;
        MyCustomFunc3 = inCustomFunc;
        IsCustomRequest3 = true;
    }

    /// <summary>
    /// Flags are checked in a fixed order: custom 3, then 2, then 1, then level, then prefab. Each
    /// constructor sets at most one flag, so the order only matters if flags are changed
    /// afterwards.
    /// </summary>
    public GameObject Execute()
    {
        if (IsCustomRequest3)
        {
            MyCustomFunc3?.Invoke(Custom_Data0, Custom_Data1, Custom_Data2);
            return null;
        }
        if (IsCustomRequest2)
        {
            MyCustomFunc2?.Invoke(Custom_Data0, Custom_Data1_Vec);
            return null;
        }
        if (IsCustomRequest)
        {
            MyCustomFunc?.Invoke(Custom_Data0, Custom_Data1);
            return null;
        }
        if (IsLevelRequest)
        {
            // When either manager is missing, the level load is skipped without error, and null is
            // still returned so the loader moves on.
            if (PLNetworkManager.Instance != null && PLEncounterManager.Instance != null)
            {
                PLNetworkManager.Instance.LoadLevel(LevelID);
                if (LevelID == PLGlobal.MainMenuLevelID)
                {
                    PLNetworkManager.Instance.MainMenu.Open();
                    PLNetworkManager.Instance.MainMenu.MainMenuEnabled = true;
                }
            }
            return null;
        }
        GameObject gameObject = Object.Instantiate(Prefab, Pos, Rot);
        gameObject.transform.parent = Parent;
        FinalObject = gameObject;
        // Adding PLLoaderNotify lets the loader keep the loading screen up until this object has
        // started and rendered.
        FinalObject.AddComponent<PLLoaderNotify>();
        // The callback runs after parenting, so it sees the object already in its final place in
        // the hierarchy.
        OnObjectCreate(FinalObject);
        return FinalObject;
    }
}
