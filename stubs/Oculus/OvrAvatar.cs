// Stand-in for the Oculus Avatar SDK: the types src/Assets/Oculus/Avatar/Scripts/OvrAvatarTypes.cs names but does
// not declare. No avatar is ever loaded, so they carry nothing.
public class OvrAvatarAsset { }

public struct ovrAvatarHandInputState { }

public struct ovrAvatarMaterialState { }

public struct ovrAvatarPBSMaterialState { }
