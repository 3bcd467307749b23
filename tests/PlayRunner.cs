using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;

namespace Game.Tests
{
    /// <summary>
    /// Runs the start program as its own process with a command script and a fresh save folder,
    /// as a player would: what it prints and what it saves are what the tests read.
    /// </summary>
    public sealed class PlayRunner
    {
        public string DataPath { get; } = Path.Combine(Path.GetTempPath(), "climber-play-" + Guid.NewGuid().ToString("N"));

        public string PrefsText
        {
            get
            {
                string file = Path.Combine(DataPath, "playerprefs.json");
                return File.Exists(file) ? File.ReadAllText(file) : "";
            }
        }

        /// <summary>Adds or replaces saved prefs before the next run, as if an earlier run had saved them.</summary>
        public void SetPrefs(params (string Key, object Value)[] prefs)
        {
            JsonObject values = PrefsText == "" ? new JsonObject() : JsonNode.Parse(PrefsText).AsObject();
            foreach (var pref in prefs)
            {
                values[pref.Key] = pref.Value is int i ? JsonValue.Create(i) : JsonValue.Create((string)pref.Value);
            }
            Directory.CreateDirectory(DataPath);
            File.WriteAllText(Path.Combine(DataPath, "playerprefs.json"), values.ToJsonString());
        }

        public string Run(params string[] commands)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "play.dll"));
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.Environment["UNITY_PERSISTENT_DATA_PATH"] = DataPath;
            using (Process process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                process.StandardInput.Write(string.Join("\n", commands) + "\n");
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output + error.Result;
            }
        }
    }
}
