/// <summary>
/// E_NONE is set to -1, so E_TESTMISSIONONE takes 0 and is the zero default.
/// </summary>
public enum EMissionType
{
	E_NONE = -1,
	E_TESTMISSIONONE
}
