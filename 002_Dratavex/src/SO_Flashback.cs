/*
 * Asset of flashback data: a FlashbackObject, a name, a character string and an affinity-point
 * count, with no logic.
 */
using UnityEngine;

[ExecuteInEditMode]
[CreateAssetMenu(fileName = "FlashbackData", menuName = "ScriptableObjects/FlashbackData", order = 1)]
public class SO_Flashback : ScriptableObject
{
    #region Variables

    public FlashbackObject FlashbackObject;
    public string FlashbackName; 
    public int AffinityPoints; public string Character;


    #endregion
}
