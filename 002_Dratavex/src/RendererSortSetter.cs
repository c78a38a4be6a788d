/*
 * Copies sortToSet into the attached Renderer's sortingOrder whenever Unity validates this
 * component in the editor.
 */
using UnityEngine;

public class RendererSortSetter : MonoBehaviour
{
    public int sortToSet;

    private void OnValidate()
    {
        GetComponent<Renderer>().sortingOrder = sortToSet;
    }
}
