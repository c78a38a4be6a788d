// Stand-in for Rewired's Rewired.Dev constant attributes (ActionIdFieldInfo, PlayerIdFieldInfo):
// they mark the generated constants; ReInput.Initialize reads them by reflection.
using System;

namespace Rewired.Dev
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdFieldInfo : Attribute
    {
        public string categoryName;
        public string friendlyName;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class PlayerIdFieldInfo : Attribute
    {
        public string friendlyName;
    }
}
