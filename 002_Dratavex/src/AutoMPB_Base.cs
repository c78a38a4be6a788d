/*
 * Finds every public field marked with ShaderPropertyAttribute and sorts it into a float, int or
 * Color list, with enum fields counted as int. Each field also gets a derived shader property name
 * and a method to call when the field changes. setupPropsIfNecessary builds these lists once, and
 * every caller must run it before reading them. LateUpdate then compares each field with the value
 * it saw last time and invokes that field's changed method when the value differs. Subclasses use
 * the stored shader names to push values onto materials.
 */
using UnityEngine;
using System.Reflection;
using System.Collections.Generic;

/// <summary>
/// AllowMultiple is false, so GetCustomAttribute finds at most one per member; only fields are
/// scanned by setupPropsIfNecessary.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
public class ShaderPropertyAttribute : System.Attribute {
    /// <summary>
    /// Still gets the "_" prefix and a capitalized first letter, so "ParticleCount" becomes
    /// "_ParticleCount"; the value "NONE" gives no shader name at all.
    /// </summary>
    public string CustomShaderProp; // overrides the prop name itself - use when you can't have that prop name
    /// <summary>
    /// Name of a parameterless instance method, public or not, looked up on the runtime type and
    /// invoked with no arguments.
    /// </summary>
    public string CustomChangedEvent; // calls this instead of the standard reassignAllProps function
}

public abstract class AutoMPB_Base : MonoBehaviour {
    protected struct ShaderNamedProp {
        public FieldInfo prop;
        public string shaderPropName; // the matching to the beginning "_" version of the same name
        /// <summary>
        /// Resolved once by name during setup, so each change only costs an Invoke.
        /// </summary>
        public MethodInfo changedEvent; // the event which happens when the prop changes
    }


    /// <summary>
    /// Stays null until setupPropsIfNecessary runs, and doubles as the flag that setup has been
    /// done.
    /// </summary>
    protected List<ShaderNamedProp> floatProps;
    protected List<ShaderNamedProp> intProps;
    protected List<ShaderNamedProp> colorProps;

    // trying to catch any changes so we don't call the changed event every single frame (technically, this only matters for editor mode)
    Dictionary<string, float> oldFloats;
    /// <summary>
    /// Keyed by field name and holding the value seen last time, so a change fires its event only
    /// once.
    /// </summary>
    Dictionary<string, int> oldInts;
    Dictionary<string, Color> oldColors;

    protected abstract void reassignAllProps();

    /// <summary>
    /// Builds all six collections together, so the null check on floatProps covers all of them.
    /// </summary>
    protected void setupPropsIfNecessary() {
        if(floatProps != null ) {
            return;
        }

        floatProps = new List<ShaderNamedProp>();
        intProps = new List<ShaderNamedProp>();
        colorProps = new List<ShaderNamedProp>();

        oldFloats = new Dictionary<string, float>();
        oldInts = new Dictionary<string, int>();
        oldColors = new Dictionary<string, Color>();
        
        // GetFields with no flags returns public fields, inherited ones included, so base-class
        // fields such as numParticles are picked up too.
        foreach (FieldInfo curInfo in GetType().GetFields()) {
            ShaderPropertyAttribute attr = (ShaderPropertyAttribute) System.Attribute.GetCustomAttribute(curInfo, typeof(ShaderPropertyAttribute));
            if (attr != null) {
                ShaderNamedProp namedProp = new ShaderNamedProp();
                namedProp.prop = curInfo;

                string changedEventName = (attr.CustomChangedEvent == null) ? "reassignAllProps" : attr.CustomChangedEvent;
                namedProp.changedEvent = GetType().GetMethod(changedEventName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

                string shaderPropName = (attr.CustomShaderProp == null) ? curInfo.Name : attr.CustomShaderProp;
                // For example, "cutoutMode" becomes "_CutoutMode".
                namedProp.shaderPropName = "_" + shaderPropName.Substring(0, 1).ToUpper() + shaderPropName.Substring(1); // capitalize first letter because policy dictates it :)
                // Checks the name before the prefix is added, so only a raw "NONE" turns into a
                // null shader name, which material setters skip.
                if(shaderPropName == "NONE") {
                    namedProp.shaderPropName = null;
                }

                // The value read here is the baseline, so the first LateUpdate fires no event for
                // it.
                var curVal = curInfo.GetValue(this);
                if(curInfo.FieldType.IsEnum)
                    curVal = (int)curVal;

                // Sorted by the runtime type of the value; any other type is logged and left out
                // of all three lists, so it is never tracked.
                if (curVal is float) {
                    float floatVal = (float)curVal;
                    floatProps.Add(namedProp);
                    oldFloats.Add(curInfo.Name, floatVal);
                } else if (curVal is int) {
                    int intVal = (int)curVal;
                    intProps.Add(namedProp);
                    oldInts.Add(curInfo.Name, intVal);
                } else if (curVal is Color) {
                    Color colVal = (Color)curVal;
                    colorProps.Add(namedProp);
                    oldColors.Add(curInfo.Name, colVal);
                } else {
                    Debug.LogError("UNKNOWN SHADER PROPERTY TYPE: " + curInfo.FieldType);
                }
            }
        }
    }

    /// <summary>
    /// When several fields that share one event change in the same frame, that event runs once for
    /// each changed field.
    /// </summary>
    virtual protected void LateUpdate() {
        setupPropsIfNecessary();
        foreach (ShaderNamedProp curNamedProp in floatProps) {
            float curVal = (float)curNamedProp.prop.GetValue(this);
            if (oldFloats[curNamedProp.prop.Name] != curVal) {
                curNamedProp.changedEvent.Invoke(this, null);
            }
            // Stored after the comparison, so a value that stays the same does not fire again on
            // later frames.
            oldFloats[curNamedProp.prop.Name] = curVal;
        }

        foreach (ShaderNamedProp curNamedProp in intProps) {
            int curVal = (int)curNamedProp.prop.GetValue(this);
            if (oldInts[curNamedProp.prop.Name] != curVal) {
                curNamedProp.changedEvent.Invoke(this, null);
            }
            oldInts[curNamedProp.prop.Name] = curVal;
        }

        foreach (ShaderNamedProp curNamedProp in colorProps) {
            Color curVal = (Color)curNamedProp.prop.GetValue(this);
            if (oldColors[curNamedProp.prop.Name] != curVal) {
                curNamedProp.changedEvent.Invoke(this, null);
            }
            oldColors[curNamedProp.prop.Name] = curVal;
        }
    }
}
