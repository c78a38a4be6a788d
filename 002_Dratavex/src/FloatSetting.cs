/*
 * Float setting asset that can clamp values into a range and snap them to a step.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(menuName = "Settings/Float")]
public class FloatSetting : Setting<float>
{
    public bool useRange = false;
    public float min, max;
    public float roundToNearest = 0.1f;

    public override bool ValidateValue(ref float input)
    {
        if (useRange)
            input = Mathf.Clamp(input, min, max);

        // Snaps to the nearest multiple: with roundToNearest 0.25, 1.37 becomes 5.48, rounds to 5,
        // then 1.25; a step of zero skips snapping.
        if (roundToNearest != 0)
        {
            input = input / roundToNearest;
            input = Mathf.Round(input);
            input *= roundToNearest;
        }

        return true;
    }

    public override bool TryParseFromString(string stringValue)
    {
        return float.TryParse(stringValue, out _value);
    }
}
