/*
 * Class-only Unity property attribute carrying either a path or a devConfig flag; each constructor
 * sets one, leaving the other at its default.
 */
using UnityEngine;

namespace Beak
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class SingletonAssetPathAttribute : PropertyAttribute
    {
        public string path = string.Empty;
        public bool devConfig = false;

        public SingletonAssetPathAttribute(string path)
        {
            this.path = path;
        }

        public SingletonAssetPathAttribute(bool devConfig)
        {
            this.devConfig = devConfig;
        }
    }
}
