// Stand-in for Ink's Choice (Ink.Runtime): one choice currently offered by the story.
namespace Ink.Runtime
{
    public class Choice
    {
        public string text { get; internal set; }

        // Index of the choice line in the stand-in's parsed story.
        internal int instruction;
    }
}
