/*
 * Parsing a string never fails: the input becomes the pending value, which is applied at once with
 * notification on.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/String")]
public class StringSetting : Setting<string>
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override bool TryParseFromString(string stringValue)
    {
        var newValue = stringValue;
        this.pendingValue = newValue;
        this.ApplyPendingValue();
        return true;
    }
}
