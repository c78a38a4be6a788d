using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RewiredInputButton))]
public class SelectableObject : MonoBehaviour {

    public bool startSelected;
    [HideInInspector]
    public bool isSelected;

	/// <summary>
	/// With startSelected set, this object takes the EventSystem selection on start.
	/// </summary>
	void Start () {
		if(startSelected) {
            EventSystem.current.SetSelectedGameObject(gameObject);
            isSelected = true;
        }
	}

	public virtual void PointerEnter() {

    }

    public virtual void PointerExit() {

    }

    public virtual void ControllerSelect() {

    }
}
