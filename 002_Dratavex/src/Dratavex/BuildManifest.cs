/*
 * Builds a record of the build date, source-control branch and changeset by running the cm
 * command-line tool and pulling values out of its text output with regular expressions.
 * GenerateNewManifest fills the fields with two RunPlasticCommand calls and can write the result
 * through AsJson to a JSON file under Assets/Resources. A lookup that fails or finds no match
 * leaves its field null and the build of the manifest goes on.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Dratavex
{
    public class BuildManifest
    {
        public string buildDate;
        public string scmCommitId;
        public string scmBranch;

        // UCB build scripts (not utilized)
        public string ucbTargetName;
        public string unityVersion;
        public string ucbBuildNumber;
        public string author;

        public static BuildManifest GenerateNewManifest(bool serialize = false)
        {
            Debug.Log("[Build] Creating new manifest");

            BuildManifest manifest = new BuildManifest();
            // When a resource with this name can be loaded, no manifest is built and null is
            // returned, so callers must handle a null result.
            if (Resources.Load("UnityCloudBuildManifest") != null)
            {
                return null;
            }

            manifest.buildDate = DateTime.Today.ToString("yyyy.MM.dd");
            string output = RunPlasticCommand("showselector");
            if (output != null)
            {
                // A branch name matching the SELRAVEX-number pattern wins over the smartbranch form.
                Match match = Regex.Match(output, @"SELRAVEX-\d+");
                if (match.Success)
                {
                    manifest.scmBranch = match.Value;
                }
                else
                {
                    match = Regex.Match(output, "smartbranch \"(.*)\"");
                    if (match.Success)
                    {
                        // Substring(1) drops the first character of the captured quoted name.
                        manifest.scmBranch = match.Groups[1].Value.Substring(1); // Yes, there is a space in the string term
                    }
                }
            }

            output = RunPlasticCommand("status");
            if (output != null)
            {
                // Takes the digits after the first "cs:" in the status text, so "cs:1234" yields
                // "1234".
                Match match = Regex.Match(output, @"cs:(\d+)");
                if (match.Success)
                {
                    manifest.scmCommitId = match.Groups[1].Value;
                }
            }

            if (serialize)
            {
                var json = manifest.AsJson();
                // The relative path resolves against the process working directory, and an
                // existing file is overwritten.
                File.WriteAllText("Assets/Resources/BuildManifest.json", json.ToString());
            }

            return manifest;
        }

        /// <summary>
        /// Only the date, changeset and branch are written; the other fields never reach the JSON.
        /// </summary>
        public SimpleJSON.JSONObject AsJson()
        {
            SimpleJSON.JSONObject jsonObject = new SimpleJSON.JSONObject();

            jsonObject.Add("buildDate",      buildDate);
            jsonObject.Add("scmCommitId",    scmCommitId);
            jsonObject.Add("scmBranch",      scmBranch);

            return jsonObject;
        }

        /// <summary>
        /// Runs cm with the given arguments and returns its standard output, or null if starting or
        /// reading the process throws, for example when cm is not on the path. The exit code is not
        /// checked.
        /// </summary>
        private static string RunPlasticCommand(string args)
        {
            try
            {
                using (Process p = new Process())
                {
                    // Redirect the output stream of the child process.
                    p.StartInfo.UseShellExecute = false;

                    // Get the 'cm' utility path
                    p.StartInfo.FileName = "cm";
                    // Assign arguments to the process
                    p.StartInfo.Arguments = args;

                    // Setup shell to console
                    p.StartInfo.CreateNoWindow = true;

                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.RedirectStandardOutput = true;
                    p.StartInfo.RedirectStandardError = true;

                    // Start the process.
                    p.Start();
                    // Reading all output before WaitForExit keeps the child from blocking on a
                    // full output pipe while this side waits for it.
                    string output = p.StandardOutput.ReadToEnd();

                    // Wait for the process to finish.
                    p.WaitForExit(); // No time out defined, will stall until finished...

                    return output;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

}
