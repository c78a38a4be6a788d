/*
 * Manages the UiFaceButtonToggle children found in Awake. It turns them all off and routes each
 * Button click to Toggle, which applies the group's on/off rules and then raises OnToggle.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.Application;
using static UnityEngine.Input;
using KeyCode = UnityEngine.KeyCode;

public class UiFaceButtonToggleGroup : MonoBehaviour
{
    public Action<UiFaceButtonToggleGroup, UiFaceButtonToggle> OnToggle;
    public bool AllowNone = false;

    [NonSerialized]
    public UiFaceButtonToggle[] Toggles;

    private void Awake()
    {
        // Only children present at Awake are managed, and indexes for Toggle(int) follow this
        // array's order.
        Toggles = GetComponentsInChildren<UiFaceButtonToggle>();

        foreach (var toggle in Toggles)
        {
            toggle.IsOn = false;

            toggle.GetComponent<Button>().onClick.AddListener(() => Toggle(toggle));
        }
    }

    public void Toggle(int index)
    {
        Toggle(Toggles[index]);
    }

    public void Toggle(UiFaceButtonToggle toggle)
    {
        bool multiSelect = GetKey(KeyCode.LeftControl);

        // Turning off the clicked toggle needs AllowNone or another toggle still on. Holding Left
        // Control adds the toggle without clearing the others; otherwise it becomes the only one
        // on.
        if (toggle.IsOn)
        {
            if (AllowNone || Toggles.Count(t => t.IsOn) > 1)
                toggle.IsOn = false;
        }
        else if (multiSelect)
        {
            toggle.IsOn = true;
        }
        else
        {
            foreach (var t in Toggles) t.IsOn = false;
            toggle.IsOn = true;
        }

        // Raised after every call, including when the clicked toggle stayed on.
        OnToggle?.Invoke(this, toggle);
    }
}
