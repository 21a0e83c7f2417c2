// Stand-in for NGUI: UIGrid, which lays its children out in cells (sorted as flagged) on Start and on Reposition.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive;

    protected virtual void Start() => Reposition();

    public List<Transform> GetChildList()
    {
        var t = transform;
        var list = new List<Transform>();
        for (int i = 0; i < t.childCount; i++)
        {
            var c = t.GetChild(i);
            if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
        }
        switch (sorting)
        {
            case Sorting.Alphabetic: list.Sort((a, b) => string.CompareOrdinal(a.name, b.name)); break;
            case Sorting.Horizontal: list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x)); break;
            case Sorting.Vertical: list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y)); break;
            case Sorting.Custom: Sort(list); break;
        }
        return list;
    }

    protected virtual void Sort(List<Transform> list) { }

    public virtual void Reposition() => Place(GetChildList());

    public void AddChild(Transform t)
    {
        t.parent = transform;
        Place(GetChildList());
    }

    // The child stays under the grid but is left out of the layout.
    public bool RemoveChild(Transform t)
    {
        var list = GetChildList();
        if (!list.Remove(t)) return false;
        Place(list);
        return true;
    }

    // Fills a line of maxPerLine cells (0: one endless line), then the next one below / to the right.
    void Place(List<Transform> list)
    {
        int along = 0, across = 0;
        foreach (var t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * along, -cellHeight * across, z)
                : new Vector3(cellWidth * across, -cellHeight * along, z);
            if (++along >= maxPerLine && maxPerLine > 0) { along = 0; across++; }
        }
    }
}
