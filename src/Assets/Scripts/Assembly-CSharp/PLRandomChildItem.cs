/*
 * Keeps a list of this object's direct children and keeps one of them active, picked either by
 * UnityEngine.Random or reproducibly from a seed. Update also runs in the editor, adding newly
 * parented children with default settings and dropping entries whose object is no longer a child.
 * PreviewAll spreads one seed across every PLRandomChildItem under this object, inactive ones
 * included, so a given seed recreates the same combination.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class PLRandomChildItem : MonoBehaviour
{
	private void Update()
	{
		foreach (object childObject in base.transform)
		{
			Transform transform = (Transform)childObject;
			bool found = false;
			foreach (PLRandomChild randomChild in this.Children)
			{
				if (transform.gameObject == randomChild.m_GameObject)
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				// New children start with chance 0 and the equal-chance flag set.
				this.Children.Add(new PLRandomChild(transform.gameObject, 0f, true));
			}
		}
		List<PLRandomChild> toRemove = new List<PLRandomChild>();
		foreach (PLRandomChild randomChild2 in this.Children)
		{
			bool stillPresent = false;
			foreach (object childObject2 in base.transform)
			{
				Transform transform2 = (Transform)childObject2;
				if (transform2.gameObject == randomChild2.m_GameObject)
				{
					stillPresent = true;
					break;
				}
			}
			if (!stillPresent)
			{
				toRemove.Add(randomChild2);
			}
		}
		foreach (PLRandomChild item in toRemove)
		{
			this.Children.Remove(item);
		}
	}

	/// <summary>
	/// Reactivates this item's children and then reseeds the whole hierarchy, so the same seed on
	/// the same hierarchy gives the same result.
	/// </summary>
	public void GenerateFromSeed(int inSeed)
	{
		this.Reset();
		this.PreviewAll(true, inSeed);
	}

	/// <summary>
	/// When permenantPreview is false the pick uses UnityEngine.Random and inSeed is ignored. When
	/// it is true, the index is the first PLRand draw from inSeed modulo the child count, so a draw
	/// of 17 with 5 children selects index 2. An empty list changes nothing.
	/// </summary>
	public void Preview(bool permenantPreview = false, int inSeed = 0)
	{
		int index = 0;
		if (!permenantPreview)
		{
			index = UnityEngine.Random.Range(0, this.Children.Count);
		}
		else if (this.Children.Count > 0)
		{
			PLRand plrand = new PLRand(inSeed);
			index = plrand.Next() % this.Children.Count;
		}
		if (this.Children.Count > 0)
		{
			PLRandomChild selectedChild = this.Children[index];
			for (int i = 0; i < this.Children.Count; i++)
			{
				if (this.Children[i] != null)
				{
					bool active = this.Children[i] == selectedChild;
					this.Children[i].m_GameObject.SetActive(active);
				}
			}
		}
	}

	public void PreviewAll(bool permenantPreview = false, int inSeed = 0)
	{
		PLRand plrand = new PLRand(inSeed);
		// Each item gets the next draw as its own seed, so the results depend on the order
		// GetComponentsInChildren returns; this item is included because that call also searches
		// its own object.
		foreach (PLRandomChildItem childItem in base.GetComponentsInChildren<PLRandomChildItem>(true))
		{
			childItem.Preview(permenantPreview, plrand.Next());
		}
	}

	public void Reset()
	{
		foreach (PLRandomChild randomChild in this.Children)
		{
			if (randomChild != null)
			{
				randomChild.m_GameObject.SetActive(true);
			}
		}
	}

	public List<PLRandomChild> Children = new List<PLRandomChild>();
}
