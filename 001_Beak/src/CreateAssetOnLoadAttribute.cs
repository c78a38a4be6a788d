/*
 * Marker attribute with no data, allowed on classes only.
 */
using System;

namespace Beak
{
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetOnLoadAttribute : Attribute
    {
        public CreateAssetOnLoadAttribute() { }
    }
}
