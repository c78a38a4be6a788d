/*
 * Concrete clip type for the right character track.
 */
using System;

[Serializable]
public class LLCharacterClipRight : LLCharacterClip<LLCharacterBehaviourRight>
{
}
