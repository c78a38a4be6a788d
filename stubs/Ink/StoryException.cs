// Stand-in for Ink's StoryException (Ink.Runtime): thrown for errors in the story or in the way it is driven (unknown knot, bad choice index, Continue when it can't).
using System;

namespace Ink.Runtime
{
    public class StoryException : Exception
    {
        public StoryException(string message) : base(message) { }
    }
}
