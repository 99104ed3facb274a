// Stand-in for the Scaleform managed API (the SF* parameter types), not the real library.
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Scaleform
{
    /// <summary>
    /// What the renderer is told when a movie is created; it is marshalled as laid out here. The
    /// stand-in draws nothing, so play state, looping, target texture, background colour and
    /// scale mode are not kept.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SFMovieCreationParams
    {
        public string MovieName;
        public int OX;
        public int OY;
        public int Width;
        public int Height;
        public IntPtr pData;
        public int Length;

        /// <summary>
        /// scaleModeType is the app's Scaleform.ScaleModeType.
        /// </summary>
        public SFMovieCreationParams(string name, int playState, int ox, int oy, int width, int height, IntPtr pData, int length,
            bool loopPlayback, RenderTexture renderTarget, Color32 backgroundColor, bool notOnScreen, Enum scaleModeType, bool providedViewport)
        {
            MovieName = name;
            OX = ox;
            OY = oy;
            Width = width;
            Height = height;
            this.pData = pData;
            Length = length;
        }
    }

    public class SFViewport
    {
        public int OX;
        public int OY;
        public int Width;
        public int Height;
    }

    public class SFCxForm
    {
        public IntPtr M;
    }

    public class SFDisplayMatrix
    {
        public IntPtr Matrix;
    }

    public class SFDisplayInfo
    {
        public double Alpha;

        /// <summary>
        /// Holds the app's Scaleform.EdgeAAMode, boxed.
        /// </summary>
        public object EdgeAAmode = 0;

        public double FOV;
        public IntPtr ProjectionMatrix3DPtr;
        public double Rotation;
        public int SizeOfStructure;
        public IntPtr ViewMatrix3DPtr;
        public bool Visible;
        public double X;
        public double XRotation;
        public double XScale;
        public double Y;
        public double YRotation;
        public double YScale;
        public double Z;
        public double ZScale;

        /// <summary>
        /// The layout marker the renderer checks; the stand-in checks none.
        /// </summary>
        public int GetSentinel() => 0;
    }

    /// <summary>
    /// The app sends no key events, so no key codes are named.
    /// </summary>
    public class SFKey
    {
        public enum Code
        {
        }
    }

    public class SFKeyModifiers
    {
        public enum Modifiers
        {
        }
    }
}
