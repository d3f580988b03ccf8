// Runs the player program as a process, typing a script of commands, with its own data folder.
using System;
using System.Diagnostics;
using System.IO;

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
        p.StandardInput.Write(string.Join("\n", script) + "\n");
        p.StandardInput.Close();
        var output = p.StandardOutput.ReadToEndAsync();
        if (!p.WaitForExit(30000))
        {
            p.Kill(true);
        }
        return ("\n" + output.Result).Split("\n> ");
    }
}
