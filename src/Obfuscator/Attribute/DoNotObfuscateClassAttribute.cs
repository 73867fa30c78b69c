/*
 * Empty marker attribute allowed only on classes; it has meaning only to code that checks for it.
 */
using System;

namespace Obfuscator.Attribute
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DoNotObfuscateClassAttribute : System.Attribute
    {
    }
}
