/*
 * An Image that, each time UI rendering asks for its modified material, writes the sibling
 * AutoMPB_UI's property values onto the result.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageMaskableAutoMPB : Image {
    AutoMPB_UI myAutoMPB;

    public override Material GetModifiedMaterial(Material bMaterial) {
        Material result = base.GetModifiedMaterial(bMaterial);

        if (!myAutoMPB) {
            myAutoMPB = GetComponent<AutoMPB_UI>();
        }

        myAutoMPB.SetPropsOnSpecifiedMaterial(result);

        return result;
    }
}
