/*
 * Data-free marker attribute that may be placed on classes only.
 */
using System;

namespace Beak
{
    [AttributeUsage(AttributeTargets.Class)]
    public class EditorOnlyAttribute : Attribute
    {
        public EditorOnlyAttribute() { }
    }
}
