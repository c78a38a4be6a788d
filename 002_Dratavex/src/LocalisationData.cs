/*
 * An asset holding TextMesh Pro fonts for Japanese, Latin and Russian text, plus a stroke font for
 * each, created from the asset menu.
 */
using TMPro;
using UnityEngine;

[CreateAssetMenu(fileName = "LocalisationData", menuName = "Localisation data", order = 1)]
public class LocalisationData : ScriptableObject
{
    public TMP_FontAsset fntJapanese = null;
    public TMP_FontAsset fntLatin = null;
    public TMP_FontAsset fntRussian = null;

    public TMP_FontAsset latinStroke = null;
    public TMP_FontAsset japaneseStroke = null;
    public TMP_FontAsset russianStroke = null;
}
