/*
 * Internal result codes where Failure is 0, so a zeroed value reads as Failure.
 */
namespace Scaleform
{
    internal enum SFUnityErrorCodes
    {
        Failure = 0,
        Success = 1,
        IncompatibleRenderer = 2,
        NullManager = 3,
    }
} // Scaleform
