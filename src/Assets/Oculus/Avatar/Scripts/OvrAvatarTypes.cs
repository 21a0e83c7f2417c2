/*
 * Mirrors the native avatar library's data in managed form: enums for asset, part and input kinds,
 * flag sets for buttons, touches, capabilities and visibility, and structs whose field order is
 * their marshalling layout. Structs hold raw IntPtr handles to native memory and fixed-length
 * inline arrays sized by MarshalAs SizeConst, each array paired with a separate count field. Two
 * message structs carry either an asset ID with a pointer or a specification pointer with a user
 * ID. Three callback delegates receive either a managed OvrAvatarAsset or a raw pointer.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Receives a managed OvrAvatarAsset, unlike the two callbacks below, which get a raw native
/// pointer that the handler must read itself.
/// </summary>
public delegate void assetLoadedCallback(OvrAvatarAsset asset);

public delegate void combinedMeshLoadedCallback(IntPtr asset);

public delegate void specificationCallback(IntPtr specification);

/// <summary>
/// Values are odd and spaced by two, so casting an int such as 2 or 4 gives an unnamed level.
/// </summary>
public enum ovrAvatarAssetLevelOfDetail
{
    Lowest = 1,
    Medium = 3,
    Highest = 5,
}

public enum ovrAvatarAssetType
{
    Mesh = 0,
    Texture = 1,
    Pose = 2,
    Material = 3,
    CombinedMesh = 4,
    PBSMaterial = 5,
    FailedLoad = 6,
    /// <summary>
    /// Count equals the number of members before it, 7, and is not an asset kind itself.
    /// </summary>
    Count = 7,
}

public struct ovrAvatarBaseComponent
{
    public Vector3 basePosition;
    public IntPtr renderComponent;
}

public struct ovrAvatarBlendShapeParams
{
    public uint blendShapeParamCount;
    /// <summary>
    /// Marshalled as exactly 64 floats inline in the struct whatever blendShapeParamCount holds, so
    /// the array's Length is always 64 and the count is a separate value.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
    public float[] blendShapeParams;
}

public struct ovrAvatarBodyComponent
{
    public ovrAvatarTransform leftEyeTransform;
    public ovrAvatarTransform rightEyeTransform;
    public ovrAvatarTransform centerEyeTransform;
    public IntPtr renderComponent;
}

public enum ovrAvatarBodyPartType
{
    Body = 0,
    Clothing = 1,
    Eyewear = 2,
    Hair = 3,
    Beard = 4,
    Count = 5,
}

/// <summary>
/// Buttons combine by OR: One | Joystick is 1 + 8 = 9.
/// </summary>
[Flags]
public enum ovrAvatarButton
{
    One = 1,
    Two = 2,
    Three = 4,
    Joystick = 8,
}

[Flags]
public enum ovrAvatarCapabilities
{
    Body = 1,
    Hands = 2,
    Base = 4,
    BodyTilt = 16,
    Expressive = 32,
    /// <summary>
    /// -1 sets every bit, including bits with no name here such as 8, so All.HasFlag(x) is true for
    /// any value.
    /// </summary>
    All = -1,
}

public struct ovrAvatarComponent
{
    public ovrAvatarTransform transform;
    public uint renderPartCount;
    public IntPtr renderParts;
    /// <summary>
    /// LPStr converts a pointer to a null-terminated ANSI string into a managed string when the
    /// struct is marshalled.
    /// </summary>
    [MarshalAs(UnmanagedType.LPStr)]
    public string name;
}

public struct ovrAvatarControllerComponent
{
    public ovrAvatarHandInputState inputState;
    public IntPtr renderComponent;
}

public enum ovrAvatarControllerType
{
    Touch = 0,
    Malibu = 1,
    Go = 2,
    Quest = 3,
    Count = 4,
}

[Flags]
public enum ovrAvatarDebugContext : uint
{
    None = 0,
    GazeTarget = 1,
    Any = 0xFFFFFFFF,
}

public struct ovrAvatarDebugLine
{
    public Vector3 startPoint;
    public Vector3 endPoint;
    public Vector3 color;
    public ovrAvatarDebugContext context;
    /// <summary>
    /// A pointer to native text, not a managed string; getting a string out of it needs a Marshal
    /// call.
    /// </summary>
    public IntPtr text;
}

public struct ovrAvatarDebugTransform
{
    public ovrAvatarTransform transform;
    public ovrAvatarDebugContext context;
    public IntPtr text;
}

public struct ovrAvatarGazeTarget
{
    public uint id;
    public Vector3 worldPosition;
    public ovrAvatarGazeTargetType type;
}

public enum ovrAvatarGazeTargetType
{
    AvatarHead = 0,
    AvatarHand = 1,
    Object = 2,
    ObjectStatic = 3,
    Count = 4,
}

public struct ovrAvatarGazeTargets
{
    public uint targetCount;
    /// <summary>
    /// Always 128 slots after marshalling; targetCount is stored apart from the array length.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
    public ovrAvatarGazeTarget[] targets;
}

public struct ovrAvatarHandComponent
{
    public ovrAvatarHandInputState inputState;
    public IntPtr renderComponent;
}

public enum ovrAvatarHandGesture
{
    Default = 0,
    GripSphere = 1,
    GripCube = 2,
    Count = 3,
}

public struct ovrAvatarLight
{
    public uint id;
    public ovrAvatarLightType type;
    public float intensity;
    public Vector3 worldDirection;
    public Vector3 worldPosition;
    public float range;
    public float spotAngleDeg;
}

public enum ovrAvatarLightType
{
    Point = 0,
    Direction = 1,
    Spot = 2,
    Count = 3,
}

public struct ovrAvatarLights
{
    public float ambientIntensity;
    public uint lightCount;
    /// <summary>
    /// 16 light slots inline; lightCount is separate from the array length of 16.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public ovrAvatarLight[] lights;
}

public enum ovrAvatarLookAndFeelVersion
{
    /// <summary>
    /// Numeric values sit one below their names: One is 0 and Two is 1, so
    /// (ovrAvatarLookAndFeelVersion)1 is Two.
    /// </summary>
    Unknown = -1,
    One = 0,
    Two = 1,
}

public enum ovrAvatarMaterialLayerBlendMode
{
    Add = 0,
    Multiply = 1,
    Count = 2,
}

public enum ovrAvatarMaterialLayerSampleMode
{
    Color = 0,
    Texture = 1,
    TextureSingleChannel = 2,
    Parallax = 3,
    Count = 4,
}

public enum ovrAvatarMaterialMaskType
{
    None = 0,
    Positional = 1,
    ViewReflection = 2,
    Fresnel = 3,
    Pulse = 4,
    Count = 5,
}

public struct ovrAvatarMeshAssetData
{
    public uint vertexCount;
    public IntPtr vertexBuffer;
    public uint indexCount;
    public IntPtr indexBuffer;
    public ovrAvatarSkinnedMeshPose skinnedBindPose;
}

/// <summary>
/// Same fields in the same order as ovrAvatarMeshAssetData, so both marshal to an identical layout.
/// </summary>
public struct ovrAvatarMeshAssetDataV2
{
    public uint vertexCount;
    public IntPtr vertexBuffer;
    public uint indexCount;
    public IntPtr indexBuffer;
    public ovrAvatarSkinnedMeshPose skinnedBindPose;
}

public enum ovrAvatarMessageType
{
    AvatarSpecification = 0,
    AssetLoaded = 1,
    Count = 2,
}

public struct ovrAvatarMessage_AssetLoaded
{
    public ulong assetID;
    public IntPtr asset;
}

public struct ovrAvatarMessage_AvatarSpecification
{
    public IntPtr avatarSpec;
    public ulong oculusUserID;
}

public enum ovrAvatarRenderPartType
{
    SkinnedMeshRender = 0,
    SkinnedMeshRenderPBS = 1,
    ProjectorRender = 2,
    SkinnedMeshRenderPBS_V2 = 3,
    Count = 4,
}

public struct ovrAvatarRenderPart_ProjectorRender
{
    public ovrAvatarTransform localTransform;
    public uint componentIndex;
    public uint renderPartIndex;
    public ovrAvatarMaterialState materialState;
}

public struct ovrAvatarRenderPart_SkinnedMeshRender
{
    public ovrAvatarTransform localTransform;
    public ovrAvatarVisibilityFlags visibilityMask;
    public ulong meshAssetID;
    public ovrAvatarMaterialState materialState;
    public ovrAvatarSkinnedMeshPose skinnedPose;
}

/// <summary>
/// Unlike the other skinned parts, this one has no material state struct; it names two textures by
/// asset ID instead.
/// </summary>
public struct ovrAvatarRenderPart_SkinnedMeshRenderPBS
{
    public ovrAvatarTransform localTransform;
    public ovrAvatarVisibilityFlags visibilityMask;
    public ulong meshAssetID;
    public ulong albedoTextureAssetID;
    public ulong surfaceTextureAssetID;
    public ovrAvatarSkinnedMeshPose skinnedPose;
}

public struct ovrAvatarRenderPart_SkinnedMeshRenderPBS_V2
{
    public ovrAvatarTransform localTransform;
    public ovrAvatarVisibilityFlags visibilityMask;
    public ulong meshAssetID;
    public ovrAvatarPBSMaterialState materialState;
    public ovrAvatarSkinnedMeshPose skinnedPose;
}

/// <summary>
/// Each of the three arrays is marshalled inline at 64 slots, so the struct holds 64 transforms, 64
/// ints and 64 pointers whatever jointCount is.
/// </summary>
public struct ovrAvatarSkinnedMeshPose
{
    public uint jointCount;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
    public ovrAvatarTransform[] jointTransform;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
    public int[] jointParents;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
    public IntPtr[] jointNames;
}

public struct ovrAvatarTextureAssetData
{
    public ovrAvatarTextureFormat format;
    public uint sizeX;
    public uint sizeY;
    public uint mipCount;
    /// <summary>
    /// textureDataSize is stored alongside textureData rather than derived from sizeX, sizeY and
    /// mipCount.
    /// </summary>
    public ulong textureDataSize;
    public IntPtr textureData;
}

public enum ovrAvatarTextureFormat
{
    RGB24 = 0,
    DXT1 = 1,
    DXT5 = 2,
    ASTC_RGB_6x6 = 3,
    ASTC_RGB_6x6_MIPMAPS = 4,
    Count = 5,
}

[Flags]
public enum ovrAvatarTouch
{
    One = 1,
    Two = 2,
    Joystick = 4,
    ThumbRest = 8,
    Index = 16,
    Pointing = 64,
    ThumbUp = 128,
}

/// <summary>
/// Unity's Vector3 and Quaternion are plain floats, so with the default sequential layout this
/// struct is 10 floats, 40 bytes: position, then orientation, then scale.
/// </summary>
public struct ovrAvatarTransform
{
    public Vector3 position;
    public Quaternion orientation;
    public Vector3 scale;
}

public struct ovrAvatarVisemes
{
    public uint visemeParamCount;
    /// <summary>
    /// 32 slots inline, independent of visemeParamCount.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public float[] visemeParams;
}

[Flags]
public enum ovrAvatarVisibilityFlags
{
    FirstPerson = 1,
    ThirdPerson = 2,
    SelfOccluding = 4,
}
