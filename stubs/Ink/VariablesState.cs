// Stand-in for Ink's VariablesState (Ink.Runtime): the story's global VAR values by name; enumerating it gives the names.
using System.Collections;
using System.Collections.Generic;

namespace Ink.Runtime
{
    public class VariablesState : IEnumerable<string>
    {
        readonly Story story;

        internal VariablesState(Story story) { this.story = story; }

        // null for a name the story doesn't declare. Setting a declared variable calls its observers when the value changes.
        public object this[string variableName]
        {
            get
            {
                story.state.vars.TryGetValue(variableName, out object value);
                return value;
            }
            set
            {
                if (!story.defaults.ContainsKey(variableName))
                    throw new StoryException("Cannot assign to a variable (" + variableName + ") that hasn't been declared in the story");
                value = Story.ToInkValue(value);
                object old = story.state.vars[variableName];
                story.state.vars[variableName] = value;
                if (!Equals(old, value)) story.NotifyVariable(variableName, value);
            }
        }

        public IEnumerator<string> GetEnumerator() => story.varNames.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
