/*
 * Scrolls a RectTransform vertically from a DualShock 4 touchpad and a joystick axis. Update turns
 * finger movement on the touchpad into a smoothed momentum value and plays a haptic tick whenever
 * scrollY crosses a tickGap boundary. FixedUpdate adds joystick input and momentum to scrollY,
 * applies friction, springs it back from beyond the bounds set by DefineBounds, and applies
 * Restriction and the require-release lock. It then writes scroller.anchoredPosition and the arrow
 * visibility. The two loops share scrollY, scrollMomentum and wasTouching.
 */
using System.Collections.Generic;
using UnityEngine;

public class TouchpadAndJoystickScroller : MonoBehaviour
{
	public enum Restrictions { None, OnlyPos, OnlyNeg }
	public Restrictions Restriction;
	public enum JoystickSides { Left, Right }

	public JoystickSides JoystickSide;
	public RectTransform scroller;
	public GameObject arrowU;
	public GameObject arrowD;

	public float scrollPixelsMult = 400f;
	public float joystickSpeedRelativeToTouchpadSpeed = 0.04f;
	public float scrollFriction = 0.95f;
	public float overscrollSpeed = 0.3f;
	public float overscrollBounceback = 0.15f;
	public float tickGap = 250f;
	
	float scrollMin;
	float scrollMax;
	bool roomToScroll;

	float scrollY;
	float scrollMomentum;

	public bool requireRelease;
	public float requireReleaseAfter;
	bool waitingForRelease;
	float cumulativeScroll;

	float touchStartDeadzone;
	const float touchDeadzoneLimit = 0.1f;
	bool deadzoneReached;

	List<float> touchLog = new List<float>();
	const int samplesToWaitAndSee = 2;
	const int smoothingWindow = 12;

	public string JoystickScrollAxis = "UIVertical";
	public string JoystickScrollAxisRight = "MoveCamVertical";

	public float scrollerX;

	public SO_OneShotGamepadFeedback scrollTickHaptic;
	public float releaseResetThreshold = 0.1f;

	/// <summary>
	/// Jumps straight to a position and resyncs the tick index, so the jump itself plays no haptic
	/// tick.
	/// </summary>
	public void JumpScrollPoint(float newScrollY)
	{
		scrollY = newScrollY;
		lastTickY = getTickY();
	}

	public void DefineBounds(float newScrollMin, float newScrollMax)
	{
		scrollMin = newScrollMin;
		scrollMax = newScrollMax;

		var distance = newScrollMax - newScrollMin;
		// When max is at or below min there is no room: min collapses onto max, the bounds spring
		// to max, and both arrows stay hidden.
		roomToScroll = distance > 0;
		if (!roomToScroll)
		{
			scrollMin = scrollMax;
		}
	}

	int getTickY()
	{
		// Tick index of the current position: with tickGap 250, scrollY 600 gives 2 and scrollY
		// -10 gives -1.
		return Mathf.FloorToInt(scrollY / tickGap);
	}

	bool wasTouching;
	float lastTouchY;
	int lastTickY;

