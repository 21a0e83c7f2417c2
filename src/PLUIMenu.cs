/*
 * Makes menus appear only while something calls Activate every frame; once calls stop, Update
 * shrinks Visuals and switches them off. Enabled instances register in the static All list, which
 * PLUIMainMenu walks for VR repositioning.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLUIMenu : MonoBehaviour
{
	public static List<PLUIMenu> All = new List<PLUIMenu>();

	public GameObject Visuals;

	protected int LastActivateFrame;
	
	public virtual void Activate()
	{
		if (!this.Visuals.activeSelf)
		{
			// Visuals start at 0.975 so Update grows them toward full size.
			this.Visuals.transform.localScale = Vector3.one * 0.975f;
			this.Visuals.SetActive(true);
		}
		this.LastActivateFrame = Time.frameCount;
	}

	public virtual void Start()
	{
		if (this.Visuals.activeSelf)
		{
			this.Visuals.SetActive(false);
		}
	}

	public virtual void OnEnable()
	{
		PLUIMenu.All.Add(this);
	}

	public virtual void OnDisable()
	{
		PLUIMenu.All.Remove(this);
	}

	public virtual void OnSetupPositionVR()
	{
	}

	public virtual void Enter()
	{
	}

	public virtual void Exit()
	{
	}

	public virtual bool IsShowing()
	{
		// If Activate ran at frame 100, this is true at frames 100 and 101 and false from 102.
		return Time.frameCount - this.LastActivateFrame <= 1;
	}

	protected virtual void Update()
	{
		if (!this.IsShowing())
		{
			if (this.Visuals.activeSelf)
			{
				this.Visuals.transform.localScale = Vector3.Lerp(this.Visuals.transform.localScale, Vector3.zero, Time.unscaledDeltaTime * 4f);
				// Shrinking stops at 0.975, the same scale Activate starts from, so the fade-out
				// is short.
				if (this.Visuals.transform.localScale.x < 0.975f && this.Visuals.activeSelf)
				{
					this.Visuals.SetActive(false);
				}
			}
		}
		else if (this.Visuals.transform.localScale.x < 0.999f)
		{
			this.Visuals.transform.localScale = Vector3.Lerp(this.Visuals.transform.localScale, Vector3.one, Time.unscaledDeltaTime * 4f);
		}
	}
}
