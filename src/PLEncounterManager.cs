/*
 * Tracks the galaxy's encounters and moves the local game from one sector to the next. On start it
 * builds a list of candidate hunter ship layouts and parses an XML resource into encounter and
 * level definitions. OnNewSector starts a coroutine chain: it waits for sector and server data,
 * leaves the previous sector's encounter, and gets or creates the encounter instance cached for
 * the new hub id. It then loads that instance's scene asynchronously and applies bonuses after the
 * jump. Update and FixedUpdate pass each tick to the current instance, and ships are registered by
 * id in two dictionaries that are kept in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;



public partial class PLEncounterManager : PLLevelSync
{
	/// <summary>
	/// Singleton reference, set in Awake and set again on every Update, so it follows whichever
	/// manager last ran a frame.
	/// </summary>
	public static PLEncounterManager Instance;
	/// <summary>
	/// Seeded from the sector id plus the galaxy seed whenever an active instance is newly created,
	/// so the same sector in the same galaxy repeats the same random sequence.
	/// </summary>
	public PLRand EncounterRand;
	/// <summary>
	/// Resource name passed to Resources.Load in Start; the asset's text must be the encounter XML.
	/// </summary>
	private string encounterFileName = "encounters";
	/// <summary>
	/// Parsed in Start before ResetGalaxy runs; ResetGalaxy reads it again on every call, so it
	/// must be loaded before any reset.
	/// </summary>
	private XmlDocument encounterFile;
	/// <summary>
	/// RegisterShipInfo writes each ship into both this dictionary and AllSpaceTargets under the
	/// same id.
	/// </summary>
	public Dictionary<int, PLShipInfoBase> AllShips = new Dictionary<int, PLShipInfoBase>();
	public Dictionary<int, PLSpaceTarget> AllSpaceTargets = new Dictionary<int, PLSpaceTarget>();
	/// <summary>
	/// Order matters: CreatePersistantEncounterInstanceOfID picks a fallback encounter by sector id
	/// modulo this list's count, so reordering encounter nodes in the XML changes which sector gets
	/// which encounter.
	/// </summary>
	private List<PLEncounter> AllEncounters = new List<PLEncounter>();
	private List<PLLevel> AllLevels = new List<PLLevel>();
	/// <summary>
	/// Cache of one instance per sector id, so revisiting a sector returns the same object with its
	/// state; cleared by ResetGalaxy or per sector by ClearPersistantEncounterInstanceForSector.
	/// </summary>
	public Dictionary<int, PLPersistantEncounterInstance> AllPersistantEncounterInstances = new Dictionary<int, PLPersistantEncounterInstance>();
	public GameObject[] ColonialEnemyShipPrefabs;
	public GameObject[] WDEnemyShipPrefabs;
	public GameObject[] GentlemenEnemyShipPrefabs;
	public GameObject[] FluffyEnemyShipPrefabs;
	public GameObject[] PolyTechEnemyShipPrefabs;
	/// <summary>
	/// Filled once in Start and filtered by combat level relative to the player ship when a hunter
	/// is chosen.
	/// </summary>
	private List<ShipLayout> PossibleHunters_LayoutData = new List<ShipLayout>();
	/// <summary>
	/// True until the first DelayedOnNewSector run consumes it; ResetGalaxy sets it back. It
	/// selects the shorter delays and skips post-jump bonuses for that first load.
	/// </summary>
	private bool firstLevelLoad = true;
	
	
	private void Awake()
	{
		Instance = this;
	}
	
	/// <summary>
	/// Returns the field itself rather than a copy, so a caller that edits the list changes the
	/// pool used by the hunter selection methods.
	/// </summary>
	public List<ShipLayout> GetAllLayouts()
	{
		return this.PossibleHunters_LayoutData;
	}
	
	/// <summary>
	/// The layouts must be added before any hunter query, and the XML must be loaded before
	/// ResetGalaxy, because ResetGalaxy reads encounterFile.
	/// </summary>
	protected override void Start()
	{
		base.Start();

    // Add Possible Hunter Layouts
        this.PossibleHunters_LayoutData.Add(new ShipLayout("AAAAANwFAEIbAIANIAB+EEYAfgPBEP4AwwD+AUoQAAUKE34FhyD+AwkA/gQJAP4EBTD+AgsA/gUQAH4IBwD+A0cA/gPHAP4DAgAAARwAAA4IAH4EFABQCpQBHgoWAH4LlgB+CxoAfg0ZAP4MESGACJFTgAjRM4AIUVSACNExgAg=,AQQEATMBNgE3AQEAAQEzAQECBAE2AQEBNwEBBAAAAAACAAAAAwAAAAQAAAABBAAAAAACAAAAAwAAAAQAAAABBQAAAAAaAAAAAwAAAAQAAAAQAAAAAQEAAAAAAQEAAAAA"));
        this.PossibleHunters_LayoutData.Add(new ShipLayout("AAAAABjtH0IbAIANIAB+EEYQfgPBIP4AwxD+AQojfgWHIIADCRD+BAkQ/gQFMP4CCwD+BRAAfggHAIADRwCAA8cAgAMCAAABHAAADggAfgQUAFAKlAEeChYAfguWAH4LGgB+DRkA/gwRIYAIkVOACNEzgAhRVIAI0TGACBEhgAhRN4AIChEABQ==,AQcAAgQBBQIzATYBNwE4AgEDAAIIAjgCAQQAAg0CMwE4AgEFBAEPAjYBOAI+AgEEAAIVAjcBOAIBCwAAAAACAAAAAwAAAAQAAAAMMAAAAQYAAAAAAgAAAAMAAAAEAAAACTAAAAEHAAAAAAMAAAAEAAAAEAAAABowAAABBQAAAAACEAAAAwAAAAQAAAAHEAAAAQUAAAAAAgAAAAMQAAAEAAAACiAAAA=="));
        this.PossibleHunters_LayoutData.Add(new ShipLayout("AAAAAPLbT0IbAIANIAB+EEYQfgPBYP4ACjN+BYcwgAMJEP4ECRD+BAVA/gILMP4FEAB+CAcAgANHAIADxwCAAwIAAAEcAAAOCAB+BBQAUAqUAR4KFgB+C5YAfgsaAH4NGQD+DBEhgAiRU4AI0TOACFFUgAjRMYAIESGACFE3gAgKIQAFgxH+AdEwgAgHAf4D,AQcAAgQBBQIzATYBNwE4AgEDAAIIAjgCAQQAAg0CMwE4AgEFBAEPAjYBOAI+AgEEAAIVAjcBOAIBCwAAAAACAAAAAwAAAAQAAAAMMAAAAQYAAAAAAgAAAAMAAAAEAAAACTAAAAEHAAAAAAMAAAAEAAAAEAAAABowAAABBQAAAAACEAAAAwAAAAQAAAAHEAAAAQUAAAAAAgAAAAMQAAAEAAAACiAAAA=="));
        this.PossibleHunters_LayoutData.Add(new ShipLayout("AAAAAKzCd0IbAIANIAB+EEYwfgPBYP4ACjN+BYcwgAMJEP4ECRD+BAVA/gILQP4FEAB+CAcQgANHIIADxwCAAwIAAAEcAAAOCAB+BBQAUAqUAR4KFgB+C5YAfgsaAH4NGRD+DBEhgAiRU4AI0TOACFFUgAjRMYAIESGACFE3gAgKIQAFgzH+AdEwgAgHIf4D,AQkAAgMEBAEFAjMBNgE3ATgFOgUBBQAFAwMIAjgFOQMBBgAFDQUzATgFOQE6AgEHAAUEAQ8CNgE4BDkFPgIBBgAFFQI3ATgFOQQ6AgELAAAAAAIAAAADAAAABAAAAAwwAAABBgAAAAACAAAAAwAAAAQAAAAJMAAAAQcAAAAAAwAAAAQAAAAQAAAAGjAAAAEFAAAAAAIQAAADAAAABAAAAAcQAAABBQAAAAACAAAAAxAAAAQAAAAKIAAA"));
        this.PossibleHunters_LayoutData.Add(new ShipLayout("AwAAAEiOZkKbAIANIAB+EFQAKAoFIP4ChjB+A0NA/gHBIf4ACjN+BcogfgWHAP4DSSD+BEkg/gQLQP4FEAB+CAcA/gMCAgABCAB+BBkA/gwaAH4NVgB+C5YAfgsRIYAIkVOACBEwgAiRMIAI0TGACJFBgAgHIf4DByH+A1FUgAhRVIAI,AQgABQQBBQUzATYBNwE4BToDAQQABQgFCQU5AwEGAAULAg0FMwE4AzkDAQcAAgQBDwURBDYBOAI+BQEGAAQTAhUENwE4BT0DAQQAAAAAAgAAAAMAAAAEAAAAAQQAAAAAAgAAAAMAAAAEAAAAAQUAAAAAGgAAAAMAAAAEAAAAEAAAAAEEAAAAAAIQAAADAAAABAAAAAEEAAAAAAIAAAADEAAABAAAAA=="));
        this.PossibleHunters_LayoutData.Add(new ShipLayout("CQAAAECKh0LcAAAOGwCADSAAfhAhAP4QlAAYCgVQ/gJGMH4DQ2H+AYFR/gCHMIADCTD+BAkg/gQQAH4IByCAA0cwgAPCMAABGiB+DQgAfgQZEP4MGSD+DBYAfgtWAH4LlgB+CxEhgAhRUYAIEUSACBEwgAiRMIAIUTKACJEigAjRMIAIxwX+Awcy/gNRMoAI0TCACEoyAAXKMn4FSzD+BQ==,AQsABQIBAwQEAQUFMwE2ATcBOAU5BToFAQABCAAFAwINBQ4DMwE4BTkFOgUBCAAFBAEPBTYBOAU5BToFPgUBCAAFAwIUBBUENwE4BTkFOgUBCwAAAAACEAAAAwAAAAQAAAABBQAAAAAMMAAAAwAAAAQAAAACEAAAAQYAAAAAGhAAAAMAAAAEAAAAEAAAAAkwAAABBQAAAAACIAAAAwAAAAQAAAAMMAAAAQUAAAAAAhAAAAMQAAAEAAAACTAAAA=="));
        this.PossibleHunters_LayoutData.Add(new ShipLayout("AwAAAMlcjkKbAIANIAB+EFQAKAoFIP4ChkB+A0NA/gHBUf4ACjN+BcowfgVJIP4ESSD+BAtQ/gUQAH4IAgIAAQgAfgQZEP4MGgB+DVYAfguWAH4LESGACJFTgAgRMIAIkTCACNExgAiRQYAIByH+Awch/gNRVIAIUVSACAcX/gPHQf4D,AQgABQQBBQUzATYBNwE4BToDAQQABQgFCQU5AwEGAAULAg0FMwE4AzkDAQcAAgQBDwURBDYBOAI+BQEGAAQTAhUENwE4BT0DAQQAAAAAAgAAAAMAAAAEAAAAAQQAAAAAAgAAAAMAAAAEAAAAAQUAAAAAGgAAAAMAAAAEAAAAEAAAAAEEAAAAAAIQAAADAAAABAAAAAEEAAAAAAIAAAADEAAABAAAAA=="));
        this.PossibleHunters_LayoutData.Add(new ShipLayout("DgAAAHmeo0IbAIANIAB+EAUQ/gLGMX4DQzD+AcEh/gBJIP4ESTD+BBAAfggCAgABCAB+BFQAKApWAH4LlgB+CxlA/gwaUH4NESGACBEhgAiRU4AI0TGACIpjfgUHJ/4DByL+Awci/gORU4AIETCACFQCFArRM4AIRyb+AwtR/gU=,AQoABQIFBAEFAjMBNgE3ATgFOQU6AgEGAAUIAgkCOAU5BToFAQcABQwCDQUzATgFOQQ6AwEIAAUEAQ8BNgE4BTkFOgM+BQEHAAUUBBUENwE4BTkFOgEBBAAAAAACAAAAAwAAAAQAAAABBAAAAAACAAAAAwAAAAQAAAABBQAAAAAaAAAAAwAAAAQAAAAQAAAAAQQAAAAAAhAAAAMAAAAEAAAAAQQAAAAAAgAAAAMQAAAEAAAA"));
        this.PossibleHunters_LayoutData.Add(new ShipLayout("BgAAANldo0IbAIAN3AAADgUw/gIgAH4QIQD+EAZQfgMQAH4IlAAYCgcggAOHIIADwgEAAQgAfgQJMP4ECRD+BBYAfguWAH4LESGACBEwgAiRMIAIEQSACFEygAiRIoAIGSD+DBogfg3LMP4FSkN+BQoxAAWDUf4BQSL+AIcj/gNHQP4DRwT+A1E3gAhRRYAI0USACNEwgAg=,AQkABQQBBQUzATYBNwE4BTkEOgUBBgAFCAQJBDgFOQE6BQEHAAUMAQ0FMwE4BTkDOgUBCQAFBAEPBRECNgE4BTkCOgE+BAEHAAUUBBUCNwE4BTkEOgQBBQAAAAACEAAAAwAAAAQAAAAIAAAAAQUAAAAAAhAAAAMAAAAEAAAACAAAAAEGAAAAABoQAAADAAAABAAAABAAAAAIAAAAAQUAAAAAAiAAAAMAAAAEAAAADAAAAAEFAAAAAAIQAAADEAAABAAAAAkAAAA="));
        this.PossibleHunters_LayoutData.Add(new ShipLayout("LAAAAEF84UKbQIANIEB+EEZCfgMKRAAFCkQABUFU/gADU/4BCUD+BAlA/gRCQwABBWD+AhFhgAiRgYAIC0H+BRBAfggIQH4EFEBQCpRBHgpWQH4LlkB+CxpAfg0ZQP4MB0f+AwdS/gMHUv4DB0L+AwdC/gMHQv4DUZSACFGUgAiRZ4AIUZSACFGFgAiRlIAI0ZeACBFhgAg=,AQwABQIFAwQEAQUFMwE2ATcBOAU5BToFOwIBCAAFAgUDAQgFCQU4BTkFOgUBCgAFAgILAwwCDQUOBDMBOAU5BToFAQsABQEBAgMEAQ8FEQI2ATgFOQU6BT4FAQoABQMBEwIUBBUENwE4BTkFOgU9BQENAAAAAAIAAAADAAAABAAAAAkwAAAMAAAAAQYAAAAAAgAAAAMAAAAEAAAACQAAAAEGAAAAABoAAAADAAAABAAAABAAAAAMMAAAAQYAAAAAAhAAAAMAAAAEAAAACQAAAAEFAAAAAAIAAAADEAAABAAAAA=="));
        this.PossibleHunters_LayoutData.Add(new ShipLayout("CQAAANgKAkPcQAAOG0CADSBAfhAhQP4QlEAYCgVg/gJGQH4DSlAABUpQAAUJUP4ECVD+BAtA/gUQQH4IGkB+DQhAfgQZQP4MGUD+DBZAfgtWQH4LlkB+CxEwgAiRMIAIUTKACNEwgAiRMIAIUSCACJFVgAjRRIAIUUWACNEwgAgHQv4DwnIAAQdH/gOHQ/4Dg5H+AcFi/gBHp/4DR6f+Aw==,AQkABQQBBQUzATYBNwE4BTkFOgUBBgAFCAMJATgFOQU6BQEGAAUNBTMBOAU5BDoFAQkABQQBDwIRATYBOAU5BToDPgMBBgAFFQQ3ATgFOQU6BQEEAAAAAAIQAAADAAAABAAAAAEEAAAAAAIQAAADAAAABAAAAAEFAAAAABoQAAADAAAABAAAABAAAAABBAAAAAACIAAAAwAAAAQAAAABCwAAAAAAAAAAAAAAAAAAAAAAAAAAAiAAAAMAAAAEAAAAAAAAAAAAAAAAAAAA"));
        this.PossibleHunters_LayoutData.Add(new ShipLayout("FwAAAF/zD0MbgIANIIB+EAWw/gJGgH4DwZD+AAmA/gQJgP4EEIB+CEeA/gPHgP4DQoAAARyAAA4IgH4EFIBQChaAfguWgH4LGoB+DRmA/gwRIYAIkVOACNExgAiRVIAIUVSACNEzgAgKkQAFi3CCBYOB/gEHQv4DB4L+AwdX/gNHlv4DR5D+A4eG/gNRVIAIVAIUChEhgAgRIYAIUUWACA==,AQsABQIBAwQEAQUFMwE2ATcBOAU5BToFAQYABQgFCQU4BTkFOgUBCAAFAgINBQ4DMwE4BTkFOgUBCQAFBAEPAxEENgE4BTkFOgU+AwEIAAUDBBQBNwE4BTkFOgU9BQEFAAAAAAIAAAADAAAABAAAAAwAAAABBQAAAAACAAAAAwAAAAQAAAAKAAAAAQYAAAAAGgAAAAMAAAAEAAAAEAAAAAkAAAABBQAAAAACEAAAAwAAAAQAAAAMAAAAAQUAAAAAAgAAAAMQAAAEAAAADAAAAA=="));
        this.PossibleHunters_LayoutData.Add(new ShipLayout("BgAAAAKbG0MbQIAN3EAADgWA/gIgQH4QIUD+EEFg/gAQQH4IlEAYCsJhAAEIQH4ECYD+BAmQ/gQWQH4LlkB+CxFhgAgRcIAIkXCACFFygAgZcP4MGmB+DVFygAjRcIAIh5b+A8eR/gMHl/4DRpJ+A4eT/gNRcoAIB5H+A1GUgAiRlIAI0XOACEpyAAVKggAFS2H+BYOR/gE=,ARAABQIFAwQEAQUFFgQbBSABLwUyBTMBNgE3ATgFOQU6BQEMAAUCBQMECAUJBBYEIAEjAiQDOAU5BToFAQwABQsFDAQNBQ4FFgQfAyABMwE4BTkFOgUBEAAFAgUEAQ8FEQQWAhcEGQQgASYFJwUwBTYBOAU5BToFAQ8ABQIFAwQTBRQEFQQWBB0DIAEtBTcBOAU5BToFPQUBBQAAAAACEAAAAwAAAAQAAAAMYAAAAQUAAAAAAhAAAAMAAAAEAAAADGAAAAEGAAAAABoQAAADAAAABAAAABAAAAAMYAAAAQUAAAAAAiAAAAMAAAAEAAAACWAAAAEFAAAAAAIQAAADEAAABAAAAAxgAAA="));
        this.PossibleHunters_LayoutData.Add(new ShipLayout("AwAAAJLzJ0ObQIANIEB+EFRAKAoFYP4ChkB+A0Nw/gHKUH4FSWD+BElg/gQQQH4IAkIAAQhAfgRWQH4LlkB+CxFhgAiRk4AIEXCACJFwgAjRcYAIkYGACMpDfgXLQP4FQXP+AAdX/gMHUv4DB1L+A0eA/gNUQhQKFEBQCllB/gxaQH4NkZOACFGUgAiRlIAIEWGACA==,AQ0ABQMCBAEFBRsFKwEyBTMBNgE3ATgFOQU6BQEIAAUIAwkFIwUkBTgFOQU6BQEJAAULBQwDDQUOBTMBOAU5BToFAQsABQQBEQMXBBkEJgUnBDYBOAU5AzoFAQoABRMFFQQdAykCNwE4BTkEOgU9BQEFAAAAAAMAAAAEAAAAB0AAAAJQAAABBQAAAAACAAAAAwAAAAQAAAAJQAAAAQYAAAAAGgAAAAMAAAAEAAAAEAAAAAdAAAABBQAAAAACEAAAAwAAAAQAAAAMMAAAAQUAAAAAAgAAAAMQAAAEAAAACUAAAA=="));
        this.PossibleHunters_LayoutData.Add(new ShipLayout("DQAAANk5X0MbgIANIIB+EAWg/gJGkH4Dg4L+AUmA/gRJgP4ESYD+BEmA/gQQgH4IR4D+AwiAfgQUgFAKFoB+C5aAfgsagH4NEaGACJHTgAiR1IAIkcGACNGxgAgBg/4AB4f+A0eE/gNHgP4DR4D+A9GlgAiRsIAIUdSACBGhgAgRoYAIVIIUCkuB/gWKgX4FioF+BcKCAAEYgH4MGIB+DBiAfgwYgH4MWYH+DFmB/gw=,AQ8ABQIFAwQEAQUFGwUfAy8FMgUzATYBNwE4BTkFOgUBCgAFAgUIBQkFIAEjBSQFOAU5BToFAQ0ABQMECwUMBA0FDgUfASABMwE3ATgFOQU6BQEPAAUEAQ8CFwQZBCABJgUnBTAFMQU2ATgFOQU6BT4DAQ0ABRMFFAQVBB0BKQUtBS4FNwE4BTkFOgU9BQEEAAAAAAIAAAADAAAABAAAAAEEAAAAAAIAAAADAAAABAAAAAEFAAAAABoAAAADAAAABAAAABAAAAABBAAAAAACEAAAAwAAAAQAAAABBAAAAAACAAAAAxAAAAQAAAA="));
        this.PossibleHunters_LayoutData.Add(new ShipLayout("AAAAADDWfkMbQIANIEB+EAWw/gIQQH4Ix7CAAxxAAA4IQH4EFEBQCpRBHgoWQH4LlkB+Cxmw/gwRYYAIkZOACNFzgAhRlIAI0XGACIawfgOasH4NybD+BJNB/gmRgYAIEXCACAOy/gFRlIAIkZSACMKyAAFKs34FyrJ+BdGEgAhJsP4EB7L+A0ux/gUFsP4CB7f+A0e2/gMHsv4DR7b+AwG0/gA=,AQwABQEFAgUDBAQBBQUzATYBNwE4BTkFOgUBCAAFAgUDBAgFCQU4BTkFOgUBCwAFAgUDBAsFDAQNBQ4FMwE4BTkFOgUBCwAFAgUDBAQBDwURBDYBOAU5BToFPgUBDAAFAQICBQMEEwUUBBUENwE4BTkFOgU9BQEGAAAAAAMAAAAEAAAADFAAAAhQAAABBgAAAAADAAAABAAAAAhQAAAMUAAAAQcAAAAAGgAAAAMAAAAEAAAACFAAAAxQAAABBgAAAAACEAAAAwAAAAQAAAAIUAAADFAAAAEGAAAAAAIAAAADEAAABAAAAAhQAAAMUAAA"));
		
		// If the resource is missing, the cast yields null and reading textAsset.text throws,
		// which stops Start before ResetGalaxy runs.
		TextAsset textAsset = (TextAsset)Resources.Load(this.encounterFileName);
		this.encounterFile = new XmlDocument();
		this.encounterFile.LoadXml(textAsset.text);
		// Fills AllEncounters and AllLevels and clears all per-sector state, so the manager begins
		// with an empty galaxy.
		this.ResetGalaxy();
	}

// Search for a possible ship layout compatible with player ship :
    private bool IsHunterLayoutSuitableForPS(ShipLayout layout, float lowerBound, float higherBound)
    {   if (PlayerShip == null) {return false;}
        // With no player ship every layout is rejected, so the count is zero and the random pick
        // returns null; a layout with an empty data string is rejected too.
        if (string.IsNullOrEmpty(layout.Data)) {return false;}
        else {float num = layout.CL;
            // The window is relative to the player's combat level and both ends are included: with
            // a player level of 100 and bounds 0.8 and 1.2, layouts from 80 to 120 pass and one at
            // 121 fails.
            float a = PlayerShip.GetCombatLevel();
            if (num < a * lowerBound || num > a * higherBound) {return false;}
        }
        // Reached only when a player ship exists, the data is non-empty and CL lies inside the
        // window.
        return true;
    }

    /// <summary>
    /// Index lookup into the layout pool; any id outside 0..Count-1 gives null instead of throwing.
    /// </summary>
    public ShipLayout GetHunterLayoutOfIndex(int id)
    {   if (id >= 0 && id < this.PossibleHunters_LayoutData.Count) {return this.PossibleHunters_LayoutData[id];}
	    return null;
	}

	/// <summary>
	/// Uses the same filter as GetRandomPossibleHunterLayout, so a non-zero result means that call
	/// will return a layout if the player ship and the bounds stay unchanged.
	/// </summary>
	public int GetNumberOf_PossibleHunterLayout(float lowerBound, float higherBound)
	{	int num = 0;
	    foreach (ShipLayout current in this.PossibleHunters_LayoutData) {if (this.IsHunterLayoutSuitableForPS(current, lowerBound, higherBound)) {num++;}}
	    return num;
	}

	/// <summary>
	/// Builds a new list of the layouts that pass the combat level window on every call, then picks
	/// one uniformly.
	/// </summary>
	public ShipLayout GetRandomPossibleHunterLayout(float lowerBound, float higherBound)
    {	List<ShipLayout> list = new List<ShipLayout>();
	    foreach (ShipLayout current in this.PossibleHunters_LayoutData) {if (this.IsHunterLayoutSuitableForPS(current, lowerBound, higherBound)) {list.Add(current);}}
	    // Null tells the caller that no layout fits the window, for example when there is no
	    // player ship.
	    if (list.Count == 0) {return null;}
	    // The int overload of Random.Range excludes its maximum, so the index runs from 0 to
	    // Count-1; with three matches each is picked with probability one third.
	    return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// A ship layout parsed from a "data,crew" string, with its type and combat level worked out
    /// from the data part when it is built.
    /// </summary>
    public class ShipLayout
    {   public string Data;
        public string Crew;
        public float CL;
        public EShipType ShipType;

        /// <summary>
        /// Splits on commas and uses only the first two parts; a string with no comma throws
        /// IndexOutOfRangeException at array[1], and any parts after the second are ignored.
        /// </summary>
        public ShipLayout(string dualString)
        {   string[] array = dualString.Split(new char[] {','});
            this.Data = array[0];
            this.Crew = array[1];
            this.ShipType = PLShipStats.GetShipTypeFromDataString(this.Data);
            // CL is computed once from the data string and later compared against the player's
            // current combat level by IsHunterLayoutSuitableForPS.
            this.CL = PLShipStats.GetShipCombatLevelFromDataString(this.Data);
        }
    }

	/// <summary>
	/// Returns the live cache, so callers see instances added later and any entries they remove are
	/// gone for the manager too.
	/// </summary>
	public Dictionary<int, PLPersistantEncounterInstance> GetAllPersistantEncounterInstances()
	{
		return this.AllPersistantEncounterInstances;
	}
    
	/// <summary>
	/// Wipes every per-galaxy list and the current instance and player ship, then rebuilds the
	/// encounter and level definitions from the already parsed XML.
	/// </summary>
	public void ResetGalaxy()
	{
		this.AllEncounters.Clear();
		this.AllLevels.Clear();
		this.AllPersistantEncounterInstances.Clear();
		// Restoring this makes the next sector load act as the first one: no two-second delay,
		// high loading priority and no post-jump bonuses.
		this.firstLevelLoad = true;
		this.CurrentPersistantEncounterInstance = null;
		this.CurrentEncounterInstance = null;
		this.PlayerShip = null;
		
		// The definitions are the children of the root element's first child; the document's first
		// node must be the root element, or this reads the wrong node.
		XmlNode firstChild = this.encounterFile.FirstChild.FirstChild;
		// Two separate passes keep all encounters ahead of all levels whatever their order in the
		// file; the lowercase compare makes the element names case-insensitive.
		foreach (XmlNode node in firstChild.ChildNodes)
		{
			if (node.Name.ToLower() == "encounter")
			{
				PLEncounter item = this.createEncounterFromNode(node);
				this.AllEncounters.Add(item);
			}
		}
		foreach (XmlNode node2 in firstChild.ChildNodes)
		{
			if (node2.Name.ToLower() == "level")
			{
				PLLevel item2 = this.createLevelFromNode(node2);
				this.AllLevels.Add(item2);
			}
		}
	}
	
	/// <summary>
	/// Returns at once; the sector switch happens over several frames in DelayedOnNewSector, so
	/// callers must not expect the current instance to change before this returns.
	/// </summary>
	public void OnNewSector(int inHubID, bool canGivePickupMission = true)
	{
		base.StartCoroutine(this.DelayedOnNewSector(inHubID, canGivePickupMission));
	}

	/// <summary>
	/// Set to true by DelayedOnNewSector when it had to give up on the requested hub and move the
	/// ship to a starting spot; reset to false at the start of each sector change.
	/// </summary>
	public bool MovedPlayerShipToNewSectorRecently
	{
		get
		{
			return this.m_MovedShipToNewSectorRecently;
		}
		set
		{
			this.m_MovedShipToNewSectorRecently = value;
		}
	}
	
	private bool m_MovedShipToNewSectorRecently;
	
	/// <summary>
	/// Waits for the sector to exist and for the server to be ready, swaps the current encounter
	/// instance, and then hands off to ASyncLoadLevel in a second coroutine.
	/// </summary>
	private IEnumerator DelayedOnNewSector(int inHubID, bool canGivePickupMission)
	{
		this.m_MovedShipToNewSectorRecently = false;
		bool wasFirstLevelLoad = false;
		// Later loads wait two seconds first; the first load skips the delay and clears
		// firstLevelLoad so that only one call is treated as first.
		if (!this.firstLevelLoad)
		{
			yield return new WaitForSeconds(2f);
		}
		else
		{
			wasFirstLevelLoad = true;
			this.firstLevelLoad = false;
		}
		// Polls every 0.2 s; after ten failed checks (about two seconds) it falls back to a
		// starting spot chosen from the selected ship type and tells the server the new hub id.
		// Each further failed check picks again until the chosen id exists.
		int loops = 0;
		while (!PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(inHubID))
		{
			yield return new WaitForSeconds(0.2f);
			int num = loops;
			loops = num + 1;
			if (loops > 10)
			{
				inHubID = PLNetworkManager.Instance.MasterClientPickStartingSpotFromShipType(PLNetworkManager.Instance.SelectedShipTypeID);
				PLServer.Instance.SetCurrentHubID(inHubID);
				this.m_MovedShipToNewSectorRecently = true;
			}
		}
		// Waits for the server object; a non-master client must also have received the starmap,
		// while the master client waits only for the server.
		while (PLServer.Instance == null || (!PhotonNetwork.isMasterClient && !PLServer.Instance.ClientHasStarmap))
		{
			yield return new WaitForSeconds(0.2f);
		}
		// The previous instance is told the player left before the new one is created, so its
		// leave logic runs while it is still the current instance.
		PLSpecialEncounterNetObject.OnNewEncounter();
		if (this.CurrentPersistantEncounterInstance != null)
		{
			this.CurrentPersistantEncounterInstance.PlayerLeave();
		}
		PLBottomRightMenu.ClearMenuItems();
		
		// Passing true reseeds EncounterRand only when the instance is new; for a sector already
		// in the cache the stored instance comes back and EncounterRand keeps its old state.
		this.CurrentPersistantEncounterInstance = this.CreatePersistantEncounterInstanceOfID(inHubID, true);
		this.CurrentPersistantEncounterInstance.PlayerEnter(inHubID);
		
		// Logs only; it reads the sector info a second time for its type and id.
		if (PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(inHubID))
		{
			PLSectorInfo plsectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[inHubID];
			if (plsectorInfo != null)
			{
				Debug.Log(string.Concat(new object[]
				{
					"DelayedOnNewSector    type: ",
					plsectorInfo.VisualIndication.ToString(),
					"   id: ",
					plsectorInfo.ID
				}));
			}
		}
		// The scene comes from the XML encounter's LevelID when the instance has one, otherwise
		// from the instance's own LevelID.
		if (this.CurrentPersistantEncounterInstance.MyEncounter != null)
		{
			base.StartCoroutine(this.ASyncLoadLevel(this.CurrentPersistantEncounterInstance, this.CurrentPersistantEncounterInstance.MyEncounter.LevelID, inHubID, wasFirstLevelLoad, canGivePickupMission));
		}
		else
		{
			base.StartCoroutine(this.ASyncLoadLevel(this.CurrentPersistantEncounterInstance, (int)this.CurrentPersistantEncounterInstance.LevelID, inHubID, wasFirstLevelLoad, canGivePickupMission));
		}
		// Clears the flare reference held by the camera system when the sector changes.
		if (PLCameraSystem.Instance != null)
		{
			PLCameraSystem.Instance.DirectionalLightFlare = null;
		}
		yield break;
	}
	
	/// <summary>
	/// Loads the scene for the new sector, runs the instance's custom init and the game init,
	/// grants the post-jump fragment bonuses, and finally reports the loaded hub id.
	/// </summary>
	private IEnumerator ASyncLoadLevel(PLPersistantEncounterInstance inEncounterInstance, int inLevelID, int inHubID, bool wasFirstLevelLoad, bool canGivePickupMission = true)
	{
		// The first load waits 0.5 s and loads at high priority; later loads wait 1 s and load at
		// BelowNormal for build index 3 or at Low for any other index.
		if (wasFirstLevelLoad)
		{
			yield return new WaitForSeconds(0.5f);
			Application.backgroundLoadingPriority = ThreadPriority.High;
		}
		else
		{
			yield return new WaitForSeconds(1f);
			if (inLevelID == 3)
			{
				Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;
			}
			else
			{
				Application.backgroundLoadingPriority = ThreadPriority.Low;
			}
		}
		if (inEncounterInstance != null)
		{
			// Cleared before the scene load starts.
			inEncounterInstance.GameInitWithHubID = false;
		}
		AsyncOperation asyncOperation = PhotonNetwork.LoadLevelAsync(inLevelID);
		float time = 0f;
		// Yielding 0 waits one frame. Once ten seconds of frame time have passed, the priority is
		// raised to Normal on every further frame until the load finishes.
		while (!asyncOperation.isDone)
		{
			time += Time.deltaTime;
			if (time > 10f)
			{
				Application.backgroundLoadingPriority = ThreadPriority.Normal;
			}
			yield return 0;
		}
		// One extra frame after the load ends, before the custom load function runs.
		yield return 0;
		// An exception from the instance's custom load is logged with its message only, so the
		// rest of the coroutine (game init, asset unload, bonuses, hub report) still runs.
		try
		{
			inEncounterInstance.InitGameCustomLoadFunction(inHubID, 0);
		}
		catch (Exception ex)
		{
			Debug.LogError("Exception in InitGameCustomLoadFunction " + ex.Message);
		}
		// Reports a level start to Unity Analytics using the scene name found from the loaded
		// build index.
		AnalyticsEvent.LevelStart(SceneManager.GetSceneByBuildIndex(inLevelID).name, null);
		// Polls every 0.1 s for up to 300 tries (about 30 s) and then gives up with an error log;
		// the null check below skips InitAtHubID in that case.
		int loops = 0;
		while (PLNetworkManager.Instance.CurrentGame == null)
		{
			yield return new WaitForSeconds(0.1f);
			int num = loops;
			loops = num + 1;
			if (loops > 300)
			{
				Debug.LogError("ASyncLoadLevel: ERROR: Couldn't find CurrentGame!");
				break;
			}
		}
		if (PLNetworkManager.Instance.CurrentGame != null)
		{
			PLNetworkManager.Instance.CurrentGame.InitAtHubID(inHubID);
		}
		Debug.Log("about to call UnloadUnusedAssets");
		// Waits for Resources.UnloadUnusedAssets to finish before counting the jump and restarting
		// the network message queue.
		yield return Resources.UnloadUnusedAssets();
		PLNetworkManager.Instance.NumJumps += 1;
		// Lets Photon process queued network messages again now that the scene is loaded.
		PhotonNetwork.isMessageQueueRunning = true;
		// A pickup mission is tried only by the master client, never on the first load, only after
		// more than one jump, and only once the server has existed for over five seconds.
		if (!wasFirstLevelLoad && canGivePickupMission)
		{
			if (PhotonNetwork.isMasterClient && PLNetworkManager.Instance.NumJumps > 1)
			{
				if (PLServer.Instance != null && PLServer.Instance.lifetime > 5f)
				{
					PLServer.Instance.AttemptToAddPickupMission();
				}
			}
		}
		// The fragment bonuses below apply only after a real jump, not on the first load after a
		// start or reset.
		if (!wasFirstLevelLoad)
		{
			// Having fragment 0 clears the player ship's IsFlagged state on each jump.
			if (PLServer.Instance != null && PLServer.Instance.IsFragmentCollected(0) && PlayerShip != null)
			{
				PlayerShip.IsFlagged = false;
			}
			if (PLServer.Instance != null && PLServer.Instance.IsFragmentCollected(13) && PlayerShip != null)
			{
				// SubTypeData serves as the missile's ammo count. Each jump adds 10% of capacity,
				// rounded, then clamps to the capacity: with capacity 12 and 10 loaded, it adds
				// RoundToInt(1.2)=1 and makes 11; with capacity 20 and 19 loaded, it adds 2,
				// clamps 21 to 20, and the real gain is 1.
				foreach (PLShipComponent plshipComponent in PlayerShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_TRACKERMISSILE, false))
				{
					PLTrackerMissile comp = plshipComponent as PLTrackerMissile;
					if (comp != null)
					{
						int subTypeData = (int)plshipComponent.SubTypeData;
						plshipComponent.SubTypeData += (short)Mathf.RoundToInt((float)comp.AmmoCapacity * 0.1f);
						plshipComponent.SubTypeData = (short)Mathf.Clamp((int)plshipComponent.SubTypeData, 0, comp.AmmoCapacity);
						int num2 = (int)plshipComponent.SubTypeData - subTypeData;
						// Logs and notifies only when ammo actually rose, so a full magazine
						// produces no message.
						if (num2 > 0)
						{
							string inName;
							string text;
							PLTabMenu.GetFragmentInfo(13, out inName, out text);
							string msg = comp.GetItemName(false) + ": +" + num2 + " ammo due to " + inName;
							PLServer.Instance.AddToShipLog("FRG", msg, Color.white, true, null, null, -1, 0);
							// The on-screen notification goes only to a local player whose class
							// ID is 0; the ship log entry is written either way.
							if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
							{
								PLServer.Instance.AddNotification(msg, -1, PLServer.Instance.GetEstimatedServerMs() + 6000, false);
							}
						}
					}
				}
			}
			if (PLServer.Instance != null && PLServer.Instance.IsFragmentCollected(11) && PlayerShip != null && PlayerShip.MyHull != null)
			{
				float current = PlayerShip.MyHull.Current;
				// Uses the larger of the stats maximum and the hull's own Max as the ceiling, then
				// heals 5% of it: with a ceiling of 1000 and 980 current, 980+50=1030 clamps to
				// 1000 and the gain is 20.
				float num3 = Mathf.Max((float)PlayerShip.MyStats.HullMax, PlayerShip.MyHull.Max);
				PlayerShip.MyHull.Current = Mathf.Clamp(PlayerShip.MyHull.Current + num3 * 0.05f, 0f, num3);
				float num4 = PlayerShip.MyHull.Current - current;
				// Gains of one point or less, such as at nearly full hull, repair silently without
				// a log entry.
				if (num4 > 1f)
				{
					string inName2;
					string text2;
					PLTabMenu.GetFragmentInfo(11, out inName2, out text2);
					string msg2 = "Hull repaired by " + num4.ToString("0") + " integrity by " + inName2;
					PLServer.Instance.AddToShipLog("FRG", msg2, Color.white, true, null, null, -1, 0);
					if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
					{
						PLServer.Instance.AddNotification(msg2, -1, PLServer.Instance.GetEstimatedServerMs() + 6000, false);
					}
				}
			}
			if (PLServer.Instance != null && PLServer.Instance.IsFragmentCollected(3))
			{
				// Seeded from hub id plus galaxy seed, so revisiting the same sector in the same
				// galaxy always rolls the same outcome.
				PLRand plrand = new PLRand(inHubID + (int)PLServer.Instance.GalaxySeed);
				float num5 = plrand.NextFloat();
				string inName3;
				string text3;
				PLTabMenu.GetFragmentInfo(3, out inName3, out text3);
				string msg3;
				// One roll splits three ways: below 0.33 gives 50 credits, from 0.33 up to 0.66
				// gives one processed scrap, and anything higher refills 15% coolant, capped at
				// full by Clamp01.
				if (num5 < 0.33f)
				{
					int num6 = 50;
					PLServer instance = PLServer.Instance;
					instance.CurrentCrewCredits = (int)instance.CurrentCrewCredits + num6;
					msg3 = "+" + num6 + " Cr due to " + inName3;
				}
				else if (num5 < 0.66f)
				{
					PLServer instance2 = PLServer.Instance;
					instance2.CurrentUpgradeMats = (int)instance2.CurrentUpgradeMats + 1;
					msg3 = "+1 processed scrap due to " + inName3;
				}
				else
				{
					if (PlayerShip != null)
					{
						PlayerShip.ReactorCoolantLevelPercent += 0.15f;
						PlayerShip.ReactorCoolantLevelPercent = Mathf.Clamp01(PlayerShip.ReactorCoolantLevelPercent);
					}
					// The message is built even when there is no player ship and the coolant step
					// was skipped.
					msg3 = "+15% coolant refill due to " + inName3;
				}
				PLServer.Instance.AddToShipLog("FRG", msg3, Color.white, true, null, null, -1, 0);
				if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
				{
					PLServer.Instance.AddNotification(msg3, -1, PLServer.Instance.GetEstimatedServerMs() + 6000, false);
				}
			}
		}
		// Same 300 × 0.1 s bound as the CurrentGame wait; when it runs out, the hub report below
		// is skipped.
		loops = 0;
		while (PLNetworkManager.Instance.LocalPlayer == null)
		{
			yield return new WaitForSeconds(0.1f);
			int num = loops;
			loops = num + 1;
			if (loops > 300)
			{
				Debug.Log("ASyncLoadLevel: ERROR: Couldn't find LocalPlayer!");
				break;
			}
		}
		if (PLNetworkManager.Instance.LocalPlayer != null)
		{
			// The local player records which hub it finished loading; a non-master client also
			// sends it to the master client by RPC, while the master keeps only its local value.
			PLNetworkManager.Instance.LocalPlayer.LoadedHubID = inHubID;
			int num2 = PLServer.Instance.GetEstimatedServerMs();
			Debug.Log(num2.ToString() + " - LoadedHubID: " + inHubID);
			if (!PhotonNetwork.isMasterClient)
			{
				PLNetworkManager.Instance.LocalPlayer.photonView.RPC("SendLoadedHubID", PhotonTargets.MasterClient, new object[]
				{
					inHubID
				});
			}
		}
		yield break;
	}
	
	/// <summary>
	/// Reads only the optional id attribute; a missing id leaves the default, and a non-integer id
	/// makes int.Parse throw, which aborts ResetGalaxy.
	/// </summary>
	private PLLevel createLevelFromNode(XmlNode enNode)
	{
		PLLevel plLevel = new PLLevel();
		XmlNode xmlNode = enNode.Attributes.GetNamedItem("id");
		if (xmlNode != null)
		{
			plLevel.ID = int.Parse(xmlNode.Value);
		}
		return plLevel;
	}
	
	/// <summary>
	/// Builds one encounter from an XML node and is re-entered by createChoice for nested success
	/// and failure nodes, so encounters form a tree as deep as the XML.
	/// </summary>
	private PLEncounter createEncounterFromNode(XmlNode enNode)
	{
		PLEncounter plencounter = new PLEncounter();
		// Each attribute is optional; the numeric ones use int.Parse and throw on non-integer
		// text.
		XmlNode xmlNode = enNode.Attributes.GetNamedItem("faction");
		if (xmlNode != null)
		{
			plencounter.SetFaction(xmlNode.Value);
		}
		xmlNode = enNode.Attributes.GetNamedItem("level");
		if (xmlNode != null)
		{
			plencounter.LevelID = int.Parse(xmlNode.Value);
		}
		xmlNode = enNode.Attributes.GetNamedItem("type");
		if (xmlNode != null)
		{
			plencounter.EncounterTypeID = int.Parse(xmlNode.Value);
		}
		xmlNode = enNode.Attributes.GetNamedItem("reqPlayerFaction");
		if (xmlNode != null)
		{
			plencounter.SetRequiredPlayerFaction(xmlNode.Value);
		}
		// Children are handled in document order, so lines and choices are added in the order they
		// appear; other element names are ignored.
		foreach (XmlNode xmlNode2 in enNode.ChildNodes)
		{
			if (xmlNode2.Name.ToLower() == "line")
			{
				plencounter.AddLine(xmlNode2.InnerText);
			}
			else if (xmlNode2.Name.ToLower() == "choice")
			{
				this.createChoice(xmlNode2, plencounter);
			}
		}
		// Runs after all parsed lines and choices have been added.
		plencounter.AddDefaultChoices();
		return plencounter;
	}
	
	/// <summary>
	/// The new choice is handed its encounter when built, and this method does not add it to the
	/// encounter itself. Its success and failure nodes are parsed as full encounters through
	/// createEncounterFromNode.
	/// </summary>
	private void createChoice(XmlNode chNode, PLEncounter inEncounter)
	{
		PLChoice plchoice = new PLChoice(inEncounter);
		XmlNode xmlNode = chNode.Attributes.GetNamedItem("type");
		if (xmlNode != null)
		{
			plchoice.SetType(xmlNode.Value);
		}
		foreach (XmlNode xmlNode2 in chNode.ChildNodes)
		{
			// Element names match case-insensitively; a choice may hold several success or failure
			// branches, each parsed into a separate encounter.
			if (xmlNode2.Name.ToLower() == "success")
			{
				plchoice.AddSuccess(this.createEncounterFromNode(xmlNode2));
			}
			else if (xmlNode2.Name.ToLower() == "failure")
			{
				plchoice.AddFailure(this.createEncounterFromNode(xmlNode2));
			}
		}
	}
	
	/// <summary>
	/// Forwards the physics tick only while a sector instance is current.
	/// </summary>
	private void FixedUpdate()
	{
		if (this.CurrentPersistantEncounterInstance != null)
		{
			this.CurrentPersistantEncounterInstance.FixedUpdate();
		}
	}
	
	/// <summary>
	/// Passes the frame to the current instance and keeps the space ambience sound in line with
	/// where the local player is.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		// Resets the singleton every frame so Instance points at the running manager even if
		// something else overwrote it.
		PLEncounterManager.Instance = this;
		if (this.CurrentPersistantEncounterInstance != null)
		{
			this.CurrentPersistantEncounterInstance.Update();
		}
		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.LocalPlayer != null && this.CurrentPersistantEncounterInstance != null)
		{
			// Space ambience should play only when the local player is not on a planet and no
			// PLAbyssShipInfo instance exists.
			bool flag = !PLNetworkManager.Instance.LocalPlayer.OnPlanet;
			if (PLAbyssShipInfo.Instance != null)
			{
				flag = false;
			}
			// Acts only on a change of play state or of the sector's ambience name, so events are
			// posted once per change and not every frame.
			if (flag != this.m_IsPlayingSpaceAmbience || this.m_SpaceAmbienceSFX != this.CurrentPersistantEncounterInstance.SpaceAmbienceSFX)
			{
				// Stops the old sound first, if one was playing under a non-empty name, before the
				// stored name is replaced.
				if (this.m_IsPlayingSpaceAmbience && this.m_SpaceAmbienceSFX != "")
				{
					PLMusic.PostEvent("stop_" + this.m_SpaceAmbienceSFX, base.gameObject);
				}
				this.m_IsPlayingSpaceAmbience = flag;
				this.m_SpaceAmbienceSFX = this.CurrentPersistantEncounterInstance.SpaceAmbienceSFX;
				if (flag)
				{
					// Event names are built by prefixing "play_" or "stop_" to the sector's
					// ambience name.
					PLMusic.PostEvent("play_" + this.m_SpaceAmbienceSFX, base.gameObject);
				}
				else
				{
					PLMusic.PostEvent("stop_" + this.m_SpaceAmbienceSFX, base.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Name of the ambience last started or stopped; starts empty so the first sector with a
	/// non-empty name triggers a change.
	/// </summary>
	private string m_SpaceAmbienceSFX = "";

	private bool m_IsPlayingSpaceAmbience;

	/// <summary>
	/// Returns whatever CurrentEncounterInstance holds; ResetGalaxy sets it to null.
	/// </summary>
	public PLEncounterInstance GetCurrentEncounterInstance()
	{
		return this.CurrentEncounterInstance;
	}

	public PLPersistantEncounterInstance GetCurrentPersistantEncounterInstance()
	{
		return this.CurrentPersistantEncounterInstance;
	}
	
	/// <summary>
	/// Same result as GetCurrentPersistantEncounterInstance.
	/// </summary>
	public PLPersistantEncounterInstance GetCPEI()
    {	return this.CurrentPersistantEncounterInstance;	}

	/// <summary>
	/// Looks the id up in the cache without creating anything; null means the sector has not been
	/// visited or its entry was cleared.
	/// </summary>
	public PLPersistantEncounterInstance GetPersistantEncounterInstanceAtID(int inID)
	{
		if (this.AllPersistantEncounterInstances.ContainsKey(inID))
		{
			return this.AllPersistantEncounterInstances[inID];
		}
		return null;
	}
	
	/// <summary>
	/// After this, the next CreatePersistantEncounterInstanceOfID for the id builds a fresh
	/// instance and throws away whatever state the old one held.
	/// </summary>
	public void ClearPersistantEncounterInstanceForSector(int inID)
	{
		if (this.AllPersistantEncounterInstances.ContainsKey(inID))
		{
			this.AllPersistantEncounterInstances.Remove(inID);
		}
	}
	
	/// <summary>
	/// Returns the cached instance for a sector or builds one, chosen first by faction and then by
	/// the sector's visual indication, falling back to an XML encounter. The sector must exist in
	/// AllSectorInfos, or the lookup below throws KeyNotFoundException.
	/// </summary>
	public PLPersistantEncounterInstance CreatePersistantEncounterInstanceOfID(int inID, bool isActive = false)
	{
		if (this.GetPersistantEncounterInstanceAtID(inID) != null)
		{
			return this.AllPersistantEncounterInstances[inID];
		}
		PLRand plrand = new PLRand(inID + PLGlobal.Instance.Galaxy.Seed);
		if (isActive)
		{
			this.EncounterRand = plrand;
		}
		PLPersistantEncounterInstance plpersistantEncounterInstance = null;
		// Fallback index: sector id modulo the encounter count, e.g. 12 encounters and sector 30
		// give index 6. With no encounters loaded, the modulo throws DivideByZeroException.
		int inEncounderID = inID % this.AllEncounters.Count;
		PLSectorInfo plsectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[inID];
		if (plpersistantEncounterInstance == null)
		{
			// The faction test comes before every visual indication test, so faction 4 sectors
			// always get PLInfectedEncounter whatever their visual type.
			if (plsectorInfo.MySPI.Faction == 4)
			{
				plpersistantEncounterInstance = new PLInfectedEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.COLONIAL_HUB)
			{
				plpersistantEncounterInstance = new PLColonialHubEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.EXOTIC1)
			{
				plpersistantEncounterInstance = new PLExoticShop1Encounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.EXOTIC2)
			{
				plpersistantEncounterInstance = new PLExoticShop2Encounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.EXOTIC3)
			{
				plpersistantEncounterInstance = new PLExoticShop3Encounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.EXOTIC4)
			{
				plpersistantEncounterInstance = new PLExoticShop4Encounter_Sylvassi(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.EXOTIC5)
			{
				plpersistantEncounterInstance = new PLExoticShop5Encounter_Processors(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.EXOTIC6)
			{
				plpersistantEncounterInstance = new PLExoticShop6Encounter_Viruses(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.EXOTIC7)
			{
				plpersistantEncounterInstance = new PLExoticShop7Encounter_Programs(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.ARTIFACT5)
			{
				// Many branches reuse the generic PLPlanetLevelEncounter with a scene number and a
				// sound name, which is empty in most cases; the number picks the scene loaded for
				// that sector.
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 129, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.HIGHROLLERS_STATION)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 128, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.ANCIENT_SENTRY)
			{
				plpersistantEncounterInstance = new PLCorruptedDroneEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.INTREPID_SECTOR_CMDR)
			{
				plpersistantEncounterInstance = new PLIntrepidCommanderEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.GENERAL_STORE)
			{
				plpersistantEncounterInstance = new PLGeneralStoreEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.GENTLEMEN_START)
			{
				plpersistantEncounterInstance = new PLGentlemenStartingLocation(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.WD_START)
			{
				plpersistantEncounterInstance = new PLWDStartingLocation(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.AOG_MISSIONCHAIN_STEAL_WD_TECH)
			{
				plpersistantEncounterInstance = new PLAOGFactionMission_StealWDTechEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.DESERT_PLANET)
			{
				// The same encounter class serves several visual types with different scene
				// numbers; DESERT_ALIEN_RUINS_01 below uses it with 71.
				plpersistantEncounterInstance = new PLDesertPlanet01Encounter(null, inID, 11);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.CANYON)
			{
				plpersistantEncounterInstance = new PLCanyonPlanetEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.TERRAFORMING_PLANET)
			{
				plpersistantEncounterInstance = new PLTerraformingStationEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.CAVE_PLANET)
			{
				// PLANET_CAVES_02 and PLANET_CAVES_03 below also use this class, with 72 and 73.
				plpersistantEncounterInstance = new PLCavePlanetEncounter(null, inID, 13);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.SANDY_RUINS)
			{
				plpersistantEncounterInstance = new PLSandyRuinsEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.STAR_SPECIAL)
			{
				// TOO_CLOSE_TO_STAR further down maps to the same class.
				plpersistantEncounterInstance = new PLTooCloseToStarEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.SNOWY_MOUNTAIN)
			{
				plpersistantEncounterInstance = new PLSnowyMountainEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.SNOWY_MOUNTAIN_TERRA)
			{
				plpersistantEncounterInstance = new PLSnowyMountainTerraformingStation(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.WARP_NETWORK_STATION)
			{
				plpersistantEncounterInstance = new PLWarpStationEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.MS_MEDICAL_SUPPLY_MISSION_CU)
			{
				plpersistantEncounterInstance = new PLMedicalSuppliesMissionPlanetEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.BANDIT_MISSION_1)
			{
				plpersistantEncounterInstance = new PLMission_BanditMission1Encounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.BANDIT_BASE_1)
			{
				plpersistantEncounterInstance = new PLMissionBanditBase1(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.ANT_COLONY_1)
			{
				plpersistantEncounterInstance = new PLMission_AntColony1Encounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.ARTIFACT_PLANET)
			{
				plpersistantEncounterInstance = new PLMission_ArtifactPlanet1(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.ARTIFACT_PLANET_2)
			{
				plpersistantEncounterInstance = new PLMission_ArtifactPlanet2(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.BANDIT_SHIP)
			{
				plpersistantEncounterInstance = new PLBanditShipEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.CRASHED_SHIP)
			{
				plpersistantEncounterInstance = new PLCrashedShipEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.CORNELIA_HUB)
			{
				plpersistantEncounterInstance = new PLCorneliaStationHubEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.MISSION_FROZEN1)
			{
				plpersistantEncounterInstance = new PLMissionFrozenPlanetEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.TOXIC1)
			{
				plpersistantEncounterInstance = new PLToxicPlanetEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.TOXIC2)
			{
				plpersistantEncounterInstance = new PLToxicPlanet2Encounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.TOXIC3)
			{
				plpersistantEncounterInstance = new PLToxicPlanet3Encounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.CU_FARM)
			{
				plpersistantEncounterInstance = new PLCUFarmPlanetEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.STORMPLANET)
			{
				plpersistantEncounterInstance = new PLStormPlanetEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.ABANDONEDSHIP1)
			{
				plpersistantEncounterInstance = new PLAbandonedShip1Encounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.ASTEROID_REFINERY)
			{
				plpersistantEncounterInstance = new PLAsteroidRefineryEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.SPACE_SCRAPYARD)
			{
				// The space level encounter takes a scene number and a flag; SPACE_JELLIES and
				// SPACE_ALIENPUZZLE pass true, the others false.
				plpersistantEncounterInstance = new PLSpaceLevelEncounter(null, inID, 114, false);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.THE_HARBOR)
			{
				plpersistantEncounterInstance = new PLHarborPlanetEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.SNOWY_TUNDRA_RUINS)
			{
				plpersistantEncounterInstance = new PLSnowyTundraEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.CLIFFSIDE)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 52, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.WD_BASE_1)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 53, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.SNOWY_TUNDRA_2)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 56, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.CRASHED_ROLAND)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 55, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.ICE_PLANES)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 54, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.AOG_HIDEOUT_PLANET)
			{
				plpersistantEncounterInstance = new PLAOGHideoutPlanetEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.CUBECAVES)
			{
				plpersistantEncounterInstance = new PLCubeCavePlanetEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.WD_MISSION_CHAIN_FIND_INFECTED_FIGHTER)
			{
				plpersistantEncounterInstance = new PLWDMission_FindInfectedFighter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.AOG_MISSIONCHAIN_STEAL_WD_TECH)
			{
				plpersistantEncounterInstance = new PLAOGFactionMission_StealWDTechEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.AOG_MISSIONCHAIN_PRISONBREAK)
			{
				plpersistantEncounterInstance = new PLAOGFactionMission_PrisonBreak(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.AOG_MISSIONCHAIN_BANDITFACTORY)
			{
				plpersistantEncounterInstance = new PLAOGFactionMission_BanditLaserFactory(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.AOG_MISSIONCHAIN_MADMANS_MANSION)
			{
				plpersistantEncounterInstance = new PLAOGFactionMission_MadmansMansion(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.TEST_CYPHER)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 118, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.CYPHER_LAB)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 119, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.LCWBATTLE)
			{
				plpersistantEncounterInstance = new PLWarpBattleEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.WD_MISSIONCHAIN_PLANET_BOMBARDMENT)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 113, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.WD_MISSIONCHAIN_WEAPONS_DEMO)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 115, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.WD_MISSIONCHAIN_FORSAKEN_FLAGSHIP)
			{
				plpersistantEncounterInstance = new PLInfectedFlagshipEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.WASTE1)
			{
				plpersistantEncounterInstance = new PLWastePlanetEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.WASTE2)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 57, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.SANDSHARK_STATION)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 58, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.LAVA1)
			{
				plpersistantEncounterInstance = new PLLavaPlanetEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.BARREN1)
			{
				plpersistantEncounterInstance = new PLBarrenPlanetEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.BLACKHOLE)
			{
				plpersistantEncounterInstance = new PLBlackHoleEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.ASTEROID_FIELD)
			{
				plpersistantEncounterInstance = new PLAsteroidFieldEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.MINE_FIELD)
			{
				plpersistantEncounterInstance = new PLMinefieldEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.WHITEOUT)
			{
				plpersistantEncounterInstance = new PLWhiteoutEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.NEBULA)
			{
				plpersistantEncounterInstance = new PLNebulaEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.GREEN_NEBULA)
			{
				plpersistantEncounterInstance = new PLGreenNebulaEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.ALIEN_PLAINS)
			{
				plpersistantEncounterInstance = new PLAlienPlainsEncounter(null, inID, 69);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.ROCKY_PLAINS)
			{
				plpersistantEncounterInstance = new PLRockyPlainsEncounter(null, inID, 70);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.DESERT_ALIEN_RUINS_01)
			{
				plpersistantEncounterInstance = new PLDesertPlanet01Encounter(null, inID, 71);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.PLANET_CAVES_02)
			{
				plpersistantEncounterInstance = new PLCavePlanetEncounter(null, inID, 72);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.PLANET_CAVES_03)
			{
				plpersistantEncounterInstance = new PLCavePlanetEncounter(null, inID, 73);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.ARTIFACT_PLANET_4)
			{
				plpersistantEncounterInstance = new PLMission_ArtifactPlanet4(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.GRAVEYARD)
			{
				plpersistantEncounterInstance = new PLGraveyardEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.SPACE_CAVE)
			{
				plpersistantEncounterInstance = new PLSpaceCaveEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.SPACE_CAVE_2)
			{
				plpersistantEncounterInstance = new PLSpaceCave2Encounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.LAVA2)
			{
				plpersistantEncounterInstance = new PLLavaPlanet2Encounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.MOLTEN_ASTEROID)
			{
				plpersistantEncounterInstance = new PLMoltenAsteroidEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.INFECTED_SPACE_CAVE)
			{
				plpersistantEncounterInstance = new PLInfectedCaveEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.ELDER_ORE_CAVE)
			{
				plpersistantEncounterInstance = new PLElderOreCaveEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.TOO_CLOSE_TO_STAR)
			{
				plpersistantEncounterInstance = new PLTooCloseToStarEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.SPACE_CAVE_BJ)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 60, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.TALLROCK)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 62, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.WASTE3)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 63, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.AOG_HUB)
			{
				plpersistantEncounterInstance = new PLAOGhubEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.PT_HUB)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 132, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.PT_WARP_GATE)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 135, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.PLANETCRASH2)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 64, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.ABANDONED_STATION_1)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 65, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.STRANGE_OBJECT_RAD)
			{
				plpersistantEncounterInstance = new PLStrangeObjectWithRadEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.CONTRABAND_STATION)
			{
				plpersistantEncounterInstance = new PLCUContrabandStationEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.LAVA_PLANET_03)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 76, "sx_planet_lava_ambience");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.CRYO_STATION_01)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 77, "sx_station_cryostation_ambience");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.POISON_STATION_01)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 78, "sx_planet_poison_ambience");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.SWARM_CMDR)
			{
				plpersistantEncounterInstance = new PLSwarmCommanderEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.SWARM_KEEPER)
			{
				plpersistantEncounterInstance = new PLSwarmKeeperEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.ACADEMY)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 120, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.COMBAT_TRAINING)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 127, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.TOPSEC)
			{
				plpersistantEncounterInstance = new PLLCEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.GWG)
			{
				plpersistantEncounterInstance = new PLSpaceLevelEncounter(null, inID, 131, false);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.UNSEEN_MS)
			{
				plpersistantEncounterInstance = new PLUnseenMSEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.SNOW_TRAIN)
			{
				plpersistantEncounterInstance = new PLSnowTrainEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.GRASSY_PLAINS)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 81, "sx_planet_grassyplains_ambience");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.TOXIC_CRATERS_1)
			{
				plpersistantEncounterInstance = new PLToxicCratersEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.POISON_STATION_02)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 84, "sx_planet_poison_ambience");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.CAVE_BASE)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 86, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.GREY_PLAINS)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 85, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.CRASH_03)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 89, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.CRASH_04)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 90, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.PURPLE_STORM_01)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 87, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.DIMENSION_STATION)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 80, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.UNION_COLONY_01)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 88, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.SPACE_JELLIES)
			{
				plpersistantEncounterInstance = new PLSpaceLevelEncounter(null, inID, 92, true);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.SPACE_ALIENPUZZLE)
			{
				plpersistantEncounterInstance = new PLSpaceLevelEncounter(null, inID, 91, true);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.WD_TOXIC_WASTE)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 93, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.ALIEN_SPACE_CAVE)
			{
				plpersistantEncounterInstance = new PLAlienTentacleCreatureEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.ALCHEMIST)
			{
				plpersistantEncounterInstance = new PLAlchemistEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.ABYSS)
			{
				plpersistantEncounterInstance = new PLAbyssEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.DEATHSEEKER_COMMANDER)
			{
				plpersistantEncounterInstance = new PLDeathSeekerSCEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.COMET)
			{
				plpersistantEncounterInstance = new PLCometEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.DESERT_HUB)
			{
				plpersistantEncounterInstance = new PLDesertHubEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.FLUFFY_FACTORY_01)
			{
				plpersistantEncounterInstance = new PLFluffyFactoryEncounter_01(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.FLUFFY_FACTORY_02)
			{
				plpersistantEncounterInstance = new PLFluffyFactoryEncounter_02(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.FLUFFY_FACTORY_03)
			{
				plpersistantEncounterInstance = new PLFluffyFactoryEncounter_03(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.FLUFFY_FACTORY_ABANDONED)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 102, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.ICEBALL_CRATER)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 103, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.FB_DELIVERY_02)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 97, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.MANOR_STATION)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 98, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.RACING_SECTOR)
			{
				plpersistantEncounterInstance = new PLRacingTestEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.WD_INFECTEDFLAGSHIP)
			{
				// WD_MISSIONCHAIN_FORSAKEN_FLAGSHIP above also yields PLInfectedFlagshipEncounter.
				plpersistantEncounterInstance = new PLInfectedFlagshipEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.RACING_SECTOR_2)
			{
				plpersistantEncounterInstance = new PLRace2Encounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.RACING_SECTOR_3)
			{
				plpersistantEncounterInstance = new PLRace3Encounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.GREY_HUNTSMAN_HQ)
			{
				plpersistantEncounterInstance = new PLGreyHuntsmanHQEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.STOP_ASTEROID_ENCOUNTER)
			{
				plpersistantEncounterInstance = new PLStopAsteroidEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.WASTEDWING)
			{
				plpersistantEncounterInstance = new PLWastedWingEncounter(null, inID);
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.REPAIR_PLANET_MISSION_MOUNTAIN_01)
			{
				plpersistantEncounterInstance = new PLPlanetLevelEncounter(null, inID, 111, "");
			}
			else if (plsectorInfo.VisualIndication == ESectorVisualIndication.STOP_ASTEROID_AFTER_MISSION_SUPPLY_STATION)
			{
				plpersistantEncounterInstance = new PLSpaceLevelEncounter(null, inID, 112, false);
			}
		}
		// Any visual indication not matched above, including ordinary sectors, falls back to the
		// XML encounter at the modulo index.
		if (plpersistantEncounterInstance == null)
		{
			plpersistantEncounterInstance = this.CreateInstanceOfID(inEncounderID, inID);
		}
		// The cache was checked at the top, so Add cannot meet a duplicate id; registering before
		// Setup means the instance can already be found by id while Setup runs.
		this.AllPersistantEncounterInstances.Add(inID, plpersistantEncounterInstance);
		plpersistantEncounterInstance.Setup(inID);
		return plpersistantEncounterInstance;
	}
	
	/// <summary>
	/// Wraps an XML encounter in an instance class chosen by its type attribute.
	/// </summary>
	private PLPersistantEncounterInstance CreateInstanceOfID(int inEncounderID, int inID)
	{
		switch (this.AllEncounters[inEncounderID].EncounterTypeID)
		{
		// Type 0 gets PLStrangeObjectEncounter; type 1 and every other value, including encounters
		// with no type attribute, get the base instance.
		case 0:
			return new PLStrangeObjectEncounter(this.AllEncounters[inEncounderID], inID);
		case 1:
		default:
			return new PLPersistantEncounterInstance(this.AllEncounters[inEncounderID], inID);
		}
	}
	
	/// <summary>
	/// Null when no encounter instance is current, for example just after ResetGalaxy.
	/// </summary>
	public PLEncounter GetCurrentEncounter()
	{
		if (this.CurrentEncounterInstance != null)
		{
			return this.CurrentEncounterInstance.MyEncounter;
		}
		return null;
	}
	
	/// <summary>
	/// Adds a new id to both dictionaries or overwrites both entries, so re-registering an id
	/// replaces the old ship object rather than throwing.
	/// </summary>
	public void RegisterShipInfo(int inShipID, PLShipInfoBase inShipInfo)
	{
		if (!this.AllShips.ContainsKey(inShipID))
		{
			this.AllShips.Add(inShipID, inShipInfo);
			this.AllSpaceTargets.Add(inShipID, inShipInfo);
		}
		else
		{
			this.AllShips[inShipID] = inShipInfo;
			this.AllSpaceTargets[inShipID] = inShipInfo;
		}
	}
	
	/// <summary>
	/// Null for an id that was never registered.
	/// </summary>
	public PLShipInfoBase GetShipFromID(int inID)
	{
		if (this.AllShips.ContainsKey(inID))
		{
			return this.AllShips[inID];
		}
		return null;
	}
	
	/// <summary>
	/// Reads AllSpaceTargets, which RegisterShipInfo fills with the same ship objects as AllShips;
	/// null for an unknown id.
	/// </summary>
	public PLSpaceTarget GetSpaceTargetFromID(int inID)
	{
		if (this.AllSpaceTargets.ContainsKey(inID))
		{
			return this.AllSpaceTargets[inID];
		}
		return null;
	}
}
