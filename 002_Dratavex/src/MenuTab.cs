/*
 * Declares a tab element that adds nothing to its SelectableElement base.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Timeline;

public class MenuTab : SelectableElement
{
}
