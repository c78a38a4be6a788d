using FriendlyMonster.RhubarbTimeline;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
	/// <summary>
	/// Sets the bound RhubarbSprite's mouth shape once as each clip starts to play.
	/// </summary>
	public class RhubarbPlayabeMixerBehaviour : PlayableBehaviour
	{
		public override void ProcessFrame(Playable playable, FrameData info, object playerData)
		{
			RhubarbSprite rhubarbSprite = playerData as RhubarbSprite;
			if (rhubarbSprite == null)
				return;

			int inputCount = playable.GetInputCount();
			for (int i = 0; i < inputCount; i++)
			{
				float inputWeight = playable.GetInputWeight(i);
				ScriptPlayable<RhubarbPlayableBehaviour> inputPlayable = (ScriptPlayable<RhubarbPlayableBehaviour>)playable.GetInput(i);
				RhubarbPlayableBehaviour input = inputPlayable.GetBehaviour();

				if (inputWeight > 0f)
				{
					// Set once per clip, since each set looks up slots and attachments.
					if (!input.played)
					{
						rhubarbSprite.MouthShape = input.MouthShapeString;
						input.played = true;
					}
				}
				else
				{
					// Ready to set again when the clip plays next time.
					input.played = false;
				}
			}
		}
	}
}