	private void Update()
	{
		foreach (var controller in Scr_InputMaster.Instance.Player.controllers.Joysticks)
		{
			var ds4Extension = controller.GetExtension<Rewired.ControllerExtensions.IDualShock4Extension>();
			if (ds4Extension is null) continue;

			bool isAnyTouch = ds4Extension.GetTouchPosition(0, out var pos0);
			if (isAnyTouch)
			{
				var currTouchY = pos0.y;

				if (wasTouching)
				{
					var distY = currTouchY - lastTouchY;
					// Converts the touch change into a rate and scales it to one 60 fps frame, so
					// 0.02 moved in a 1/30 s frame gives 0.02 × 30 / 60 = 0.01.
					distY /= Time.deltaTime;
					distY /= 60;


					// Samples are logged only after the movement summed since touch start exceeds
					// 0.1 in either direction, so small jitter at touch-down sets no momentum.
					touchStartDeadzone += distY;
					if (Mathf.Abs(touchStartDeadzone) > touchDeadzoneLimit)
					{
						deadzoneReached = true;
					}

					if (deadzoneReached) touchLog.Add(distY);

					// Keeps at most 12 samples by dropping the oldest.
					if (touchLog.Count > smoothingWindow)
					{
						touchLog.RemoveAt(0);
					}

					// Averages the oldest samples and leaves out the newest two once there are
					// enough. One sample averages 1, three average the first 2, and twelve average
					// the first 10; with none logged, momentum is left unchanged.
					int samplesToInclude = touchLog.Count - samplesToWaitAndSee;
					samplesToInclude = Mathf.Max(samplesToInclude, samplesToWaitAndSee);
					samplesToInclude = Mathf.Min(samplesToInclude, touchLog.Count);

					if (samplesToInclude > 0)
					{
						float avg = 0f;
						for (int i = 0; i < samplesToInclude; i++)
						{
							avg += touchLog[i];
						}
						avg /= samplesToInclude;

						scrollMomentum = avg;
					}

				}
				else
				{
					// A new touch resets the log and the deadzone, and lastTouchY is set below so
					// the next frame has a baseline.
					touchLog.Clear();
					touchStartDeadzone = 0;
					deadzoneReached = false;
				}


				lastTouchY = currTouchY;
			}

			wasTouching = isAnyTouch;
		}

		var currTickY = getTickY();
		// One haptic fires in any frame where the tick index changes, even if several ticks were
		// crossed.
		if (currTickY != lastTickY)
		{
			if (scrollTickHaptic)
				Scr_GamepadManager.Instance.PlayGamepadFeedback(scrollTickHaptic);

			lastTickY = currTickY;
		}
	}
	void FixedUpdate()
	{
		var joystickScrollAmount = Scr_InputMaster.Instance.Player.GetAxis((JoystickSide == JoystickSides.Left ? JoystickScrollAxis : JoystickScrollAxisRight));
		// The axis is negated so that its direction runs opposite to scrollY. At full deflection
		// with the defaults, it moves 400 × 0.04 = 16 units per fixed step.
		joystickScrollAmount *= -1;

		if (requireRelease)
		{
			if (waitingForRelease)
			{
				// While waiting for release, the whole step returns early: no momentum, bounceback
				// or position update happens until the axis is at or below releaseResetThreshold,
				// and then the running total restarts from 0.
				if (joystickScrollAmount > releaseResetThreshold) return;
				waitingForRelease = false;
				cumulativeScroll = 0;
			}
		}

		if(Restriction == Restrictions.OnlyPos)
        {
			if(joystickScrollAmount < 0)
            {
				joystickScrollAmount = 0f;
            }
        }
		else if(Restriction == Restrictions.OnlyNeg)
        {
			if(joystickScrollAmount > 0)
            {
				joystickScrollAmount = 0f;
            }
        }

		scrollY += (joystickScrollAmount * scrollPixelsMult * joystickSpeedRelativeToTouchpadSpeed);

		float pastBoundsY = 0;
		if (scrollY < scrollMin)
		{
			// pastBoundsY is the signed overshoot beyond the crossed bound, and it is zero inside
			// the bounds.
			pastBoundsY = scrollY - scrollMin;
		}
		if (scrollY > scrollMax)
		{
			pastBoundsY = scrollY - scrollMax;
		}

		if (!wasTouching)
		{
			// With no touch, each fixed step pulls back 15% of the overshoot by default, so 100
			// past max becomes 85 and then 72.25.
			scrollY -= (pastBoundsY * overscrollBounceback);
		}

		// While out of bounds, momentum moves scrollY at 30% by default; it then decays by
		// scrollFriction each step, for example 1, 0.95, 0.9025.
		scrollY += (scrollMomentum * scrollPixelsMult * (pastBoundsY == 0 ? 1 : overscrollSpeed));
		scrollMomentum *= scrollFriction;

		if (Restriction == Restrictions.OnlyPos)
		{
			// Restriction also stops scrollY from moving back past the current position in the
			// disallowed direction, so with OnlyPos it never decreases.
			if (scrollY < scroller.anchoredPosition.y)
			{
				scrollY = scroller.anchoredPosition.y;
			}
		}
		else if(Restriction == Restrictions.OnlyNeg)
        {
			if(scrollY > scroller.anchoredPosition.y)
            {
				scrollY = scroller.anchoredPosition.y;
            }
        }


		scroller.anchoredPosition = new Vector2(scrollerX, scrollY);

		if (arrowU)
		{
			arrowU.SetActive(scrollY > scrollMin && roomToScroll);
		}
		if (arrowD)
		{
			arrowD.SetActive(scrollY < scrollMax && roomToScroll);
		}

		// Sums the signed joystick input. Once the total reaches requireReleaseAfter with
		// requireRelease on, further scrolling waits for the stick to be released.
		cumulativeScroll += joystickScrollAmount;
		if (cumulativeScroll >= requireReleaseAfter)
		{
			if (requireRelease)
			{
				waitingForRelease = true;
			}
		}
	}

}
