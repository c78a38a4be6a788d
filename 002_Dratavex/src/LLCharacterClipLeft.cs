/*
 * Concrete clip type for the left character track.
 */
using System;

[Serializable]
public class LLCharacterClipLeft : LLCharacterClip<LLCharacterBehaviourLeft>
{
}
