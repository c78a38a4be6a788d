/*
 * Component that references two TextMeshPro UI texts: a main text and a stroke text.
 */
using TMPro;
using UnityEngine;

public class PhoneNameTag : MonoBehaviour
{
    [Header("References")]
    public TextMeshProUGUI text;
    public TextMeshProUGUI textStroke;
}
