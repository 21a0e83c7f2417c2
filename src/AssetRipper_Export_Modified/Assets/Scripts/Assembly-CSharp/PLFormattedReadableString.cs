// Desc: A cached entry of PLReadableStringManager: an input string and its formatted (filtered) result.
public class PLFormattedReadableString
{
	public string InputString;

	public string ResultString;
}
