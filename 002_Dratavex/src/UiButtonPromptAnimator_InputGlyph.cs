/*
 * Extends the prompt animator with glyph images and texts whose colours come from two gradients at
 * each t. While enabled, and only when hasAs is true, it listens to As for hardware type changes
 * and runs the handler once immediately. The handler gives each image the sprite of the mapping at
 * the same position for the current hardware type. It then shows or hides the image's parent and
 * sizes it to that sprite's width.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/UI Button Prompt Animator (Input Glyph)")]
[ExecuteAlways]
public class UiButtonPromptAnimator_InputGlyph : UiButtonPromptAnimator {
	[Header("Refs")]
	[SerializeField]
	public List<Image> images;
	[SerializeField]
	public List<TextMeshProUGUI> texts;

	[Header("Tweaks")]
	[SerializeField]
	public Gradient gradient;
	[SerializeField]
	public Gradient textGradient;

	public override void OnEnable() {
		base.OnEnable();

		if (hasAs) {
			As.onHardwareTypeChanged += OnHardwareTypeChanged;
			OnHardwareTypeChanged();
		}
	}

	public void OnDisable() {
		if (hasAs) {
			As.onHardwareTypeChanged -= OnHardwareTypeChanged;
		}
	}

	public void OnHardwareTypeChanged() {
		Debug.Log("!");

		for (int i = 0; i < images.Count; i++) {
			// Image i takes mapping i's sprite for the current hardware type. It gets null when
			// there is no mapping i or no sprite set for that type.
			images[i].sprite = i < uiPrompt.mapping.Count && uiPrompt.mapping[i].controlPrompts.spriteSets.IsInRange(As.hardwareType) ? uiPrompt.mapping[i].controlPrompts.spriteSets[As.hardwareType].s : null;

			RectTransform parent = (images[i].transform.parent as RectTransform);
			// The parent is shown when there is one mapping, or when no mapping has a layout
			// element assignment. Otherwise, if any mapping names a hardwareId, only slots whose
			// hardwareId matches this one are shown; if none does, only slot 0 is shown. For
			// example, with 2 mappings, one assigned and no hardwareIds, only image 0 shows.
			bool active = (uiPrompt.mapping.Count == 1 || uiPrompt.mapping.FirstOrDefault(x => x.hasControlLayoutElementAssignment) == null || (uiPrompt.mapping.FirstOrDefault(x => !string.IsNullOrEmpty(x.hardwareId)) != null ? (i < uiPrompt.mapping.Count && uiPrompt.mapping[i].hardwareId == hardwareId) : i == 0));

			parent.gameObject.SetActive(active);
			// Hidden or spriteless slots get width 0. Visible ones take the sprite's rect width,
			// and the height is kept.
			parent.sizeDelta = new Vector2(active ? (i < uiPrompt.mapping.Count && uiPrompt.mapping[i].controlPrompts.spriteSets.IsInRange(As.hardwareType) ? uiPrompt.mapping[i].controlPrompts.spriteSets[As.hardwareType].s.rect.width : 0) : 0, parent.sizeDelta.y);
		}
	}

	public override void OnSetT(float t) {
		base.OnSetT(t);

		foreach (Image image in images) {
			image.color = gradient.Evaluate(t);
		}

		foreach (TextMeshProUGUI text in texts) {
			text.color = textGradient.Evaluate(t);
		}
	}
}
