/// <summary>
/// Implementers write themselves out as a byte array and its size.
/// </summary>
public interface IPersitantDataEntry
{
	void ToBytes(out int size, out byte[] output);
}
