/*
 * Generic wrappers cache the result of string.Format for one to four typed arguments and re-format
 * only when the format or an argument changes, so repeated ToString() calls return the stored
 * string. Values go in through Obj, SetObjs, SetObjs_CheckForDifference, or ToString with
 * arguments; plain ToString() returns the last cached result. A value counts as changed when the
 * stored one is null or not Equals to the new one.
 */
using System;



public class PLCachedFormatString<T>
{
	private T obj;
	private string format = "";
	private string cachedString = "";
	
	public PLCachedFormatString() {}
	/// <summary>
	/// Formats with default(T), so a reference-typed argument is null, which string.Format renders
	/// as empty.
	/// </summary>
	public PLCachedFormatString(string inFormat) {format = inFormat; cachedString = string.Format(format, obj);}
	public PLCachedFormatString(string inFormat, T inObj) {format = inFormat;obj = inObj; cachedString = string.Format(format, obj);}
	public string Format
	{
		get
		{
			return format;
		}
		set
		{
			// Re-formats only while obj is non-null. Otherwise the cache keeps the text built from
			// the old format until a value is set.
			if (value != format)
			{
				format = value;
				if (obj != null)
				{
					cachedString = string.Format(format, obj);
				}
			}
		}
	}
	public T Obj
	{
		get
		{
			return obj;
		}
		set
		{
			// A stored null always counts as changed, so setting null again re-formats each time.
			// For value types, Equals alone decides; for example, setting 5 over 5 does nothing.
			if (obj == null || !obj.Equals(value))
			{
				obj = value;
				cachedString = string.Format(format, obj);
			}
		}
	}
	/// <summary>
	/// Same update as the Obj setter, but returns true when the cache was rebuilt, so the caller
	/// can skip work when nothing changed.
	/// </summary>
	public bool SetObjs_CheckForDifference(T Obj1)
	{
		bool releaseUpdate = false;

		if (obj == null || !obj.Equals(Obj1))
		{
			obj = Obj1;
			releaseUpdate = true;
		}

		if (releaseUpdate)
		{
			cachedString = string.Format(format, obj);
		}
		return releaseUpdate;
	}

	public override string ToString()
	{
		return cachedString;
	}
	/// <summary>
	/// Sets the value through the Obj setter and returns the possibly refreshed cache.
	/// </summary>
	public string ToString(T inObj)
	{
		Obj = inObj; 
		return cachedString;
	}
}

/// <summary>
/// Two-argument form: one format string covers both values, and a change in either one re-formats
/// once.
/// </summary>
public class PLCachedFormatString<T1, T2>
{
	private T1 obj1;
	private T2 obj2;
	private string format = "";
	private string cachedString = "";
	public PLCachedFormatString() {}
	public PLCachedFormatString(string inFormat) {format = inFormat; cachedString = string.Format(format, obj1, obj2);}
	public PLCachedFormatString(string inFormat, T1 inObj1, T2 inObj2) {format = inFormat; obj1 = inObj1; obj2 = inObj2; cachedString = string.Format(format, obj1, obj2);}
	public string Format
	{
		get
		{
			return format;
		}
		set
		{
			if (value != format)
			{
				format = value;
				// The new format applies only when both values are non-null.
				if (obj1 != null &&
				    obj2 != null)
				{
					cachedString = string.Format(format, obj1, obj2);
				}
			}
		}
	}
	public void SetObjs(T1 Obj1, T2 Obj2)
	{
		bool releaseUpdate = false;

		if (obj1 == null || !obj1.Equals(Obj1))
		{
			obj1 = Obj1;
			releaseUpdate = true;
		}
		if (obj2 == null || !obj2.Equals(Obj2))
		{
			obj2 = Obj2;
			releaseUpdate = true;
		}

		if (releaseUpdate)
		{
			cachedString = string.Format(format, obj1, obj2);
		}
	}
	public override string ToString()
	{
		return cachedString;
	}
	public string ToString(T1 Obj1, T2 Obj2)
	{
		SetObjs(Obj1, Obj2);
		return cachedString;
	}
	/// <summary>
	/// Same as SetObjs, but reports whether the cache was rebuilt.
	/// </summary>
	public bool SetObjs_CheckForDifference(T1 Obj1, T2 Obj2)
	{
		bool releaseUpdate = false;

		if (obj1 == null || !obj1.Equals(Obj1))
		{
			obj1 = Obj1;
			releaseUpdate = true;
		}
		if (obj2 == null || !obj2.Equals(Obj2))
		{
			obj2 = Obj2;
			releaseUpdate = true;
		}
		if (releaseUpdate)
		{
			cachedString = string.Format(format, obj1, obj2);
		}
		return releaseUpdate;
	}
}

