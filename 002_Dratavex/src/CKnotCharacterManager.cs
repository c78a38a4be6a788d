/*
 * Places characters in left and right slot rows for each View and animates the cameras of the
 * matching views. ArriveCharacter and LeaveCharacter add or remove a character in its view's set,
 * then call RecalculateSpringloading. That call gives every character on each side a new slot, and
 * after it the arriving or leaving character gets its own enter or exit tween. The tweens
 * themselves run in CKnotCharacterInfo.Update. Camera moves are a separate tween from the last
 * state that was applied, sampled in this class's Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class CKnotCharacterManager : MonoBehaviour {
	//
	// STATIC || SINGLETON
	private static CKnotCharacterManager instance;
	public static CKnotCharacterManager Instance{
		set{instance = value;}
		// Lazily finds a scene instance on first access and caches it, unless a value was assigned
		// first.
		get{
			if (instance == null) {
				instance = GameObject.FindObjectOfType<CKnotCharacterManager>();		
            }
			return instance;
		}
	}
	
	
	//
	// CAMERA CONTROL
	//
	
	private float scaleFrom;
	private float scaleTo;
	private float scaleLast;
	private UnityEngine.Vector3 positionFrom;
	private UnityEngine.Vector3 positionTo;
	private UnityEngine.Vector3 positionLast;
	
	private SimpleTween activeTween;
	
	public void NewCameraTweenTo(float newScale, UnityEngine.Vector3 newPosition, bool instant) {
		// An instant move applies the state now and stops any camera tween that is running.
		if (instant) {
			SetPresentCameraState(newScale, newPosition);
			activeTween.active = false;
			return;
		}
		
		// The tween starts from the last state actually applied, so a move that interrupts another
		// continues from where the camera is.
		scaleFrom = scaleLast;
		scaleTo = newScale;
		positionFrom = positionLast;
		positionTo = newPosition;
		
		activeTween = new SimpleTween(1);
		activeTween.startIn(0f);
	}
	
	private void SetPresentCameraState(float curScale, UnityEngine.Vector3 curPosition) {
		var cachedInfoOverride = LayerEffectRenderer.activeLayerEffectRenderers;
		foreach (var activeLayerEffectRenderer in cachedInfoOverride) {
			if (activeLayerEffectRenderer.camView.isCKnot) {
                // Applies only to renderers whose view is flagged isCKnot. For example, a scale of
                // 2 gives an orthographic size of 600. The values are also stored as the start
                // point for the next tween.
                activeLayerEffectRenderer.myCam.orthographicSize = 300f * curScale;
				activeLayerEffectRenderer.myCam.transform.localPosition = curPosition;
			}
		}
		scaleLast = curScale;
		positionLast = curPosition;
	}
	

	
	private void Update() {
		if (activeTween.active) {
			var fraction = activeTween.getFrac(false);

			// SmoothStep eases the start and end of the camera move.
			var fractionSmooth = UnityEngine.Mathf.SmoothStep(0, 1, fraction);
			SetPresentCameraState(UnityEngine.Mathf.Lerp(scaleFrom, scaleTo, fractionSmooth),
				UnityEngine.Vector3.Lerp(positionFrom, positionTo, fractionSmooth));
		}
	}
	
	
	
	//
	// TWONG LIST
	//
	
	private Dictionary<View, HashSet<CKnotCharacterInfo>> springloadedCharactersPerView = new Dictionary<View, HashSet<CKnotCharacterInfo>>();
	
	private HashSet<CKnotCharacterInfo> getSpringLoadedCharactersForView(View view) {
		// Creates an empty set the first time a view is seen, so callers always get a set that is
		// stored in the dictionary.
		if (!springloadedCharactersPerView.ContainsKey(view)) {
			springloadedCharactersPerView[view] = new HashSet<CKnotCharacterInfo>();
		}
		return springloadedCharactersPerView[view];
    }

	
	
	// 

	const float pxToFirstCharacter = (1920-1440)/2f + 240;
	const float pxBetweenCharacters = 720;
	private const int arbitraryAboveEverythingSortValue = 1000;
	public const float pxToCoords = 0.009259259f;

	private static float GetSlotX(int slotFromSide) {
		// The offset is 480 px plus 720 px per slot, converted to units. For example, slot 0 gives
		// about 4.44 and slot 1 gives about 11.11.
		return (pxToFirstCharacter + (slotFromSide * pxBetweenCharacters)) * pxToCoords;
	}
	
	private static int GetSlotDepth(int slotFromSide) {
		return arbitraryAboveEverythingSortValue + (slotFromSide * 2);
	}

	public enum CKnotAwaySide { Outside, Middle, Bottom, None }
	
	private static Vector3 GetDirectionOffset(CKnotAwaySide side) {
		const float directionalPixels = 300f;
		// 300 px is about 2.78 units. The None side, or any side not listed, gives no offset.
		var directionalUnits = directionalPixels * pxToCoords;
		switch (side) {
			case CKnotAwaySide.Outside: return new Vector3(-directionalUnits, 0, 0);
			case CKnotAwaySide.Middle: return new Vector3(directionalUnits, 0, 0);
			case CKnotAwaySide.Bottom: return new Vector3(0, -directionalUnits, 0);
		}
		return Vector3.zero;
	}
	

	//
	// MAIN PUBLIC INTERFACE
	//
	
	
	
	public void ArriveCharacter(SpriteSwitchBehaviour input, bool instant) {
		var info = input.LinkedTransform.GetComponent<CKnotCharacterInfo>();
		// The side comes only from whether the parent object is named "Right".
		var isOnRightSide = input.LinkedTransform.parent.name == "Right";
		var facingAway = input.cKnotFacingAway;
		var cKnotTweenAwaySide = input.cKnotTweenAwaySide;

		if (info.stillArriving) {
			// this character is already on its way!
			return;
		}

		// A character arriving instantly is not marked as arriving, so later slot changes can move
		// it at once.
		info.stillArriving = !instant;
		info.exiting = false; 
		info.firstFrame = true;
		
		info.rightSide = isOnRightSide;
		// The slot is reset so that recalculation treats the character as new and gives it a fresh
		// slot.
		info.effectiveSlot = -1; 

        var charaHash = getSpringLoadedCharactersForView(
			info.GetContainingView()
		);
		charaHash.Add(info);
		
		// This must run before the slot is read below, because it assigns effectiveSlot. The slot
		// tween it starts for this character is then replaced by the entry tween.
		RecalculateSpringloading(instant, charaHash);

		info.setFacingAway(facingAway);

		var move_in_coord = new Vector3(GetSlotX(info.effectiveSlot), 0, 0);
		var start_coord = move_in_coord + GetDirectionOffset(cKnotTweenAwaySide);
		TweenOrInstant(info, start_coord, move_in_coord, 0.5f, instant);
    }

	public void LeaveCharacter(SpriteSwitchBehaviour input, bool instant) {
		var info = input.LinkedTransform.GetComponent<CKnotCharacterInfo>();
		var cKnotTweenAwaySide = input.cKnotTweenAwaySide;

        if (info.exiting) {
			// this character is already leaving!
			return;
		}

		info.stillArriving = false;
		info.exiting = true; 
		
		var charaHash = getSpringLoadedCharactersForView(
			info.GetContainingView()
		);
		// Removing the character first lets the characters that remain close up the gap. The
		// leaving character keeps its old effectiveSlot, which the exit target below uses.
		charaHash.Remove(info);
		
		RecalculateSpringloading(instant, charaHash);

		// It leaves from its current target toward its current slot plus the away offset.
		TweenOrInstant(info, info.tweenTo, new Vector3(GetSlotX(info.effectiveSlot), 0, 0) + GetDirectionOffset(cKnotTweenAwaySide), 0.5f, instant);
	}
	
	private void TweenOrInstant(CKnotCharacterInfo characterInfo, UnityEngine.Vector3 fromCoord, UnityEngine.Vector3 toCoord, float tweenLength, bool editorInstant) {
		if (editorInstant) {
			// Snaps to the target but keeps the current y. Opacity is set to 0 for a leaving
			// character and to 1 otherwise.
			var applyableToCoord = new Vector3(toCoord.x, characterInfo.transform.localPosition.y, toCoord.z);
			characterInfo.transform.localPosition = applyableToCoord;
			characterInfo.SetOpacity(characterInfo.exiting ? 0f : 1f);
			return;
		}
		
		characterInfo.tweenTo = toCoord;
		characterInfo.tweenFrom = fromCoord;
		characterInfo.activeTween = new SimpleTween(tweenLength);
		characterInfo.activeTween.startIn(0f);
	}
	

	public void RecalculateSpringloading(bool instant, HashSet<CKnotCharacterInfo> springloadedCharacters) {
		var allCharactersSortedPerSide = new List<List<CKnotCharacterInfo>>();
		allCharactersSortedPerSide.Add(new List<CKnotCharacterInfo>()); // left side
		allCharactersSortedPerSide.Add(new List<CKnotCharacterInfo>()); // right side
		
		foreach (var t in springloadedCharacters) {
			var allCharactersOnItsSide = allCharactersSortedPerSide[t.rightSide ? 1 : 0];
			allCharactersOnItsSide.Add(t);
		}
		
		foreach (var characterArray in allCharactersSortedPerSide) {
			// Sorts each side by descending sibling index, so the last child gets slot 0.
			characterArray.Sort((a, b) => -a.transform.GetSiblingIndex().CompareTo(b.transform.GetSiblingIndex()));
			
			// go through the characters left-to-right, and reseat them to slot maps
			var currentArrayIndex = 0;
			foreach (var characterInfo in characterArray) {
				var effectiveSlot = currentArrayIndex;
				// A character alone on its side sits in slot 1 instead of 0. Two characters get
				// slots 0 and 1.
				if (characterArray.Count==1) {
					effectiveSlot = 1;
				}
				
				currentArrayIndex++;

				// A character on its first frame of arrival is forced to look mismatched, so it
				// always takes the branch below.
				if (characterInfo.firstFrame && characterInfo.stillArriving) {
					characterInfo.effectiveSlot = -1;
				}

				// if there's a disagreement between the effective and their defined slot, do a tween
				if (characterInfo.effectiveSlot != effectiveSlot) {
					var movedByNoticeableAmount = false;
					if (Application.isPlaying) {
						// In play mode, a character still arriving after its first frame keeps its
						// entry tween. Only its slot number is updated.
						if (characterInfo.stillArriving && !characterInfo.firstFrame) {
							movedByNoticeableAmount = true;
						}
					}
					// but don't tween when we're still arriving already
					if (!movedByNoticeableAmount) {
                        TweenOrInstant(characterInfo,
						new Vector3(GetSlotX(characterInfo.effectiveSlot), 0, 0),
						new Vector3(GetSlotX(effectiveSlot), 0, 0),
						0.5f,
						(!Application.isPlaying) | instant);
					}
				}

				characterInfo.effectiveSlot = effectiveSlot;
			}
		}
	}

}
