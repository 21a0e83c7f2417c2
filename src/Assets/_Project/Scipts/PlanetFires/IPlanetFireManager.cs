/// <summary>
/// Contract for managing planet fires: creating one at an offset, and handling one that is
/// destroyed.
/// </summary>
public interface IPlanetFireManager
{
	void CreateFireAtOffset(PLPlanetFire fire);

	void OnDestroyed(PLPlanetFire fire);
}
