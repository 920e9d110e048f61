using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// Runs the example as its own process, so each launch starts from a fresh program state, with
/// its PlayerPrefs file and working folder in <see cref="Folder"/>.
/// </summary>
public class Game
{
    public string Folder { get; } = Directory.CreateTempSubdirectory().FullName;
    public List<string> Lines { get; private set; }

    public List<string> Statuses => Lines.Where(line => line.StartsWith("screens:")).ToList();
    public string Last => Statuses.Last();
    public string Prefs => File.ReadAllText(Path.Combine(Folder, "prefs.txt"));

    /// <summary>
    /// Commands are separated by ';'. A later call on the same game is a relaunch.
    /// </summary>
    public Game Launch(string commands, int seed = 1)
    {
        var start = new ProcessStartInfo("dotnet", $"\"{typeof(Program).Assembly.Location}\" {seed}")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            WorkingDirectory = Folder
        };
        start.Environment["PLAYERPREFS_FILE"] = Path.Combine(Folder, "prefs.txt");
        using var process = Process.Start(start);
        process.StandardInput.Write(commands.Replace(";", "\n") + "\n");
        process.StandardInput.Close();
        Lines = process.StandardOutput.ReadToEnd().Split('\n').Select(line => line.TrimEnd('\r')).ToList();
        process.WaitForExit();
        return this;
    }

    public static Game Play(string commands, int seed = 1)
    {
        return new Game().Launch(commands, seed);
    }

    public static float Number(string status, string label)
    {
        return float.Parse(Regex.Match(status, Regex.Escape(label) + @" (-?[\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
    }

    public static string Screens(string status)
    {
        return status.Substring(0, status.IndexOf(" |"));
    }
}
