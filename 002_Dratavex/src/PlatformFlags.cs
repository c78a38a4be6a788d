/*
 * Declares a component with an inverted flag and an empty Awake, and a serializable Platform
 * holder whose check and implicit bool conversion both return false.
 */
using System;
using Rewired;
using UnityEngine;

[AddComponentMenu("Misc/Active On Standalone Only")]
public class ActiveOnStandaloneOnly : MonoBehaviour
{
    public bool inverted;

    public void Awake()
    {
    }
}

[Serializable]
public class PlatformFlags
{
    public Platform platformFlags;

    public bool HasFlagForThisPlatform()
    {
        return default(bool);
    }

    public static implicit operator bool(PlatformFlags flags)
    {
        return default(bool);
    }
}
