/// <summary>
/// Serializable thought data: named choice groups of thoughts, each holding choice text, lines and
/// a jump target, with every text paired with an Ink tag.
/// </summary>
[System.Serializable]
public class Thought
{
    public ThoughtText Choice;
    public ThoughtText[] Lines;
    public string JumpToChoice;
}

[System.Serializable]
public class ThoughtText
{
    public string InkTag;
    public string Text;
}

[System.Serializable]
public class ThoughtsData
{
    public ThoughtChoiceGroup[] ThoughtChoiceGroups;
}

[System.Serializable]
public class ThoughtChoiceGroup
{
    public string ChoiceName;
    public Thought[] Choices;
}
