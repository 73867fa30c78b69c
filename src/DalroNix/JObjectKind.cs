/*
 * The six kinds of JSON value. Object is zero, so it is the default.
 */
using System;

namespace DalroNix
{
    public enum JObjectKind
    {
        Object,
        Array,
        String,
        Number,
        Boolean,
        Null,
    }
}
