// Runs the server stand-in as a process on free ports, with a temporary copy of its data folder, capturing its output.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

sealed class ServerRun : IDisposable
{
    readonly Process process;
    readonly StringBuilder output = new StringBuilder();
    readonly ManualResetEventSlim ready = new ManualResetEventSlim();

    public int HttpPort { get; } = FreePort();
    public int SfsPort { get; } = FreePort();

    // The copy of stubs/Server/data that this server reads; edits take effect on the next request.
    public string DataDir { get; } = Directory.CreateTempSubdirectory("server").FullName;

    // What the private-server popup takes: 127.0.0.1:PORT.
    public string Address => "127.0.0.1:" + HttpPort;

    // Everything the server printed so far.
    public string Output
    {
        get
        {
            lock (output)
            {
                return output.ToString();
            }
        }
    }

    public ServerRun()
    {
        string source = Assembly.Load("Server").GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "DataDir").Value;
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(DataDir, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        var info = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Server.dll"), "--http", HttpPort.ToString(), "--sfs", SfsPort.ToString(), "--data", DataDir })
        {
            info.ArgumentList.Add(arg);
        }
        process = Process.Start(info);
        process.OutputDataReceived += (_, e) =>
        {
            lock (output)
            {
                output.AppendLine(e.Data);
            }
            if (e.Data == null || e.Data.StartsWith("HTTP on "))
            {
                ready.Set();
            }
        };
        process.BeginOutputReadLine();
        ready.Wait(15000);
    }

    // Replaces text in a data file of this server (e.g. Edit("http.json", "\"flag\": 0", "\"flag\": 1")); the next request reads it.
    public void Edit(string file, string from, string to)
    {
        string path = Path.Combine(DataDir, file);
        string text = File.ReadAllText(path);
        if (!text.Contains(from))
        {
            throw new ArgumentException($"{file} has no {from}");
        }
        File.WriteAllText(path + ".new", text.Replace(from, to));
        File.Move(path + ".new", path, true);
    }

    // Waits until the server has printed text; false after the timeout.
    public bool WaitFor(string text, int milliseconds = 15000)
    {
        var clock = Stopwatch.StartNew();
        while (!Output.Contains(text))
        {
            if (clock.ElapsedMilliseconds > milliseconds)
            {
                return false;
            }
            Thread.Sleep(50);
        }
        return true;
    }

    // A PlayerRun data folder with the terms accepted and the private server set to this server.
    public string PlayerDataDir()
    {
        string dir = PlayerRun.NewDataDir();
        File.WriteAllText(Path.Combine(dir, "playerprefs.json"), $"{{\"pv\": 1, \"privateServerSelected\": 1, \"serverip\": \"{Address}\"}}");
        return dir;
    }

    // A line on the server's console (pub, ext, rv, users).
    public void Type(string line)
    {
        process.StandardInput.WriteLine(line);
        process.StandardInput.Flush();
    }

    public void Dispose()
    {
        if (!process.HasExited)
        {
            process.Kill(true);
        }
        process.WaitForExit();
        process.Dispose();
        Directory.Delete(DataDir, true);
    }

    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }
}
