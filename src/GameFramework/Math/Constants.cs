/*
 * Shared float constants: a small 0.001 value, the square root of two, and its reciprocal.
 */
using UnityEngine;
using System;

namespace GameFramework.Math
{
    public static class Constants
    {
        public const float Epsilon = 0.001F;
        public const float Pythagora = 1.41421353816986F;
        public const float InversePythagora = 0.70710677F;
    }
} // GameFramework
