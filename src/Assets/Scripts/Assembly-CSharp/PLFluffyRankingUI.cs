/*
 * Draws a world-space leaderboard on the ship's UI canvas for a biscuit-selling contest. It shows
 * rival ships ranked by biscuits sold, the local crew ranked by sales since the last warp, a
 * progress bar toward 5000, and a crown beside the winner. Update hides or shows the board, builds
 * the root and header on first use, then calls UpdateRivals and UpdateCrew before refreshing the
 * bar and applying the chaos cutoff. The master client reads contest numbers from PLServer, while
 * other clients read the active ship's numbers from values received in OnPhotonSerializeView.
 * SortedFBRivalList is rebuilt every frame, and the cachedRivalOrder snapshot (taken on the first
 * multi-entry frame and again on each warp) is the baseline for rank-change arrows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PLFluffyRankingUI : PLMonoBehaviour
{
    //Lifetime
    private PLFluffyShipInfo MyShipInfo;


    //State
    private int Client_VirtualPSIList_ActivePSI_BisSold;
    private bool Client_VirtualPSIList_ActivePSI_WonFBContest;


    //Helper class
    public class RankingUIElement_Rival
    {
        //Lifetime
        public PLPersistantShipInfo_FBRival PSI;
        /// <summary>
        /// Parent object of all this row's texts and images; it is set to null once destroyed so
        /// the list cleanup can drop the row.
        /// </summary>
        public GameObject Root;

        //Local State
        public int LastActivationFrame;
        /// <summary>
        /// Zero-based position in SortedFBRivalList for the current frame; it is used for layout,
        /// column wrapping and rank-change deltas.
        /// </summary>
        public int Rank;
        /// <summary>
        /// Fade level from 0 to 1; new rows start at 0 and fade in over about one second.
        /// </summary>
        public float Alpha;
        /// <summary>
        /// False until the first layout pass, which snaps the row into place instead of lerping it
        /// from the origin.
        /// </summary>
        public bool InitCompleted;
        /// <summary>
        /// Name colour chosen by ShowRankingUIForShip before fading and the chaos tint, so the tint
        /// can be undone each frame.
        /// </summary>
        public Color OriginalNameColor;

        //References
        public Text Score;
        public Text Quip;
        public Text RankLabel;
        public Text Name;
        public Image RankDelta_Arrow;
        public Text RankDelta_Label;
    }

    /// <summary>
    /// Rival rows currently on screen, one per PSI, matched by reference in
    /// GetRankingUIElementForPSI.
    /// </summary>
    private List<RankingUIElement_Rival> DisplayedRankingUIElements_Rivals = new List<RankingUIElement_Rival>();
    /// <summary>
    /// Rivals of this frame in ranked order, the active PSI included; cleared and refilled at the
    /// start of every UpdateRivals.
    /// </summary>
    private List<PLPersistantShipInfo_FBRival> SortedFBRivalList = new List<PLPersistantShipInfo_FBRival>();
    public List<PLPersistantShipInfo_FBRival> GetSortedFBRivalList()
    {
        return SortedFBRivalList;
    }


    //Other State
    private float LastUpdatedTime_SortedFBRivalList;
    private bool SendNewPSIListToClients = true;
    /// <summary>
    /// Starts far in the past so the 120-second wait for the first quip refresh is already over.
    /// </summary>
    private float LastQuipUpdateTime = -999f;
    /// <summary>
    /// Cleared after the first frame with more than one displayed rival, when the first baseline
    /// order is stored.
    /// </summary>
    private bool shouldRunFirstCachedRivalOrderUpdate = true;

    /// <summary>
    /// Canvas object that parents every element of the board; Update creates it when it is null and
    /// turns it on or off as a whole.
    /// </summary>
    public GameObject MyShipUIRootTransform;


    //PSIs
    private PLPersistantShipInfo_FBRival myActivePSI;
    /// <summary>
    /// Locally owned PSI, reused across frames, that UpdateRivals fills from server or network
    /// values whenever this ship has no persistent PSI to use directly.
    /// </summary>
    private PLPersistantShipInfo_FBRival myInternalPSI;
    public PLPersistantShipInfo_FBRival GetMyActivePSI()
    {
        return myActivePSI;
    }

    /// <summary>
    /// Ranked order saved at the last warp (or the first multi-entry frame); a row's index here
    /// minus its current rank gives the arrow and number beside it.
    /// </summary>
    private PLPersistantShipInfo_FBRival[] cachedRivalOrder;


    //Helper class
    public class RankingUIElement_Crew
    {
        //Lifetime
        public PLPlayer Player;
        /// <summary>
        /// Total from PLServer.PlayersToBiscuitsSoldSinceWarp for this player, used as the crew
        /// sort key.
        /// </summary>
        public int BiscuitsSold;
        public GameObject Root;

        //Local State
        public int LastActivationFrame;

        //References
        public Text Rank;
        public Text Score;
        public Text Name;
    }

    /// <summary>
    /// Crew rows on screen, one per PLPlayer, matched by reference in GetElementForCrew.
    /// </summary>
    private List<RankingUIElement_Crew> DisplayedRankingUIElements_Crew = new List<RankingUIElement_Crew>();



    //References
    private Text RootTitle;
    private Image CurrentProgressFill;
    private Text CurrentProgressValue;
    private Image CrownImage;


    //Settings
    private const float ProgressUI_Width = 1200f;


    //Other state
    private bool startedToxicAttack;
    private Texture2D crownSprite;


    protected override void Start()
    {
        base.Start();
        // Loads the crown texture early because CreateTitleAndProgressUI builds the crown sprite
        // from it later.
        crownSprite = Resources.Load("Icons/Crown") as Texture2D;
        // The ship is looked up on a parent first, then through a parent PLShipConnection; if both
        // fail MyShipInfo stays null and Update does nothing.
        MyShipInfo = GetComponentInParent<PLFluffyShipInfo>();
        if (MyShipInfo == null)
        {
            PLShipConnection plshipConnection = GetComponentInParent<PLShipConnection>();
            if (plshipConnection != null)
            {
                MyShipInfo = plshipConnection.MyShip as PLFluffyShipInfo;
            }
        }
    }


    //Update helper functions
    private void UpdateRivals()
    {
        // Rebuilds the ranked rival list from scratch, gives each entry a row, fades out rows that
        // were not refreshed, lays rows out in columns of 15, updates rank-change arrows, and
        // moves the crown to the winner's row.
        SortedFBRivalList.Clear();

        //Fill SortedFBRivalList with something useful
        if (!PhotonNetwork.isMasterClient)
        {
            if (myInternalPSI == null)
            {
                myInternalPSI = new PLPersistantShipInfo_FBRival();
            }
            myInternalPSI.BiscuitsSold = Client_VirtualPSIList_ActivePSI_BisSold;
            myInternalPSI.WonFBContest = Client_VirtualPSIList_ActivePSI_WonFBContest;
            myInternalPSI.ShipName = MyShipInfo.ShipNameValue;
            myActivePSI = myInternalPSI;
        }
        else if (MyShipInfo == PLEncounterManager.Instance.PlayerShip)
        {
            if (myInternalPSI == null)
            {
                myInternalPSI = new PLPersistantShipInfo_FBRival();
            }
            myInternalPSI.WonFBContest = PLServer.Instance.PlayerCrew_WonFBContest;
            // After the contest ends the count frozen at its end is shown, so later sales do not
            // change the ranking.
            if (PLServer.Instance.BiscuitContestIsOver)
            {
                myInternalPSI.BiscuitsSold = (int)PLServer.Instance.PlayerCrew_BiscuitsSold_WhenContestEnded;
            }
            else
            {
                myInternalPSI.BiscuitsSold = (int)PLServer.Instance.PlayerCrew_BiscuitsSold;
            }
            myInternalPSI.ShipName = MyShipInfo.ShipNameValue;
            myActivePSI = myInternalPSI;
        }
        else
        {
            // Any other ship on the master uses its own persistent info; the cast gives null when
            // that info is not a rival PSI, and then no active entry is added.
            myActivePSI = MyShipInfo.PersistantShipInfo as PLPersistantShipInfo_FBRival;
        }

        if (myActivePSI != null)
        {
            SortedFBRivalList.Add(myActivePSI);
        }

        // The master takes every rival PSI known to the server and skips the active one so it is
        // not listed twice; clients take the server's virtual list as it is.
        if (PhotonNetwork.isMasterClient)
        {
            foreach (PLPersistantShipInfo psi in PLServer.Instance.AllPSIs)
            {
                if (psi != null)
                {
                    PLPersistantShipInfo_FBRival fbPSI = psi as PLPersistantShipInfo_FBRival;

                    if (fbPSI != null && fbPSI != myActivePSI)
                    {
                        SortedFBRivalList.Add(fbPSI);
                    }
                }
            }
        }
        else
        {
            SortedFBRivalList.AddRange(PLServer.Instance.Client_VirtualPSIList);
        }

        // SortRivals orders by biscuits sold, highest first; the list index then becomes each
        // ship's rank.
        SortedFBRivalList.Sort(SortRivals);


        //Draw an element for each rival
        for (int i = 0; i < SortedFBRivalList.Count; i++)
        {
            // Both rank arguments are the same index, so the label shows index + 1, for example
            // "#1" for index 0.
            ShowRankingUIForShip(SortedFBRivalList[i], i, i, SortedFBRivalList[i] == myActivePSI);
        }


        //Maintenance
        if (PhotonNetwork.isMasterClient && (Time.time - LastQuipUpdateTime > 120f) && Random.Range(0, 100) == 0)
        {
            LastQuipUpdateTime = Time.time;
            SendNewPSIListToClients = true;

            foreach (var item in DisplayedRankingUIElements_Rivals)
            {
                if (item != null && item.PSI != null)
                {
                    if (item.PSI.IsShipDestroyed)
                    {
                        // Destroyed ships always get the offline notice instead of a quip.
                        item.PSI.CurrentQuipStringToDisplay = PLLocalize.Localize("TAKEN OFFLINE FOR SPECIAL TRAINING", false);
                    }
                    else 
                    {
                        bool found = false;
                        // Other rivals get a 50% chance of a quip; the active ship never does. The
                        // first opening line of the ship's actor data that passes its requirements
                        // is used, with a random text option from that line.
                        if (Random.Range(0, 2) == 0 && item.PSI != myActivePSI)
                        {
                            ActorTypeData ship = PLCampaignIO.Instance.GetActorTypeData(item.PSI.GetQuipActorID());

                            if (ship != null)
                            {
                                foreach (LineData quip in ship.OpeningLines)
                                {
                                    if (quip != null && quip.PassesRequirements(null, item.PSI, this))
                                    {
                                        item.PSI.CurrentQuipStringToDisplay = quip.TextOptions[Random.Range(0, quip.TextOptions.Count)];
                                        found = true;
                                        break;
                                    }
                                }
                            }
                        }
                        if (!found)
                        {
                            // A rival with no matching line, or one that lost the coin toss, gets
                            // an empty quip, which clears any earlier one.
                            item.PSI.CurrentQuipStringToDisplay = "";
                        }                        
                    }                    
                }
            }
        }



        //Update rival elements - positions, alpha, message (quip), etc.
        int entriesPerColumn = 15;
        float verticalSpacing = 65f;
        // 15 rows × 65 units = 975, so rows start at half that, 487.5, and step down 65 per live
        // row.
        float startingY = entriesPerColumn * verticalSpacing;
        float offsetY = startingY * 0.5f;


        //Process/destroy stale elements
        foreach (var item in DisplayedRankingUIElements_Rivals)
        {
            if (item != null)
            {
                // Rows skipped for more than 2 frames lose alpha at one unit per second and are
                // destroyed at 0; rows that are still refreshed fade back up toward 1.
                if (Time.frameCount - item.LastActivationFrame > 2)
                {
                    item.Alpha -= Time.deltaTime;
                    if (item.Alpha <= 0f)
                    {
                        SendNewPSIListToClients = true;
                        Destroy(item.Root);
                        item.Root = null;
                    }
                }
                else
                {
                    item.Alpha = Mathf.Clamp(item.Alpha + Time.deltaTime, 0f, 1f);
                }

                item.Name.color = PLInGameUI.FromAlpha(item.Name.color, item.Alpha);
                // Score, rank and quip copy the name's whole colour, not just its alpha, so they
                // share the tint set by ShowRankingUIForShip.
                item.Score.color = item.Name.color;
                item.RankLabel.color = item.Name.color;
                item.Quip.color = item.Name.color;
            }
        }

        // Drops rows destroyed above, then orders what is left by rank for the layout pass.
        DisplayedRankingUIElements_Rivals.RemoveAll(item => item == null || item.Root == null);
        DisplayedRankingUIElements_Rivals.Sort(SortRankingUIElements);

        if (shouldRunFirstCachedRivalOrderUpdate)
        {
            // Waits until at least two rows exist so the first baseline is not taken from a
            // single-entry list.
            if (DisplayedRankingUIElements_Rivals.Count > 1)
            {
                shouldRunFirstCachedRivalOrderUpdate = false;
                cachedRivalOrder = SortedFBRivalList.ToArray();
            }
        }
        

        RankingUIElement_Rival winningElement = null;
        
        // Rows in rank order take successive slots; only live rows (refreshed within 2 frames)
        // move the offset down, so fading rows share the next slot.
        foreach (var item in DisplayedRankingUIElements_Rivals)
        {
            if (item != null)
            {
                Vector3 barPos = new Vector3(0f, offsetY, 0f);
                Quaternion barRot = Quaternion.identity;

                // If several rows have won, the last one in rank order gets the crown.
                if (item.PSI != null && item.PSI.WonFBContest)
                {
                    winningElement = item;
                }
                
                if (!item.InitCompleted)
                {
                    item.InitCompleted = true;
                    item.Root.transform.localPosition = barPos;
                    item.Root.transform.localRotation = barRot;
                }
                else
                {
                    //Smoothly transitions
                    item.Root.transform.localPosition = Vector3.Lerp(item.Root.transform.localPosition, barPos, Mathf.Clamp01(Time.deltaTime * 2f));
                    item.Root.transform.localRotation = Quaternion.Lerp(item.Root.transform.localRotation, barRot, Mathf.Clamp01(Time.deltaTime * 2f));                   
                }

                if (Time.frameCount - item.LastActivationFrame < 2)
                {
                    offsetY -= verticalSpacing;
                }

                // After the row whose rank is a positive multiple of 15 is placed, the offset goes
                // back to the top, so rank 0 sits at 487.5, rank 15 at -487.5, and rank 16 at
                // 487.5 again.
                if (item.Rank > 0 && item.Rank % entriesPerColumn == 0)
                {
                    offsetY = startingY * 0.5f;
                }

                //Update the rank-change indicator (the green/red arrow and number)
                int index = item.PSI != null && cachedRivalOrder != null ? System.Array.IndexOf(cachedRivalOrder, item.PSI) : -1;
                if (item.PSI != null && !item.PSI.IsShipDestroyed && index != -1)
                {
                    // Positive means the ship has risen: a ship at baseline index 4 that now has
                    // rank 1 gives 3, shown green with the arrow turned 180° and the label "3"; a
                    // ship that fell shows red.
                    int deltaRank = index - item.Rank;

                    item.RankDelta_Arrow.enabled = deltaRank != 0;
                    item.RankDelta_Label.enabled = deltaRank != 0;

                    item.RankDelta_Arrow.color = deltaRank > 0 ? Color.green : Color.red;
                    item.RankDelta_Label.color = item.RankDelta_Arrow.color;

                    item.RankDelta_Arrow.transform.localEulerAngles = new Vector3(0f, 0f, deltaRank > 0 ? 180f : 0f);

                    PLGlobal.SafeLabelSetText(item.RankDelta_Label, Mathf.Abs(deltaRank).ToString());
                }
                else
                {
                    item.RankDelta_Arrow.enabled = false;
                    item.RankDelta_Label.enabled = false;
                }
            }
        }

        // CrownImage only exists after CreateTitleAndProgressUI, which Update runs before the
        // first UpdateRivals.
        PLGlobal.SafeGameObjectSetActive(CrownImage.gameObject, winningElement != null);

        if (winningElement != null)
        {
            // The crown is set at a fixed x and follows the winning row's current y, so it moves
            // with the row as it lerps.
            CrownImage.rectTransform.anchoredPosition3D = new Vector3(-480f, winningElement.Root.transform.localPosition.y, 0f);
        }
    }



    //Crew
    private void UpdateCrew()
    {
        // Keys are copied first because ShowCrew only reads the dictionary; a player ID that no
        // longer resolves to a player is skipped, so its row is not refreshed and is removed
        // below.
        List<int> keys = new List<int>(PLServer.Instance.PlayersToBiscuitsSoldSinceWarp.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            PLPlayer player = PLServer.Instance.GetPlayerFromPlayerID(keys[i]);
            if (player != null)
            {
                ShowCrew(player, PLServer.Instance.PlayersToBiscuitsSoldSinceWarp[keys[i]]);
            }
        }

        // Highest sales first; ties go to the higher player ID, or when a player is missing, to
        // the name text in reverse order. For example, sales 10, 7 and 7 from players 2, 5 and 9
        // give the order 2, 9, 5.
        DisplayedRankingUIElements_Crew.Sort((RankingUIElement_Crew a, RankingUIElement_Crew b) => {
            if (b.BiscuitsSold != a.BiscuitsSold) return b.BiscuitsSold.CompareTo(a.BiscuitsSold);
            return (a.Player != null && b.Player != null) ? b.Player.GetPlayerID().CompareTo(a.Player.GetPlayerID()) : b.Name.text.CompareTo(a.Name.text);
        });

        // Rows are stacked from y 300 down in steps of 50 at a fixed x of -1250, and only rows
        // refreshed this frame receive a slot and a rank number.
        float startPos = 300;
        int index = 1;
        foreach (var item in DisplayedRankingUIElements_Crew)
        {
            if (item != null)
            {
                if (Time.frameCount == item.LastActivationFrame)
                {
                    item.Root.transform.localPosition = new Vector3(-1250, startPos);
                    startPos -= 50f;
                    item.Rank.text = "#" + index.ToString();
                    index++;
                }
                else
                {
                    // Unlike rival rows, crew rows are removed in the same frame they stop being
                    // refreshed, with no fade.
                    Destroy(item.Root);
                    item.Root = null;
                }
            }
        }

        // Removes the rows whose Root was just destroyed.
        DisplayedRankingUIElements_Crew.RemoveAll(item => item == null || item.Root == null);
    }

    private void ShowCrew(PLPlayer player, int biscuitsSold)
    {
        // Reuses the player's row when one exists, so each player has at most one row.
        RankingUIElement_Crew element = GetElementForCrew(player);
        if (element == null)
        {
            element = CreateElementForCrew(player);
        }

        element.BiscuitsSold = biscuitsSold;
        element.LastActivationFrame = Time.frameCount;
        element.Score.text = biscuitsSold.ToString();
        // Player names are passed through the readable-string formatter before display.
        element.Name.text = PLReadableStringManager.Instance.GetFormattedResultFromInputString(player.GetPlayerName(false));
    }

    private RankingUIElement_Crew GetElementForCrew(PLPlayer player)
    {
        foreach (var item in DisplayedRankingUIElements_Crew)
        {
            if (item != null && item.Player == player)
            {
                return item;
            }
        }
        return null;
    }

    private RankingUIElement_Crew CreateElementForCrew(PLPlayer player)
    {
        RankingUIElement_Crew eli = new RankingUIElement_Crew();

        //Create the root node of this element
        eli.Root = new GameObject("RankingUIElement_Crew");
        // Parented to the board root, so MyShipUIRootTransform must already exist, which Update
        // guarantees before calling UpdateCrew.
        eli.Root.transform.SetParent(MyShipUIRootTransform.transform);
        eli.Root.transform.localPosition = Vector3.zero;
        eli.Root.transform.localRotation = Quaternion.identity;
        eli.Root.transform.localScale = Vector3.one;


        //Make rank number text
        eli.Rank = new GameObject("Rank", typeof(Text)).GetComponent<Text>();
        eli.Rank.transform.SetParent(eli.Root.transform);
        eli.Rank.transform.localPosition = Vector3.zero;
        eli.Rank.transform.localRotation = Quaternion.identity;
        eli.Rank.transform.localScale = Vector3.one;
        eli.Rank.font = PLGlobal.Instance.MainFont;
        eli.Rank.alignment = TextAnchor.UpperLeft;
        eli.Rank.fontSize = 30;
        eli.Rank.GetComponent<RectTransform>().anchoredPosition3D = eli.Rank.transform.localPosition;

        //Make name text
        eli.Name = new GameObject("Name", typeof(Text)).GetComponent<Text>();
        eli.Name.transform.SetParent(eli.Root.transform);
        eli.Name.transform.localPosition = new Vector3(280f, 0f);
        eli.Name.transform.localRotation = Quaternion.identity;
        eli.Name.transform.localScale = Vector3.one;
        eli.Name.font = PLGlobal.Instance.MainFont;
        eli.Name.fontSize = 25;
        eli.Name.alignment = TextAnchor.UpperLeft;
        eli.Name.GetComponent<RectTransform>().anchoredPosition3D = eli.Name.transform.localPosition;
        eli.Name.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 500);

        //Make Score text
        eli.Score = new GameObject("Score", typeof(Text)).GetComponent<Text>();
        eli.Score.transform.SetParent(eli.Root.transform);
        eli.Score.transform.localPosition = new Vector3(650f, 0f);
        eli.Score.transform.localRotation = Quaternion.identity;
        eli.Score.transform.localScale = Vector3.one;
        eli.Score.font = PLGlobal.Instance.MainFont;
        eli.Score.alignment = TextAnchor.UpperLeft;
        eli.Score.fontSize = 30;
        eli.Score.GetComponent<RectTransform>().anchoredPosition3D = eli.Score.transform.localPosition;

        eli.Player = player;

        DisplayedRankingUIElements_Crew.Add(eli);
        return eli;
    }


    //Update functions
    protected override void Update()
    {
        base.Update();

        // Nothing is drawn until Start has found the ship.
        if (MyShipInfo == null)
        {
            return;
        }

        // The board is hidden on the starmap, outside the local pawn camera mode, before the
        // ship's startup switch 0 is on, with no local pawn, or in exterior view; every later step
        // is skipped for that frame.
        if (PLStarmap.Instance.IsActive ||
            PLCameraSystem.Instance.CurrentCameraMode.GetModeString() != "LocalPawn" ||
            MyShipInfo.StartupSwitchBoard == null ||
            !MyShipInfo.StartupSwitchBoard.GetLateStatus(0) || 
            PLNetworkManager.Instance.MyLocalPawn == null ||
            PLNetworkManager.Instance.MyLocalPawn.ExteriorViewActive())
        {
            PLGlobal.SafeGameObjectSetActive(MyShipUIRootTransform, false);
            return;
        }
        else
        {
            PLGlobal.SafeGameObjectSetActive(MyShipUIRootTransform, true);
        }

        // The root is created after the visibility check, so on its first frame the set-active
        // call above runs while the root is still null.
        if (MyShipUIRootTransform == null)
        {
            MyShipUIRootTransform = new GameObject("FluffyRankingUIRoot", typeof(RectTransform));
            MyShipUIRootTransform.transform.SetParent(MyShipInfo.worldUiCanvas.transform);
            MyShipUIRootTransform.transform.position = base.transform.position;
            MyShipUIRootTransform.transform.localRotation = base.transform.rotation;
            // 0.16 of this object's world scale shrinks the canvas-unit layout to match the ship.
            MyShipUIRootTransform.transform.localScale = base.transform.lossyScale * 0.16f;

            CreateTitleAndProgressUI();
        }

        //Compensate for scale of parent, even in reflection...
        Vector3 scale = base.transform.lossyScale * 0.16f;
        if (PLServer.Instance != null)
        {
            if (PLServer.Instance.IsReflection_FlipIsActiveLocal)
            {
                scale.x = -scale.x;
            }
        }
        MyShipUIRootTransform.transform.localScale = scale;


        UpdateRivals();

        UpdateCrew();

        //UI Progress bar
        if (myActivePSI != null)
        {
            // The goal is fixed at 5000: for example 1250 sold gives 0.25 and a fill 300 units
            // wide, with the text "1,250 / 5,000".
            int total = 5000;
            float perc = myActivePSI.BiscuitsSold / (float)total;
            CurrentProgressFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, perc * ProgressUI_Width);
            CurrentProgressValue.text = myActivePSI.BiscuitsSold.ToString("N0") + " / " + total.ToString("N0");

            CurrentProgressFill.enabled = true;
            CurrentProgressValue.enabled = true;
        }
        else
        {
            CurrentProgressFill.enabled = false;
            CurrentProgressValue.enabled = false;
        }


        //Route chaos triggers
        if (MyShipInfo != null && myActivePSI != null)
        {
            // n is the rank index from which ships are eliminated and n2 the index from which
            // names turn red. With ChaosLevel 2, n = 17 − 4 = 13 and n2 = 17 − round(4.6) = 12, so
            // index 12 is only warned and index 13 onward is eliminated.
            int n = 17 - Mathf.RoundToInt(2f * PLServer.Instance.ChaosLevel);
            int n2 = 17 - Mathf.RoundToInt(2f * Mathf.Clamp(PLServer.Instance.ChaosLevel + 0.3f, 0f, 6f));

            for (int i = 0; i < SortedFBRivalList.Count; i++)
            {
                // Looks up the row for this rank; rows were created for every entry in
                // UpdateRivals earlier in the same frame.
                RankingUIElement_Rival element = GetRankingUIElementForPSI(SortedFBRivalList[i]);

                // The red warning only shows while the contest runs and the ship is still active;
                // otherwise the colour from ShowRankingUIForShip is restored with the row's
                // current fade.
                if (PLServer.Instance != null && !PLServer.Instance.BiscuitContestIsOver && !SortedFBRivalList[i].IsShipDestroyed)
                {
                    if (i >= n2)
                    {
                        element.Name.color = PLInGameUI.FromAlpha(Color.red, element.Alpha);
                    }
                    else
                    {
                        element.Name.color = PLInGameUI.FromAlpha(element.OriginalNameColor, element.Alpha);
                    }                    
                }
                else
                {
                    element.Name.color = PLInGameUI.FromAlpha(element.OriginalNameColor, element.Alpha);
                }

                // Elimination runs on the master only and stops once the contest ends.
                if (i >= n && PhotonNetwork.isMasterClient && !PLServer.Instance.BiscuitContestIsOver)
                {
                    if (SortedFBRivalList[i] == myActivePSI)
                    {
                        // When the eliminated entry is this ship, it is not destroyed; instead a
                        // one-time toxic gas attack starts, but not while the player ship is in
                        // warp.
                        if (!startedToxicAttack && PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp)
                        {
                            MyShipInfo.ToxicGasAttackActive = true;
                            startedToxicAttack = true;
                        }
                    }
                    else
                    {
                        // Eliminated rivals are flagged as destroyed, which on later frames dims
                        // their names, hides their arrows and gives them the offline quip.
                        SortedFBRivalList[i].IsShipDestroyed = true;
                    }
                }
            }
        }       
    }

    


    //Random helper funcs
    private void CreateTitleAndProgressUI()
    {
        //Make title text
        RootTitle = new GameObject("RootTitle").AddComponent<Text>();
        RootTitle.transform.SetParent(MyShipUIRootTransform.transform);
        RootTitle.transform.localPosition = new Vector3(-132f, 570f);
        RootTitle.transform.localRotation = Quaternion.identity;
        RootTitle.transform.localScale = Vector3.one;
        RootTitle.font = PLGlobal.Instance.MainFont;
        RootTitle.fontSize = 50;
        RootTitle.text = "Rankings";
        RootTitle.rectTransform.anchoredPosition3D = RootTitle.transform.localPosition;
        RootTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 400);
        RootTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 100);
        RootTitle.alignment = TextAnchor.MiddleLeft;

        CrownImage = new GameObject("Crown").AddComponent<Image>();
        CrownImage.transform.SetParent(MyShipUIRootTransform.transform);
        CrownImage.transform.localPosition = new Vector3(800f, 570f);
        CrownImage.transform.localRotation = Quaternion.identity;
        CrownImage.transform.localScale = Vector3.one;
        CrownImage.rectTransform.anchoredPosition3D = CrownImage.transform.localPosition;
        CrownImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 48);
        CrownImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 48);
        CrownImage.color = PLGlobal.Instance.Galaxy.FactionColors[3];
        // Uses the full 128×128 area of the crown texture loaded in Start, with a centred pivot.
        CrownImage.sprite = Sprite.Create(crownSprite, new Rect(0f, 0f, 128f, 128f), new Vector2(0.5f, 0.5f));

        //Make progress value bar
        float height = 40f;
        Image CurrentProgressFillBG = new GameObject("CurrentProgressFillBG").AddComponent<Image>();
        CurrentProgressFillBG.transform.SetParent(MyShipUIRootTransform.transform);
        CurrentProgressFillBG.transform.localPosition = new Vector3(600f, 570f);
        CurrentProgressFillBG.transform.localRotation = Quaternion.identity;
        CurrentProgressFillBG.transform.localScale = Vector3.one;
        CurrentProgressFillBG.rectTransform.anchoredPosition3D = CurrentProgressFillBG.transform.localPosition;
        CurrentProgressFillBG.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ProgressUI_Width);
        CurrentProgressFillBG.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        // Multiplying a Color by 0.5 halves all four channels, so the background is both darker
        // and more transparent than the fill.
        CurrentProgressFillBG.color = PLGlobal.Instance.Galaxy.FactionColors[3] * 0.5f;

        CurrentProgressFill = new GameObject("CurrentProgressFill").AddComponent<Image>();
        CurrentProgressFill.transform.SetParent(MyShipUIRootTransform.transform);
        CurrentProgressFill.transform.localPosition = new Vector3(600f, 570f);
        CurrentProgressFill.transform.localRotation = Quaternion.identity;
        CurrentProgressFill.transform.localScale = Vector3.one;
        CurrentProgressFill.rectTransform.anchoredPosition3D = CurrentProgressFill.transform.localPosition;
        CurrentProgressFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ProgressUI_Width);
        CurrentProgressFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        CurrentProgressFill.color = PLGlobal.Instance.Galaxy.FactionColors[3];

        //Set sizeDelta is locked ahead to 1200 (ProgressUI_Width)
        //Moved pivot to PosX = 0
        //Now the width is resized (based on percentage progress) and moved to accomodate
        //... this is to make it seem as if there's a left-to-right translation as the progress increases.
        CurrentProgressFill.rectTransform.pivot = new Vector3(0f, 0.5f);
        CurrentProgressFill.rectTransform.anchoredPosition = new Vector2(0f, y: 570);


        
        // The value text is centred over the bar and stays in place while the fill changes width.
        CurrentProgressValue = new GameObject("CurrentProgressValue").AddComponent<Text>();
        CurrentProgressValue.transform.SetParent(MyShipUIRootTransform.transform);
        CurrentProgressValue.transform.localPosition = new Vector3(600f, 570f);
        CurrentProgressValue.transform.localRotation = Quaternion.identity;
        CurrentProgressValue.transform.localScale = Vector3.one;
        CurrentProgressValue.font = PLGlobal.Instance.MainFont;
        CurrentProgressValue.fontSize = 20;
        CurrentProgressValue.text = "";
        CurrentProgressValue.alignment = TextAnchor.MiddleCenter;
        CurrentProgressValue.rectTransform.anchoredPosition3D = CurrentProgressValue.transform.localPosition;
        CurrentProgressValue.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 400);
    }

    private int SortRivals(PLPersistantShipInfo_FBRival rivalA, PLPersistantShipInfo_FBRival rivalB)
    {
        // Orders by biscuits sold, highest first; ties fall back to ship name in reverse ordinal
        // order.
        if (rivalA != null && rivalB != null)
        {
            if (rivalB.BiscuitsSold != rivalA.BiscuitsSold)
            {
                return rivalB.BiscuitsSold.CompareTo(rivalA.BiscuitsSold);
            }
            else
            {
                //If bisSold is the same, we'll order them by alphabet
                return rivalB.ShipName.CompareTo(rivalA.ShipName);
            }
        }
        return -1;
    }

    private int SortRankingUIElements(RankingUIElement_Rival a, RankingUIElement_Rival b)
    {
        if (a != null && b != null)
        {
            // Ascending rank, so the layout pass places rank 0 at the top.
            return a.Rank.CompareTo(b.Rank);
        }
        return -1;
    }

    /// <summary>
    /// Linear search by reference; returns null when this PSI has no row yet.
    /// </summary>
    public RankingUIElement_Rival GetRankingUIElementForPSI(PLPersistantShipInfo_FBRival psi)
    {
        foreach (RankingUIElement_Rival item in DisplayedRankingUIElements_Rivals)
        {
            if (item != null && item.PSI == psi)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Creates the row on first sight, then stamps it live for this frame, sets its texts, and
    /// picks its base name colour: full faction colour for the active ship, 55% for other rivals,
    /// 25% for destroyed ones.
    /// </summary>
    public void ShowRankingUIForShip(PLPersistantShipInfo_FBRival psi, int currentRankID, int overallIndex, bool isActivePSI)
    {
        RankingUIElement_Rival element = GetRankingUIElementForPSI(psi);
        if (element == null)
        {
            element = CreateRankingUIElementForShip(psi);
        }

        element.Rank = currentRankID;
        element.LastActivationFrame = Time.frameCount;

        PLGlobal.SafeLabelSetText(element.RankLabel, "#" + (overallIndex + 1).ToString());
        PLGlobal.SafeLabelSetText(element.Name, psi.ShipName);
        PLGlobal.SafeLabelSetText(element.Score, psi.BiscuitsSold.ToString("N0"));
        // The quip is read through the row's stored PSI, which is the same reference as psi
        // because rows are matched by PSI.
        PLGlobal.SafeLabelSetText(element.Quip, PLLocalize.Localize(element.PSI.CurrentQuipStringToDisplay, false));

        if (element.PSI != null && !element.PSI.IsShipDestroyed)
        {
            element.Name.color = isActivePSI ? PLGlobal.Instance.Galaxy.FactionColors[3] : PLGlobal.Instance.Galaxy.FactionColors[3] * 0.55f;
        }
        else
        {
            element.Name.color = PLGlobal.Instance.Galaxy.FactionColors[3] * 0.25f;
        }
        // Stored so the chaos pass in Update can restore it after a red warning.
        element.OriginalNameColor = element.Name.color;
    }

    public RankingUIElement_Rival CreateRankingUIElementForShip(PLPersistantShipInfo_FBRival psi)
    {
        GameObject gameObject = new GameObject("RankingUI", typeof(RectTransform));
        // Parented to the board root, so the root must exist before any row is created.
        gameObject.transform.SetParent(MyShipUIRootTransform.transform);
        gameObject.transform.localPosition = new Vector3(0f, 0f);
        gameObject.transform.localRotation = Quaternion.identity;
        gameObject.transform.localScale = Vector3.one;
        gameObject.GetComponent<RectTransform>().anchoredPosition3D = gameObject.transform.localPosition;
        SendNewPSIListToClients = true;



        // Children of the row, left to right: rank-change arrow at -210, its number at -170, rank
        // at -110, score at 100, name at 350, and quip at 950.
        GameObject gameObject2 = new GameObject("Rank", typeof(Text));
        Text text = gameObject2.GetComponent<Text>();
        GameObject gameObject3 = new GameObject("Score", typeof(Text));
        Text text2 = gameObject3.GetComponent<Text>();
        GameObject gameObject4 = new GameObject("Name", typeof(Text));
        Text text3 = gameObject4.GetComponent<Text>();
        GameObject gameObject5 = new GameObject("Quip", typeof(Text));
        Text text4 = gameObject5.GetComponent<Text>();
        GameObject gameObject6 = new GameObject("RankDelta_Image", typeof(Image));
        Image image = gameObject6.GetComponent<Image>();
        GameObject gameObject7 = new GameObject("RankDelta_Label", typeof(Text));
        Text text5 = gameObject7.GetComponent<Text>();

        gameObject2.transform.SetParent(gameObject.transform);
        gameObject2.transform.localPosition = new Vector3(-110f, 0f);
        gameObject2.transform.localRotation = Quaternion.identity;
        gameObject2.transform.localScale = Vector3.one;
        text.font = PLGlobal.Instance.MainFont;
        text.fontSize = 30;
        // Rich text is off on each label so ship names and quips show as literal text.
        text.supportRichText = false;
        text.rectTransform.anchoredPosition3D = text.transform.localPosition;
        text.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 450f);
        text.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 70f);
        text.resizeTextForBestFit = false;
        text.alignment = TextAnchor.MiddleLeft;

        gameObject3.transform.SetParent(gameObject.transform);
        gameObject3.transform.localPosition = new Vector3(100f, 0f);
        gameObject3.transform.localRotation = Quaternion.identity;
        gameObject3.transform.localScale = Vector3.one;
        text2.font = PLGlobal.Instance.MainFont;
        text2.fontSize = 30;
        text2.supportRichText = false;
        text2.rectTransform.anchoredPosition3D = text2.transform.localPosition;
        text2.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 360f);
        text2.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 70f);
        text2.resizeTextForBestFit = false;
        text2.alignment = TextAnchor.MiddleLeft;

        gameObject4.transform.SetParent(gameObject.transform);
        gameObject4.transform.localPosition = new Vector3(350f, 0f);
        gameObject4.transform.localRotation = Quaternion.identity;
        gameObject4.transform.localScale = Vector3.one;
        text3.font = PLGlobal.Instance.MainFont;
        text3.fontSize = 30;
        text3.supportRichText = false;
        text3.rectTransform.anchoredPosition3D = text3.transform.localPosition;
        text3.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 450f);
        text3.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 70f);
        text3.resizeTextForBestFit = false;
        text3.alignment = TextAnchor.MiddleLeft;

        gameObject6.transform.SetParent(gameObject.transform);
        gameObject6.transform.localPosition = new Vector3(-210f, 0f);
        gameObject6.transform.localRotation = Quaternion.identity;
        gameObject6.transform.localScale = Vector3.one;
        // The shared triangle sprite is the arrow; UpdateRivals turns it 180° for ships that have
        // risen and colours it.
        image.sprite = PLGlobal.Instance.TriangleSprite;
        image.rectTransform.anchoredPosition3D = image.transform.localPosition;
        image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 32f);
        image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 32f);

        gameObject7.transform.SetParent(gameObject.transform);
        gameObject7.transform.localPosition = new Vector3(-170f, 0f);
        gameObject7.transform.localRotation = Quaternion.identity;
        gameObject7.transform.localScale = Vector3.one;
        text5.font = PLGlobal.Instance.MainFont;
        text5.fontSize = 30;
        text5.supportRichText = false;
        text5.resizeTextForBestFit = false;
        text5.rectTransform.anchoredPosition3D = text5.transform.localPosition;
        text5.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 40f);
        text5.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 70f);
        text5.alignment = TextAnchor.MiddleLeft;

        gameObject5.transform.SetParent(gameObject.transform);
        gameObject5.transform.localPosition = new Vector3(950f, 0f);
        gameObject5.transform.localRotation = Quaternion.identity;
        gameObject5.transform.localScale = Vector3.one;
        text4.font = PLGlobal.Instance.MainFont;
        text4.fontSize = 16;
        text4.supportRichText = false;
        text4.rectTransform.anchoredPosition3D = text4.transform.localPosition;
        text4.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 650f);
        text4.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 70f);
        text4.resizeTextForBestFit = false;
        text4.alignment = TextAnchor.MiddleLeft;

        // Alpha and InitCompleted keep their defaults, so a new row starts invisible and snaps to
        // its first slot.
        RankingUIElement_Rival rankingUIElement_Rival = new RankingUIElement_Rival
        {
            Name = text3, 
            Score = text2, 
            Quip = text4, 
            RankLabel = text, 
            RankDelta_Arrow = image, 
            RankDelta_Label = text5, 
            Root = gameObject,
            PSI = psi
        };

        DisplayedRankingUIElements_Rivals.Add(rankingUIElement_Rival);
        return rankingUIElement_Rival;
    }

    /// <summary>
    /// The writer and reader must use the same order: biscuits (int), win flag (bool), a bool
    /// saying whether the crew table follows, and if so a count and that many pairs of player ID
    /// and biscuit count.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        //Send my active PSI to clients
        if (stream.isWriting)
        {
            // With no active PSI, zero and false are sent so the reader still finds two values.
            if (myActivePSI != null)
            {
                stream.SendNext(myActivePSI.BiscuitsSold);
                stream.SendNext(myActivePSI.WonFBContest);
            }
            else
            {
                stream.SendNext(0);
                stream.SendNext(false);
            }


            // The crew table is sent on about half of the writes to limit traffic; the reader
            // keeps its last copy when the flag is false.
            if (Random.Range(0, 2) == 0 && PLServer.Instance != null)
            {
                stream.SendNext(true);
                stream.SendNext(PLServer.Instance.PlayersToBiscuitsSoldSinceWarp.Keys.Count);

                foreach (var key in PLServer.Instance.PlayersToBiscuitsSoldSinceWarp.Keys)
                {
                    stream.SendNext(key);
                    stream.SendNext(PLServer.Instance.PlayersToBiscuitsSoldSinceWarp[key]);
                }
            }
            else
            {
                stream.SendNext(false);
            }
        }

        //Recieve PSI from master
        else
        {
            Client_VirtualPSIList_ActivePSI_BisSold = (int)stream.ReceiveNext();
            Client_VirtualPSIList_ActivePSI_WonFBContest = (bool)stream.ReceiveNext();

            if ((bool)stream.ReceiveNext() == true)
            {
                // The local table is replaced outright rather than merged, so players missing from
                // the sender's table disappear here.
                PLServer.Instance.PlayersToBiscuitsSoldSinceWarp.Clear();
                int count = (int)stream.ReceiveNext();
                for (int i = 0; i < count; i++)
                {
                    int key = (int)stream.ReceiveNext();
                    int value = (int)stream.ReceiveNext();
                    PLServer.Instance.PlayersToBiscuitsSoldSinceWarp.Add(key, value);
                }
            }
        }
    }

    void OnPhotonPlayerConnected(PhotonPlayer connected)
    {
        // Raises the same flag that row creation, row removal and quip refresh raise.
        SendNewPSIListToClients = true;
    }

    public void OnWarp()
    {
        // Sets the current order as the baseline for the rank-change arrows, so deltas then count
        // moves since this warp.
        cachedRivalOrder = SortedFBRivalList.ToArray();
    }
}
