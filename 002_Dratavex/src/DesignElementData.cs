/*
 * Asset holding a list of selectable sprites with fallback labels, where a saved choice is kept as
 * an index string in inkSaveString and used to load or unload the matching sprite.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Minigames/Design Element Data")]
public class DesignElementData : ScriptableObject
{
    public List<DesignElement> elements;
    public string inkSaveString;

    [System.Serializable]
    public class DesignElement
    {
        [SerializeField] public string fallbackText;
        public ResourceReference<Sprite> sprite;
        public string name { get { return sprite.resourceLocation; } }
    }

    public Sprite LoadSavedElement()
    {
        // inkSaveString must hold an integer that is a valid index into elements, or int.Parse or
        // the list access throws.
        int index = int.Parse(inkSaveString);
        return elements[index].sprite.Load();
    }

    public Sprite LoadElement(int index)
    {
        return elements[index].sprite.Load();
    }


    public string[] GetOptions()
    {
        // Options line up with elements by index, so a chosen option index is also the element
        // index.
        string[] options = new string[elements.Count];
        for (int i = 0; i < elements.Count; i++)
            options[i] = elements[i].fallbackText;

        return options;
    }

    public void UnloadSavedElement()
    {
        int index = int.Parse(inkSaveString);
        elements[index].sprite.Unload();
    }
}
