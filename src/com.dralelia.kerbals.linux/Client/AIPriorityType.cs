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
    E_CLASS_AVAILABLE
}
