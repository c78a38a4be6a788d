/*
 * Base component for UI elements. It loads a UiStyle asset from Resources using the name of the
 * chosen Style, gives cached access to the shared Rewired player, and classifies itself by which
 * roulette component sits on the same object. SetStyle, SetDeselectedStyle and SetSelectedStyle
 * are empty virtual hooks for subclasses.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiElement : MonoBehaviour
{
    public enum Styles
    {
        BasicBlackNoOutline,
        DarkGreyWhiteOutline
    }
    public Styles Style;

    public bool ForceStyleOnAllChildren = true;

    public enum SelectBehavior
    {
        None,
        AnimateOut
    }

    public enum UiTypes
    {
        Roulette,
        MultiRoulette,
        RouletteButton,
        Button
    }

    UiTypes uiType;
    Rewired.Player rewiredPlayer;

    /// <summary>
    /// Returns only the cached value, which holds the enum default, Roulette, until GetUIType runs.
    /// </summary>
    public UiTypes UiType
    {
        get
        {
            return uiType;
        }
    }

    public Rewired.Player RewiredPlayer
    {
        get
        {
            if (rewiredPlayer == null)
            {
                rewiredPlayer = Scr_InputMaster.Instance.Player;
            }
            return rewiredPlayer;
        }
    }

    UiStyle uiStyle;

    public UiStyle UiStyle
    {
        get
        {
            // If no asset with that name exists, the load returns null, so every access tries
            // again.
            if(uiStyle == null)
            {
                GetStyle();
            }
            return uiStyle;
        }
    }

    public bool active = true;
    public bool focused = true;

    public RoundRectAuto roundRect;

    public UiStyle GetStyle()
    {
        // For example, DarkGreyWhiteOutline loads a UiStyle named DarkGreyWhiteOutline from a
        // Resources folder. Each call reloads the asset and replaces the cache.
        UiStyle style = Resources.Load<UiStyle>(Style.ToString());
        uiStyle = style;
        return style;
    }

    public UiTypes GetUIType()
    {
        // The checks run in this order and the first component found wins; an object with none of
        // them is classed as Button.
        if (GetComponent<UiRoulette>() != null)
        {
            uiType = UiTypes.Roulette;
        }
        else if (GetComponent<UiMultiRoulette>() != null)
        {
            uiType = UiTypes.MultiRoulette;


        }
        else if (GetComponent<UiMultiRouletteButton>() != null)
        {
            uiType = UiTypes.RouletteButton;
        }
        else
        {
            uiType = UiTypes.Button;
        }
        return uiType;
    }

    public virtual void SetStyle()
    {

    }

    public virtual void SetDeselectedStyle()
    {

    }

    public virtual void SetSelectedStyle()
    {

    }
}
