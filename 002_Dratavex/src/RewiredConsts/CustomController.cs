/*
 * Constants for a Rewired custom controller named "Testing": its source id, name and type Guid,
 * then element ids for its axes and buttons.
 */
using System;
using Rewired;

namespace RewiredConsts {
    public static class CustomController {
        public static class Testing
        {
            public const int sourceId = 0;
            public const string name = "Testing";
            public static readonly Guid typeGuid = new Guid("0651b177-35b7-4cd6-9957-82cb57451ae2");
        
            public static class Axis {
                /// <summary>
                /// Axis and button ids share one numbering, so axes take 0, 1, 5, 6 and buttons 2,
                /// 3, 7.
                /// </summary>
                public const int JoystickX = 0;
                public const int JoystickY = 1;
                public const int Left_Trigger = 5;
                public const int Right_Trigger = 6;
            }
            public static class Button {
                public const int ButtonSouth = 2;
                public const int ButtonEast = 7;
                public const int JoystickClick = 3;
            }
        }
    }
}
