/*
 * Rewired ids held as integer constants and grouped by kind: input actions, action categories,
 * controller layouts, map enabler rule sets and players. Each Action constant carries its category
 * name as a prefix and an ActionIdFieldInfo attribute that holds the same category and a friendly
 * name. The Category class gives the matching ids, such as Dialogue = 3 for the Dialogue_ actions.
 * Every value is a const, so C# copies the number into each place that reads it. A changed number
 * therefore reaches other assemblies only after they are rebuilt, and code that hands one of these
 * to Rewired gets whatever has that id.
 */
namespace RewiredConsts {
    /// <summary>
    /// Action ids. The numbers are not in declaration order and have gaps, so find an action by its
    /// constant, never by its position or by counting.
    /// </summary>
    public static class Action {

        /// <summary>
        /// The attribute's categoryName and friendlyName are metadata only; the constant's value is
        /// just the id, and its name is the category, an underscore, then the action name.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Submit")]
        public const int Default_Submit = 0;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Cancel")]
        public const int Default_Cancel = 1;

        /// <summary>
        /// Pause is 12 while its neighbours are 1 and 19, so an action's id does not show where it
        /// sits in its category.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Pause")]
        public const int Default_Pause = 12;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "UIHorizontal")]
        public const int Default_UIHorizontal = 19;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "UIVertical")]
        public const int Default_UIVertical = 20;

        /// <summary>
        /// MoveCamHorizontal is 21 but MoveCamVertical is 23, so the two axes of a pair need not
        /// have adjacent ids.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "MoveCamHorizontal")]
        public const int Default_MoveCamHorizontal = 21;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "MoveCamVertical")]
        public const int Default_MoveCamVertical = 23;

        /// <summary>
        /// UIVerticalWithScroll, id 95, is a separate action from UIVertical, id 20.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "UIVerticalWithScroll")]
        public const int Default_UIVerticalWithScroll = 95;

        /// <summary>
        /// The suffix of a MenuUI constant and its friendlyName can differ: MenuUI_FFWD is labelled
        /// Fast forward and MenuUI_RWND is labelled Rewind. Search by the constant, not by the
        /// label.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "MenuUI", friendlyName = "Fast forward")]
        public const int MenuUI_FFWD = 49;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "MenuUI", friendlyName = "Rewind")]
        public const int MenuUI_RWND = 50;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "MenuUI", friendlyName = "change tab panes left")]
        public const int MenuUI_TabLeft = 51;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "MenuUI", friendlyName = "change tab panes right")]
        public const int MenuUI_TabRight = 52;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "MenuUI", friendlyName = "Unpause")]
        public const int MenuUI_Unpause = 64;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "MenuUI", friendlyName = "Settings")]
        public const int MenuUI_Settings = 65;

        /// <summary>
        /// MenuUI_Select (75) and MenuUI_Back (76) are separate ids from Default_Submit (0) and
        /// Default_Cancel (1), even though their labels read like the same actions.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "MenuUI", friendlyName = "ok")]
        public const int MenuUI_Select = 75;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "MenuUI", friendlyName = "cancel open thing or unpause if none")]
        public const int MenuUI_Back = 76;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "MenuUI", friendlyName = "SMToggle")]
        public const int MenuUI_SMToggle = 77;

        /// <summary>
        /// The three MenuUI ids 102, 103 and 104 share one friendlyName, so only the constant name
        /// tells them apart.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "MenuUI", friendlyName = "Action0")]
        public const int MenuUI_ApplySettings = 102;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "MenuUI", friendlyName = "Action0")]
        public const int MenuUI_ScrollRightStick = 103;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "MenuUI", friendlyName = "Action0")]
        public const int MenuUI_SettingsToggle = 104;

        /// <summary>
        /// Debug actions, with Category.Debug = 5.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "DebugMenu")]
        public const int Debug_DebugMenu = 53;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "SkipInt")]
        public const int Debug_SkipInt = 81;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "start profiler logging")]
        public const int Debug_DebugProfile = 90;

        /// <summary>
        /// Dialogue actions, with Category.Dialogue = 3. Choice1 to Choice3 are the consecutive ids
        /// 60 to 62, so adding a choice index i to Dialogue_Choice1 reaches Dialogue_Advance (63)
        /// at i = 3.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Dialogue", friendlyName = "ChoiceHorizontal")]
        public const int Dialogue_ChoiceHorizontal = 8;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Dialogue", friendlyName = "ChoiceVertical")]
        public const int Dialogue_ChoiceVertical = 9;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Dialogue", friendlyName = "Channel-")]
        public const int Dialogue_Channel_ = 55;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Dialogue", friendlyName = "Channel+")]
        public const int Dialogue_Channel_0 = 56;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Dialogue", friendlyName = "ExitForum")]
        public const int Dialogue_ExitForum = 57;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Dialogue", friendlyName = "ToggleAutoplay")]
        public const int Dialogue_ToggleAutoplay = 58;

        /// <summary>
        /// ResistButton1 is 59 and ResistButton2 is 82, so the pair is not adjacent.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Dialogue", friendlyName = "ResistButton1")]
        public const int Dialogue_ResistButton1 = 59;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Dialogue", friendlyName = "ResistButton2")]
        public const int Dialogue_ResistButton2 = 82;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Dialogue", friendlyName = "Choice1")]
        public const int Dialogue_Choice1 = 60;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Dialogue", friendlyName = "Choice2")]
        public const int Dialogue_Choice2 = 61;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Dialogue", friendlyName = "Choice3")]
        public const int Dialogue_Choice3 = 62;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Dialogue", friendlyName = "Advance")]
        public const int Dialogue_Advance = 63;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Dialogue", friendlyName = "ClosePhone")]
        public const int Dialogue_ClosePhone = 66;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Dialogue", friendlyName = "SocialMedia")]
        public const int Dialogue_SocialMedia = 74;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Dialogue", friendlyName = "Scroll")]
        public const int Dialogue_Scroll = 78;

        /// <summary>
        /// Minigames actions, with Category.Minigames = 4. Their ids range from 28 to 108 rather
        /// than forming one block.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGShoulderLeft")]
        public const int Minigames_MGShoulderLeft = 84;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGShoulderRight")]
        public const int Minigames_MGShoulderRight = 85;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGTriggerLeft")]
        public const int Minigames_MGTriggerLeft = 86;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGTriggerRight")]
        public const int Minigames_MGTriggerRight = 87;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGSlamCatcherLeft")]
        public const int Minigames_MGSlamCatcherLeft = 91;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGSlamCatcherRight")]
        public const int Minigames_MGSlamCatcherRight = 92;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGBack")]
        public const int Minigames_MGBack = 94;

        /// <summary>
        /// By value, MGCamForward through MGRightStickY form the unbroken run 28 to 47, even though
        /// 98 and 99 are declared in the middle of that run.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGCamForward")]
        public const int Minigames_MGCamForward = 28;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGCamSideways")]
        public const int Minigames_MGCamSideways = 29;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGCamXbutton")]
        public const int Minigames_MGCamXbutton = 30;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGCycleLeft")]
        public const int Minigames_MGCycleLeft = 31;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGCycleRight")]
        public const int Minigames_MGCycleRight = 32;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGDrumSelectY")]
        public const int Minigames_MGDrumSelectY = 33;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGDrumSelectX")]
        public const int Minigames_MGDrumSelectX = 34;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGPressCross")]
        public const int Minigames_MGPressCross = 35;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGPressTriangle")]
        public const int Minigames_MGPressTriangle = 36;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGPressCircle")]
        public const int Minigames_MGPressCircle = 37;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGPressSquare")]
        public const int Minigames_MGPressSquare = 38;

        /// <summary>
        /// MGLeftStickX and MGLeftStickY are 98 and 99 and share one friendlyName, while the right
        /// stick axes are 46 and 47.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "Action0")]
        public const int Minigames_MGLeftStickX = 98;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "Action0")]
        public const int Minigames_MGLeftStickY = 99;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGPressQTE")]
        public const int Minigames_MGPressQTE = 39;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGDoodleX")]
        public const int Minigames_MGDoodleX = 40;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGDoodleY")]
        public const int Minigames_MGDoodleY = 41;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGPressQTERight")]
        public const int Minigames_MGPressQTERight = 42;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGJoystickAngleDown")]
        public const int Minigames_MGJoystickAngleDown = 43;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGJoystickAngleLeft")]
        public const int Minigames_MGJoystickAngleLeft = 44;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "MGJoystickAngleRight")]
        public const int Minigames_MGJoystickAngleRight = 45;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "Moving the right stick horizontally")]
        public const int Minigames_MGRightStickX = 46;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "Moving the right stick vertically")]
        public const int Minigames_MGRightStickY = 47;

        /// <summary>
        /// MGButtonMash (100) and MGSelect (101) use descriptive text as their friendlyName instead
        /// of the action name.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "For button mashing!")]
        public const int Minigames_MGButtonMash = 100;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "Selecting from minigames")]
        public const int Minigames_MGSelect = 101;

        /// <summary>
        /// MGPose1 to MGPose4 all share the friendlyName Power Pose Input, and their ids are 105,
        /// 106, 108 and 107. MGPose3 is 108 and MGPose4 is 107, so the id order does not follow the
        /// pose number.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "Power Pose Input")]
        public const int Minigames_MGPose1 = 105;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "Power Pose Input")]
        public const int Minigames_MGPose2 = 106;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "Power Pose Input")]
        public const int Minigames_MGPose3 = 108;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Minigames", friendlyName = "Power Pose Input")]
        public const int Minigames_MGPose4 = 107;
    }
    
    /// <summary>
    /// Action category ids. Each name matches the prefix of its actions, for example
    /// Category.Minigames = 4 for the Minigames_ actions. The ids are not consecutive, and 1, 2 and
    /// 8 to 10 do not appear in this list.
    /// </summary>
    public static class Category {
        public const int Default = 0;
        public const int Dialogue = 3;
        public const int Minigames = 4;
        public const int Debug = 5;
        public const int MenuUI = 6;
        public const int Phone = 7;
        public const int AlwaysOn = 11;
        public const int UIAlwaysOn = 12;
        public const int UIAnalogStick = 13;
    }
    
    /// <summary>
    /// Controller layout ids, one class per controller type. Every type's Default layout is 0, so
    /// the number alone does not say which type it belongs to. Keep a layout id paired with its
    /// controller type, as the controllerType field of LayoutIDAttribute does.
    /// </summary>
    public static class Layout {

        public static class CustomController {
            public const int Default = 0;
        }

        public static class Joystick {
            public const int Default = 0;
        }

        public static class Keyboard {
            public const int Default = 0;
        }

        public static class Mouse {
            public const int Default = 0;
        }
    }
    
    /// <summary>
    /// Map enabler rule set ids, which are not list positions. Wired.Extensions.GetRuleset(int)
    /// counts positions in mapEnabler.ruleSets, so passing Default = 5 there returns the sixth rule
    /// set in the list, not the one with id 5. GetRuleset(string) matches by tag instead.
    /// </summary>
    public static class MapEnablerRuleSet {
        public const int Default = 5;
        public const int Dialogue = 11;
        public const int Minigames = 12;
        public const int Phone = 13;
        public const int Tutorial = 14;
        public const int MenuUI = 7;
        public const int Settings = 16;
        public const int DebugUI = 15;
        public const int Debug = 10;
        public const int AlwaysOn = 6;
    }
    
    /// <summary>
    /// Main_player is 0 and is labelled Player0. System uses the separate id 9999999 and is
    /// labelled System.
    /// </summary>
    public static class Player {

        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "System")]
        public const int System = 9999999;

        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Player0")]
        public const int Main_player = 0;
    }
}
