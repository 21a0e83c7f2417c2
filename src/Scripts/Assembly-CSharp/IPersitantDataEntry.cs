public interface IPersitantDataEntry
{
}
