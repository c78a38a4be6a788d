// Stand-in for Ink's Story (Ink.Runtime). Instead of compiled JSON it reads a small subset of ink source:
// VAR name = value; knots (=== name ===); text lines with tags (line # tag1 # tag2, or # tag on its own line
// for the next line); choices * [text] -> target and sticky + [text] -> target (a * choice is gone once chosen);
// diverts -> knot, -> END, -> DONE (also at a line's end, joining the line with the next text as in ink);
// ~ name = value and ~ name = a + b - c (numbers, strings, true/false, variables); // comment lines.
// Like ink, Continue() gives one line and then looks ahead: if only logic and choices follow, they are run
// at once (canContinue turns false and currentChoices fills); if text follows, the look-ahead is undone.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Ink.Runtime
{
    /// <summary>
    /// Compiles the ink source once, in the constructor, into a flat list of instructions, with
    /// knot names mapped to their indexes and VAR values kept as defaults; Continue and the choice
    /// methods then move a pointer held in StoryState through that list by way of Run and Goto,
    /// where a pointer of -1 means the flow has stopped.
    /// </summary>
    public class Story
    {
        public delegate void VariableObserver(string variableName, object newValue);

        internal enum Kind { KnotStart, Text, Tags, Choice, Divert, Assign, End }

        internal class Instr
        {
            public Kind kind;
            public int line;              // source line, for error messages
            public string name;           // knot name, variable name, or choice id
            public string text;           // line text, choice output (null if none), or assignment expression
            public string choiceText;
            public string target;         // divert target: a knot, END or DONE
            public bool sticky;
            public List<string> tags = new List<string>();
        }

        internal readonly List<Instr> program = new List<Instr>();
        internal readonly Dictionary<string, int> knots = new Dictionary<string, int>();
        internal readonly List<string> varNames = new List<string>();
        internal readonly Dictionary<string, object> defaults = new Dictionary<string, object>();
        readonly Dictionary<string, VariableObserver> observers = new Dictionary<string, VariableObserver>();

        public StoryState state { get; }
        public VariablesState variablesState { get; }

        public bool canContinue => state.pointer >= 0 || state.outputFirst != null;
        public List<string> currentTags => state.currentTags;
        public List<Choice> currentChoices => state.currentChoices;

        public static implicit operator bool(Story story) => !ReferenceEquals(story, null);

        public Story(string text)
        {
            string knot = "";
            int choiceCount = 0;
            string[] lines = (text ?? "").Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                int ln = i + 1;
                if (line.Length == 0 || line.StartsWith("//")) continue;

                if (line.StartsWith("VAR "))
                {
                    int eq = line.IndexOf('=');
                    if (eq < 0) throw Error(ln, "VAR needs '= value'");
                    string name = line.Substring(4, eq - 4).Trim();
                    if (!IsIdentifier(name) || defaults.ContainsKey(name)) throw Error(ln, "bad or repeated variable name '" + name + "'");
                    defaults[name] = Eval(line.Substring(eq + 1), defaults, ln);
                    varNames.Add(name);
                }
                else if (line.StartsWith("=="))
                {
                    string name = line.Trim('=').Trim();
                    if (!IsIdentifier(name) || knots.ContainsKey(name)) throw Error(ln, "bad or repeated knot name '" + name + "'");
                    Add(Kind.End, ln);
                    knots[name] = program.Count;
                    Add(Kind.KnotStart, ln).name = name;
                    knot = name;
                    choiceCount = 0;
                }
                else if (line.StartsWith("~"))
                {
                    string body = line.Substring(1).Trim();
                    int eq = body.IndexOf('=');
                    if (eq < 0) throw Error(ln, "expected '~ name = value'");
                    Instr assign = Add(Kind.Assign, ln);
                    assign.name = body.Substring(0, eq).Trim();
                    assign.text = body.Substring(eq + 1).Trim();
                }
                else if (line.StartsWith("*") || line.StartsWith("+"))
                {
                    SplitTags(line.Substring(1), out string content, out _);
                    int arrow = content.LastIndexOf("->");
                    if (arrow < 0) throw Error(ln, "a choice needs '-> target' in this stand-in");
                    Instr choice = Add(Kind.Choice, ln);
                    choice.sticky = line[0] == '+';
                    choice.target = content.Substring(arrow + 2).Trim();
                    content = content.Substring(0, arrow);
                    string before = content, inside = "", after = "";
                    int open = content.IndexOf('['), close = content.IndexOf(']');
                    if (open >= 0 && close > open)
                    {
                        before = content.Substring(0, open);
                        inside = content.Substring(open + 1, close - open - 1);
                        after = content.Substring(close + 1);
                    }
                    choice.choiceText = Clean(before + inside);
                    string output = Clean(before + after);
                    choice.text = output.Length > 0 ? output : null;
                    if (choice.choiceText.Length == 0) throw Error(ln, "a choice needs text");
                    choice.name = knot + ".c-" + choiceCount++;
                }
                else if (line.StartsWith("->"))
                {
                    Add(Kind.Divert, ln).target = line.Substring(2).Trim();
                }
                else if (line.StartsWith("=") || line.StartsWith("-") || line.StartsWith("INCLUDE ") || line.StartsWith("LIST ") || line.StartsWith("CONST "))
                {
                    throw Error(ln, "ink syntax not supported by this stand-in: " + line);
                }
                else
                {
                    SplitTags(line, out string content, out List<string> tags);
                    string target = null;
                    int arrow = content.IndexOf("->");
                    if (arrow >= 0)
                    {
                        target = content.Substring(arrow + 2).Trim();
                        content = content.Substring(0, arrow);
                    }
                    content = Clean(content);
                    Instr instr = Add(content.Length == 0 && target == null ? Kind.Tags : Kind.Text, ln);
                    instr.text = content;
                    instr.target = target;
                    instr.tags = tags;
                }
            }
            Add(Kind.End, lines.Length);

            // Checks that ink's compiler would make: divert targets and variables exist.
            foreach (Instr instr in program)
            {
                if (instr.target != null && instr.target != "END" && instr.target != "DONE" && !knots.ContainsKey(instr.target))
                    throw Error(instr.line, "divert target not found: -> " + instr.target);
                if (instr.kind == Kind.Assign)
                {
                    if (!defaults.ContainsKey(instr.name)) throw Error(instr.line, "variable not declared with VAR: " + instr.name);
                    Eval(instr.text, defaults, instr.line);
                }
            }

            state = new StoryState(this);
            variablesState = new VariablesState(this);
        }

        public string Continue()
        {
            if (!canContinue) throw new StoryException("Can't continue - should check canContinue before calling Continue");
            var before = new Dictionary<string, object>(state.vars);
            var text = new StringBuilder();
            var tags = new List<string>();

            if (state.outputFirst != null)
            {
                text.Append(state.outputFirst);
                state.outputFirst = null;
            }
            Run(false, text, tags);

            if (state.pointer >= 0)
            {
                // Look ahead: logic and choices up to the next text run now; the next text itself waits.
                StoryState snapshot = state.Copy();
                if (Run(true, null, null)) state.CopyFrom(snapshot);
            }
            tags.AddRange(state.pendingTags);
            state.pendingTags.Clear();
            state.currentTags = tags;

            foreach (string name in varNames)
            {
                if (!Equals(before[name], state.vars[name])) NotifyVariable(name, state.vars[name]);
            }
            string line = Clean(text.ToString());
            return line.Length > 0 ? line + "\n" : "";
        }

        public void ChooseChoiceIndex(int choiceIdx)
        {
            if (choiceIdx < 0 || choiceIdx >= state.currentChoices.Count) throw new StoryException("choice out of range");
            Instr choice = program[state.currentChoices[choiceIdx].instruction];
            state.visits.TryGetValue(choice.name, out int count);
            state.visits[choice.name] = count + 1;
            state.currentChoices.Clear();
            state.outputFirst = choice.text;
            Goto(choice.target);
        }

        public void ChoosePathString(string path)
        {
            // Ink's own ChoosePathString also takes a resetCallstack flag and optional arguments,
            // and it accepts dotted paths such as knot.stitch; this stub takes only a bare knot
            // name and throws StoryException for anything else.
            if (path == null || !knots.ContainsKey(path)) throw new StoryException("Content at path not found: " + path);
            state.currentChoices.Clear();
            state.outputFirst = null;
            Goto(path);
        }

        public void ObserveVariable(string variableName, VariableObserver observer)
        {
            if (!defaults.ContainsKey(variableName))
                throw new StoryException("Cannot observe variable '" + variableName + "' because it wasn't declared in the ink story.");
            observers.TryGetValue(variableName, out VariableObserver existing);
            observers[variableName] = existing + observer;
        }

        // Back to the start with the VAR values; observers stay.
        public void ResetState() => state.Reset();

        // Stops the flow (canContinue false, no choices) until ChoosePathString picks a knot.
        public void ResetCallstack()
        {
            state.pointer = -1;
            state.outputFirst = null;
            state.currentChoices.Clear();
        }

        internal void NotifyVariable(string name, object value)
        {
            if (observers.TryGetValue(name, out VariableObserver observer) && observer != null) observer(name, value);
        }

        internal Choice MakeChoice(int instruction)
        {
            if (instruction < 0 || instruction >= program.Count || program[instruction].kind != Kind.Choice)
                throw new StoryException("Saved state doesn't fit this story: choice " + instruction);
            return new Choice { text = program[instruction].choiceText, instruction = instruction };
        }

        // Runs from the pointer until a line of text is read (true) or the flow stops (false).
        // With peek, it stops before the text instead of reading it.
        bool Run(bool peek, StringBuilder text, List<string> tags)
        {
            StoryState s = state;
            while (s.pointer >= 0)
            {
                Instr instr = program[s.pointer];
                switch (instr.kind)
                {
                    case Kind.KnotStart:
                        s.visits.TryGetValue(instr.name, out int count);
                        s.visits[instr.name] = count + 1;
                        s.pointer++;
                        break;
                    case Kind.Tags:
                        s.pendingTags.AddRange(instr.tags);
                        s.pointer++;
                        break;
                    case Kind.Assign:
                        s.vars[instr.name] = Eval(instr.text, s.vars, instr.line);
                        s.pointer++;
                        break;
                    case Kind.Divert:
                        Goto(instr.target);
                        break;
                    case Kind.End:
                        s.pointer = -1;
                        break;
                    case Kind.Choice:
                        s.currentChoices.Clear();
                        for (int i = s.pointer; i < program.Count && program[i].kind == Kind.Choice; i++)
                        {
                            s.visits.TryGetValue(program[i].name, out int chosen);
                            if (program[i].sticky || chosen == 0) s.currentChoices.Add(MakeChoice(i));
                        }
                        s.pointer = -1;
                        break;
                    case Kind.Text:
                        if (peek) return true;
                        if (text.Length > 0) text.Append(' ');
                        text.Append(instr.text);
                        tags.AddRange(s.pendingTags);
                        s.pendingTags.Clear();
                        tags.AddRange(instr.tags);
                        if (instr.target == null)
                        {
                            s.pointer++;
                            return true;
                        }
                        Goto(instr.target);   // a divert at a line's end: the line goes on with the next text
                        break;
                }
            }
            return false;
        }

        void Goto(string target)
        {
            state.pointer = target == "END" || target == "DONE" ? -1 : knots[target];
        }

        Instr Add(Kind kind, int line)
        {
            var instr = new Instr { kind = kind, line = line };
            program.Add(instr);
            return instr;
        }

        static StoryException Error(int line, string message) => new StoryException("ink line " + line + ": " + message);

        static bool IsIdentifier(string name) => Regex.IsMatch(name, @"^[A-Za-z_][A-Za-z0-9_]*$");

        static string Clean(string text) => Regex.Replace(text, @"\s+", " ").Trim();

        // "text # tag1 # tag2": text and trimmed tags; \# is a literal '#'.
        static void SplitTags(string line, out string content, out List<string> tags)
        {
            tags = new List<string>();
            var part = new StringBuilder();
            content = null;
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '\\' && i + 1 < line.Length) part.Append(line[++i]);
                else if (line[i] == '#')
                {
                    if (content == null) content = part.ToString();
                    else if (part.ToString().Trim().Length > 0) tags.Add(part.ToString().Trim());
                    part.Clear();
                }
                else part.Append(line[i]);
            }
            if (content == null) content = part.ToString();
            else if (part.ToString().Trim().Length > 0) tags.Add(part.ToString().Trim());
        }

        // Values the way ink hands them out: int, float, string, bool.
        internal static object ToInkValue(object value)
        {
            switch (value)
            {
                case int _: case float _: case string _: case bool _: return value;
                case long l: return (int)l;
                case double d: return (float)d;
                default: throw new StoryException("Invalid value passed to VariableState: " + (value == null ? "null" : value.ToString()));
            }
        }

        // term (+|- term)*, where a term is a number, "string", true, false or a variable.
        static object Eval(string expr, Dictionary<string, object> vars, int line)
        {
            int i = 0;
            object result = Term(expr, ref i, vars, line);
            while (true)
            {
                while (i < expr.Length && char.IsWhiteSpace(expr[i])) i++;
                if (i >= expr.Length) return result;
                char op = expr[i++];
                if (op != '+' && op != '-') throw Error(line, "expected + or - in: " + expr);
                object right = Term(expr, ref i, vars, line);
                if (op == '+' && (result is string || right is string))
                {
                    result = Str(result) + Str(right);
                    continue;
                }
                if (result is string || right is string) throw Error(line, "can't subtract strings: " + expr);
                if (result is float || right is float)
                {
                    float a = System.Convert.ToSingle(result), b = System.Convert.ToSingle(right);
                    result = op == '+' ? a + b : a - b;
                }
                else
                {
                    int a = System.Convert.ToInt32(result), b = System.Convert.ToInt32(right);
                    result = op == '+' ? a + b : a - b;
                }
            }
        }

        static object Term(string expr, ref int i, Dictionary<string, object> vars, int line)
        {
            while (i < expr.Length && char.IsWhiteSpace(expr[i])) i++;
            if (i < expr.Length && expr[i] == '"')
            {
                int end = expr.IndexOf('"', i + 1);
                if (end < 0) throw Error(line, "unclosed string in: " + expr);
                string s = expr.Substring(i + 1, end - i - 1);
                i = end + 1;
                return s;
            }
            int start = i;
            if (i < expr.Length && expr[i] == '-') i++;
            while (i < expr.Length && (char.IsLetterOrDigit(expr[i]) || expr[i] == '_' || expr[i] == '.')) i++;
            string word = expr.Substring(start, i - start);
            if (word == "true") return true;
            if (word == "false") return false;
            if (word.Length > 0 && (char.IsDigit(word[0]) || word[0] == '-' || word[0] == '.'))
            {
                if (word.Contains(".") && float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
                if (int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n)) return n;
                throw Error(line, "bad number '" + word + "' in: " + expr);
            }
            if (!IsIdentifier(word)) throw Error(line, "expected a value in: " + expr);
            if (!vars.TryGetValue(word, out object value)) throw Error(line, "unknown variable '" + word + "'");
            return value;
        }

        static string Str(object value) =>
            value is float f ? f.ToString(CultureInfo.InvariantCulture) : value is bool b ? (b ? "true" : "false") : value.ToString();
    }
}
