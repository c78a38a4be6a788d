/*
 * Adds sounds to a Button: selectSound plays on selection or pointer hover, and clickSound plays
 * through a click listener that is added in Start and removed in OnDestroy. The component can also
 * set a static settings flag and fire a Fade trigger on the Animators of listed objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
[RequireComponent(typeof(AudioSource))]
public class Scr_ButtonAdditions : MonoBehaviour, ISelectHandler, IPointerEnterHandler
{

    Button button;
    AudioSource audioSource;
    public bool startSelected;
    public AudioClip selectSound;
    public AudioClip clickSound;
    public List<GameObject> additionalTargets;

    private void Start()
    {
        button = GetComponent<Button>();
        audioSource = GetComponent<AudioSource>();
        button.onClick.AddListener(OnClick);
        // With startSelected set, this Button becomes the selected UI object once Start runs.
        if (startSelected)
            button.Select();
    }

    void OnDestroy() {
		button.onClick.RemoveListener (OnClick);
	}

    public void OnSelect(BaseEventData eventData)
    {
        if (selectSound != null)
        {
            audioSource.PlayOneShot(selectSound);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (selectSound != null)
        {
            audioSource.PlayOneShot(selectSound);
        }
    }

    void OnClick() {
		if (clickSound != null) {
			audioSource.PlayOneShot(clickSound);
		}

	}

    public void SetVSBool()
    {
        Mgr_Settings.VSScene = true;
    }

    public void FadeTargets()
    {
        // Every target needs an Animator, and each one receives the same Fade trigger.
        foreach (GameObject obj in additionalTargets)
        {
            obj.GetComponent<Animator>().SetTrigger("Fade");
        }
    }
}
