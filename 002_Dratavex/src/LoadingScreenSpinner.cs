/*
 * Arranges a set of card faces evenly around the X axis when enabled and spins them all together
 * every frame at a rate set by spinTime.
 */
using UnityEngine;
using DG.Tweening;
using System.Runtime.CompilerServices;

public class LoadingScreenSpinner : MonoBehaviour
{
    public float spinTime = 5;
    public RectTransform[] cardSides;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        if (cardSides.Length == 0)
            return;

        cardSides[0].gameObject.SetActive(true);

        for (int i = 1; i < cardSides.Length; i++)
        {
            // Each side is turned 360/(n-1) degrees about X past the previous one. With 5 sides
            // the steps are 90 degrees, and the fourth step reaches 360 degrees, which is the
            // first side's orientation. With one side the loop never runs, so the division is
            // never reached.
            cardSides[i].localRotation = cardSides[i - 1].localRotation * Quaternion.Euler(360f / (cardSides.Length - 1), 0, 0);

            cardSides[i].gameObject.SetActive(true);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        for (int i = 0; i < cardSides.Length; i++)
        {
            // The rate is 1000/spinTime degrees per second, scaled by the frame time: with
            // spinTime 5 that is 200 degrees per second.
            cardSides[i].Rotate(1000 / spinTime * Time.deltaTime, 0, 0);
            // Wraps the X angle with % 360 after each rotation so it stays under a full turn.
            cardSides[i].localEulerAngles = new Vector3(cardSides[i].localEulerAngles.x % 360, cardSides[i].localEulerAngles.y, cardSides[i].localEulerAngles.z);
        }
    }
}
