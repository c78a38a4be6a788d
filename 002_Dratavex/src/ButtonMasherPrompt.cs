/*
 * Picks the animated button sprite for a mashing prompt from the face button it names: North uses
 * the triangle controller, South cross, East circle and West square. The choice is made once in
 * Start, so changing mashedButton later does not swap the animation. A value outside those four
 * leaves the animator's current controller in place.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using TMPro;

public class ButtonMasherPrompt : MonoBehaviour
{
    public Dratavex.FaceButton mashedButton = Dratavex.FaceButton.South;

    [SerializeField] private Animator spriteAnimator;

    [SerializeField] private RuntimeAnimatorController crossButton;
    [SerializeField] private RuntimeAnimatorController triangleButton;
    [SerializeField] private RuntimeAnimatorController squareButton;
    [SerializeField] private RuntimeAnimatorController circleButton;

    private void Start()
    {
        switch (mashedButton)
        {
            case Dratavex.FaceButton.North:
                spriteAnimator.runtimeAnimatorController = triangleButton;
                break;
            case Dratavex.FaceButton.South:
                spriteAnimator.runtimeAnimatorController = crossButton;
                break;
            case Dratavex.FaceButton.East:
                spriteAnimator.runtimeAnimatorController = circleButton;
                break;
            case Dratavex.FaceButton.West:
                spriteAnimator.runtimeAnimatorController = squareButton;
                break;

        }
    }
}
