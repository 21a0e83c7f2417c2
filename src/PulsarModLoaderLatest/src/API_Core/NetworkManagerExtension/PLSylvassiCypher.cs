/*
 * Ring puzzle display. SetupForPlayerCount picks how many rings are active, Shuffle scatters their
 * positions, and Solve zeroes all of them. Update eases each active ring toward its position's
 * angle.
 */
using UnityEngine;

public class PLSylvassiCypher : PLMonoBehaviour
{
	public Transform[] Rings;

	public int PositionsPerRing = 8;

	private int[] RingPositions;

	private int ActiveRingCount;

	private bool Solved;

	protected override void Awake()
	{
		base.Awake();
		RingPositions = new int[Rings.Length];
		ActiveRingCount = Rings.Length;
	}

	public void SetupForPlayerCount(int inPlayerCount)
	{
		// One ring per player, clamped so at least one ring is active and no more than exist.
		ActiveRingCount = Mathf.Clamp(inPlayerCount, 1, Rings.Length);
		for (int i = 0; i < Rings.Length; i++)
		{
			Rings[i].gameObject.SetActive(i < ActiveRingCount);
		}
	}

	public void Shuffle(bool inForce)
	{
		if (Solved && !inForce)
		{
			return;
		}
		Solved = false;
		for (int i = 0; i < ActiveRingCount; i++)
		{
			// Random.Range with ints excludes the top value, so with 8 positions each ring lands
			// on 1 to 7 and never on the solved 0.
			RingPositions[i] = Random.Range(1, PositionsPerRing);
		}
	}

	public void Solve()
	{
		for (int i = 0; i < RingPositions.Length; i++)
		{
			RingPositions[i] = 0;
		}
		Solved = true;
	}

	protected override void Update()
	{
		base.Update();
		for (int i = 0; i < ActiveRingCount; i++)
		{
			// Position 3 of 8 targets 135 degrees about Z.
			Quaternion target = Quaternion.Euler(0f, 0f, 360f * RingPositions[i] / PositionsPerRing);
			Rings[i].localRotation = Quaternion.Lerp(Rings[i].localRotation, target, Time.deltaTime * 4f);
		}
	}
}
