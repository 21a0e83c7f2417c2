/// <summary>
/// Subclass of PLCameraSubSystem that adds no members of its own.
/// </summary>
public class PLRiftCameraSubSystem : PLCameraSubSystem
{
}
