using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a list of sprites on this object's SpriteRenderer at a fixed frame rate, once or on a
/// loop; a sprite-sequence clip of a SpriteSwitch track starts it.
/// </summary>
public class SimpleSpriteListAnimation : MonoBehaviour
{
    public List<Sprite> sprites = new List<Sprite>();
    public float framesPerSecond = 12f;

    private SpriteRenderer sRend;
    private bool playing = false;
    private bool loop = false;
    private float time = 0f;

    public void CallFromClip(bool loop)
    {
        this.loop = loop;
        time = 0f;
        playing = sprites.Count > 0;
        if (playing)
            ShowFrame(0);
    }

    void Update()
    {
        if (!playing)
            return;

        // Game time, so the sequence holds while the game is paused.
        time += GameTime.deltaTime;
        int frame = (int)(time * framesPerSecond);
        if (frame >= sprites.Count)
        {
            if (loop)
            {
                frame %= sprites.Count;
            }
            else
            {
                // A sequence played once stops on its last sprite.
                frame = sprites.Count - 1;
                playing = false;
            }
        }
        ShowFrame(frame);
    }

    private void ShowFrame(int frame)
    {
        if (sRend == null)
            sRend = GetComponent<SpriteRenderer>();
        sRend.sprite = sprites[frame];
    }
}
