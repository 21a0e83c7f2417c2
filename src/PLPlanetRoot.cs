using UnityEngine;

public class PLPlanetRoot : MonoBehaviour
{
	/// <summary>
	/// Unity component holding a single Enabled flag, false by default.
	/// </summary>
	public bool Enabled;
}
