using GarrivoHost;

namespace Garrivo.Tests.Nyar;

/// <summary>Plays a Nyarlathotep server in the stand-in game: it answers each command the mod sends with the lines a test gives.</summary>
internal static class NyarServer
{
    /// <summary>A world where Nyar answered the version probe.</summary>
    public static GameHost Detected(bool admin, int api = 5)
    {
        var host = TestHost.Fresh();
        if (admin) host.AdminAuth();
        TestHost.Frames(45);
        host.ServerSays($"[NYAR:version] api={api} plugin=0.6.0 ready=1 admin={(admin ? 1 : 0)} enabled=1 stats=1");
        return host;
    }

    /// <summary>
    /// Runs frames for the given seconds; every command sent meanwhile is answered with the lines
    /// <paramref name="reply"/> gives, or, where it gives none, with a plain end (or ok for sub).
    /// </summary>
    public static void Serve(float seconds, Func<string, string[]> reply = null)
    {
        int handled = TestHost.Sent.Count;
        for (float t = 0; t < seconds; t += 0.1f)
        {
            TestHost.Frames(1);
            var sent = TestHost.Sent;
            for (; handled < sent.Count; handled++)
                foreach (string line in reply?.Invoke(sent[handled]) ?? Default(sent[handled]))
                    TestHost.ServerSays(line);
        }
    }

    /// <summary>Answers the commands that start with <paramref name="prefix"/> with the lines given, the rest as Default.</summary>
    public static Func<string, string[]> On(string prefix, params string[] lines)
        => cmd => cmd.StartsWith(prefix) ? lines : Default(cmd);

    public static string[] Default(string cmd)
    {
        string[] words = cmd.Split(' ');
        if (words.Length < 3 || words[1] != "api") return Array.Empty<string>();
        return words[2] == "sub"
            ? new[] { "[NYAR:ok] cmd=sub verb=on on=1" }
            : new[] { $"[NYAR:end] cmd={words[2]} page=1/1" };
    }
}
