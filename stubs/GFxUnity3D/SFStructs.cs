// Stand-in for the Scaleform renderer's WP8 export layer (GFxUnity3D), not the real library:
// the fixed-size structs that cross the managed/native boundary.
using System;

namespace GFxUnity3D
{
    /// <summary>
    /// A value as it crosses the boundary: the store handle, the owning movie and the value type.
    /// </summary>
    public struct SFValueManagedWP8
    {
        public Int64 DataPtr;
        public UInt64 movieId;
        public Int32 type;
    }

    public struct SFViewPortWP8
    {
        public Int32 OX;
        public Int32 OY;
        public Int32 Width;
        public Int32 Height;
    }

    public struct SFCxFormWP8
    {
        public Int64 ColorTransform;
    }

    public struct SFDisplayInfoWP8
    {
        public Double Alpha;
        public UInt32 EdgeAAMode;
        public Double FOV;
        public Int64 pProjectionMatrix3D;
        public Double Rotation;
        public Int32 SizeOfStructure;
        public Int64 pViewMatrix3D;
        public Boolean Visible;
        public Double X;
        public Double XRotation;
        public Double XScale;
        public Double Y;
        public Double YRotation;
        public Double YScale;
        public Double Z;
        public Double ZScale;
        public Int32 Sentinel;
    }

    public struct SFDisplayMatrixWP8
    {
        public Int64 Matrix;
    }
}
