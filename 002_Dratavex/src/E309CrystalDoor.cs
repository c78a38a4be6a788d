/*
 * Runs a memory puzzle: after a camera zoom-in, the crystals glow one after another in a shuffled
 * order, and the player must pick them with the cursor in that same order to open a door.
 * BeginGameplay starts ZoomIntoScene, which chains into ShowSimonSays. After that, MinigameUpdate
 * drives the hover outline, the music layers and the crystal glows every frame, and branches on
 * currentState. A correct pick advances numCrystalsSelected, and a wrong one clears every pick and
 * replays the pattern. The last correct pick starts GameCompleteCutscene, which plays the door
 * shake and fades and then calls FinishMinigame(-1).
 */
using UnityEngine;
using Dratavex;
using System.Collections;
using System.Collections.Generic;

public class E309CrystalDoor : Scr_MinigameControl
{
    public override int NumEndings => 0;

    [SerializeField] private AnimationCurve introCamZoomCurve;
    [SerializeField] private AnimationCurve glowCurve;
    [SerializeField] private AnimationCurve doorOpenEffectCurve;
    [SerializeField] private Klak.Motion.BrownianMotion cameraShake;
    [SerializeField] private AnimationCurve cameraShakeFalloff;

    [Header("Intro Camera Settings")]
    [SerializeField] private float introCamFadeAlpha = 0.2f;
    [SerializeField] private float introCamZoomDuration = 2.0f;
    [SerializeField] private float introCamStartSize = 340;
    [SerializeField] private float introCamEndSize = 300;

    [Header("Simon Says")]
    [SerializeField] private float patternShowDelay = 0.69f;
    [SerializeField] private float simonSaysGlowSpacing = 1.0f;
    [SerializeField] private float simonSaysGlowDuration = 1.5f;

    [Header("Door Anim Settings")]
    [SerializeField] private float doorShakeDuration = 5.0f;
    [SerializeField] private float doorGemGlowSpinSpeed = 10.0f;
    [SerializeField] private float maxCameraShake = 15;
    [SerializeField] private float doorShakeStartZoom = 350;
    [SerializeField] private float doorShakeEndZoom = 250;

    [Space]
    [SerializeField] private float doorHangOpenDuration = 5.0f;
    [SerializeField] private float doorOpenStartZoom = 340;
    [SerializeField] private float doorOpenEndZoom = 350;

    [Header("Audio")]
    [SerializeField] private AudioClip cursorShowSFX;
    [SerializeField] private AudioClip doorOpenSFX;
    [SerializeField] private AudioSource sfxSource;
    [SerializeField] private AudioSource[] musicLayerSources;

    [Header("References")]
    [SerializeField] private View mainView;
    [SerializeField] private SpinnyCursor cursor;
    [SerializeField] private LayerEffectOutlineRenderer outlineRenderer;
    [SerializeField] private CursorPanningCamera cameraPanner;

    [SerializeField] private ParticleSystem caveViewDoorParticles;
    [SerializeField] private ParticleSystem doorViewDoorParticles;
    [SerializeField] private Camera caveViewCamera;
    [SerializeField] private Camera doorViewCamera;
    [SerializeField] private UnityEngine.UI.Image screenFadeImage;
    [SerializeField] private View doorView;
    [SerializeField] private GameObject[] doorObjects;
    [SerializeField] private SpriteRenderer[] doorGemRenderers;

    /// <summary>
    /// The position of a crystal in this list is its crystal index; simonSaysOrder holds these
    /// indices.
    /// </summary>
    [SerializeField] private List<Crystal> crystals = new List<Crystal>();

    private State currentState;
    private CursorHitzone[] hitZones;
    private CursorHitzone activeHitZone;

    /// <summary>
    /// simonSaysOrder[k] is the crystal that must be picked k-th, so numCrystalsSelected serves
    /// both as the count of correct picks and as the position of the next expected pick.
    /// </summary>
    private int[] simonSaysOrder;
    private int numCrystalsSelected;
    private bool animatingOutlineArrival;
    /// <summary>
    /// Outline intensity from 0 to 1, moved at 10 per second, so a full fade in or out takes 0.1 s.
    /// </summary>
    private float outlineFrac;

