/*
 * Empty subclass giving the left character track its own behaviour type.
 */
using System;

[Serializable]
public class LLCharacterBehaviourLeft : LLCharacterBehaviour
{
}
