/*
 * Moves the target's x and y between startPos and endPos, in local or world space depending on
 * Local, easing each axis separately while keeping z. Start snaps the target to startPos; Update
 * then interpolates while the tween runs and disables the component once it is finished.
 */
using UnityEngine;

public class SimpleTweenTranslate : SimpleTweenTransform
{
    public Vector3 startPos, endPos;

    public bool Local = true;

    public override void Start()
    {
        // base.Start runs first so that EasingMethod has its default before any Update reads it.
        base.Start();
        
        // Only x and y are set; z is kept from the current position.
        if (Local)
            target.transform.localPosition = new Vector3(startPos.x, startPos.y, target.transform.localPosition.z);
        else
            target.transform.position = new Vector3(startPos.x, startPos.y, target.transform.position.z);
    }

    void Update()
    {
        if (Pausable && Mgr_PlayState.IsPaused())
        {
            return;
        }
        if (tween == null)
            return;
        if (tween.Tweening)
        {
            // Interpolate transforms
            float t = tween.getFrac();
            float currentPosX = EasingMethod(startPos.x, endPos.x, t);
            float currentPosY = EasingMethod(startPos.y, endPos.y, t);

            if (Local)
                target.transform.localPosition = new Vector3(currentPosX, currentPosY, target.transform.localPosition.z);
            else
                target.transform.position = new Vector3(currentPosX, currentPosY, target.transform.position.z);

            AutoActivate();
        }
        if (tween.Finished)
        {
            this.enabled = false;
        }
    }

    public override void Reverse()
    {
        // Swaps the endpoints only; the target does not move until the next Update while tweening.
        Vector3 newEndPos = startPos;
        Vector3 newStartPos = endPos;
        startPos = newStartPos;
        endPos = newEndPos;
    }
}