    /// <summary>
    /// Selected-crystal count eased over time, so the music layers crossfade instead of switching.
    /// </summary>
    private float musicLayerTransitionValue;
    /// <summary>
    /// Cached emission module; Unity's module structs write through to their particle system, so
    /// setting rateOverTime on this copy changes the cave door particles.
    /// </summary>
    private ParticleSystem.EmissionModule caveViewDoorParticleEmission;

    private enum State
    {
        Opening,
        SimonSaying,
        SelectingCrystals,
        WinState
    }

    [System.Serializable]
    class Crystal
    {
        public bool IsSelected { get; private set; }
        public float GlowIntensity => glowColour.a;

        public SpriteRenderer crystalGlowLayer;
        public SpriteRenderer gemGlowLayer;
        public CursorHitzone hitZone;
        public ParticleSystem particleSystem;
        public AudioClip selectSFX;

        /// <summary>
        /// Restarted by both Select and Deselect; UpdateCrystal applies it only while it is
        /// running.
        /// </summary>
        private SimpleTween glowTween = new SimpleTween(0.25f);

        private Color glowColour = new Color(1, 1, 1, 0);

        public void UpdateCrystal(float percentCrystalsSelected)
        {
            // The flag passed to getFrac flips with selection, so one tween serves the glow change
            // for both Select and Deselect.
            if (glowTween.Tweening)
                SetGlowIntensity(glowTween.getFrac(!IsSelected));

            var e = particleSystem.emission;
            // Selected crystals emit faster as more are picked, e.g. 2 of 4 picked gives Lerp(10,
            // 25, 0.5) = 17.5.
            e.rateOverTime = IsSelected? Mathf.Lerp(10, 25, percentCrystalsSelected) : 0;
        }

        public void Select()
        {
            IsSelected = true;

            glowTween.startIn(0);

            // A disabled hit zone keeps a picked crystal from being hovered or picked again until
            // Deselect.
            hitZone.enabled = false;
        }

        public void Deselect()
        {
            IsSelected = false;

            glowTween.startIn(0);

            hitZone.enabled = true;
        }

        public void SetGlowIntensity(float intensity)
        {
            glowColour.a = intensity;
            crystalGlowLayer.color = glowColour;
            gemGlowLayer.color = glowColour;
        }
    }

    public override void ChooseRandomEnding()
    {
        FinishMinigame(0);
    }

    protected override void BeginGameplay()
    {
        ViewController.ShotBegin(mainView, 0, 0);
        Scr_InputMaster.Instance.EnableMap("Minigames", false);

        // Passing true also collects hit zones on inactive objects.
        hitZones = ViewController.GetComponentsInChildren<CursorHitzone>(true);
        cursor.AssignHitZones(hitZones);

        // The cursor stays hidden until ShowSimonSays finishes showing the pattern.
        cursor.gameObject.SetActive(false);

        LayerEffectRenderer.refreshActiveShots();

        caveViewDoorParticleEmission = caveViewDoorParticles.emission;

        InitializeSimonSaysOrder();
        // Zeroing every glow lets ShowSimonSays' wait for all glows at 0 pass at once.
        for (int c = 0; c < crystals.Count; c++)        
            SetCrystalGlowIntensity(c, 0);
        currentState = State.Opening;
        StartCoroutine(ZoomIntoScene());
    }

    /// <summary>
    /// Each position from index 1 up swaps with a random position anywhere in the array, itself
    /// included. For example, with 3 crystals, [0,1,2] becomes [0,2,1] with a swap index of 2 at
    /// i=1, then [1,2,0] with a swap index of 0 at i=2.
    /// </summary>
    private void InitializeSimonSaysOrder()
    {
        simonSaysOrder = new int[crystals.Count];
        for (int i = 0; i < simonSaysOrder.Length; i++)
            simonSaysOrder[i] = i;

        for (int i = 1; i < simonSaysOrder.Length; i++)
        {
            int swapIndex = Random.Range(0, simonSaysOrder.Length);
            (simonSaysOrder[i], simonSaysOrder[swapIndex]) = (simonSaysOrder[swapIndex], simonSaysOrder[i]);
        }
    }

