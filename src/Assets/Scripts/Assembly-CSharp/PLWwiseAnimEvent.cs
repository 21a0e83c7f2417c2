/*
 * Posts sound events fired from animation and, when an Animator is set, stops them once the
 * animation moves on. Each posted event is recorded 0.3 seconds later, together with the clip then
 * playing on layer 0. Update watches the name of layer 0's current clip. When that name changes,
 * StopPreviousAnimEvents posts a stop variant, built by ReplaceLastOccurrence, for each recorded
 * event whose clip differs from the clip being entered, and drops it from the list. The list
 * exists only if Start ends with an Animator assigned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

public class PLWwiseAnimEvent : MonoBehaviour
{
	private void Start()
	{
		// With fillEmptyTargets set, missing references fall back to this object's own Animator
		// and GameObject.
		if (this.fillEmptyTargets)
		{
			if (this.targetAnimator == null)
			{
				this.targetAnimator = base.gameObject.GetComponent<Animator>();
			}
			if (this.target == null)
			{
				this.target = base.gameObject;
			}
		}
		if (this.targetAnimator != null)
		{
			this.AnimEvents = new List<PLWwiseAnimEvent.AnimEventInfo>();
		}
	}

	private void Update()
	{
		if (this.targetAnimator != null && this.targetAnimator.GetCurrentAnimatorClipInfo(0) != null)
		{
			AnimatorClipInfo[] currentAnimatorClipInfo = this.targetAnimator.GetCurrentAnimatorClipInfo(0);
			int currentAnimatorClipInfoCount = this.targetAnimator.GetCurrentAnimatorClipInfoCount(0);
			// _lastAnim starts as null rather than the empty string, so the first frame that has a
			// clip takes the change branch below instead of this one.
			if (this._lastAnim == "" && currentAnimatorClipInfoCount > 0)
			{
				this._lastAnim = currentAnimatorClipInfo[0].clip.name;
			}
			if (this._lastAnim != "" && currentAnimatorClipInfoCount > 0 && this._lastAnim != currentAnimatorClipInfo[0].clip.name)
			{
				this._lastAnim = currentAnimatorClipInfo[0].clip.name;
				// Stop events go to the same object the play events were posted on: target, or
				// this object when target is null.
				if (this.target == null)
				{
					this.StopPreviousAnimEvents(base.gameObject);
					return;
				}
				this.StopPreviousAnimEvents(this.target);
			}
		}
	}

	private void PostWwiseAnimEvent(string eventToPlay)
	{
		if (this._mute)
		{
			return;
		}
		if (this.target != null)
		{
			PLMusic.PostEvent(eventToPlay, this.target);
			// An event already in the list is still posted but is not recorded a second time.
			if (this.targetAnimator != null && !this.ContainsEvent(eventToPlay))
			{
				base.StartCoroutine(this.AddEventToList(eventToPlay));
			}
		}
		else
		{
			PLMusic.PostEvent(eventToPlay, base.gameObject);
			if (this.targetAnimator != null && !this.ContainsEvent(eventToPlay))
			{
				base.StartCoroutine(this.AddEventToList(eventToPlay));
			}
		}
	}

	public void StopPreviousAnimEvents(GameObject inObj)
	{
		if (this.AnimEvents.Count == 0)
		{
			return;
		}
		// The loop runs backwards so that RemoveAt does not shift entries that have not been
		// visited yet.
		for (int i = this.AnimEvents.Count - 1; i >= 0; i--)
		{
			AnimatorClipInfo[] nextAnimatorClipInfo = this.targetAnimator.GetNextAnimatorClipInfo(0);
			// An entry is stopped only while a transition is under way, meaning a next clip
			// exists, and only if it was recorded on a clip other than the one being entered.
			if (nextAnimatorClipInfo.Length != 0 && this.AnimEvents[i].AnimationPlayedOn != nextAnimatorClipInfo[0].clip.name)
			{
				PLMusic.PostEvent(PLWwiseAnimEvent.ReplaceLastOccurrence(this.AnimEvents[i].WwiseEvent, "play", "stop"), inObj);
				this.AnimEvents.RemoveAt(i);
			}
		}
	}

	private bool ContainsEvent(string inEvent)
	{
		if (this.AnimEvents.Count == 0)
		{
			return false;
		}
		using (List<PLWwiseAnimEvent.AnimEventInfo>.Enumerator enumerator = this.AnimEvents.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLWwiseAnimEvent.AnimEventInfo animEventInfo = enumerator.Current;
				if (animEventInfo.WwiseEvent != null)
				{
					if (animEventInfo.WwiseEvent == inEvent)
					{
						return true;
					}
				}
				else
				{
					Debug.LogWarning("inEvent string is null! PANIC! This shouldn't happen now.");
				}
			}
		}
		return false;
	}

	private IEnumerator AddEventToList(string EventName)
	{
		// The recorded clip is the one playing 0.3 seconds after the post, not at the moment of
		// posting. If layer 0 has no clip at that point, nothing is recorded.
		yield return new WaitForSeconds(0.3f);
		if (this.targetAnimator.GetCurrentAnimatorClipInfoCount(0) > 0)
		{
			string name = this.targetAnimator.GetCurrentAnimatorClipInfo(0)[0].clip.name;
			this.AnimEvents.Add(new PLWwiseAnimEvent.AnimEventInfo
			{
				AnimationPlayedOn = name,
				WwiseEvent = EventName
			});
		}
		yield break;
	}

	/// <summary>
	/// Swaps the last occurrence of Find for Replace, so "play_door" with "play" and "stop" gives
	/// "stop_door". Source comes back unchanged when Find is absent, when Source already contains
	/// "_stop", or when the result contains "stoper" or "atstop".
	/// </summary>
	public static string ReplaceLastOccurrence(string Source, string Find, string Replace)
	{
		int num = Source.LastIndexOf(Find);
		if (num == -1)
		{
			return Source;
		}
		if (Source.Contains("_stop"))
		{
			return Source;
		}
		string text = Source.Remove(num, Find.Length).Insert(num, Replace);
		if (text.Contains("stoper") || text.Contains("atstop"))
		{
			return Source;
		}
		return text;
	}

	public GameObject target;

	public Animator targetAnimator;

	public bool fillEmptyTargets;

	private bool _mute;

	private string _lastAnim;

	/// <summary>
	/// Created in Start only when targetAnimator is set, and PostWwiseAnimEvent adds to it only
	/// under that same condition.
	/// </summary>
	private List<PLWwiseAnimEvent.AnimEventInfo> AnimEvents;

	private struct AnimEventInfo
	{
		public string WwiseEvent;

		public string AnimationPlayedOn;
	}
}
