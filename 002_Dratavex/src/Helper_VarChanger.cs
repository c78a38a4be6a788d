/*
 * Binds one UI control to a global Ink variable named varName. UI events call a Modify overload,
 * which forwards the value to Mgr_InkVariables with push-to-Ink enabled. In the other direction,
 * Setup names the object and stores a start value. FirstUpdateUI then writes that value into the
 * control without firing its events and observes the Ink variable, so later changes update the
 * control. Setup has to run before FirstUpdateUI, which relies on varName and startVal.
 */
using Ink.Runtime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Helper_VarChanger : MonoBehaviour
{
    public VarType varType;
    public string varName;
    public object varVal;
    public object startVal;

    /// <summary>
    /// Holds the last toggle state that Modify(Toggle) sent.
    /// </summary>
    public bool tempVal;

    public TMP_InputField StringField;
    public Toggle Toggle;

    //FOR BOOLS
    public void Modify(Toggle toggle)
    {
        if (toggle.isOn)
        {
            tempVal = true;
        }
        else
        {
            tempVal = false;
        }

        ChangeVarInSystem(tempVal);
    }

    //FOR DROPDOWNS
    public void Modify(TMP_Dropdown dropDown)
    {
        // Sends the visible text of the selected option, not its index.
        ChangeVarInSystem(dropDown.options[dropDown.value].text);
    }

    //FOR STRING FIELDS
    public void Modify(TMP_InputField field)
    {
        
        ChangeVarInSystem(field.text);
    }

    //FOR INT FIELDS
    public void ModifyInt(TMP_InputField field)
    {
        // Keeps only ASCII letters, digits and spaces, and writes the result back to the field, so
        // "1,200" becomes "1200". Letters survive this step, so "12a" reaches int.Parse, which
        // throws, and the error is only logged.
        string result = System.Text.RegularExpressions.Regex.Replace(field.text, "[^a-zA-Z0-9 ]", "");

        field.text = result;

        try
        {
            int result_int = int.Parse(result);

            ChangeVarInSystem(result_int);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Error modifying variable: " + e.Message + ".");
        }
    }

    //FOR SLIDERS (INTS OR FLOATS)
    public void Modify(Slider slider)
    {
        // The slider value is sent as a float, even for whole-number sliders.
        ChangeVarInSystem(slider.value);
    }   

    void ChangeVarInSystem(object val)
    {
        Mgr_InkVariables.Instance.ChangeGlobalVar(varName, val, true);
    }
    /// <summary>
    /// The static form lets other code set a variable and choose whether it is pushed to Ink.
    /// </summary>
    public static void ChangeVarInSystem(object val, string varName, bool pushToInk)
    {
        Mgr_InkVariables.Instance.ChangeGlobalVar(varName, val, pushToInk);

    }

    public void Setup(string name, object val)
    {
        transform.name = name;

        // Needs a child named "Label" that carries a TextMeshProUGUI.
        transform.Find("Label").GetComponent<TextMeshProUGUI>().text = name;

        varName = name;

        startVal = val;
    }

    public void PlusStringField(TMP_InputField field)
    {
        string s = field.text.Trim();
        // Parses with NumberStyles.Number, so " 41 " becomes "42". Text that doesn't parse is left
        // unchanged and only logged. Setting field.text fires the field's change events.
        if (int.TryParse(s, System.Globalization.NumberStyles.Number, null, out int result))
        {
            int currentValue = result;
            result = currentValue + 1;

            string resultString = result.ToString();

            field.text = resultString;
        }
        else
        {
            Debug.LogError("'" + s + "' can not be parsed to a int");
        }

    }

    public void MinusStringField(TMP_InputField field)
    {
        string s = field.text.Trim();
        // Works like PlusStringField but subtracts one, so "0" becomes "-1".
        if (int.TryParse(s, System.Globalization.NumberStyles.Number, null, out int result))
        {
            int currentValue = result;
            result = currentValue - 1;

            string resultString = result.ToString();

            field.text = resultString;
        }
        else
        {
            Debug.LogError("'" + s + "' can not be parsed to a int");
        }

    }

    public void FirstUpdateUI()
    {
        // Returns early when the story has no value for varName, so no observer is registered.
        if(InkMaster.ActiveInstance.InkStory.variablesState[varName] == null)
        {
            return;
        }

        switch (varType)
        {
            case VarType.Bool:

                // Start values go through the no-notify setters, so filling the UI doesn't send
                // the value back through Modify.
                ChangeBool(startVal, true);

                // Later changes from Ink use the notifying setters, so the control's own events
                // fire.
                InkMaster.ActiveInstance.InkStory.ObserveVariable(varName, (string varName, object newValue) => {
                    ChangeBool(newValue);
                });

                break;
            case VarType.Int:

                ChangeInt(startVal, true);

                InkMaster.ActiveInstance.InkStory.ObserveVariable(varName, (string varName, object newValue) => {
                    ChangeInt(newValue);
                });

                break;
            case VarType.String:

                ChangeString(startVal, true);

                InkMaster.ActiveInstance.InkStory.ObserveVariable(varName, (string varName, object newValue) => {
                    ChangeString(newValue);
                });

                break;
        }
    }

    public void ChangeBool(object val, bool isStartingValue = false)
    {
        if(isStartingValue)
        {
            // The starting-value branch uses Toggle directly, while later updates skip a missing
            // Toggle.
            Toggle.SetIsOnWithoutNotify((bool)val);
        }
        else
        {
            if (Toggle != null)
            {
                Toggle.isOn = (bool)val;
            }

        }

    }
    public void ChangeString(object val, bool isStartingValue = false)
    {
        if (isStartingValue)
        {
            StringField.SetTextWithoutNotify((string)val);
        }
        else
        {
            StringField.text = (string)val;
        }
    }

    public void ChangeInt(object val, bool isStartingValue = false)
    {
        // Unboxes directly, so val must be a boxed int; any other numeric type throws
        // InvalidCastException.
        int result_int = (int)val;

        string result = result_int.ToString();

        if (isStartingValue)
        {
            StringField.SetTextWithoutNotify(result);
        }
        else
        {
            StringField.text = result;
        }
    }

    /// <summary>
    /// Chooses which control and observer FirstUpdateUI wires up; there is no float case.
    /// </summary>
    public enum VarType
    {
        Bool,
        String,
        Int
    }
}
