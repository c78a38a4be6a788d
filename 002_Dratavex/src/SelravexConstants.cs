/*
 * Shared string constants: log prefixes, Rewired map and action names, asset names and paths,
 * scene names and character options. Every member is static, so none of them needs an instance.
 */
using UnityEngine;

public class SelravexConstants
{
    public const string LOG_PREFIX = "[SELRAVEX] ";
    public const string LOG_PREFIX_BUILD = "[SELRAVEX BUILD] ";
    public const string LOG_PREFIX_DEBUG = "[SELRAVEX DEBUG] ";

    /// <summary>
    /// Rewired looks up maps and actions by name, so these must exactly match the names set up in
    /// the input manager.
    /// </summary>
    public const string REWIRED_MAP_DEFAULT = "Default";
    public const string REWIRED_MAP_DIALOGUE = "Dialogue";
    public const string REWIRED_MAP_MINIGAMES = "Minigames";
    public const string REWIRED_MAP_DEBUG = "Debug";
    public const string REWIRED_MAP_PAUSE = "PauseMenu";
    public const string REWIRED_MAP_PAUSE_SM = "SocialMediaPause";
    public const string REWIRED_MAP_PHONEFORUM = "PhoneForum";
    public const string REWIRED_MAP_SETTINGS = "Settings";

    public const string REWIRED_ACTION_SETTINGSLEFT = "SettingsLeft";
    public const string REWIRED_ACTION_SETTINGSRIGHT = "SettingsRight";

    public const string ASSET_NAME_MANAGER_MASTER = "MANAGER_MASTER";
    public const string ASSET_NAME_INK_MASTER = "Ink Master";
    public const string CLASS_NAME_STORY_TRACKER = "Scr_StoryTracker";

    public const string ASSET_LOCATION_MANAGER_MASTER = "__PREFABS/Scene Creation Components/MANAGER_MASTER.prefab";
    public const string ASSET_LOCATION_SMSHEET = "Assets/Collectables/SocialMedia/SocialMediaSheet.csv";
    public const string ASSET_LOCATION_INPUT_MANAGER = "Assets/__PREFABS/Rewired Input Manager.prefab";
    public const string ASSET_FOLDER_NON_GAME_SCENES = "Assets/__SCENES/NonGameplayScenes/";
    public const string ASSET_FOLDER_TEST_SCENES = "Assets/__SCENES/TestScenes/";
    /// <summary>
    /// readonly fixes only the array reference; its elements can still be overwritten at runtime,
    /// and so can every entry of CharOptions below.
    /// </summary>
    public readonly static string[] ASSET_FOLDER_MAIN_GAME_INK_SCENES = { "Assets/__SCENES/E1" }; // For extra scenes, you can include multiple folders here (using additionals)

    /// <summary>
    /// FtuxController uses the literals "Settings" and "E1_01_Morning" rather than these constants,
    /// so renaming either scene means updating both places.
    /// </summary>
    public const string ASSET_NAME_SETTINGS_SCENE = "Settings";
    public const string ASSET_LOCATION_SCENE_LIST = "Data/SceneNames";
    public const string XTAG_LIST_NAME = "XTagData";
    public const string FIRST_SCENE = "E1_01_Morning";

    public static string[] CharOptions = new string[] { "Fang", "Reed", "Trish", "Naser", "Naomi", "Rosa", "Stella", "Sage", "Ms. Roberts", "Other", "Blank" };
}
