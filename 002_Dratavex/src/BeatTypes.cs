/*
 * Defines the string identifiers for beat types. All lists each distinct type once, and QTETypes
 * lists only the four face-button prompts.
 */
using UnityEngine;

public static class BeatTypes
{
    public const string SLAM = "slam";

    public const string QTE_CROSS = "qte_cross";
    public const string QTE_SQUARE = "qte_square";
    public const string QTE_TRIANGLE = "qte_triangle";
    public const string QTE_CIRCLE = "qte_circle";

    public const string CATCH_LEFT = "catch_<";
    public const string CATCH_RIGHT = "catch_>";
    public const string CATCH_UP = "catch_^";

    public const string MV_VIEW = "mv_view";
    public const string MV_SPINE = "mv_spine";
    /// <summary>
    /// The lowercase aliases hold the same strings as the uppercase names, so both spellings
    /// compare equal.
    /// </summary>
    public const string mv_view = MV_VIEW;
    public const string mv_spine = MV_SPINE;

    /// <summary>
    /// The aliases are not repeated here, so each type appears once.
    /// </summary>
    public static readonly string[] All = new string[] {
        SLAM,
        QTE_CROSS,
        QTE_SQUARE,
        QTE_TRIANGLE,
        QTE_CIRCLE,
        CATCH_LEFT,
        CATCH_RIGHT,
        CATCH_UP,
        MV_VIEW,
        MV_SPINE,
    };

    public static readonly string[] QTETypes = new string[] {
        QTE_CROSS,
        QTE_SQUARE,
        QTE_TRIANGLE,
        QTE_CIRCLE,
    };
}
