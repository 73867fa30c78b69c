/*
 * Eight integer widths, signed and unsigned, ordered from 64 bits down to 8.
 */
using System;

namespace DalroNix
{
    public enum IntegerSize
    {
        UInt64,
        Int64,
        UInt32,
        Int32,
        UInt16,
        Int16,
        UInt8,
        Int8
    }
}
