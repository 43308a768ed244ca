// Starts the game as the host does, on a new data folder, and captures what it logs.
using System;
using System.IO;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Run : IDisposable
{
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    public string Data { get; } = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public Run() { Console.SetOut(log); }

    public string Log { get { return log.ToString(); } }

    public Run Start()
    {
        FreshStatics();
        Host.Program.Start(Data, 1, false);
        return this;
    }

    /// <summary>What a new process starts with: the Facebook manager's session state empty and
    /// no listeners on the plug-ins' static events.</summary>
    static void FreshStatics()
    {
        foreach (string name in new[] { "IsLogged", "UserId", "UserName", "HasAccesToken", "AllInfoReady" })
        {
            PropertyInfo p = typeof(BravoFacebookManager).GetProperty(name, BindingFlags.Public | BindingFlags.Static);
            p.SetValue(null, p.PropertyType == typeof(bool) ? (object)false : null);
        }
        foreach (Type type in new[] { typeof(Prime31.FacebookManager), typeof(FyberPlugin.FyberCallback) })
            foreach (FieldInfo f in type.GetFields(BindingFlags.NonPublic | BindingFlags.Static))
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
    }

    /// <summary>What the host printed for these commands.</summary>
    public string Output(params string[] lines)
    {
        int from = log.ToString().Length;
        Commands(lines);
        return log.ToString().Substring(from);
    }

    public Run Commands(params string[] lines)
    {
        foreach (string line in lines) Host.Commands.Execute(line);
        return this;
    }

    public void Dispose()
    {
        Console.SetOut(console);
        if (Directory.Exists(Data)) Directory.Delete(Data, true);
    }
}
