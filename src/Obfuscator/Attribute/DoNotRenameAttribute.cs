/*
 * Empty marker attribute permitted on every target kind; it stores nothing.
 */
using System;

namespace Obfuscator.Attribute
{
    [AttributeUsage(AttributeTargets.All)]
    public class DoNotRenameAttribute : System.Attribute
    {
    }
}
