/// <summary>
/// Values follow declaration order; E_CLASS_AVAILABLE is an alias sharing E_MAIN's value.
/// </summary>
public enum AIPriorityType
{
    SINGLE,
    E_CLASS_MAIN,
    E_DEFAULT_SUB0,
    E_DEFAULT_SUB1,
    E_ENGINEERING_SUB,
    E_CUST,
    E_TWEAK,
    E_MAIN,
    E_PROGRAM,
    E_MISSILE,
    E_WEAPON,
    // The main priorities available to a class, as PLBot names PLGlobal's E_MAIN ones (man turret 4, at ease 65).
    E_CLASS_AVAILABLE = E_MAIN
}
