/*
 * Writes a beatmap to text and reads it back. AsMarkup sorts the beatmap and writes a header with
 * the version, then one line per beat: its timing, two spaces, and key: value options separated by
 * two spaces, with blank lines between beats and with grouped beats placed after a [group: N]
 * line. Parse walks the text line by line, tracking the current group, and builds beats from lines
 * that begin with three dot-separated integers, logging and skipping any that lack required
 * options. It returns null if no beat was parsed or if a version mismatch stopped it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Inputting beatmaps in Inspector is cumbersome. Instead use this markup format!
/// 
/// (1) Copy the output of `beatmap.AsMarkup()` into a TextAsset text file in BeatmapEditMarkup.cs
/// (2) Edit the markup however you'd like
/// (3) Use the output of `BeatmapMarkup.Parse()` to produce your beatmap
/// </summary>
public static class BeatmapMarkup {
    /// <summary>
    /// Parse compares the text after the version line's colon with this value exactly, as a string.
    /// </summary>
    public static readonly string Version = "8.26.2022";

    public static string AsMarkup(Beatmap beatmap, List<string> parts = null) {
        beatmap.Sort();
        // GroupBy keeps the groups in the order their first beat appears in the sorted list.
        var grouped = beatmap.Beats.GroupBy(b => b.Group);
        if(parts == null) {
            parts = new List<string>();
        }
        // The header goes in front of any caller parts; the caller's list is changed and reused
        // rather than copied.
        parts.Insert(0, $"Beatmap\nversion: {BeatmapMarkup.Version}");
        // Ungrouped beats (group -1) are inserted at this point, after the header and caller parts
        // but before every group section, whatever order the groups arrive in.
        int mainInsertionPoint = parts.Count;
        foreach (var group in grouped) {
            var lines = new List<string>();
            foreach (var beat in group) {
                var opts = new Dictionary<string, string>();
                opts.Add("type", beat.BeatType);
                // -1 means no row, and then no row option is written.
                if (beat.EditorRow != -1) {
                    opts.Add("row", beat.EditorRow.ToString());
                }

                if (beat is BeatmapViewBeat viewBeat) {
                    opts.Add("view", viewBeat.ViewID);
                }
                else if (beat is BeatmapAnimateBeat animateBeat) {
                    opts.Add("view", animateBeat.ViewID);
                    opts.Add("spine", animateBeat.SkeletonName + "." + animateBeat.AnimationName);
                }

                var opts_r = string.Join("  ", opts.Select(p => $"{p.Key}: {p.Value}"));
                lines.Add($"{beat.BeatTiming}  {opts_r}");
            }
            string lines_r = string.Join("\n\n", lines);
            // Grouped beats get a [group: N] header wrapped in blank lines and are appended at the
            // end.
            if (group.Key != -1) {

                lines_r = "\n\n[group: " + group.Key + "]\n\n" + lines_r;
                parts.Add(lines_r);

            }
            else {
                parts.Insert(mainInsertionPoint, lines_r);
            }
        }

        return string.Join("\n", parts);
    }

    public static Beatmap Parse(string markup, bool quitOnVersionMismatch = false) {
        var title = "Beatmap Parse";
        if (Application.isEditor) {
            PrettyPrint.pprint("Parsing beatmap markup:\n" + markup, title, "#99ffdc", true, debug: true);
        }
        bool hitmismatch = false;
        var Beats = new List<BeatmapBeat>();
        // Splitting on newline alone leaves any carriage return at the end of a line; the Trim
        // calls on the version and on option values remove it.
        var split = markup.Split('\n');
        int group = -1;
        for (int i = 0; i < split.Length; i++) {
            var line = split[i];
            // A different version is logged, but parsing stops only when quitOnVersionMismatch is
            // set, and in that case no beatmap is returned.
            if (line.StartsWith("version:")) {
                string version = line.Split(':')[1].Trim();
                if (version != BeatmapMarkup.Version) {
                    PrettyPrint.perror($"Beatmap version mismatch. Expected {BeatmapMarkup.Version}, got {version}", title, "#ff6063", true, debug: true);
                    if (quitOnVersionMismatch) {
                        hitmismatch = true;
                        break;
                    }
                }
            }

            // The group header may appear anywhere in a line, and it sets the group for every
            // following beat line until the next header.
            var match = Regex.Match(line, @"\[group: (\d+)\]");
            if (match.Success) {
                group = int.Parse(match.Groups[1].Value);
            }
            else {
                var _WS = @"\s*";
                // Matches a leading timing of three integers, each possibly negative, separated by
                // dots with optional spaces.
                match = Regex.Match(line, $"^{_WS}(-?\\d+){_WS}\\.{_WS}(-?\\d+){_WS}\\.{_WS}(-?\\d+){_WS}");
                if (match.Success) {
                    var beatTiming = new BeatTiming(int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value), int.Parse(match.Groups[3].Value), true);
                    // Example: 3.2.1  type: catch_^  row: 2 gives timing 3, 2, 1 and the options
                    // type = catch_^ and row = 2; each option is split at its colons, and keys and
                    // values are trimmed.
                    var opts = line.Substring(match.Length).Split(new string[] { "  " }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(':')).ToDictionary(p => p[0].Trim(), p => p[1].Trim());
                    // Lines with no type or with an unknown type are logged and skipped without
                    // stopping the parse.
                    if (!opts.ContainsKey("type")) {
                        PrettyPrint.perror($"Error @ line {i + 1}: Beat at {beatTiming} has no type, expected a format like `type: slam`", title, "#ff6063", true, debug: true);
                    }
                    else {
                        string beatType = opts["type"];
                        if (!BeatTypes.All.Contains(beatType)) {
                            PrettyPrint.perror($"Error @ line {i + 1}: Beat at {beatTiming} has an unknown type `{beatType}`", title, "#ff6063", true, debug: true);
                        }
                        else {

                            BeatmapBeat beatmapBeat = null;
                            if (beatType == BeatTypes.mv_view) {
                                if (!opts.ContainsKey("view")) {
                                    PrettyPrint.perror($"Error @ line {i + 1}: Beat at {beatTiming} has no view id, expected a format like `view: Front View`", title, "#ff6063", true, debug: true);
                                    continue;
                                }
                                // View and spine beats keep the group 1000 set by their
                                // constructors rather than taking the current group header.
                                beatmapBeat = new BeatmapViewBeat() {
                                    BeatTiming = beatTiming,
                                    ViewID = opts["view"],
                                };
                            }
                            else if (beatType == BeatTypes.mv_spine) {
                                if (!opts.ContainsKey("view")) {
                                    PrettyPrint.perror($"Error @ line {i + 1}: Beat at {beatTiming} has no view id, expected a format like `view: Front View`", title, "#ff6063", true, debug: true);
                                    continue;
                                }
                                if (!opts.ContainsKey("spine")) {
                                    PrettyPrint.perror($"Error @ line {i + 1}: Beat at {beatTiming} has no spine, expected a format like `spine: Fang CU Guitar.Pluck Low`", title, "#ff6063", true, debug: true);
                                    continue;
                                }

                                var spineOpt = opts["spine"];
                                // The spine option must hold exactly one dot, with the skeleton
                                // name before it and the animation name after it.
                                var spineSplit = spineOpt.Split('.');
                                if (spineSplit.Length != 2) {
                                    PrettyPrint.perror($"Error @ line {i + 1}: Beat at {beatTiming} has an invalid spine `{spineOpt}`, expected a format like `spine: Fang CU Guitar.Pluck Low`", title, "#ff6063", true, debug: true);
                                    continue;
                                }

                                beatmapBeat = new BeatmapAnimateBeat() {
                                    BeatTiming = beatTiming,
                                    ViewID = opts["view"],
                                    SkeletonName = spineSplit[0],
                                    AnimationName = spineSplit[1],
                                };
                            }
                            else {
                                // Only plain beats take the current group from the last header, or
                                // -1 if no header has been seen.
                                beatmapBeat = new BeatmapBeat() {
                                    BeatTiming = beatTiming,
                                    BeatType = beatType,
                                    Group = group,
                                };
                            }

                            if (opts.ContainsKey("row")) {
                                // int.Parse throws on a row that is not an integer, which ends the
                                // whole parse.
                                beatmapBeat.EditorRow = int.Parse(opts["row"]);
                            }

                            if (beatmapBeat != null) {
                                Beats.Add(beatmapBeat);
                            }
                        }
                    }
                }
            }
        }

        // Markup that parses cleanly but holds no beats also returns null.
        if(hitmismatch || Beats.Count == 0) {
            PrettyPrint.perror("Failed to parse beatmap", title, "#ff6063", true, debug: true);
            return null;
        }

        if (Application.isEditor) {
            PrettyPrint.pprint($"Succesfully parsed {Beats.Count} beats", title, "#38b2a5", true, debug: true);
        }
        return new Beatmap() {
            Beats = Beats
        };
    }
}
