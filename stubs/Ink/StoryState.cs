// Stand-in for Ink's StoryState (Ink.Runtime): where the story is, its variables, visit counts and offered choices; ToJson/LoadJson round-trip them (Newtonsoft.Json).
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ink.Runtime
{
    public class StoryState
    {
        readonly Story story;

        internal int pointer;                 // next instruction to run; -1 when the flow has stopped
        internal string outputFirst;          // text of a chosen choice, read out by the next Continue
        internal readonly Dictionary<string, object> vars = new Dictionary<string, object>();
        internal readonly Dictionary<string, int> visits = new Dictionary<string, int>();   // knot names and choice ids
        internal readonly List<Choice> currentChoices = new List<Choice>();
        internal List<string> currentTags = new List<string>();   // a new list for each line, as callers may keep it
        internal readonly List<string> pendingTags = new List<string>();  // tags on their own line, for the next line

        internal StoryState(Story story)
        {
            this.story = story;
            Reset();
        }

        internal void Reset()
        {
            pointer = 0;
            outputFirst = null;
            vars.Clear();
            foreach (var pair in story.defaults) vars[pair.Key] = pair.Value;
            visits.Clear();
            currentChoices.Clear();
            currentTags = new List<string>();
            pendingTags.Clear();
        }

        internal StoryState Copy()
        {
            var copy = new StoryState(story);
            copy.CopyFrom(this);
            return copy;
        }

        internal void CopyFrom(StoryState other)
        {
            pointer = other.pointer;
            outputFirst = other.outputFirst;
            vars.Clear();
            foreach (var pair in other.vars) vars[pair.Key] = pair.Value;
            visits.Clear();
            foreach (var pair in other.visits) visits[pair.Key] = pair.Value;
            currentChoices.Clear();
            currentChoices.AddRange(other.currentChoices);
            currentTags = new List<string>(other.currentTags);
            pendingTags.Clear();
            pendingTags.AddRange(other.pendingTags);
        }

        public string ToJson()
        {
            var variables = new JObject();
            foreach (var pair in vars) variables[pair.Key] = JToken.FromObject(pair.Value);
            var choices = new JArray();
            foreach (var choice in currentChoices) choices.Add(choice.instruction);
            var json = new JObject
            {
                ["pointer"] = pointer,
                ["outputFirst"] = outputFirst,
                ["variables"] = variables,
                ["visits"] = JObject.FromObject(visits),
                ["choices"] = choices,
                ["currentTags"] = new JArray(currentTags.ToArray()),
                ["pendingTags"] = new JArray(pendingTags.ToArray()),
            };
            return json.ToString(Formatting.None);
        }

        public void LoadJson(string json)
        {
            JObject o = JObject.Parse(json);
            int at = (int)o["pointer"];
            // Checks only that the saved position falls inside this story's program. Ink's real
            // LoadJson instead checks the save's format version and throws when it is missing or
            // too old.
            if (at < -1 || at >= story.program.Count) throw new StoryException("Saved state doesn't fit this story: position " + at);

            Reset();
            pointer = at;
            outputFirst = (string)o["outputFirst"];
            foreach (var prop in ((JObject)o["variables"]).Properties())
            {
                if (!vars.ContainsKey(prop.Name)) continue;
                JToken v = prop.Value;
                switch (v.Type)
                {
                    case JTokenType.Integer: vars[prop.Name] = (int)v; break;
                    case JTokenType.Float: vars[prop.Name] = (float)v; break;
                    case JTokenType.Boolean: vars[prop.Name] = (bool)v; break;
                    case JTokenType.String: vars[prop.Name] = (string)v; break;
                }
            }
            foreach (var prop in ((JObject)o["visits"]).Properties()) visits[prop.Name] = (int)prop.Value;
            foreach (JToken index in (JArray)o["choices"]) currentChoices.Add(story.MakeChoice((int)index));
            foreach (JToken tag in (JArray)o["currentTags"]) currentTags.Add((string)tag);
            foreach (JToken tag in (JArray)o["pendingTags"]) pendingTags.Add((string)tag);
        }
    }
}