    protected override void MinigameUpdate()
    {
        // Switching from zone A to zone B takes two steps: A's outline fades to 0 and
        // DeactivateOldHitzone clears activeHitZone. Only then does the mismatch on a later frame
        // activate B and fade its outline in.
        if (cursor.CurrentHitZone != activeHitZone)
        {
            if (activeHitZone) //if already had a hit zone, deactivate it first
            {
                animatingOutlineArrival = false;
            }
            else
            {
                ActivateNewHitzone(cursor.CurrentHitZone);
                animatingOutlineArrival = true;
            }
        }        

        if (animatingOutlineArrival)
        {
            outlineFrac += Time.deltaTime * 10;
            if (outlineFrac >= 1)
            {
                outlineFrac = 1;
            }
        }
        else
        {
            outlineFrac -= Time.deltaTime * 10;
            if (outlineFrac <= 0)
            {
                outlineFrac = 0;
                // Clearing activeHitZone is what allows the next frame to activate whatever zone
                // the cursor is on now.
                DeactivateOldHitzone();
            }
        }

        outlineRenderer.intensity = outlineFrac;
        
        //music management
        musicLayerTransitionValue = Mathf.Lerp(musicLayerTransitionValue, numCrystalsSelected, GameTime.deltaTime);

        // Layer i is at full volume when the target equals i+1, and it fades out over one unit
        // either side. With 4 crystals and 4 layers, a settled count of 2 plays only layer 1, a
        // value of 1.5 plays layers 0 and 1 at 0.5 each, and 0 silences every layer.
        var bgMusicTargetLayer = musicLayerTransitionValue / crystals.Count * musicLayerSources.Length;
        for (int i = 0; i < musicLayerSources.Length; i++)
            musicLayerSources[i].volume = 1 - Mathf.Clamp01(Mathf.Abs(bgMusicTargetLayer - (i+1)));

        //update the selected crystals
        foreach (var c in crystals)
            c.UpdateCrystal((float)numCrystalsSelected / crystals.Count);

        switch (currentState)
        {
            case State.SelectingCrystals:
                // A pick counts only once the hovered crystal's outline is fully shown.
                if (outlineFrac >= 1 && Scr_InputMaster.Instance.Player.GetButtonDown("MGPressCross"))
                    OnSelectNewCrystal();
                
            break;
            case State.WinState:
                // Each gem's phase is offset by 2π·i/n, so a brightness peak circles the door. The
                // sine is remapped from -1..1 to 0.3..1, so a sine of 0 gives an alpha of 0.65.
                for (int i = 0; i < doorGemRenderers.Length; i++)
                {
                    var offset = Mathf.PI * ((float)i / doorGemRenderers.Length) * 2;
                    var value = Dratavex.Math.Remap(Mathf.Sin(GameTime.time * doorGemGlowSpinSpeed + offset), -1, 1, 0.3f, 1);

                    var doorGemColor = new Color(1, 1, 1, value);

                    doorGemRenderers[i].color = doorGemColor;
                }
            break;
        }
    }

    private void OnSelectNewCrystal()
    {
        // The pick is right only if the hovered zone belongs to the crystal at the next position
        // in simonSaysOrder.
        Crystal targetCrystal = crystals[simonSaysOrder[numCrystalsSelected]];
        if (targetCrystal.hitZone == activeHitZone)
        {
            numCrystalsSelected++;
            // The cave door particles grow with progress, e.g. 3 of 4 picked gives a rate of
            // 18.75.
            caveViewDoorParticleEmission.rateOverTime = Mathf.Lerp(0, 25, (float)numCrystalsSelected / crystals.Count);

            targetCrystal.Select();
            sfxSource.PlayOneShot(targetCrystal.selectSFX);

            if (numCrystalsSelected == crystals.Count)
            {
                // The coroutine sets WinState before its first yield, so the SelectingCrystals
                // branch stops taking presses right away.
                StartCoroutine(GameCompleteCutscene());
            }
        }
        else
        {
            // A wrong pick resets all progress. Deselect fades each picked glow out and re-enables
            // its hit zone, and the pattern is shown again.
            numCrystalsSelected = 0;

            foreach (var c in crystals)
                if (c.IsSelected)
                    c.Deselect();

            StartCoroutine(ShowSimonSays());
        }
    }

    private void ActivateNewHitzone(CursorHitzone newHitzone)
    {
        // Hovering shows the zone's show layers in the outline and hides its hide layers from it;
        // deactivating sets both back to None.
        SetHitZoneLayers(newHitzone, LayerEffectOutlineContributor.OutlineContribution.Show, LayerEffectOutlineContributor.OutlineContribution.Hide);

        activeHitZone = newHitzone;
    }

