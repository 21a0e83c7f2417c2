// Desc: VR camera scaling: the scale of the local-pawn camera rig and of the main (exterior) camera rig, which
// PLCameraSystem applies to its camera scalers.
public static class PLVR
{
	public static float LocalPawnIPDScale = 1f;

	public static float MainCameraIPDScale = 1f;
}
