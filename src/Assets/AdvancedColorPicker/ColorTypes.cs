/*
 * Flag enums that give each color channel one bit, so channels combine with bitwise OR.
 */
using System;

namespace AdvancedColorPicker
{
    /// <summary>
    /// Values match ColorValueType bit for bit; only ColorValueType names bit 1, Alpha.
    /// </summary>
    [Flags]
    public enum ColorType
    {
        RGB_R = 2,
        RGB_G = 4,
        RGB_B = 8,
        HSV_H = 16,
        HSV_S = 32,
        HSV_V = 64,
        HSL_H = 128,
        HSL_S = 256,
        HSL_L = 512,
    }

    [Flags]
    public enum ColorValueType
    {
        Alpha = 1,
        RGB_R = 2,
        RGB_G = 4,
        RGB_B = 8,
        HSV_H = 16,
        HSV_S = 32,
        HSV_V = 64,
        HSL_H = 128,
        HSL_S = 256,
        HSL_L = 512,
    }
}