    private void DeactivateOldHitzone()
    {
        if (!activeHitZone)
            return;

        SetHitZoneLayers(activeHitZone, LayerEffectOutlineContributor.OutlineContribution.None, LayerEffectOutlineContributor.OutlineContribution.None);
        
        activeHitZone = null;
    }

    private void SetHitZoneLayers(CursorHitzone hitZone, LayerEffectOutlineContributor.OutlineContribution showLayer, LayerEffectOutlineContributor.OutlineContribution hideLayer)
    {
        foreach (var layer in hitZone.showLayers)
        {
            if (layer != null)
                layer.mode = showLayer;
        }

        foreach (var layer in hitZone.hideLayers)
        {
            if (layer != null)
                layer.mode = hideLayer;
        }
    }

    /// <summary>
    /// Zooms the cave camera from introCamStartSize to introCamEndSize along introCamZoomCurve,
    /// while a black overlay fades from introCamFadeAlpha to 0.
    /// </summary>
    private IEnumerator ZoomIntoScene()
    {
        var duration = introCamZoomDuration;
        var elapsed = 0f;

        while (elapsed < duration)
        {
            var value = introCamZoomCurve.Evaluate(elapsed / duration);

            caveViewCamera.orthographicSize = Mathf.Lerp(introCamStartSize, introCamEndSize, value);
            SetScreenFade(Mathf.Lerp(introCamFadeAlpha, 0, value), false);

            yield return null;
            // Time is added after the yield, so the first frame evaluates the curve at 0.
            elapsed += GameTime.deltaTime;
        }

        // The last loop frame may stop short of the curve's end, so the final values are set here.
        SetScreenFade(0, false);
        caveViewCamera.orthographicSize = introCamEndSize;

        StartCoroutine(ShowSimonSays());
    }

    [ContextMenu("Play Opening")]
    private void PlayOpening()
    {
        StartCoroutine(ZoomIntoScene());
    }

    [ContextMenu("Play Simon Says")]
    private void PlaySimonSaysAnim()
    {
        StartCoroutine(ShowSimonSays());
    }

    [ContextMenu("Play Door Open")]
    private void PlayDoorOpen()
    {
        foreach (var crystal in crystals)
            crystal.SetGlowIntensity(1);

        foreach (var obj in doorObjects)
            obj.SetActive(true);

        LayerEffectRenderer.refreshActiveShots();
        StartCoroutine(GameCompleteCutscene());
    }

    /// <summary>
    /// Hides and centres the cursor and waits until no crystal glows. It then plays each crystal's
    /// glow in pattern order before handing control back to the player.
    /// </summary>
    private IEnumerator ShowSimonSays()
    {
        currentState = State.SimonSaying;

        cursor.gameObject.SetActive(false);
        LayerEffectRenderer.refreshActiveShots();

        // The cursor's position is kept so that it comes back where the player left it.
        var lastCursorPosition = cursor.position;
        cursor.position = Vector2.zero;
        cursor.CurrentHitZone = null;
        caveViewDoorParticleEmission.rateOverTime = 0;

        // Waits for the fades from a wrong pick's Deselect; otherwise UpdateCrystal's running
        // tweens would overwrite the pattern glows.
        while (crystals.FindIndex(x => x.GlowIntensity > 0) >= 0)
        {
            yield return null;
        }

        cameraPanner.MoveToTargetPosition(Vector2.zero);

        var time = 0f;
        while (time < patternShowDelay)
        {
            yield return null;
            time += GameTime.deltaTime;
        }

        // Position i starts glowing at simonSaysGlowSpacing·i. With 4 crystals, a spacing of 1 s
        // and a duration of 1.5 s, the last glow starts at 3 s and the pattern ends at 4.5 s.
        var glowTweens = new SimpleTween[crystals.Count];
        for (int i = 0; i < glowTweens.Length; i++)
        {
            glowTweens[i] = new SimpleTween(simonSaysGlowDuration);
            glowTweens[i].startIn(simonSaysGlowSpacing * i);
        }

        while (!glowTweens[glowTweens.Length - 1].Finished)
        {
            for (int i = 0; i < glowTweens.Length; i++)
            {
                var glowStrength = glowCurve.Evaluate(glowTweens[i].getFrac(false));

                // The sound plays on the frame a glow rises from exactly 0, so it plays once as
                // each crystal lights up.
                if (crystals[simonSaysOrder[i]].GlowIntensity == 0 && glowStrength > 0)
                    sfxSource.PlayOneShot(crystals[simonSaysOrder[i]].selectSFX);

                // i is a position in the pattern; SetCrystalGlowIntensity maps it to a crystal
                // through simonSaysOrder.
                SetCrystalGlowIntensity(i, glowStrength);
            }

            yield return null;
        }

        currentState = State.SelectingCrystals;
        cursor.position = lastCursorPosition;

        cursor.gameObject.SetActive(true);
        sfxSource.PlayOneShot(cursorShowSFX);

        LayerEffectRenderer.refreshActiveShots();
    }

