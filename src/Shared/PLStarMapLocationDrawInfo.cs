/// <summary>
/// Groups a star map entry's texture, label, scenario ID, status flags and planet name.
/// </summary>
public class PLStarMapLocationDrawInfo
{
	public UITexture MyUITexture;

	public UILabel MyUILabel;

	public int ScenarioID;

	public bool Visited;

	public bool ShipDetected;

	public bool HasPlanet;

	public string PlanetName;
}
