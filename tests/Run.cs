// Starts the game as the host does, on a new data folder, and captures what it logs.
using System;
using System.IO;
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
        Host.Program.Start(Data, 1, false);
        return this;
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
