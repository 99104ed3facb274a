/*
 * Scaleform ActionScript VM versions, with Error as the zero default.
 */
namespace Scaleform
{
    public enum AVMVersion
    {
        Error = 0,
        AS2 = 1,
        AS3 = 2
    }
} // Scaleform
