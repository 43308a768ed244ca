// Starts the game as the host does, on a new data folder, and captures what it logs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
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

    /// <summary>What a new process starts with: the Facebook manager's session state empty, no
    /// listeners on the plug-ins' static events and no drones counted.</summary>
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
        typeof(FlyingEnemy).GetField("enabledEnemies", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
    }

    /// <summary>The menu of a game past the tutorial (a new save would start in it, its lessons
    /// stopping the robot until their swipe), without the power-ups the tutorial game makes.</summary>
    public Run PastTheTutorial()
    {
        Commands("wait 3");
        Blackboard.Instance.saveData.showTutorialsaved = false;
        Blackboard.Instance.saveData.extraPowerUp = new Dictionary<string, float>();
        return this;
    }

    /// <summary>A game past the tutorial, running after the intro.</summary>
    public RunbotPlayer Running()
    {
        PastTheTutorial().Commands("click Button Play", "wait 12");
        return GameObject.FindWithTag("Player").GetComponent<RunbotPlayer>();
    }

    /// <summary>The track's own obstacles and pick-ups put away, so that only those a test places are met.</summary>
    public static void ClearTrack()
    {
        foreach (AbstractTrackElement element in UnityEngine.Object.FindObjectsOfType<AbstractTrackElement>())
            element.gameObject.SetActive(false);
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
        // The world goes with its test: what its objects record as they are destroyed is not the next test's.
        UnityEngine.Headless.Player.Reset(Data, 1, false);
        Console.SetOut(console);
        if (Directory.Exists(Data)) Directory.Delete(Data, true);
    }
}
