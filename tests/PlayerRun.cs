// Runs the player program as a process, typing a script of commands, with its own data folder.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

static class PlayerRun
{
    // A fresh data folder; with the terms accepted, a start goes straight on to the menu.
    public static string NewDataDir(bool termsAccepted = false)
    {
        string dir = Directory.CreateTempSubdirectory("player").FullName;
        if (termsAccepted)
        {
            File.WriteAllText(Path.Combine(dir, "playerprefs.json"), "{\"pv\": 1}");
        }
        return dir;
    }

    // Element 0 is the output before the first command, element i the i-th command's line and output.
    public static string[] Run(string dataDir, params string[] script) => RunWith(new string[0], dataDir, script);

    // The same, with command-line arguments for the player.
    public static string[] RunWith(string[] args, string dataDir, params string[] script)
    {
        var info = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
        foreach (string arg in args)
        {
            info.ArgumentList.Add(arg);
        }
        info.Environment["DRONE_DATA_DIR"] = dataDir;
        using Process p = Process.Start(info);
        var output = new StringBuilder();
        p.OutputDataReceived += (_, e) =>
        {
            lock (output)
            {
                output.Append(e.Data == null ? "" : e.Data + "\n");
            }
        };
        p.BeginOutputReadLine();
        string Output()
        {
            lock (output)
            {
                return output.ToString();
            }
        }
        foreach (string line in script)
        {
            // The menu line asks the menu until its version check has passed; what it printed meanwhile joins the command before.
            for (var clock = Stopwatch.StartNew(); line == Menu && clock.ElapsedMilliseconds < 20000;)
            {
                int from = Output().Length;
                p.StandardInput.Write(VersionChecked + "\n");
                p.StandardInput.Flush();
                Match answer;
                while (!(answer = Regex.Match(Output()[from..], "> " + Regex.Escape(VersionChecked) + "\n(.*)\n")).Success && clock.ElapsedMilliseconds < 20000)
                {
                    Thread.Sleep(50);
                }
                if (answer.Groups[1].Value == "True")
                {
                    break;
                }
                Thread.Sleep(200);
            }
            p.StandardInput.Write(line + "\n");
        }
        p.StandardInput.Close();
        if (!p.WaitForExit(30000))
        {
            p.Kill(true);
        }
        p.WaitForExit();
        return Regex.Split("\n" + Output(), "\n> (?!" + Regex.Escape(VersionChecked) + ")");
    }

    // A line for a script that starts at the menu: the test goes on once the menu's version check has passed, since until then it
    // ignores a passcode (the player skips the line itself, a comment).
    public const string Menu = "# until the menu's version check has passed";

    public const string VersionChecked = "get MainMenu MainMenu._versionMatch";
}