    /// <summary>
    /// Sets WinState so the door gems start their spin. It waits for the final pick's glow, then
    /// shakes and zooms the door shot while fading to white, and hides the door objects. A second
    /// phase lets the shake fall off before the minigame finishes.
    /// </summary>
    private IEnumerator GameCompleteCutscene()
    {
        currentState = State.WinState;

        // Waits for the last Select's glow tween to bring every crystal to full glow.
        while (crystals.FindIndex(x => x.GlowIntensity < 1) >= 0)
        {
            yield return null;
        }

        cameraPanner.MoveToTargetPosition(Vector2.zero);
        cursor.position = Vector2.zero;
        cursor.gameObject.SetActive(false);
        LayerEffectRenderer.refreshActiveShots();

        yield return new GameTime.WaitForSeconds(3.0f);

        ViewController.ChangeShotToInstant(doorView, 0, 0);

        // The white fade lasts half the shake and starts halfway through it; with a 5 s shake it
        // runs from 2.5 s to 5 s.
        var screenFadeTween = new SimpleTween(doorShakeDuration * 0.5f);
        screenFadeTween.startIn(doorShakeDuration * 0.5f);

        sfxSource.PlayOneShot(doorOpenSFX);
        var particleEmission = doorViewDoorParticles.emission;
        particleEmission.rateOverTime = 100;

        var elapsed = 0f;
        while (elapsed < doorShakeDuration)
        {
            var value = doorOpenEffectCurve.Evaluate(elapsed / doorShakeDuration);

            //apply the camera shake
            cameraShake.positionAmplitude = maxCameraShake * value;
            doorViewCamera.orthographicSize = Mathf.Lerp(doorShakeStartZoom, doorShakeEndZoom, value);
            SetScreenFade(screenFadeTween.getFrac(false), true);

            yield return null;
            elapsed += GameTime.deltaTime;
        }

        SetScreenFade(1, true);
        particleEmission.rateOverTime = 0;

        // The door objects are switched off while the screen is fully white, so their removal is
        // hidden.
        foreach (var obj in doorObjects)
            obj.SetActive(false);

        LayerEffectRenderer.refreshActiveShots();
        // The tween is restarted for the hang phase and read there with getFrac(true), opposite to
        // the false used during the shake.
        screenFadeTween.startIn(0);

        elapsed = 0;
        while (elapsed < doorHangOpenDuration)
        {
            var percentComplete = elapsed / doorHangOpenDuration;

            if (screenFadeTween.Tweening)
                SetScreenFade(screenFadeTween.getFrac(true), true);

            cameraShake.positionAmplitude = maxCameraShake * cameraShakeFalloff.Evaluate(percentComplete);
            doorViewCamera.orthographicSize = Mathf.Lerp(doorOpenStartZoom, doorOpenEndZoom, percentComplete);

            yield return null;
            elapsed += GameTime.deltaTime;
        }

        FinishMinigame(-1);
    }

    /// <summary>
    /// crystalIndex is a position in simonSaysOrder, not a crystal index. Because the order holds
    /// every index once, BeginGameplay's loop still reaches all crystals.
    /// </summary>
    private void SetCrystalGlowIntensity(int crystalIndex, float intensity)
    {
        crystals[simonSaysOrder[crystalIndex]].SetGlowIntensity(intensity);
    }

    /// <summary>
    /// Tints the full-screen image black or white with the given alpha.
    /// </summary>
    private void SetScreenFade(float alpha, bool white)
    {
        var col = white ? Color.white : Color.black;
        col.a = alpha;

        screenFadeImage.color = col;
    }
}
