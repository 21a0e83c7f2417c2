/*
 * Holds one named, categorised input action with its key and axis bindings and timing fields for
 * up and down edges.
 */
using System.Collections.Generic;

public class PLInputAction
{
	public PLInputAction(string inName, string inID, PLInputCategory inCategory)
	{
		this.m_Name = inName;
		this.ID = inID;
		this.m_Category = inCategory;
	}

	/// <summary>
	/// Each binding list is created on its first add, so Keys and Axis read null until then.
	/// </summary>
	public void AddKey(PLInputKey inKey)
	{
		if (this.m_Keys == null)
		{
			this.m_Keys = new List<PLInputKey>();
		}
		this.m_Keys.Add(inKey);
	}

	public void AddAxis(PLInputAxis inAxis)
	{
		if (this.m_Axis == null)
		{
			this.m_Axis = new List<PLInputAxis>();
		}
		this.m_Axis.Add(inAxis);
	}

	/// <summary>
	/// Needs the list to exist already, through AddKey or the Keys setter; otherwise Clear is
	/// called on null and throws. ClearAxis has the same rule.
	/// </summary>
	public void ClearKeys()
	{
		this.m_Keys.Clear();
	}

	public void ClearAxis()
	{
		this.m_Axis.Clear();
	}

	public string Name
	{
		get
		{
			return this.m_Name;
		}
		set
		{
			this.m_Name = value;
		}
	}

	public List<PLInputAxis> Axis
	{
		get
		{
			return this.m_Axis;
		}
		set
		{
			this.m_Axis = value;
		}
	}

	public List<PLInputKey> Keys
	{
		get
		{
			return this.m_Keys;
		}
		set
		{
			this.m_Keys = value;
		}
	}

	public string ID
	{
		get
		{
			return this.m_ID;
		}
		set
		{
			this.m_ID = value;
		}
	}

	public bool Hidden
	{
		get
		{
			return this.m_Hidden;
		}
		set
		{
			this.m_Hidden = value;
		}
	}

	private string m_Name;

	private string m_ID;

	public bool CachedStateForUpDownTimes;

	public float LastStartDownTime;

	public float LastStartUpTime;

	private bool m_Hidden;

	public PLInputCategory m_Category;

	private List<PLInputKey> m_Keys;

	private List<PLInputAxis> m_Axis;

	public float LastDrawHeight;
}
