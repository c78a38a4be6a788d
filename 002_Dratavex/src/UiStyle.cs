/*
 * Holds colors and outline thicknesses for normal and focused UI states, plus a roulette text
 * color, as an asset made from the ScriptableObjects menu.
 */
using UnityEngine;
using TMPro;

[CreateAssetMenu(fileName = "UiStyle", menuName = "ScriptableObjects/UiStyle", order = 1)]
public class UiStyle : ScriptableObject
{
	[Header("Normal")]
	public Color normalBGColor;
	public Color normalOutlineColor;
	public float normalOutlineThickness;
	public Color normalTextColor;
	public Color normalTextOutlineColor;
	public float normalTextOutlineThickness;

	[Header("Focus")]
	public Color focusBGColor;
	public Color focusOutlineColor;
	public float focusOutlineThickness;
	public Color focusTextColor;
	public Color focusTextOutlineColor;
	public float focusTextOutlineThickness;

	[Header("Roulette")]
	public Color rouletteTextColor;
}
