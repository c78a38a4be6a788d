/*
 * Asset holding per-platform sprite variants: general, Mac and Windows standalone sprites, and
 * general, PS4 and PS5 PlayStation sprites.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PerPlatformSprite", menuName = "ScriptableObjects/Per-platform sprite", order = 1)]
public class SO_PerPlatformSprite : ScriptableObject
{
    public Sprite standaloneAll;
    public Sprite standaloneMac;
    public Sprite standaloneWin;

    public Sprite playStationAll;
    public Sprite playStation4;
    public Sprite playStation5;
}
