/*
 * Models the puzzle parameters of a containment system, each pairing a current value with a goal
 * value: sliders, toggles, levers, a four-digit PIN and multiple choice. Shuffle picks a new goal,
 * Solve copies the goal into the current value, and GoalAndTargetMatch decides whether the
 * self-check text reads PASS or FAILED. Every subtype packs its current and goal pair into a small
 * byte array in GetParamUpdateData and reads it back in UpdateFromData. PushUpdateToOtherPlayers
 * sends that array by Photon RPC: the master client sends it to each eligible player and records a
 * per-player sent time, while any other client sends it only to the master. The Slider, Toggle and
 * Lever setters stamp LastLocallyChangedTime whenever a value actually changes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared base for every parameter kind. It holds the identity fields (type, display name,
/// category, owning system), the change timestamp and per-player send bookkeeping. Subclasses
/// supply the goal and current state, the wire format and the Solve and Shuffle behaviour.
/// </summary>
public abstract class ContainmentSystemParameter
{
    private ContainmentSystemParameterType m_ParameterType;
    private ContainmentSystemParameterName m_DisplayName;
    private ContainmentSystemParameterCategory m_Category;
    private PLContainmentSystem m_ContainmentSystem;
    /// <summary>
    /// Holds the Time.time value of the last real change made through a subclass setter.
    /// PushUpdateToOtherPlayers records this stamp, not the current time, as the per-player sent
    /// time.
    /// </summary>
    private float m_LastLocallyChangedTime;

    public UILabel TitleLabel;

    /// <summary>
    /// Maps each player ID to the LastLocallyChangedTime value last pushed to that player. IDs with
    /// no entry read as 0 through GetLastSentTimeToPlayer.
    /// </summary>
    private Dictionary<int, float> LastSendTimeToPlayerOfID = new Dictionary<int, float>();

    public ContainmentSystemParameterType ParameterType
    {
        get { return m_ParameterType; }
        set { m_ParameterType = value; }
    }

    public ContainmentSystemParameterName DisplayName
    {
        get { return m_DisplayName; }
        set { m_DisplayName = value; }
    }

    public ContainmentSystemParameterCategory Category
    {
        get { return m_Category; }
        set { m_Category = value; }
    }

    public float LastLocallyChangedTime
    {
        get { return m_LastLocallyChangedTime; }
        set { m_LastLocallyChangedTime = value; }
    }

    public PLContainmentSystem ContainmentSystem
    {
        get { return m_ContainmentSystem; }
        set { m_ContainmentSystem = value; }
    }

    public ContainmentSystemParameter (ContainmentSystemParameterType type, 
        ContainmentSystemParameterName name,
        ContainmentSystemParameterCategory category,
        PLContainmentSystem conSys)
    {
        this.ParameterType = type;
        this.DisplayName = name;
        this.Category = category;
        this.ContainmentSystem = conSys;
    }

    /// <summary>
    /// Must make the parameter satisfy its own goal, so that GoalAndTargetMatch returns true
    /// afterwards.
    /// </summary>
    public abstract void Solve();
    /// <summary>
    /// Must choose a new goal value. Each subclass does this in its own way: a random value, a flip
    /// or a new PIN.
    /// </summary>
    public abstract void Shuffle();

    /// <summary>
    /// The base payload is empty and the base UpdateFromData ignores its input, so a subclass that
    /// overrides one must override the other with the same field order.
    /// </summary>
    public virtual byte[] GetParamUpdateData()
    {
        return new byte[0];
    }

    public virtual void UpdateFromData(byte[] data)
    {
    }

    public virtual string GetString_GoalValue()
    {
        return "";
    }

    /// <summary>
    /// An ID that was never recorded returns 0, the same result as a send at time zero.
    /// </summary>
    public float GetLastSentTimeToPlayer(int id)
    {
        if (LastSendTimeToPlayerOfID.ContainsKey(id) == false)
            return 0;

        return LastSendTimeToPlayerOfID[id];
    }

    public void PushUpdateToOtherPlayers()
    { 
        // if a client, then just send this update to the server and tell it to pass it around.
        if (PhotonNetwork.isMasterClient)
        {
            foreach(PLPlayer player in PLServer.Instance.AllPlayers)
            {
                // I need to check to make sure the player is not null
                // also make sure that the player is in the server list
                // also make sure it exists
                // also I need to make sure it's not the host. (because then we get in a recursive loop)
                if (player != null &&
                    player.GetPlayerID() != -1 &&
                    player.GetPhotonPlayer() != null && 
                    !player.GetPhotonPlayer().IsMasterClient)
                {
                    // The recorded value is the change stamp, so later changes can be compared
                    // against what this player was last sent.
                    this.SetLastSentTimeToPlayer(player.GetPlayerID (), LastLocallyChangedTime);
                    // The DisplayName enum is sent as an int together with the payload.
                    // GetParamUpdateData is rebuilt for every recipient, so each one gets the
                    // state as it stands at that moment.
                    ContainmentSystem.photonView.RPC("ReceiveParameterUpdate", 
                        player.GetPhotonPlayer(),
                        (int)DisplayName,
                        GetParamUpdateData());
                }

            }
        }
        else
        {
            // This path records no sent time, because only the master keeps per-player send
            // bookkeeping.
            ContainmentSystem.photonView.RPC("ReceiveParameterUpdate",
                                              PhotonTargets.MasterClient,
                                              (int)DisplayName,
                                              GetParamUpdateData());
        }
    }

    /// <summary>
    /// Inserts the entry if the ID is new, otherwise overwrites it, so repeated sends to the same
    /// player keep a single entry.
    /// </summary>
    public void SetLastSentTimeToPlayer(int id, float time)
    {
        if (LastSendTimeToPlayerOfID.ContainsKey(id) == false)
            LastSendTimeToPlayerOfID.Add(id, time);
        else
            LastSendTimeToPlayerOfID[id] = time;
    }

    /// <summary>
    /// The flag only changes the text for the three pump filters, which get a line break, and the
    /// ultramagnetized enclosure, which is shortened. Every other name returns the same text either
    /// way.
    /// </summary>
    public string GetStringDisplayName(bool useSpecialDisplayNameForScreenUI = false)
    {
        switch (this.DisplayName)
        {
            case ContainmentSystemParameterName.CPU_1_FAN_SPEED: return "CPU1 Fan Speed (%)";
            case ContainmentSystemParameterName.CPU_2_FAN_SPEED: return "CPU2 Fan Speed (%)";
            case ContainmentSystemParameterName.ERROR_CHECKING_MODE: return "Error Checking Mode";
            case ContainmentSystemParameterName.FORCE_UNMANAGED_CODE: return "Force Unmgd. Code";
            case ContainmentSystemParameterName.PARITY_MODE: return "Parity Mode";
            case ContainmentSystemParameterName.MODE_71: return "MODE 71";
            case ContainmentSystemParameterName.MODE_989: return "MODE 989";
            case ContainmentSystemParameterName.VENT: return "Vent";
            case ContainmentSystemParameterName.OXYGEN: return "Oxygen";
            case ContainmentSystemParameterName.COOLANT_PUMP: return "Coolant Pump";
            case ContainmentSystemParameterName.AUTO_FOOD_DIST: return "Auto Food Dist.";
            case ContainmentSystemParameterName.GENETIC_RECOMBINATION: return "Genetic Recombination";
            case ContainmentSystemParameterName.KINETIC_DAMPENER: return "Kinetic Dampener";
            case ContainmentSystemParameterName.LIFE_SIGN_SENSORS: return "Life Sign Sensors";
            case ContainmentSystemParameterName.PARTICLE_SCANNER: return "Particle Scanner Sensitivity";
            case ContainmentSystemParameterName.PLASMID_REGULATION_PRIORITY: return "Plasmid Regulation Priority";
            case ContainmentSystemParameterName.PUMP1_FILTER: if (useSpecialDisplayNameForScreenUI) return "Pump 1\nFilter"; else return "Pump 1 Filter";
            case ContainmentSystemParameterName.PUMP1_PRESSURE: return "Pump 1 Pressure";
            case ContainmentSystemParameterName.PUMP2_FILTER: if (useSpecialDisplayNameForScreenUI) return "Pump 2\nFilter"; else return "Pump 2 Filter";
            case ContainmentSystemParameterName.PUMP2_PRESSURE: return "Pump 2 Pressure";
            case ContainmentSystemParameterName.PUMP3_PRESSURE: return "Pump 3 Pressure";
            case ContainmentSystemParameterName.PUMP3_FILTER: if (useSpecialDisplayNameForScreenUI) return "Pump 3\nFilter"; else return "Pump 3 Filter";
            case ContainmentSystemParameterName.QUANTUM_DEF_SYS: return "Quatum Defenses";
            case ContainmentSystemParameterName.RADIATION_DAMPENER: return "Radiation Dampener";
            case ContainmentSystemParameterName.RESPIRATOR: return "Respirator";
            case ContainmentSystemParameterName.ULTRAMAGNETIZED_ENCLOSURE: if (useSpecialDisplayNameForScreenUI) return "Ultramag. Enclosure"; else return "Ultramagnetized Enclosure";
            case ContainmentSystemParameterName.WATER_DISPERSAL: return "Water Dispersal";
            case ContainmentSystemParameterName.SECURITY_LOCK_PIN: return "Door Lock";
            case ContainmentSystemParameterName.POWER_OUTPUT_1: return "Reac 1 Output";
            case ContainmentSystemParameterName.POWER_OUTPUT_2: return "Reac 2 Output";
            case ContainmentSystemParameterName.POWER_OUTPUT_3: return "Reac 3 Output";
            case ContainmentSystemParameterName.NITROGEN: return "Nitrogen";
            case ContainmentSystemParameterName.METHANE: return "Methane";
            case ContainmentSystemParameterName.ALLOCATION_EQUALIZER: return "Alloc. Equalizer";
            case ContainmentSystemParameterName.POWER_DENSITY_REGULATOR: return "Power Density Regulator";
            case ContainmentSystemParameterName.COOLANT_MIXER_SPEED: return "Mixer Speed";
            case ContainmentSystemParameterName.COOLANT_MIXER_POWER: return "Mixer Power";
            case ContainmentSystemParameterName.THERMAL_REGULATION: return "Thermal Regulation";
            case ContainmentSystemParameterName.ANTIFREEZE_MIX: return "Anti-Freeze Mix";
            case ContainmentSystemParameterName.NANOBOT_SENS: return "Nano-Bot Sensitivity";
            case ContainmentSystemParameterName.NANOBOT_MODE: return "Nano-Bot Type";
            case ContainmentSystemParameterName.COMPOSITESCANNER_POWER: return "Composite Scanner Power";
            case ContainmentSystemParameterName.FULLERENE_COMPOSER: return "Fullerene Composer";
            case ContainmentSystemParameterName.BIOMAT_COMPOSER: return "Bio Material Composer";
            case ContainmentSystemParameterName.DEEP_TISSUE_SCANNER: return "Deep Tissue Scanner";
                

            // Any name enum value not listed above, including ones added later, shows as "Unnamed
            // Parameter".
            default:
                return "Unnamed Parameter";
        }
    }

    /// <summary>
    /// Converts Category to label text. Both E_NONE and unlisted values give "N/A".
    /// </summary>
    public string GetStringCategoryName()
    {
        switch (this.Category)
        {
            case ContainmentSystemParameterCategory.E_NONE: return "N/A";
            case ContainmentSystemParameterCategory.LIFE_SUPPORT: return "Life Support";
            case ContainmentSystemParameterCategory.SECURITY: return "Security";
            case ContainmentSystemParameterCategory.BIO_RESEARCH: return "Biology Research";
            case ContainmentSystemParameterCategory.MAT_RESEARCH: return "Material Research";
            case ContainmentSystemParameterCategory.POWER: return "Power";
            case ContainmentSystemParameterCategory.WATER: return "Water";
            case ContainmentSystemParameterCategory.COMPUTER: return "Computer Systems";
            case ContainmentSystemParameterCategory.COOLANT: return "Coolant";
            // E_MAX is the only category that gives "UNKNOWN".
            case ContainmentSystemParameterCategory.E_MAX: return "UNKNOWN";

            default:
                return "N/A";
        }
    }

    /// <summary>
    /// Fallback for kinds that don't report their current value. Slider, Toggle and Lever override
    /// it.
    /// </summary>
    public virtual string GetStringUpdateMessage()
    {
        return "" + this.GetStringDisplayName() + " - no update message";
    }

    /// <summary>
    /// Subclasses call this first and then append their own detail, so every message begins with
    /// the display name and PASS or FAILED.
    /// </summary>
    public virtual string GetStringErrorMessage()
    {
        if (GoalAndTargetMatch())
            return this.GetStringDisplayName() + " self-check: PASS";
        else
            return this.GetStringDisplayName() + " self-check: FAILED";
    }

    /// <summary>
    /// The base kind has no goal, so it always reports a match and its self-check always says PASS.
    /// </summary>
    public virtual bool GoalAndTargetMatch()
    {
        return true;
    }
}

/// <summary>
/// Numeric parameter whose current and goal values are floats between Min and Max. It counts as
/// solved when it is within 5% of the span.
/// </summary>
public class ContainmentSystemParameter_Slider : ContainmentSystemParameter
{
    public UITexture SliderBG;
    public UITexture FillBG;
    public bool HorizontalSlider = true;
    public UILabel LevelLabel;

    private float m_Min;
    private float m_Max;

    private float m_Current;
    private float m_Goal;

    /// <summary>
    /// The exact float comparison means that re-assigning the same value leaves
    /// LastLocallyChangedTime unchanged.
    /// </summary>
    public float Goal {
        get { return m_Goal; }
        set {
                if (m_Goal != value)
            {
                m_Goal = value;
                LastLocallyChangedTime = Time.time;
            }
        }
    }

    public float Current
    {
        get { return m_Current; }
        set
        {
            if (m_Current != value)
            {
                m_Current = value;
                LastLocallyChangedTime = Time.time;
            }
        }
    }

    public float Max
    {
        get { return m_Max; }
        set
        {
            if (m_Max != value)
            {
                m_Max = value;
                LastLocallyChangedTime = Time.time;
            }
        }
    }

    public float Min
    {
        get { return m_Min; }
        set
        {
            if (m_Min != value)
            {
                m_Min = value;
                LastLocallyChangedTime = Time.time;
            }
        }
    }

    /// <summary>
    /// Min and Max are set first because Current is derived from them as half the span. For
    /// example, min 0 and max 100 give Current 50. Goal copies Current, so a new slider starts out
    /// matched. Each setter stamps LastLocallyChangedTime when it changes the field away from its
    /// default of 0.
    /// </summary>
    public ContainmentSystemParameter_Slider(ContainmentSystemParameterName name,
      ContainmentSystemParameterCategory category,
      PLContainmentSystem conSys,
      float min, float max, bool horizontal = true)
        : base(ContainmentSystemParameterType.E_SLIDER, name, category, conSys)
    {
        this.Min = min;
        this.Max = max;
        this.Current = (max - min) * 0.5f;
        this.Goal = Current;
        HorizontalSlider = horizontal;
    }

    public override string GetString_GoalValue()
    {
        // Shows one decimal place, the same format the error message uses.
        return Goal.ToString("0.0");
    }

    public override void Solve()
    {
        this.Current = Goal;
    }

    /// <summary>
    /// UnityEngine.Random.Range with float arguments can return any value from Min to Max, both
    /// ends included.
    /// </summary>
    public override void Shuffle()
    {
        m_Goal = UnityEngine.Random.Range(Min, Max);
    }

    public override string GetStringUpdateMessage()
    {
        // Current is printed with default float formatting, not rounded to one decimal as in the
        // error message.
        return this.GetStringDisplayName() + " is set to " + Current.ToString();
    }

    /// <summary>
    /// Unlike the discrete kinds, the slider appends the expected and current values even when the
    /// self-check passes.
    /// </summary>
    public override string GetStringErrorMessage()
    {
        return base.GetStringErrorMessage() + " - Expected value of " + this.Goal.ToString("0.0") + "   Current value is " + Current.ToString("0.0");
    }

   /// <summary>
   /// Returns the tolerance, 5% of the span. Mathf.Abs keeps it positive even if Min is greater
   /// than Max. If Min equals Max the tolerance is 0.
   /// </summary>
   private float GetGoalRange()
    {
        return Mathf.Abs((this.Max - this.Min) * 0.05f);
    }

    /// <summary>
    /// Uses a strict less-than. With Min 0 and Max 100 the tolerance is 5, so Current 48 against
    /// Goal 50 matches (difference 2), but Current 45 does not (difference exactly 5). With a zero
    /// tolerance nothing can ever match.
    /// </summary>
    public override bool GoalAndTargetMatch()
    {
        return Mathf.Abs(this.Current - this.Goal) < GetGoalRange();
    }

    /// <summary>
    /// Writes an 8-byte payload: Current then Goal, each as a 4-byte float. UpdateFromData reads
    /// them back in this order.
    /// </summary>
    public override byte[] GetParamUpdateData()
    {
        using (MemoryStream msreader = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter((Stream)msreader))
            {
                writer.Write(Current);
                writer.Write(Goal);

                return msreader.ToArray();
            }
        }
    }

    /// <summary>
    /// Values go through the Current and Goal setters, so any received value that differs from the
    /// local one also stamps LastLocallyChangedTime with the local Time.time.
    /// </summary>
    public override void UpdateFromData(byte[] data)
    {
        base.UpdateFromData(data);

        using (MemoryStream msreader = new MemoryStream(data))
        {
            using (BinaryReader reader = new BinaryReader((Stream)msreader))
            {
                Current = reader.ReadSingle();
                Goal = reader.ReadSingle();
            }
        }
    }
}

/// <summary>
/// Two-state parameter that is solved when IsToggled equals GoalState.
/// </summary>
public class ContainmentSystemParameter_Toggle : ContainmentSystemParameter
{
    public UILabel OnLabel;
    public UILabel OffLabel;
    public UITexture ToggleCursor;

    private bool isToggled;
    private bool goalState;

    public ContainmentSystemParameter_Toggle(ContainmentSystemParameterName name,
      ContainmentSystemParameterCategory category,
      bool toggled, PLContainmentSystem conSys)
        : base(ContainmentSystemParameterType.E_TOGGLE, name, category, conSys)
    {
        this.isToggled = toggled;
        // GoalState is set through its property. When toggled is true, this changes it from the
        // default false and stamps LastLocallyChangedTime.
        this.GoalState = toggled;
    }

    public override string GetString_GoalValue()
    {
        // Reports the goal, not the current state, as ON or OFF.
        if (GoalState == false)
            return "OFF";
        else
            return "ON";
    }

    public bool IsToggled
    {
        get { return isToggled; }
        set { if (isToggled != value)
            {
                isToggled = value;
                LastLocallyChangedTime = Time.time;
            }
        }
    }

    public bool GoalState
    {
        get { return goalState; }
        set { if (goalState != value)
            {
                goalState = value;
                LastLocallyChangedTime = Time.time;
            }
        }
    }

    public override string GetStringUpdateMessage()
    {
        // Prints the bool's ToString result, "True" or "False", rather than ON or OFF.
        return this.GetStringDisplayName() + " is set to " + IsToggled.ToString();
    }

    /// <summary>
    /// On failure, appends the state the switch should be in, worded from GoalState.
    /// </summary>
    public override string GetStringErrorMessage()
    {
        if (GoalAndTargetMatch())
        {
            return base.GetStringErrorMessage();
        }
        else
        {
            if (this.GoalState == true)
                return base.GetStringErrorMessage() + " - Should be ON";
            else
                return base.GetStringErrorMessage() + " - Should be OFF";
        }
    }

    public override bool GoalAndTargetMatch()
    {
        return (GoalState == isToggled);
    }

    public override void Solve()
    {
        IsToggled = GoalState;
    }

    /// <summary>
    /// Flips the goal instead of picking one at random. Starting from a solved state, one Shuffle
    /// always leaves the toggle mismatched, and two Shuffles restore the match.
    /// </summary>
    public override void Shuffle()
    {
        GoalState = !GoalState;
    }

    /// <summary>
    /// Writes a 2-byte payload: GoalState first, then IsToggled, one byte each. UpdateFromData
    /// reads them back in this order.
    /// </summary>
    public override byte[] GetParamUpdateData()
    {
        using (MemoryStream msreader = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter((Stream)msreader))
            {
                writer.Write(GoalState);
                writer.Write(isToggled);

                return msreader.ToArray();
            }
        }
    }

    public override void UpdateFromData(byte[] data)
    {
        base.UpdateFromData(data);

        using (MemoryStream msreader = new MemoryStream(data))
        {
            using (BinaryReader reader = new BinaryReader((Stream)msreader))
            {
                // Reads in the same order that GetParamUpdateData writes. Each value goes through
                // its setter, so a received difference stamps LastLocallyChangedTime.
                GoalState = reader.ReadBoolean();
                IsToggled = reader.ReadBoolean();
            }
        }
    }
}

/// <summary>
/// Two-state lever with the same goal rules as the toggle. It passes E_TOGGLE to the base
/// constructor as its ParameterType.
/// </summary>
public class ContainmentSystemParameter_Lever: ContainmentSystemParameter
{
    public UILabel OnLabel;
    public UILabel OffLabel;
    public UITexture ToggleCursor;

    private bool isToggled;
    private bool goalState;
    public ContainmentSystemParameter_Lever(ContainmentSystemParameterName name,
      ContainmentSystemParameterCategory category,
      bool toggled, PLContainmentSystem conSys)
        : base(ContainmentSystemParameterType.E_TOGGLE, name, category, conSys)
    {
        this.isToggled = toggled;
        // Both backing fields are set directly, so constructing a lever leaves
        // LastLocallyChangedTime at 0.
        this.goalState = toggled;
    }

    public override string GetString_GoalValue()
    {
        if (this.goalState == false)
            return "OFF";
        else
            return "ON";
    }

    public bool IsToggled
    {
        get { return isToggled; }
        set
        {
            if (isToggled != value)
            {
                isToggled = value;
                LastLocallyChangedTime = Time.time;
            }
        }
    }

    public bool GoalState
    {
        get { return goalState; }
        set
        {
            if (goalState != value)
            {
                goalState = value;
                LastLocallyChangedTime = Time.time;
            }
        }
    }

    /// <summary>
    /// Unlike the toggle, the update message spells out the state as ON or OFF.
    /// </summary>
    public override string GetStringUpdateMessage()
    {
        if (IsToggled)
        {
            return GetStringDisplayName() + " is set to ON";
        }
        else
        {
            return GetStringDisplayName() + " is set to OFF";
        }
    }

    public override string GetStringErrorMessage()
    {
        if (GoalAndTargetMatch())
        {
            return base.GetStringErrorMessage();
        }
        else
        {
            // Reuses GetString_GoalValue, so the hint reads "Should be ON" or "Should be OFF".
            return base.GetStringErrorMessage() + " - Should be " + GetString_GoalValue();
        }
    }

    public override bool GoalAndTargetMatch()
    {
        return (this.goalState == isToggled);
    }

    public override void Solve()
    {
        this.IsToggled = this.goalState;
    }

    public override void Shuffle()
    {
        // Flips the goal, so each call alternates between matched and mismatched states.
        this.goalState = !this.goalState;
    }

    /// <summary>
    /// The lever's payload order, IsToggled then GoalState, is the reverse of the toggle's. The
    /// lever's UpdateFromData reads in the same order, so the two kinds' payloads are not
    /// interchangeable.
    /// </summary>
    public override byte[] GetParamUpdateData()
    {
        using (MemoryStream msreader = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter((Stream)msreader))
            {
                writer.Write(IsToggled);
                writer.Write(GoalState);


                return msreader.ToArray();
            }
        }
    }

    public override void UpdateFromData(byte[] data)
    {
        base.UpdateFromData(data);

        using (MemoryStream msreader = new MemoryStream(data))
        {
            using (BinaryReader reader = new BinaryReader((Stream)msreader))
            {
                IsToggled = reader.ReadBoolean();
                GoalState = reader.ReadBoolean();
            }
        }
    }
}


/// <summary>
/// Door-lock style parameter that is solved when the entered CurrentPIN equals GoalPIN.
/// </summary>
public class ContainmentSystemParameter_PIN : ContainmentSystemParameter
{
    /// <summary>
    /// These are public fields without setters, so changing them never stamps
    /// LastLocallyChangedTime.
    /// </summary>
    public int GoalPIN;
    public int CurrentPIN;

    public UITexture[] NumberButtons;
    public UITexture ClearButton;
    public UILabel EntryLabel;

    public override string GetString_GoalValue()
    {
        return GoalPIN.ToString();
    }

    public ContainmentSystemParameter_PIN(ContainmentSystemParameterName name,
     ContainmentSystemParameterCategory category,
     int goalPIN, PLContainmentSystem conSys)
      : base(ContainmentSystemParameterType.E_PIN, name, category, conSys)
    {
        this.GoalPIN = goalPIN;
        // CurrentPIN starts equal to the goal, so a new PIN parameter passes its self-check.
        this.CurrentPIN = goalPIN;
    }

    public override void Solve()
    {
        this.CurrentPIN = this.GoalPIN;
    }

    /// <summary>
    /// Builds a new goal of four distinct digits from 1 to 9. No digit can be zero or repeat.
    /// </summary>
    public override void Shuffle()
    {
        List<int> tmp = new List<int>();
        tmp.Add(1);
        tmp.Add(2);
        tmp.Add(3);
        tmp.Add(4);
        tmp.Add(5);
        tmp.Add(6);
        tmp.Add(7);
        tmp.Add(8);
        tmp.Add(9);

        // Shuffles the list with 100 random pair swaps. Random.Range with int arguments excludes
        // the upper bound, so both indices stay within 0 to 8. When t1 equals t2 the swap changes
        // nothing.
        for (int i=0; i<100; i++)
        {
            int t1 = UnityEngine.Random.Range(0, tmp.Count);
            int t2 = UnityEngine.Random.Range(0, tmp.Count);
            int placeholder = tmp[t1];
            tmp[t1] = tmp[t2];
            tmp[t2] = placeholder;
        }

        // Joins the first four shuffled digits. For example, if the list begins 7, 2, 9, 4, the
        // goal becomes 7294. Because no digit is 0, int.Parse always succeeds and the result falls
        // between 1234 and 9876.
        string t_goalPIN;
        t_goalPIN = "";
        t_goalPIN += tmp[0].ToString();
        t_goalPIN += tmp[1].ToString();
        t_goalPIN += tmp[2].ToString();
        t_goalPIN += tmp[3].ToString();
        this.GoalPIN = int.Parse(t_goalPIN);
    }

    /// <summary>
    /// Writes an 8-byte payload: CurrentPIN then GoalPIN, each as an Int32. UpdateFromData reads
    /// them back in this order.
    /// </summary>
    public override byte[] GetParamUpdateData()
    {
        using (MemoryStream msreader = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter((Stream)msreader))
            {
                writer.Write(CurrentPIN);
                writer.Write(GoalPIN);

                return msreader.ToArray();
            }
        }
    }

    public override void UpdateFromData(byte[] data)
    {
        base.UpdateFromData(data);

        using (MemoryStream msreader = new MemoryStream(data))
        {
            using (BinaryReader reader = new BinaryReader((Stream)msreader))
            {
                CurrentPIN = reader.ReadInt32();
                GoalPIN = reader.ReadInt32();
            }
        }
    }

    public override string GetStringErrorMessage()
    {
        if (GoalAndTargetMatch())
        {
            return base.GetStringErrorMessage();
        }
        else
        {
            // On failure, the message includes the goal PIN itself.
            return base.GetStringErrorMessage() + " - insecure link - PIN " + this.GoalPIN.ToString();
        }
    }

    public override bool GoalAndTargetMatch()
    {
        return (this.GoalPIN == this.CurrentPIN);
    }
}

/// <summary>
/// Parameter with two to four named options. It is solved when SelectedIndex equals
/// GoalSelectedIndex.
/// </summary>
public class ContainmentSystemParameter_MultipleChoice : ContainmentSystemParameter
{
    private string[] m_Choices;
    private int m_SelectedIndex;
    private int m_GoalSelectedIndex;

    public UITexture[] ChoiceButtons;

    public string[] Choices
    {
        get { return m_Choices; }
        set { m_Choices = value; }
    }

    /// <summary>
    /// The setter neither range-checks the value against Choices nor stamps LastLocallyChangedTime.
    /// </summary>
    public int SelectedIndex
    {
        get
        {
            return m_SelectedIndex;
        }
        set
        {
            m_SelectedIndex = value;
        }
    }

    public int GoalSelectedIndex
    {
        get { return m_GoalSelectedIndex; }
        set { m_GoalSelectedIndex = value; }
    }

    public ContainmentSystemParameter_MultipleChoice(ContainmentSystemParameterName name,
      ContainmentSystemParameterCategory category,
      PLContainmentSystem conSys,
      string option1, string option2, int selectedIndex = 0)
        : base(ContainmentSystemParameterType.E_MULTIPLE_CHOICE, name, category, conSys)
    {
        // The three constructors differ only in how many options they take. In each, the goal
        // index starts equal to the selected index, so the parameter begins matched.
        this.Choices = new string[] { option1, option2 };
        this.SelectedIndex = selectedIndex;
        this.m_GoalSelectedIndex = selectedIndex;
    }

    public ContainmentSystemParameter_MultipleChoice(ContainmentSystemParameterName name,
     ContainmentSystemParameterCategory category,
     PLContainmentSystem conSys,
     string option1, string option2, string option3, int selectedIndex = 0)
       : base(ContainmentSystemParameterType.E_MULTIPLE_CHOICE, name, category, conSys)
    {
        this.Choices = new string[] { option1, option2, option3 };
        this.SelectedIndex = selectedIndex;
        this.m_GoalSelectedIndex = selectedIndex;
    }

    public ContainmentSystemParameter_MultipleChoice(ContainmentSystemParameterName name,
       ContainmentSystemParameterCategory category,
       PLContainmentSystem conSys,
       string option1, string option2, string option3, string option4, int selectedIndex = 0)
         : base(ContainmentSystemParameterType.E_MULTIPLE_CHOICE, name, category, conSys)
    {
        this.Choices = new string[] { option1, option2, option3, option4 };
        this.SelectedIndex = selectedIndex;
        this.m_GoalSelectedIndex = selectedIndex;
    }

    public override void Solve()
    {
        this.SelectedIndex = this.GoalSelectedIndex;
    }

    public override void Shuffle()
    {
        // The int overload of Random.Range excludes the upper bound. With three choices it returns
        // 0, 1 or 2, and the result may equal the current goal.
        this.GoalSelectedIndex = UnityEngine.Random.Range(0, this.m_Choices.Length);
    }

    public override string GetString_GoalValue()
    {
        // Indexes Choices directly with the goal index, so the index must lie within the options
        // array.
        return this.m_Choices[this.m_GoalSelectedIndex];
    }

    public override string GetStringErrorMessage()
    {
        if (GoalAndTargetMatch())
        {
            return base.GetStringErrorMessage();
        }
        else
        {
            // On failure, appends the name of the goal option, for example "- set to" followed by
            // that option's text.
            return base.GetStringErrorMessage() + " - set to " + GetString_GoalValue();
        }
    }

    public override bool GoalAndTargetMatch()
    {
        return (SelectedIndex == GoalSelectedIndex);
    }

    /// <summary>
    /// Writes an 8-byte payload: SelectedIndex then GoalSelectedIndex, each as an Int32.
    /// UpdateFromData reads them back in this order.
    /// </summary>
    public override byte[] GetParamUpdateData()
    {
        using (MemoryStream msreader = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter((Stream)msreader))
            {
                writer.Write(SelectedIndex);
                writer.Write(GoalSelectedIndex);

                return msreader.ToArray();
            }
        }
    }

    public override void UpdateFromData(byte[] data)
    {
        base.UpdateFromData(data);

        using (MemoryStream msreader = new MemoryStream(data))
        {
            using (BinaryReader reader = new BinaryReader((Stream)msreader))
            {
                SelectedIndex = reader.ReadInt32();
                GoalSelectedIndex = reader.ReadInt32();
            }
        }  
    }
}
