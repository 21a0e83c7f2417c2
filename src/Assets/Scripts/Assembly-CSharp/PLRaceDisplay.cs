/*
 * Draws the race HUD on a child canvas: a lap counter and lap timer, or a start countdown, plus a
 * ranked list of the ships in the bound race. Each frame, Update writes the text for the current
 * race phase and re-sorts the standings on about one frame in twenty. It then walks OrderedShips,
 * fetching or building one RankDisplay row per ship through GetOrCreateDisplayForShip and sliding
 * each row toward its rank slot. Each row records the frame it was laid out in, and a row without
 * this frame's stamp belongs to a ship that has left the standings and is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PLRaceDisplay : MonoBehaviour
{
	/// <summary>
	/// The template prefabs are hidden so that only the per-ship clones built in
	/// GetOrCreateDisplayForShip are visible.
	/// </summary>
	private void Start()
	{
		this.canvas = base.GetComponentInChildren<Canvas>();
		this.canvas.worldCamera = PLCameraSystem.GetACamera();
		this.Race.MyDisplay = this;
		this.RankPrefab.SetActive(false);
		this.PositionPrefab.SetActive(false);
		this.PlayRaceCountdownSFX = true;
	}

	private void Update()
	{
		// The HUD is visible only while the in-game UI is shown and the race is counting down,
		// running or over.
		this.canvas.enabled = (!PLInGameUI.Instance.UIIsHidden && (this.Race.ReadyToStart || this.Race.InProgress || this.Race.RaceEnded));
		if (this.Race.InProgress)
		{
			// Stays 0 when there is no player ship or no time is recorded for the current lap,
			// which shows as 00:00:000.
			int lapTimeMs = 0;
			// Re-armed during the race so the next countdown plays its sound again.
			this.PlayRaceCountdownSFX = true;
			if (PLEncounterManager.Instance.PlayerShip != null)
			{
				// LapTimes.Forward is keyed by the number of completed laps, so this reads the lap
				// now being driven, stored in seconds.
				if (PLEncounterManager.Instance.PlayerShip.LapTimes.Forward.ContainsKey(PLEncounterManager.Instance.PlayerShip.CompletedLaps))
				{
					lapTimeMs = (int)(PLEncounterManager.Instance.PlayerShip.LapTimes.Forward[PLEncounterManager.Instance.PlayerShip.CompletedLaps] * 1000f);
				}
				this.LapCount.text = "Lap " + (PLEncounterManager.Instance.PlayerShip.CompletedLaps + 1) + "/" + this.Race.Laps;
			}
			// For example, 83.456 s becomes 83456 ms, 83 whole seconds, and is shown as 01:23:456.
			int totalSeconds = lapTimeMs / 1000;
			int seconds = totalSeconds % 60;
			int minutes = totalSeconds / 60;
			int milliseconds = lapTimeMs % 1000;
			this.LapTime.text = minutes.ToString("D2") + ":" + seconds.ToString("D2") + ":" + milliseconds.ToString("D3");
		}
		else if (this.Race.RaceEnded)
		{
			this.LapCount.text = "Race Over";
			this.LapTime.text = "";
		}
		else if (this.Race.ReadyToStart)
		{
			this.LapCount.text = "Race Starting In";
			// For example, 4.25 s left shows as 00:04:250; the countdown sound below is posted
			// once per countdown.
			int countdownMs = (int)(this.Race.StartInSeconds * 1000f) % 1000;
			this.LapTime.text = "00:" + ((int)this.Race.StartInSeconds).ToString("D2") + ":" + countdownMs.ToString("D3");
			if (this.PlayRaceCountdownSFX)
			{
				PLMusic.PostEvent("play_sx_ui_racing_countdown", base.gameObject);
				this.PlayRaceCountdownSFX = false;
			}
		}
		// Standings are rebuilt on about 2 frames in 40, so the old order is reused between
		// rebuilds and a newly joined ship appears only after a rebuild.
		if (UnityEngine.Random.Range(0, 40) < 2)
		{
			this.OrderedShips.Clear();
			foreach (PLShipInfoBase raceShip in PLEncounterManager.Instance.AllShips.Values)
			{
				if (raceShip != null && raceShip.CurrentRace == this.Race)
				{
					this.OrderedShips.Add(raceShip);
				}
			}
			// Sort order is more completed laps first, then the later race location reached, then
			// the shorter distance to the next location, then the higher RaceLapPercent.
			this.OrderedShips.Sort(delegate(PLShipInfoBase a, PLShipInfoBase b)
			{
				if (a.CompletedLaps != b.CompletedLaps)
				{
					return b.CompletedLaps.CompareTo(a.CompletedLaps);
				}
				if (a.GetLastReachedRaceLocationIndex() != b.GetLastReachedRaceLocationIndex())
				{
					return b.GetLastReachedRaceLocationIndex().CompareTo(a.GetLastReachedRaceLocationIndex());
				}
				if (a.GetDistanceToNextRaceLocation() != b.GetDistanceToNextRaceLocation())
				{
					return a.GetDistanceToNextRaceLocation().CompareTo(b.GetDistanceToNextRaceLocation());
				}
				return b.RaceLapPercent.CompareTo(a.RaceLapPercent);
			});
		}
		// rank counts only non-null ships, so the numbering has no gaps.
		int rank = 0;
		foreach (PLShipInfoBase orderedShip in this.OrderedShips)
		{
			if (orderedShip != null)
			{
				PLRaceDisplay.RankDisplay rankDisplay = this.GetOrCreateDisplayForShip(orderedShip);
				PLGlobal.SafeLabelSetText(rankDisplay.Name, orderedShip.ShipNameValue);
				PLGlobal.SafeLabelSetText(rankDisplay.Rank, (rank + 1).ToString());
				// The player's row uses the first class color, the player's target is tinted red
				// and all other rows are dimmed; the rank text and badge copy these colors below.
				if (PLEncounterManager.Instance.PlayerShip == orderedShip)
				{
					rankDisplay.BG.color = PLGlobal.Instance.ClassColors[0];
					rankDisplay.Name.color = Color.white;
				}
				else if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.TargetShip != null && PLEncounterManager.Instance.PlayerShip.TargetShip == orderedShip)
				{
					rankDisplay.BG.color = Color.red * 0.66f;
					rankDisplay.Name.color = Color.white;
				}
				else
				{
					rankDisplay.BG.color = Color.black * 0.33f;
					rankDisplay.Name.color = Color.white * 0.8f;
				}
				rankDisplay.Rank.color = rankDisplay.Name.color;
				rankDisplay.RankBG.color = rankDisplay.BG.color;
				if (PLEncounterManager.Instance.PlayerShip == orderedShip)
				{
					rankDisplay.Line.color = PLGlobal.Instance.ClassColors[0];
				}
				else
				{
					rankDisplay.Line.color = Color.black;
				}
				rankDisplay.LineEnd.color = rankDisplay.Line.color;
				// The slot's y drops 22 per rank, so rank index 2 sits at y -164. The vertical gap
				// to the slot is added to x, so a row 22 units above its slot is pushed 22 units
				// right and slides back in as it settles.
				Vector3 targetPosition = new Vector3(-140f, -120f - (float)rank * 22f);
				float rowOffset = rankDisplay.Root.GetComponent<RectTransform>().anchoredPosition3D.y - targetPosition.y;
				targetPosition.x += rowOffset;
				// LastProcessedFrame 0 marks a new row, which jumps straight to its slot; existing
				// rows ease toward the slot by a factor of 6 per second.
				if (rankDisplay.LastProcessedFrame != 0)
				{
					rankDisplay.Root.GetComponent<RectTransform>().anchoredPosition3D = Vector3.Lerp(rankDisplay.Root.GetComponent<RectTransform>().anchoredPosition3D, targetPosition, Mathf.Clamp01(6f * Time.deltaTime));
				}
				else
				{
					rankDisplay.Root.GetComponent<RectTransform>().anchoredPosition3D = targetPosition;
				}
				// RaceLapPercent 0 places the marker at y -260 and 1 places it at -120, so 0.5
				// gives -190.
				float markerY = Mathf.Lerp(-120f, -260f, 1f - rankDisplay.Ship.RaceLapPercent);
				rankDisplay.PositionMarker.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-5f, markerY, 0f);
				// The line is aimed at a point 20 units left of the marker. The Atan2 result is
				// converted to degrees, and the world length is divided by lossyScale.x to give a
				// width in local units.
				Vector3 position = rankDisplay.PositionMarker.transform.position;
				position.x -= 20f;
				float angle = 57.29578f * Mathf.Atan2(position.y - rankDisplay.Line.transform.position.y, position.x - rankDisplay.Line.transform.position.x);
				rankDisplay.Line.rectTransform.localRotation = Quaternion.Euler(0f, 0f, angle);
				rankDisplay.Line.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (position - rankDisplay.Line.transform.position).magnitude / rankDisplay.Line.transform.lossyScale.x);
				// Stamping the frame keeps this row alive in the sweep below.
				rankDisplay.LastProcessedFrame = Time.frameCount;
				rank++;
			}
		}
		bool removedAny = false;
		// Rows not stamped this frame belong to ships that are no longer in OrderedShips, and
		// their objects are destroyed.
		foreach (PLRaceDisplay.RankDisplay displayedRank in this.DisplayedRanks)
		{
			if (displayedRank.LastProcessedFrame != Time.frameCount)
			{
				UnityEngine.Object.Destroy(displayedRank.Root);
				if (displayedRank.PositionMarker != null)
				{
					UnityEngine.Object.Destroy(displayedRank.PositionMarker.gameObject);
				}
				removedAny = true;
			}
		}
		// Entries whose Root has become null are pruned after a removal, and also in an occasional
		// sweep on about 3 frames in 10000.
		if (UnityEngine.Random.Range(0, 10000) < 3 || removedAny)
		{
			this.DisplayedRanks.RemoveAll((PLRaceDisplay.RankDisplay item) => item == null || item.Root == null);
		}
	}

	/// <summary>
	/// Linear search that returns null when the ship has no row yet.
	/// </summary>
	private PLRaceDisplay.RankDisplay GetDisplayForShip(PLShipInfoBase ship)
	{
		foreach (PLRaceDisplay.RankDisplay rankDisplay in this.DisplayedRanks)
		{
			if (rankDisplay != null && rankDisplay.Ship == ship)
			{
				return rankDisplay;
			}
		}
		return null;
	}

	/// <summary>
	/// Builds a row and a position marker under the canvas for a ship that has no row yet. The
	/// prefabs need children named LineEnd, Name, Image, Rank and Line, because Update writes to
	/// these fields without null checks.
	/// </summary>
	private PLRaceDisplay.RankDisplay GetOrCreateDisplayForShip(PLShipInfoBase ship)
	{
		PLRaceDisplay.RankDisplay rankDisplay = this.GetDisplayForShip(ship);
		if (rankDisplay != null)
		{
			return rankDisplay;
		}
		rankDisplay = new PLRaceDisplay.RankDisplay();
		rankDisplay.Root = UnityEngine.Object.Instantiate<GameObject>(this.RankPrefab);
		rankDisplay.Root.transform.SetParent(this.canvas.transform, false);
		rankDisplay.Root.transform.localPosition = Vector3.zero;
		rankDisplay.Root.transform.localRotation = Quaternion.identity;
		rankDisplay.Root.SetActive(true);
		GameObject marker = UnityEngine.Object.Instantiate<GameObject>(this.PositionPrefab);
		marker.transform.SetParent(this.canvas.transform, false);
		marker.transform.localPosition = Vector3.zero;
		marker.transform.localRotation = Quaternion.identity;
		marker.SetActive(true);
		rankDisplay.PositionMarker = marker.GetComponent<Image>();
		foreach (object markerChild in rankDisplay.PositionMarker.transform)
		{
			Transform transform = (Transform)markerChild;
			if (transform.name == "LineEnd")
			{
				rankDisplay.LineEnd = transform.GetComponent<Image>();
			}
		}
		Button button = rankDisplay.Root.GetComponent<Button>();
		if (button != null)
		{
			// Clicking a row makes that ship the target.
			button.onClick.AddListener(delegate()
			{
				PLInGameUI.SetShipAsTarget(ship);
			});
		}
		rankDisplay.BG = rankDisplay.Root.GetComponent<Image>();
		// The row starts at the origin, and Update snaps it to its slot the first time it is laid
		// out.
		rankDisplay.Root.GetComponent<RectTransform>().anchoredPosition3D = rankDisplay.Root.transform.localPosition;
		foreach (object rootChild in rankDisplay.Root.transform)
		{
			Transform transform2 = (Transform)rootChild;
			if (transform2.name == "Name")
			{
				rankDisplay.Name = transform2.GetComponent<Text>();
			}
			else if (transform2.name == "Image")
			{
				rankDisplay.RankBG = transform2.GetComponent<Image>();
			}
			else if (transform2.name == "Rank")
			{
				rankDisplay.Rank = transform2.GetComponent<Text>();
			}
			else if (transform2.name == "Line")
			{
				rankDisplay.Line = transform2.GetComponent<Image>();
			}
		}
		rankDisplay.Ship = ship;
		// Adding the row to DisplayedRanks lets later lookups reuse it instead of building
		// another.
		this.DisplayedRanks.Add(rankDisplay);
		return rankDisplay;
	}

	public GameObject RankPrefab;

	public GameObject PositionPrefab;

	public PLRace Race;

	private bool PlayRaceCountdownSFX = true;

	/// <summary>
	/// Holds one row per ship, found through GetDisplayForShip.
	/// </summary>
	private List<PLRaceDisplay.RankDisplay> DisplayedRanks = new List<PLRaceDisplay.RankDisplay>();

	/// <summary>
	/// Current standings with the leader first; the list is rebuilt only on the random refresh in
	/// Update.
	/// </summary>
	public List<PLShipInfoBase> OrderedShips = new List<PLShipInfoBase>();

	public Text LapTime;

	public Text LapCount;

	public Image[] RacerMarkers;

	public Image RacerMarkersBG;

	private Canvas canvas;

	/// <summary>
	/// The UI elements of one ship's standings row, plus its progress marker and the line
	/// connecting them.
	/// </summary>
	private class RankDisplay
	{
		public PLShipInfoBase Ship;

		public GameObject Root;

		public Text Name;

		public Text Rank;

		/// <summary>
		/// Frame count of the last layout; 0 means the row has never been laid out.
		/// </summary>
		public int LastProcessedFrame;

		public Image RankBG;

		public Image BG;

		public Image Line;

		public Image PositionMarker;

		public Image LineEnd;
	}
}
