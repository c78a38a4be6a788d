/*
 * Base clip data for a character slot: a character name from a fixed enum and a prefab. Left and
 * right subclasses share this data.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

// they're character, not display art
public abstract class LLCharacterBehaviour : ClipAwareBehaviour
{
    /// <summary>
    /// Members carry explicit values from 10 to 90 in steps of ten, so a stored value differs from
    /// its declaration position.
    /// </summary>
    public enum LLCharacterNames
    {
        Fey = 10,
        Olly = 20,
        ChefJeff = 30,
        Linnea = 40,
        Maia = 50,
        Keph = 60,
        Sydd = 70,
        Deci = 80,
        Celeste = 90 
    }
    
    public LLCharacterNames characterName;
    public GameObject characterPrefab;
}
