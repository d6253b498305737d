using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Base of the tests: a fresh engine with the example's scenes, commands typed as in the example,
/// and what the game printed (sounds, log lines).
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly TextWriter _console = Console.Out;
    private readonly StringWriter _output = new StringWriter();

    protected GameTest()
    {
        Engine.Reset();
        EventManager.Clear();
        UnityEngine.Random.InitState(7);
        Scenes.Register();
        Console.SetOut(_output);
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        Engine.Reset();
        EventManager.Clear();
    }

    /// <summary>What was printed since the last call.</summary>
    protected string Output()
    {
        string text = _output.ToString();
        _output.GetStringBuilder().Clear();
        return text;
    }

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    /// <summary>Runs example commands, one a line.</summary>
    protected static void Type(params string[] commands)
    {
        foreach (var command in commands) Program.Run(command.Split(' '));
    }

    /// <summary>The game scene with the dog woken by a first click.</summary>
    protected static Player StartGame()
    {
        Load("GameScene");
        Type("click 500 500");
        return Dog;
    }

    protected static Player Dog => UnityEngine.Object.FindObjectOfType<Player>();
    protected static State DogState => Dog.PlayerStateMachine.CurrentState;
    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    protected static T[] FindAll<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();
    protected static string Activity => Get<TMPro.TMP_Text>(Find<HUDActivityManager>(), "_currentActivityField").text;

    /// <summary>Reads a private field, as the inspector would show it.</summary>
    protected static T Get<T>(object target, string field) => Scenes.Get<T>(target, field);

    /// <summary>The screen pixel over a world point (the main camera looks straight down).</summary>
    protected static string Pixel(Vector3 world)
    {
        var p = Camera.main.WorldToScreenPoint(world);
        return Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y);
    }

    protected static InteractableBaseAction Item(string name) =>
        FindAll<InteractableBaseAction>().First(i => i.InteractableItem != null && i.InteractableItem.name == name);
}
