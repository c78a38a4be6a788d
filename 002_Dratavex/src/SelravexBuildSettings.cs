/*
 * Asset holding one flag that marks a build as a debug build.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BuildSettings", menuName = "Build settings", order = 1)]
public class SelravexBuildSettings : ScriptableObject
{
    [Tooltip("Expose the debug menu UI, as well as debug options in the Settings menu")]
    public bool DebugBuild;
}
