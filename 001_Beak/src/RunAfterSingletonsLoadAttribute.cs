/*
 * Data-free marker attribute that may be placed on methods only.
 */
using System;

namespace Beak
{
    [AttributeUsage(AttributeTargets.Method)]
    public class RunAfterSingletonsLoadAttribute : Attribute
    {
        public RunAfterSingletonsLoadAttribute() { }
    }
}
