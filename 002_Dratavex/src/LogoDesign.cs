/*
 * Builds a logo from layers. Each layer is a roulette whose selected option picks the sprite of
 * one renderer. Moving a roulette plays a gamepad pulse and a dissolve: the old sprite dissolves
 * out, the new sprite is swapped in, and it dissolves back. Opening or cancelling the confirm
 * screen changes which multi-roulette receives input. ConfirmDone saves each layer's selected
 * index to the story and finishes the minigame. Roulette events are subscribed in OnEnable and
 * removed in OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

[AddComponentMenu("Minigames/Logo Design")]
public class LogoDesign : Scr_MinigameControl
{
    [Header("Properties")]
    [SerializeField] private List<LogoDesignRoulette> roulettes = new List<LogoDesignRoulette>();

    [Header("Tweaks")]
    [SerializeField] private float logoChangeTime = 0.1f;

    [Header("Haptics")]
    [SerializeField] private SO_OneShotGamepadFeedback changeElementHaptic;

    [Header("Scene references")]
    [SerializeField] private View mainShot;
    [SerializeField] private UiMultiRoulette mainMultiRoulette;
    [SerializeField] private UiMultiRoulette confirmMenu;
    [SerializeField] private SpriteRenderer backdrop;
    [SerializeField] private GameObject confirmScreen;

    [System.Serializable]
    private class LogoDesignRoulette
    {
        public List<Sprite> sprites = new List<Sprite>();
        public UiRoulette rouletteInstance;
        public SpriteRenderer renderer;
        /// <summary>
        /// The running change animation, kept so that a new move can stop it.
        /// </summary>
        [System.NonSerialized] public Coroutine crtChange;
        public string inkSaveStr = string.Empty;
    }

    public override int NumEndings => 1;

    private Player rewiredPlayer;
    private int hash_dissolveParam;

    /// <summary>
    /// A new move stops the layer's running change before starting a new one, so only one change
    /// drives a renderer at a time.
    /// </summary>
    private void OnRouletteMove(UiRoulette uiRoulette)
    {
        LogoDesignRoulette logoDesignRoulette = roulettes.Find(x => x.rouletteInstance == uiRoulette);

        if (logoDesignRoulette.crtChange != null) StopCoroutine(logoDesignRoulette.crtChange);
        logoDesignRoulette.crtChange = StartCoroutine(I_AnimateLogoChange(logoDesignRoulette));
    }

    private bool finishMGLoop;
    private void OnRouletteFinished()
    {
        finishMGLoop = true;
    }

    /// <summary>
    /// elapsed is a fraction of logoChangeTime. In the first half, _Level rises from its current
    /// value to 1; the sprite is then swapped, and in the second half _Level falls from 1 to 0.
    /// With a time of 0.1 s, the swap happens after 0.05 s. Starting from the current level lets an
    /// interrupted change continue without a jump.
    /// </summary>
    private IEnumerator I_AnimateLogoChange(LogoDesignRoulette roulette)
    {
        float startTime = GameTime.time;
        float startDissolve = roulette.renderer.material.GetFloat(hash_dissolveParam);

        Scr_GamepadManager.Instance.PlayGamepadFeedback(changeElementHaptic);

        float elapsed = 0f;

        while (elapsed < 0.5f)
        {
            // elapsed is updated after the write, so each frame uses the previous frame's
            // fraction, and the half ends on the first frame past it.
            roulette.renderer.material.SetFloat(hash_dissolveParam, startDissolve + (1f - startDissolve) * elapsed * 2f);
            elapsed = (GameTime.time - startTime) / logoChangeTime;

            yield return null;
        }

        roulette.renderer.sprite = roulette.sprites[roulette.rouletteInstance.selectedRouletteOption];

        roulette.renderer.material.SetFloat(hash_dissolveParam, 1f);

        // Restarting at 0.5 makes the first write of the second half exactly 1.
        elapsed = 0.5f;

        while (elapsed < 1f)
        {
            // For example, an elapsed of 0.75 gives a level of 0.5.
            roulette.renderer.material.SetFloat(hash_dissolveParam, (1f - elapsed) * 2f);
            elapsed = (GameTime.time - startTime) / logoChangeTime;

            yield return null;
        }

        roulette.renderer.material.SetFloat(hash_dissolveParam, 0);
    }

    public override void ChooseRandomEnding()
    {
        FinishMinigame(-1);
    }

    public void ConfirmDone()
    {
        // Each layer's pick goes to the story as its roulette's selected index, under that roulette's
        // ink variable.
        foreach (var rouletteEntry in roulettes)
        {
            Mgr_InkVariables.Instance.ChangeGlobalVar(rouletteEntry.inkSaveStr, rouletteEntry.rouletteInstance.selectedRouletteOption, true);
        }
        FinishMinigame(-1);
    }

    public void CheckConfirm()
    {
        confirmScreen.SetActive(true);
        // Setting the active multi-roulette sends input to the confirm menu; CancelDone gives it
        // back to the main roulettes.
        Scr_InputMaster.ActiveMultiroulette = confirmMenu;
    }

    public void CancelDone()
    {
        confirmScreen.SetActive(false);
        Scr_InputMaster.ActiveMultiroulette = mainMultiRoulette;
    }

    protected override void BeginGameplay()
    {
        confirmScreen.SetActive(false);
        rewiredPlayer = ReInput.players.GetPlayer(0);

        // The dissolve animation reads its property ID from here.
        hash_dissolveParam = Shader.PropertyToID("_Level");

        ViewController.ChangeShotToInstant(mainShot, 0, 0);
        Scr_InputMaster.ActiveMultiroulette = mainMultiRoulette;
    }

    private void OnEnable()
    {
        foreach (var rouletteEntry in roulettes)
        {
            rouletteEntry.rouletteInstance.onMove += OnRouletteMove;
        }

        mainMultiRoulette.onEndMulti += OnRouletteFinished;
    }

    private void OnDisable()
    {
        foreach (var rouletteEntry in roulettes)
        {
            rouletteEntry.rouletteInstance.onMove -= OnRouletteMove;
        }

        mainMultiRoulette.onEndMulti -= OnRouletteFinished;
    }
}
