// The start: builds the game's scene and runs it with typed commands, from standard input or from the files named.
// Usage: Host [--prefs FILE] [--seed N] [COMMAND-FILE ...]
using System;
using System.Collections.Generic;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        string prefs = "fleetbattle.prefs";
        int seed = Environment.TickCount;
        var files = new List<string>();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs") prefs = args[++i];
            else if (args[i] == "--seed") seed = int.Parse(args[++i]);
            else files.Add(args[i]);
        }
        var host = new Host(prefs, seed);
        Console.WriteLine("Ready. Commands: frames N, wait S, click NAME, toggle NAME, type NAME TEXT, stick X Y, release, ads finish|close|none, net on|off, banner 0|1, pause, resume S, show, quit");
        Host.Show();
        var input = files.Count > 0 ? new StringReader(string.Join("\n", files.ConvertAll(File.ReadAllText))) : Console.In;
        string line;
        while ((line = input.ReadLine()) != null)
        {
            if (line.Trim().Length > 0) Console.WriteLine("> " + line.Trim());
            if (!host.Run(line)) break;
        }
        Host.Server.Stop();
        return 0;
    }
}
