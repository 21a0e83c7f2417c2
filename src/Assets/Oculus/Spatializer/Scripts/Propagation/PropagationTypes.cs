/*
 * Declares mesh face and material property enums and a packed MeshGroup struct for native calls.
 */
using System;
using System.Runtime.InteropServices;

namespace Oculus.Spatializer.Propagation
{
    public enum FaceType : uint
    {
        TRIANGLES = 0,
        QUADS = 1,
    }

    public enum MaterialProperty : uint
    {
        ABSORPTION = 0,
        TRANSMISSION = 1,
        SCATTERING = 2,
    }

    /// <summary>
    /// Pack = 1 removes padding: on 64-bit, 8 + 8 + 4 + 8 gives 28 bytes instead of 32.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MeshGroup
    {
        public UIntPtr indexOffset;
        public UIntPtr faceCount;
        [MarshalAs(UnmanagedType.U4)]
        public FaceType faceType;
        public IntPtr material;
    }
}
