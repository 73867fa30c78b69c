/*
 * The two floating-point widths. Double is zero, so it is the default.
 */
using System;

namespace DalroNix
{
    public enum FloatSize
    {
        Double,
        Single
    }
}
