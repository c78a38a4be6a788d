/*
 * Shows five child frames in overlapping time windows counted in 60 fps frames from Awake, then
 * deactivates itself after 26 frames, about 0.43 seconds.
 */
using UnityEngine;

public class LightningAnim : MonoBehaviour
{
    public GameObject[] frames;
    float startTime;

	private void Awake ()
    {
        startTime = GameTime.time;
        Update();
	}

    private void Update ()
    {
        float span = GameTime.time - startTime;
        // Frames 0 and 1 are both visible between frames 4 and 6.
        frames[0].SetActive(span < 1 / 60f * 6);
        frames[1].SetActive(span > 1 / 60f * 4 && span < 1 / 60f * 9);
        frames[2].SetActive(span > 1 / 60f * 11 && span < 1 / 60f * 15);
        frames[3].SetActive(span > 1 / 60f * 17 && span < 1 / 60f * 21);
        frames[4].SetActive(span > 1 / 60f * 23 && span < 1 / 60f * 26);

        if (span > 1 / 60f * 26)
            gameObject.SetActive(false);
	}
}
