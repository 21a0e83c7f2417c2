/*
 * Runs a persistent full-screen loading overlay that fades to black and then drains a first-in,
 * first-out queue of PLLoadRequest items while the screen is covered. LoadThis enqueues a request
 * and clears IsLoaded, which starts the fade-in. Once the screen is fully black, Update executes
 * up to BatchSize requests per frame, but only while no spawned object is still loading. After the
 * queue has stayed idle for over half a second, IsLoaded is set and the overlay fades out.
 */
using ExitGames.Client.Photon;
using System.Collections.Generic;
using UnityEngine;

public class PLLoader : MonoBehaviour
{
    public static PLLoader Instance;

    public Texture2D LoadingTexture;

    public Texture2D BlackPixel;

    public GUIStyle LoadingTextStyle;

    private List<PLLoadRequest> AllLoadRequests = new List<PLLoadRequest>();

    private List<GameObject> AllActiveLoadingObjects = new List<GameObject>();

    /// <summary>
    /// This is the number of requests executed per frame when nothing is pending. At 2, a queue of
    /// 5 takes three frames, and more if spawned objects are still loading.
    /// </summary>
    private int BatchSize = 2;

    public bool IsLoaded;

    public bool IsWaitingOnNetwork;

    private float Progress;

    private bool TrackingProgress;

    private float LastSetProgressTime;

    public bool ForceIsLoaded;

    private PLLoadRequest LastRequest;

    private int countLoad;

    private Material ColorMat;

    private float FadeAmt = 1f;

    private string LoadText = "";

    private float LoadedTime;

    private float LoadingTime;

    public float GetFadeAmt()
    {
        return FadeAmt;
    }

    private void Awake()
    {
        Instance = this;
        Object.DontDestroyOnLoad(base.gameObject);
        ColorMat = Resources.Load("ColorMat") as Material;
        ForceIsLoaded = false;
    }

    private void Update()
    {
        // The progress display expires if SetProgress has not been called for 60 seconds.
        if (TrackingProgress && Time.time - LastSetProgressTime > 60f)
        {
            TrackingProgress = false;
        }
        float num = 1f;
        // A SlowFade request at the head of the queue halves the fade-in rate: at 2 per second the
        // screen reaches full black in 0.5 s, and slowed it takes 1 s.
        if (AllLoadRequests.Count > 0 && AllLoadRequests[0] != null && AllLoadRequests[0].SlowFade)
        {
            num = 0.5f;
        }
        if (!IsLoaded || IsWaitingOnNetwork)
        {
            FadeAmt += Time.unscaledDeltaTime * 2f * num;
            // LoadingTime is zero only on the first loading frame, so a new tip is picked once per
            // loading session.
            if (LoadingTime == 0f)
            {
                LoadText = PLLocalize.Localize(PLNetworkManager.Instance.GetNextTipString(), false);
            }
            LoadingTime += Mathf.Min(0.08f, Time.unscaledDeltaTime);
        }
        else
        {
            LoadingTime = 0f;
            FadeAmt -= Time.unscaledDeltaTime * 2f;
        }
        FadeAmt = Mathf.Clamp01(FadeAmt);
        if (!(FadeAmt >= 1f))
        {
            return;
        }
        for (int i = 0; i < AllActiveLoadingObjects.Count; i++)
        {
            GameObject gameObject = AllActiveLoadingObjects[i];
            if (gameObject != null)
            {
                PLLoaderNotify component = gameObject.GetComponent<PLLoaderNotify>();
                // An entry is dropped when it is destroyed, lacks a notifier, or reports loaded.
                // Stepping i back after RemoveAt keeps the next element from being skipped.
                if (component == null || component.IsLoaded)
                {
                    if (component != null)
                    {
                        Object.Destroy(component);
                    }
                    AllActiveLoadingObjects.RemoveAt(i);
                    i--;
                }
            }
            else
            {
                AllActiveLoadingObjects.RemoveAt(i);
                i--;
            }
        }
        if (AllActiveLoadingObjects.Count == 0)
        {
            for (int j = 0; j < BatchSize; j++)
            {
                if (AllLoadRequests.Count != 0 && PLNetworkManager.Instance != null)
                {
                    LastRequest = AllLoadRequests[0];
                    GameObject gameObject2 = LastRequest.Execute();
                    if (gameObject2 != null)
                    {
                        AllActiveLoadingObjects.Add(gameObject2);
                    }
                    countLoad++;
                    AllLoadRequests.RemoveAt(0);
                }
                else if (!IsLoaded)
                {
                    LoadedTime += Mathf.Min(0.05f, Time.unscaledDeltaTime);
                    break;
                }
            }
        }
        else
        {
            // Any object that is still loading resets the idle timer, so completion needs a
            // continuous quiet half second.
            LoadedTime = 0f;
        }
        if (LoadedTime > 0.5f)
        {
            LoadedTime = 0f;
            IsLoaded = true;
        }
    }

    private void OnGUI()
    {
        GUI.depth = -50;
        // Alpha reaches 1 once FadeAmt is about 0.91, so the overlay turns opaque slightly before
        // queue work begins.
        GUI.color = new Color(1f, 1f, 1f, Mathf.Clamp01(FadeAmt * 1.1f));
        GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), BlackPixel);
        if (FadeAmt >= 1f && LoadingTime > 1f)
        {
            string text = LoadText + "\n\n";

            if (IsWaitingOnNetwork && !PhotonNetwork.isMasterClient)
            {
                text += PLLocalize.Localize("Syncing Game State", false);
            }
            else
            {
                text += PLLocalize.Localize("Loading", false);
            }

            if (TrackingProgress)
            {
                // Progress is read as a 0..1 fraction, so a value of 0.456 shows as 46%.
                text += " " + (Mathf.Clamp01(Progress) * 100f).ToString("0") + "%";
            }
            int num = 0;
            // This cycles between 0 and 3 dots over time: at LoadingTime 1.2, 4.8 % 3 = 1.8, which
            // rounds to 2.
            num = Mathf.RoundToInt(LoadingTime * 4f % 3f);
            for (int i = 0; i < num; i++)
            {
                text += " .";
            }
            GUI.Label(new Rect(0f, 0f, (float)Screen.width * 0.8f, Screen.height), text, LoadingTextStyle);
        }
        GUI.color = Color.white;
    }

    public void ResetProgress()
    {
        TrackingProgress = false;
        Progress = 0f;
    }

    public void SetProgress(float percent)
    {
        TrackingProgress = true;
        Progress = percent;
        LastSetProgressTime = Time.time;
    }

    public void ClearAllLoadingRequests()
    {
        AllLoadRequests.Clear();
        AllActiveLoadingObjects.Clear();
    }

    public void LoadThis(PLLoadRequest inRequest)
    {
        AllLoadRequests.Add(inRequest);
        IsLoaded = false;
    }

    public void OnNewObjectAwake(GameObject inGO)
    {
        AllActiveLoadingObjects.Add(inGO);
    }
}
