/*
 * Edge antialiasing modes; non-inherit values are 1 to 3 shifted left two bits: 4, 8, 12.
 */
namespace Scaleform
{
    public enum EdgeAAMode
    {
        EdgeAA_Inherit = 0,
        EdgeAA_On = 1 << 2,
        EdgeAA_Off = 2 << 2,
        EdgeAA_Disable = 3 << 2
    }
} // Scaleform
