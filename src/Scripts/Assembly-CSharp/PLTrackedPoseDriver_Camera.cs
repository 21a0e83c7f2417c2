// Desc: Which camera a PLTrackedPoseDriver drives (its inspector field CameraType); no code reads a value of it.
public enum PLTrackedPoseDriver_Camera
{
}
