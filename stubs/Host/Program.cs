// The host's console: loads Garrivo.dll from beside itself, joins a world and runs frames in real
// time while reading commands from standard input ("wait <seconds>" lets frames run first).
// With --emberglass, the Emberglass client mod stand-in is loaded first, as if installed.
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using BepInEx.Logging;
using GarrivoHost;
using UnityEngine;

ManualLogSource.Logged += (level, source, text) => Console.WriteLine($"[{level,-7}:{source}] {text}");
var host = new GameHost();
if (args.Contains("--emberglass")) GameHost.LoadEmberglass();
GameHost.LoadPlugins(Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "Garrivo.dll")));
host.Join();
Console.WriteLine("In a world as Player. Type 'help' for the commands.");

var input = new BlockingCollection<string>();
new Thread(() => { string l; while ((l = Console.ReadLine()) != null) input.Add(l); input.CompleteAdding(); }) { IsBackground = true }.Start();

var clock = Stopwatch.StartNew();
double waitUntil = 0;
while (true)
{
    Time.realtimeSinceStartup = (float)clock.Elapsed.TotalSeconds;
    if (Time.realtimeSinceStartup >= waitUntil && input.TryTake(out string line))
    {
        string[] parts = line.Trim().Split(' ', 2);
        if (parts[0] == "wait") waitUntil = Time.realtimeSinceStartup + double.Parse(parts.Length > 1 ? parts[1] : "1", CultureInfo.InvariantCulture);
        else if (!host.Run(line)) break;
    }
    else if (input.IsCompleted && Time.realtimeSinceStartup >= waitUntil) break;
    host.Frame();
    Thread.Sleep(16);
}
