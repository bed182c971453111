using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A scene built by player/ and driven by typed commands, as the program does it.
/// </summary>
class Session
{
    readonly Runner runner;
    readonly StringWriter log = new StringWriter();

    public Session(string scene)
    {
        runner = new Runner(scene);
    }

    public string Log
    {
        get { return log.ToString(); }
    }

    public Session Type(params string[] commands)
    {
        var stdout = Console.Out;
        Console.SetOut(log);
        try
        {
            foreach (var command in commands)
            {
                runner.Run(command);
            }
        }
        finally
        {
            Console.SetOut(stdout);
        }
        return this;
    }

    public GameObject this[string name]
    {
        get { return runner.Scene.Find(name); }
    }

    public T Get<T>(string name)
    {
        return this[name].GetComponent<T>();
    }

    public string Text(string name)
    {
        return Get<UnityEngine.UI.Text>(name).text;
    }
}
