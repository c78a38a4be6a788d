/*
 * Empty subclass giving the right character track its own behaviour type.
 */
using System;

[Serializable]
public class LLCharacterBehaviourRight : LLCharacterBehaviour
{
}