/// <summary>
/// Three-argument form, following the same rules; it has no SetObjs_CheckForDifference.
/// </summary>
public class PLCachedFormatString<T1, T2, T3>
{
	private T1 obj1;
	private T2 obj2;
	private T3 obj3;
	private string format = "";
	private string cachedString = "";
	public PLCachedFormatString() {}
	public PLCachedFormatString(string inFormat) {format = inFormat; cachedString = string.Format(format, obj1, obj2, obj3);}
	public PLCachedFormatString(string inFormat, T1 inObj1, T2 inObj2, T3 inObj3) {format = inFormat; obj1 = inObj1; obj2 = inObj2; obj3 = inObj3; cachedString = string.Format(format, obj1, obj2, obj3);}
	public string Format
	{
		get
		{
			return format;
		}
		set
		{
			if (value != format)
			{
				format = value;
				if (obj1 != null &&
				    obj2 != null &&
				    obj3 != null)
				{
					cachedString = string.Format(format, obj1, obj2, obj3);
				}
			}
		}
	}
	public void SetObjs(T1 Obj1, T2 Obj2, T3 Obj3)
	{
		bool releaseUpdate = false;
		
		if (obj1 == null || !obj1.Equals(Obj1))
		{
			obj1 = Obj1;
			releaseUpdate = true;
		}
		if (obj2 == null || !obj2.Equals(Obj2))
		{
			obj2 = Obj2;
			releaseUpdate = true;
		}
		if (obj3 == null || !obj3.Equals(Obj3))
		{
			obj3 = Obj3;
			releaseUpdate = true;
		}
		
		if (releaseUpdate)
		{
			cachedString = string.Format(format, obj1, obj2, obj3);
		}
	}
	public override string ToString()
	{
		return cachedString;
	}
	public string ToString(T1 Obj1, T2 Obj2, T3 Obj3)
	{
		SetObjs(Obj1, Obj2, Obj3);
		return cachedString;
	}
}


/// <summary>
/// Four-argument form; the Format setter requires all four values to be non-null before it
/// re-formats.
/// </summary>
public class PLCachedFormatString<T1, T2, T3, T4>
{
	private T1 obj1;
	private T2 obj2;
	private T3 obj3;
	private T4 obj4;
	private string format = "";
	private string cachedString = "";
	public PLCachedFormatString() {}
	public PLCachedFormatString(string inFormat) {format = inFormat; cachedString = string.Format(format, obj1, obj2, obj3, obj4);}
	public PLCachedFormatString(string inFormat, T1 inObj1, T2 inObj2, T3 inObj3, T4 inObj4) {format = inFormat; obj1 = inObj1; obj2 = inObj2; obj3 = inObj3; obj4 = inObj4; cachedString = string.Format(format, obj1, obj2, obj3, obj4);}
	public string Format
	{
		get
		{
			return format;
		}
		set
		{
			if (value != format)
			{
				format = value;
				if (obj1 != null &&
				    obj2 != null &&
				    obj3 != null &&
				    obj4 != null)
				{
					cachedString = string.Format(format, obj1, obj2, obj3, obj4);
				}
			}
		}
	}
	public void SetObjs(T1 Obj1, T2 Obj2, T3 Obj3, T4 Obj4)
	{
		bool releaseUpdate = false;
		
		if (obj1 == null || !obj1.Equals(Obj1))
		{
			obj1 = Obj1;
			releaseUpdate = true;
		}
		if (obj2 == null || !obj2.Equals(Obj2))
		{
			obj2 = Obj2;
			releaseUpdate = true;
		}
		if (obj3 == null || !obj3.Equals(Obj3))
		{
			obj3 = Obj3;
			releaseUpdate = true;
		}
		if (obj4 == null || !obj4.Equals(Obj4))
		{
			obj4 = Obj4;
			releaseUpdate = true;
		}
		
		if (releaseUpdate)
		{
			cachedString = string.Format(format, obj1, obj2, obj3, obj4);
		}
	}
	public override string ToString()
	{
		return cachedString;
	}
	public string ToString(T1 Obj1, T2 Obj2, T3 Obj3, T4 Obj4)
	{
		SetObjs(Obj1, Obj2, Obj3, Obj4);
		return cachedString;
	}
}
