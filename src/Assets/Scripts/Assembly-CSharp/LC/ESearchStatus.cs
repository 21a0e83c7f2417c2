/// <summary>
/// Three search statuses in order (start, searching, result), numbered 0 to 2.
/// </summary>
public enum ESearchStatus
{
	E_START_SEARCH,
	E_SEARCHING,
	E_SEARCH_RESULT
}
