/*
 * Holds one lip-sync keyframe, a frame number and a mouth shape, and converts it to and from a
 * tab-separated text line.
 */
namespace FriendlyMonster.RhubarbTimeline
{
    public class RhubarbKeyframe
    {
        public int frame;
        public MouthShape phoneme;
        public bool Deserialize(string text) {
            var cols = text.Split('\t');
            // Lines without exactly two tab columns, blank ones included, return false and leave
            // both fields unchanged.
            if (cols.Length == 2) {
                frame       = Rhubarb.StringToFrame(cols[0]);
                phoneme     = Rhubarb.GetPhonemeType(cols[1]);
                return true;
            }
            return false;
        }

        public string Serialize() {
            return Rhubarb.FrameToString(frame) + "\t" + Rhubarb.GetPhonemeName(phoneme);
        }
    }
}
