/*
 * Two-way map that keeps a T1-to-T2 dictionary and a T2-to-T1 dictionary in step, so a pair can be
 * found from either side. Add and the remove methods update both dictionaries together, while the
 * Indexer wrappers and the public dictionary fields expose those same two instances.
 */
using System.Collections.Generic;

public class PLDictionary<T1, T2>
{
	public PLDictionary()
	{
		this.Forward = new PLDictionary<T1, T2>.Indexer<T1, T2>(this._forward);
		this.Reverse = new PLDictionary<T1, T2>.Indexer<T2, T1>(this._reverse);
		this.ForwardDictionary = this._forward;
		this.ReverseDictionary = this._reverse;
	}

	public void Add(T1 t1, T2 t2)
	{
		// Dictionary.Add throws on a duplicate key, and the forward entry is written first, so a
		// duplicate t2 throws after t1 is already stored.
		this._forward.Add(t1, t2);
		this._reverse.Add(t2, t1);
	}

	public void Remove(T1 t1)
	{
		// The forward lookup runs first, so an absent t1 throws before anything is removed.
		this._reverse.Remove(this._forward[t1]);
		this._forward.Remove(t1);
	}

	public void RemoveValueAndKey(T1 t1, T2 t2)
	{
		// Each half is checked first, so missing keys are skipped; with pairs (a,1) and (b,2),
		// calling RemoveValueAndKey(a, 2) removes both pairs.
		if (this._forward.ContainsKey(t1))
		{
			if (this._reverse.ContainsKey(this._forward[t1]))
			{
				this._reverse.Remove(this._forward[t1]);
			}
			this._forward.Remove(t1);
		}
		if (this._reverse.ContainsKey(t2))
		{
			if (this._forward.ContainsKey(this._reverse[t2]))
			{
				this._forward.Remove(this._reverse[t2]);
			}
			this._reverse.Remove(t2);
		}
	}

	public void Clear()
	{
		this._reverse.Clear();
		this._forward.Clear();
	}

	public PLDictionary<T1, T2>.Indexer<T1, T2> Forward { get; private set; }

	public PLDictionary<T1, T2>.Indexer<T2, T1> Reverse { get; private set; }

	public Dictionary<T1, T2> ForwardDictionary;

	public Dictionary<T2, T1> ReverseDictionary;

	private Dictionary<T1, T2> _forward = new Dictionary<T1, T2>();

	private Dictionary<T2, T1> _reverse = new Dictionary<T2, T1>();

	public class Indexer<T3, T4>
	{
		public Indexer(Dictionary<T3, T4> dictionary)
		{
			this._dictionary = dictionary;
		}

		public T4 this[T3 index]
		{
			get
			{
				return this._dictionary[index];
			}
			set
			{
				this._dictionary[index] = value;
			}
		}

		public bool ContainsKey(T3 index)
		{
			return this._dictionary.ContainsKey(index);
		}

		private Dictionary<T3, T4> _dictionary;
	}
}
