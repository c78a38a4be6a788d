/*
 * Puts mouth shapes on a Spine skeleton. Setting MouthShape chooses a mouth slot from the head's
 * facing angle, builds an attachment name from an angle prefix, the shape and a mouthType suffix,
 * and attaches it. The angle is read from the head slot's attachment name in Start, again whenever
 * AnimationState raises OnHeadSlotChange (subscribed in Start, removed in OnDisable), and once
 * more on every set. prevMouthSlot remembers the last slot used, so a mouth left in another
 * angle's slot is cleared. Missing slots or attachments are reported only while AllowError is
 * true, and it is switched off after the first report.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using System;


namespace FriendlyMonster.RhubarbTimeline
{

    public class RhubarbSprite : MonoBehaviour
    {
        SpriteRenderer _spriteRenderer;

        /// <summary>
        /// Cleared after the first reported problem so later problems are not logged; Start also
        /// clears it outside the editor.
        /// </summary>
        public bool AllowError = true;
        SO_Character.Angle angle = SO_Character.Angle.FA;

        /// <summary>
        /// mouthSlot is the slot for the current angle and becomes null when no matching slot
        /// exists; prevMouthSlot keeps the last slot that was found.
        /// </summary>
        string mouthSlot, prevMouthSlot;

        /// <summary>
        /// Picks the attachment suffix: "neutral" adds nothing, "downturned" adds "2", an
        /// "undefined: " value adds the text after its colon, and anything else is appended
        /// unchanged.
        /// </summary>
        [HideInInspector]
        public string mouthType;

        public string MouthShape
        {
            set
            {
				// The setter fetches the component itself if Start has not run yet, and does
				// nothing when there is no skeleton.
				if (_spineSkeleton == null) _spineSkeleton = GetComponent<SkeletonAnimation>();
				if (_spineSkeleton == null) {
					return;
				}

				if (_spineSkeleton.Skeleton == null) {
					return;
				}

                SO_Character.Angle tempAngle = GetAngle();
				if (tempAngle != angle)
				{
                    // mouthSlot still holds the previous angle's slot here, so this clears the
                    // mouth drawn for the old angle.
                    if(mouthSlot != null)
                    {
                        _spineSkeleton.Skeleton.SetAttachment(mouthSlot, null);
                    }
                    angle = tempAngle;
				}

                // set different slot layers based on the angle
                switch (angle) {
					case SO_Character.Angle.unique:
						mouthSlot = "Mouth";
						break;
					case SO_Character.Angle.F:
						mouthSlot = "Mouth F";
						break;
					case SO_Character.Angle.FA2:
						mouthSlot = "Mouth FA 2";
						break;
					case SO_Character.Angle.FA:
						mouthSlot = "Mouth FA";
						break;
					case SO_Character.Angle.S:
						mouthSlot = "Mouth S";
						break;
					case SO_Character.Angle.BA:
						mouthSlot = "Mouth BA";
						break;
						
				}

				// Retries with a lowercase first letter, so "Mouth FA" becomes "mouth FA"; Replace
				// is case-sensitive, so only capital M changes.
				if (_spineSkeleton.Skeleton.FindSlot(mouthSlot) == null)
				{
					mouthSlot = mouthSlot.Replace("M", "m");
					if (_spineSkeleton.Skeleton.FindSlot(mouthSlot) == null)
					{
                        if (AllowError)
                        {
                            PrettyPrint.pprint("**" + _spineSkeleton.name + "** has no mouth**slot** ##**" + mouthSlot + "**##", "Lipsynch", "#99ccff", true);
                        }
                        AllowError = false;
                        mouthSlot = null;
						return;
					}
				}

				// remove mouth shape from the old slot
			    if (mouthSlot != prevMouthSlot && prevMouthSlot != null) {
                    _spineSkeleton.Skeleton.SetAttachment(prevMouthSlot, null);
                }

                // set current mouth slot fo repeat operations (to remove mouth from the old slot)
                if (mouthSlot != prevMouthSlot) {
                    prevMouthSlot = mouthSlot;
                }

				// Worked example: angle FA, value "B" and mouthType "downturned" give "FA_B2"; the
				// unique angle adds no prefix.
				switch (angle) {
					case SO_Character.Angle.F:
						value = "F_" + value;
						break;
					case SO_Character.Angle.FA2:
						value = "FA2_" + value;
						break;
					case SO_Character.Angle.FA:
						value = "FA_" + value;
						break;
					case SO_Character.Angle.S:
						value = "S_" + value;
						break;
					case SO_Character.Angle.BA:
						value = "BA_" + value;
						break;

				}

				switch (mouthType) {
					case "neutral":
						break;
					case "downturned":
						value += "2";
						break;
					default:
                        if (mouthType.Contains("undefined: "))
                        {
                            // For "undefined: smile", Split(':')[1] is " smile", and Trim makes it
                            // "smile".
                            value += mouthType.Split(':')[1].Trim();
                        }
						else
                        {
                            value += mouthType;
                        }
						break;
				}

                // A missing attachment leaves the slot as it is rather than blanking it.
                if (_spineSkeleton.Skeleton.GetAttachment(mouthSlot, value) == null)
                {
                    if (AllowError)
                    {
                        PrettyPrint.pprint("**" + _spineSkeleton.name + "** has no mouth**attachment** ##**" + value + "**##", "Lipsynch", "#99ccff", true);
                    }
                    AllowError = false;
                    return;
                }

				_spineSkeleton.Skeleton.SetAttachment(mouthSlot, value);
            }
        }
        void Start()
        {
            if (!Application.isEditor)
            {
                AllowError = false;
            }

            _spriteRenderer = GetComponent<SpriteRenderer>();
            _spineSkeleton = GetComponent<SkeletonAnimation>();           
            charSO = GetComponent<CharacterCtrl>().characterDataSO;
            // Without character data, nothing subscribes to head changes and the angle keeps its
            // default, FA.
            if (charSO == null) {
                return;
            }
            angle = GetAngle();
            _spineSkeleton.AnimationState.OnHeadSlotChange += HeadChanged;

        }

        void OnDisable()
        {
            if (_spineSkeleton == null) return;
            _spineSkeleton.AnimationState.OnHeadSlotChange -= HeadChanged;
        }

        void HeadChanged()
        {
            angle = GetAngle();
        }

        SO_Character charSO;
        SkeletonAnimation _spineSkeleton;

        SO_Character.Angle GetAngle()
        {
            // Align to head by finding the name
			Slot slot = null;
			// A slot named "head" is preferred to "Head"; with neither, or with an empty head
			// slot, the angle is unique.
			if (_spineSkeleton.Skeleton.FindSlot("head") != null) slot = _spineSkeleton.Skeleton.FindSlot("head");
			else if (_spineSkeleton.Skeleton.FindSlot("Head") != null) slot = _spineSkeleton.Skeleton.FindSlot("Head");
			else {
                if (AllowError)
                {
                    PrettyPrint.pprint("**" + _spineSkeleton.name + "** has no head or Head**slot**", "Lipsynch", "#99ccff", true);
                }
                AllowError = false;
                return SO_Character.Angle.unique;
            }

			if (slot.Attachment == null) {             
				return SO_Character.Angle.unique;
			} 

			string sprite = slot.Attachment.Name;

            // split the attachment into a string for remove everything before this "_" symbol
            string[] split = sprite.Split('_');
            // "char_head_FA2" becomes "FA2"; a name without "_" is used whole.
            sprite = split[split.Length - 1];

            // Order matters: "FA2" contains "FA" and "FA" contains "F", so the longer tokens are
            // tested first and plain F last.
            if (sprite.Contains("FA2") || sprite.Contains("FA 2")) {
                return SO_Character.Angle.FA2;
            }
            if (sprite.Contains("FA")) {
                return SO_Character.Angle.FA;
            }
            if (sprite.Contains("BA")) {
                return SO_Character.Angle.BA;
            }
            if (sprite.Contains("S")) {
                return SO_Character.Angle.S;
            }
            if (sprite.Contains("F")) {
                return SO_Character.Angle.F;
            }
            return SO_Character.Angle.unique;
        }

    }
}
