/*
 * Maps integer keys to lists of values, creating a key's list on its first Add or lookup. Values
 * under one key keep their insertion order, and duplicates are kept.
 */
using System.Collections.Generic;

public class PLMultiMap<V>
{
    public void Add(int key, V value)
    {
        List<V> list;
        if (this._dictionary.TryGetValue(key, out list))
        {
            list.Add(value);
            return;
        }
        list = new List<V>();
        list.Add(value);
        this._dictionary[key] = list;
    }

    /// <summary>
    /// Replaces any existing list for the key with a new empty one, discarding its values.
    /// </summary>
    public void AddKey(int key)
    {
        List<V> list = new List<V>();
        this._dictionary[key] = list;
    }

    public IEnumerable<int> Keys
    {
        get
        {
            return this._dictionary.Keys;
        }
    }

    /// <summary>
    /// Gives out the backing dictionary itself, so changes through it or a swapped-in dictionary
    /// take effect directly.
    /// </summary>
    public Dictionary<int, List<V>> RawDictionary
    {
        get
        {
            return _dictionary;
        }
        set
        {
            _dictionary = value;
        }
    }

    public bool ContainsKey(int key)
    {
        return this._dictionary.ContainsKey(key);
    }

    public List<V> this[int key]
    {
        // A lookup of a missing key is not read-only: it stores and returns a new empty list, so
        // the key then appears in Keys and ContainsKey.
        get
        {
            List<V> list;
            if (!this._dictionary.TryGetValue(key, out list))
            {
                list = new List<V>();
                this._dictionary[key] = list;
            }
            return list;
        }
    }

    public void Clear()
    {
        this._dictionary.Clear();
    }

    private Dictionary<int, List<V>> _dictionary = new Dictionary<int, List<V>>();

    /// <summary>
    /// Each list is copied so that adding to one map does not change the other; the values
    /// themselves are shared, and null lists stay null.
    /// </summary>
    public PLMultiMap (PLMultiMap<V> copy) 
    {
        _dictionary = new Dictionary<int, List<V>>(copy.RawDictionary);
        foreach (KeyValuePair<int, List<V>> pair in copy.RawDictionary)
        {
            _dictionary[pair.Key] = pair.Value == null ? null : new List<V>(pair.Value);
        }
    }

    public PLMultiMap()
    {
    }
}
