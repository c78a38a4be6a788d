/*
 * Interprets Ink story output for the rest of the game. It classifies each line as phone,
 * social-media or regular dialogue, and reacts to the current Ink tags. It picks out special
 * control lines, such as phone calls, minigame entries, scene changes and empty lines, and can
 * either report or run them. It also strips speaker names, speech-effect markers, XML-style tags
 * and choice syntax from the text. Most calls act on InkMaster.ActiveInstance and its story, so an
 * active InkMaster has to exist before they run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class Helper_Ink : MonoBehaviour
{
    public enum SpeechEffect { none, talking, thinking, whispering, yelling, laughing, nervous }
    /// <summary>
    /// Maps each effect to the parenthesised marker used in line text. GetSpeechEffectFromString,
    /// GetSpeechEffect and RemoveSpeechType all depend on these markers, so a new enum value needs
    /// an entry here too.
    /// </summary>
    public static Dictionary<SpeechEffect, string> SpeechEffectDict = new Dictionary<SpeechEffect, string>() {
        {SpeechEffect.none, "(none)"}, {SpeechEffect.talking, "(talking)"}, {SpeechEffect.thinking, "(thinking)"}, 
        {SpeechEffect.whispering, "(whispering)"}, {SpeechEffect.yelling, "(yelling)"}, 
        {SpeechEffect.laughing, "(laughing)"}, {SpeechEffect.nervous, "(nervous)"} };

    /// <summary>
    /// A line that starts with "PHONE" counts as a phone call only if it contains one of these
    /// keywords.
    /// </summary>
    private static string[] PhoneSpecialCalls = {"START", "END", "SWITCH", "WIPE", "OLDMESSAGES"};

    /// <summary>
    /// Set from the VISIBLENARRATIVE suffix of the last MINIGAME START line run with doAction, so
    /// it keeps its value until the next such line.
    /// </summary>
    public static bool leaveNarrativeVisible;

    /// <summary>
    /// Needs an exact match with a marker, brackets included: "(yelling)" gives yelling, while
    /// "yelling" or any unknown text falls back to none.
    /// </summary>
    public static SpeechEffect GetSpeechEffectFromString(string s) {
        foreach (KeyValuePair<SpeechEffect, string> kvp in SpeechEffectDict) {
            if (kvp.Value == s) {
                return kvp.Key;
            }
        }
        return SpeechEffect.none;
    }

    /// <summary>
    /// Tags are checked in story order, and the first one starting with "PH" or "SM" decides the
    /// type. If neither prefix appears, the line is Regular dialogue.
    /// </summary>
    public static Mgr_PlayState.DialogueTypes GetDialogueTypeFromTags(Ink.Runtime.Story story) {
        foreach(string tag in story.currentTags) {
            if (tag.StartsWith("PH")) {
                return Mgr_PlayState.DialogueTypes.Phone;
            }
            if (tag.StartsWith("SM")) {
                return Mgr_PlayState.DialogueTypes.SocialMedia;
            }
        }

        return Mgr_PlayState.DialogueTypes.Regular;
    }


    public static void CheckTags() {
        List<string> tags = InkMaster.ActiveInstance.InkStory.currentTags;
        foreach (string tag in tags) {
            // Only these three exact spellings set the affinity flag. The checks below are
            // case-insensitive substring tests and are not exclusive, so one tag can trigger
            // several handlers.
            if (tag == "affinity" || tag == "Affinity" || tag == "AFFINITY") {
                InkMaster.ActiveInstance.AffinityPoint = true;
            }
            if (tag.ToLower().Contains("photo")) {
                Mgr_Collectables.CollectPhoto(tag);
            }
            if (tag.ToLower().Contains("post")) {
                Mgr_Progression.ReachSocialmediaPoint(tag, false);
            }
            if (tag.ToLower().Contains("updateminimap")) {
                FindObjectOfType<InterviewMinigame>().UpdateMinimap(tag);
            }
        }
    }

    /// <summary>
    /// Keeps the last tag containing "X_" and removes every "X_" from it. With no such tag, it logs
    /// an error and returns null.
    /// </summary>
    public static string GetLastIdentifyingTag(Ink.Runtime.Story story) {
        List<string> tags = story.currentTags;
        string activeTag = null;
        foreach (string tag in tags) {
            if (tag.Contains("X_")) {
                activeTag = tag.Replace("X_", "");
            }

        }
        if (activeTag == null) {
            Debug.LogError("Did not find tag for line " + InkMaster.ActiveInstance.CurrentInkContent);
            return null;
        }
        return activeTag.Trim();
    }

        /// <summary>
        /// Takes the first tag containing "X_" instead of the last, so it differs from
        /// GetLastIdentifyingTag only when a line carries several such tags.
        /// </summary>
        public static string GetFirstIdentifyingTag(Ink.Runtime.Story story) {
        foreach (string tag in story.currentTags) {
            if (tag.Contains("X_")) {
                return tag.Replace("X_", "").Trim();
            }
        }
        Debug.LogError("DID NOT FIND A TAG FOR THIS LINE > : (((");
        return null;
    }

    /// <summary>
    /// Checks the markers in a fixed order and stops at the first match. With doAction false it
    /// only reports whether the line is special. TITLECARD lines are reported but never acted on
    /// here. Empty-line markers count as special only when doAction is true.
    /// </summary>
    public static bool ContainsSpecialCall(string speak, bool doAction) {
        if (speak.Contains("TITLECARD:")) {
            return true;
        }
        if (speak.StartsWith("PHONE") && PhoneSpecialCalls.Any(speak.Contains)) {
            if (doAction) {
                CallPhonePassage(speak);
            }
            return true;
        }
        if (speak.Contains("MINIGAME START:")) {
            if (doAction) {
                string minigameID = speak.Replace("MINIGAME START:", "").Trim();
                // Example: "MINIGAME START: Quiz VISIBLENARRATIVE" becomes "Quiz
                // VISIBLENARRATIVE", sets leaveNarrativeVisible to true and enters minigame
                // "Quiz".
                leaveNarrativeVisible = minigameID.EndsWith("VISIBLENARRATIVE");
                minigameID = minigameID.Replace("VISIBLENARRATIVE", "").Trim();
                Mgr_PlayState.Instance.EnterMinigame(minigameID, false);
            }
            return true;
        }
        if (speak.Contains("MINIGAME RESUME:")) {
            if (doAction) {
                string minigameID = speak.Replace("MINIGAME RESUME:", "").Trim();
                Mgr_PlayState.Instance.EnterMinigame(minigameID, true);
            }
            return true;
        }
        if (speak.StartsWith("L&L")) {
            if (doAction) {
                InkMaster.ActiveInstance.Continue(false);
            }
            return true;
        }
        if (speak.Contains("NEXT:")) {
            if (doAction)
            {
                // Takes only the text between the first and second colon, then cuts it at the
                // first '#'. Example: "NEXT: Scene2 #x" gives "Scene2".
                string nextSceneName = speak.Split(':')[1];
                nextSceneName = nextSceneName.Split('#')[0].Trim();
                Mgr_LevelFlow.Instance.nextSceneFromInk = nextSceneName;
                InkMaster.ActiveInstance.Continue(false);
            }
            return true;
        }
        // Ends the current clip before continuing, so the story moves past the blank line.
        if ((speak.Contains("EMPTY LINE") || speak.Contains("EMPTYLINE")) && doAction) {
            InkMaster.ActiveInstance.ClipList.ForceClipEnd();
            InkMaster.ActiveInstance.Continue(false);
            return true;
        }



        return false;
    }

    /// <summary>
    /// Returns the text before the first colon without trimming it. Lines with no colon log an
    /// error and return null.
    /// </summary>
    public static string GetSpeaker(string line) {
        if (!line.Contains(":")) {
            Debug.LogError("called get speaker on a line with : ..."+line);
            return null;
        }
        return line.Split(':')[0];
    }

    public static string RemoveSpeaker(string line, string speaker) {
        // Removes every occurrence of "speaker:", not just the leading one.
        return line.Replace(speaker+":", "");
    }

    /// <summary>
    /// Returns whichever marker is found first while enumerating the dictionary. A line containing
    /// "(none)" therefore yields none.
    /// </summary>
    public static SpeechEffect GetSpeechEffect(string line) {
        foreach (KeyValuePair<SpeechEffect, string> kvp in SpeechEffectDict) {
            if (line.Contains(kvp.Value)) {
                return kvp.Key;
            }
        }
        return SpeechEffect.none;
    }

    public static string RemoveSpeechType(string line) {
        string tempLine = line;
        // Runs once for each enum value, so every known marker is removed wherever it appears.
        foreach (SpeechEffect seffect in System.Enum.GetValues(typeof(SpeechEffect))) {
            tempLine = RemoveSpeechType(tempLine, seffect);
        }
        return tempLine;
    }
    public static string RemoveSpeechType(string line, SpeechEffect sEffect) {
        return line.Replace(SpeechEffectDict[sEffect], "");
    }

    public static string RemoveXmlTags(string line) {
        // Matches only tags with no whitespace inside them, such as "<b>" or "<color=red>". "<a
        // href=x>" is left in place.
        return Regex.Replace(line, "<\\S+?>", "");
    }

    public static string RemoveChoiceSyntax(string line) {
        string pattern = @"[\[\]\*\+]"; // remove the brackets, * and +
        return Regex.Replace(line, pattern, string.Empty, RegexOptions.CultureInvariant);
    }



    /// <summary>
    /// The steps run in order: choice syntax, then a leading "{...}" block, then one leading "-",
    /// then markers and tags, then a trim. Example: "[{cond}Hi]" loses its brackets to become
    /// "{cond}Hi", and the "{cond}" is cut to leave "Hi". The brace block is cut only when choice
    /// characters were removed.
    /// </summary>
    public static string RemoveNonDialogueCruft(string content, bool removeSpeechType=true, bool removeXmlTags=true) {
        string oldContstuff = content;
        content = RemoveChoiceSyntax(content);
        if (oldContstuff != content) {
            if (content.StartsWith("{")) {
                 string sub = content.Substring(0, content.IndexOf("}") + 1);
                 Debug.Log(sub);
                 content = content.Replace(sub, "");
             }
        }
        if (content.StartsWith("-")) {
            content = content.Substring(1);
        }
        if (removeSpeechType) {
            content = RemoveSpeechType(content);   
        }
        if (removeXmlTags) {
            content = RemoveXmlTags(content);

        }
        content = content.Trim();
        return content;
    }



    /// <summary>
    /// Reads its mode from keywords in the line. END closes the phone, either at once or through a
    /// close prompt. SWITCH, START and OLDMESSAGES open the phone if needed and pick a contact.
    /// WIPE clears the speech. CONTINUE, or a search for the next choice, advances the story
    /// afterwards.
    /// </summary>
    private static async void CallPhonePassage(string s) {
        InkMaster inkMaster = InkMaster.ActiveInstance;




        bool @continue = s.Contains("CONTINUE");
        bool forceClosePhone = s.Contains("CLOSE");
        bool forceOpenPhone = s.Contains("OPEN");

        // Clears the old-messages flag on every phone call, so it stays set only through an
        // OLDMESSAGES call.
        if (inkMaster.OldMessagesChunk) {
            inkMaster.OldMessagesChunk = false;
        }


        bool timeTravelling = Mgr_PlayState.IsTimeTravelling();

 

        // END is tested first, so a line containing END takes this branch even if it also names
        // another mode.
        if (s.Contains("END")) {
            // The phone closes at once on CLOSE, when continuing to a choice, or during
            // fast-forward. Otherwise it waits for the player at an exit prompt.
            if (forceClosePhone || Mgr_PlayState.Instance.ContinueToChoice || 
                Mgr_PlayState.Instance.TimeTravelState == Mgr_PlayState.TimeTravelStates.FFWD) {
                UIUtil.ExitPhone(false);
            } else {
                inkMaster.WaitingForPhoneClose = true;
                inkMaster.WipeSpeech(true);
                UIUtil.ExitPhonePrompt();
            }
        } else if (s.Contains("SWITCH") || s.Contains("START") || s.Contains("OLDMESSAGES")) {
            string contactName = GetContact(s);

            // CHECK THE PLAYSTATE & OPEN IT IF IT'S NOT ALREADY OPEN
            if (!Mgr_PlayState.InPhone()) {
                inkMaster.WipeSpeech(true);
                UIUtil.OpenPhone();
            }
            

            inkMaster.phoneContact = Mgr_Phone.PhoneSystem.GetContactPanel(contactName);
            // Old messages are streamed by continuing the story right away. A normal switch
            // selects the contact and starts a 0.1-second autoplay timer.
            if (s.Contains("OLDMESSAGES")) {
                inkMaster.OldMessagesChunk = true;
                InkMaster.ActiveInstance.Continue(false);
            } else {
                Mgr_Phone.PhoneSystem.SwitchContact(contactName, false);
                inkMaster.StartNewAutoplayTimer(0.1f);
            }

        } else if (s.Contains("WIPE")) {
            inkMaster.WipeSpeech(true);
        }
        if (@continue || Mgr_PlayState.IsLookingForNextChoice()) {
            inkMaster.Continue(false);
        }
    }

    /// <summary>
    /// Example: "PHONE START: Ana #x" loses its spaces to become "PHONESTART:Ana#x", splits on ':'
    /// and '#', and returns "Ana".
    /// </summary>
    private static string GetContact(string s) {
        string[] split = s.Replace(" ", "").Split(new char[2] { ':', '#' });
        return split[1].Trim();
    }

    /// <summary>
    /// True when the line starts with word characters followed directly by a colon, as in "Mia:".
    /// "Mia :" does not match.
    /// </summary>
    public static bool StartsWithRoleName(string line) {
        Regex r = new Regex(@"^(?<word>\w+):");
        Match m = r.Match(line);
        if (m.Success) {
            return true;
        }
        return false;
    }



}
