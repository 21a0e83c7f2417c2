/*
 * Swings a locker door toward 32 degrees while callers keep stamping LastIsOpenTime, or 16 degrees
 * while they stamp LastIsCursorOverTime, and otherwise back to closed. Each motion is eased at a
 * rate of deltaTime times 12.
 */
using UnityEngine;

public class PLLocker : MonoBehaviour
{
	public int ClassID;

	public BoxCollider Base;

	public MeshRenderer Door;

	private Quaternion DoorStartingRot;
	/// <summary>
	/// Frame numbers set by callers. The door counts as open or hovered only while the stamp is
	/// from this frame or the one before.
	/// </summary>
	private int m_LastIsOpenTime;
	private int m_LastIsCursorOverTime;

	public int LastIsOpenTime
	{
		get
		{
			return this.m_LastIsOpenTime;
		}
		set
		{
			this.m_LastIsOpenTime = value;
		}
	}

	public int LastIsCursorOverTime
	{
		get
		{
			return this.m_LastIsCursorOverTime;
		}
		set
		{
			this.m_LastIsCursorOverTime = value;
		}
	}

	private void Start()
	{
		if (this.Door != null)
		{
			this.DoorStartingRot = this.Door.transform.localRotation;
		}
	}

	private void Update()
	{
		if (this.Door != null)
		{
			// The open check runs first, so it wins over hover when both stamps are recent.
			if (Time.frameCount - this.LastIsOpenTime < 2)
			{
				this.Door.transform.localRotation = Quaternion.Lerp(this.Door.transform.localRotation, this.DoorStartingRot * Quaternion.Euler(0f, 32f, 0f), Mathf.Clamp01(Time.deltaTime * 12f));
				return;
			}
			if (Time.frameCount - this.LastIsCursorOverTime < 2)
			{
				this.Door.transform.localRotation = Quaternion.Lerp(this.Door.transform.localRotation, this.DoorStartingRot * Quaternion.Euler(0f, 16f, 0f), Mathf.Clamp01(Time.deltaTime * 12f));
				return;
			}
			this.Door.transform.localRotation = Quaternion.Lerp(this.Door.transform.localRotation, this.DoorStartingRot, Mathf.Clamp01(Time.deltaTime * 12f));
		}
	}
}
