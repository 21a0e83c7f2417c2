/// <summary>
/// Adds no members of its own; PLCameraMode_Exterior derives from it.
/// </summary>
public class PLCameraMode_GameBase : PLCameraMode {
}
