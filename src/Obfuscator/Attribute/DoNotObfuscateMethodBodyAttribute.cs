/*
 * Empty marker attribute for classes and methods, carrying no data or behaviour.
 */
using System;

namespace Obfuscator.Attribute
{
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Method)]
    public class DoNotObfuscateMethodBodyAttribute : System.Attribute
    {
    }
}
