using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Drives the host as a player does: a fresh world and game state, typed commands, and what the
/// game printed.
/// </summary>
public static class Play
{
    private static StringWriter output = new StringWriter();

    /// <summary>Resets the world and the game's static state, then starts the host on Main.</summary>
    public static void Boot()
    {
        TutorialEvent.TutorialLevel = 0;
        output = new StringWriter();
        Console.SetOut(output);
        Program.Boot();
    }

    /// <summary>Boots, then starts scene Egloo or Tutorial from the title's button.</summary>
    public static void Enter(string button)
    {
        Boot();
        Do($"click {button}", "wait 12");
    }

    /// <summary>Sets the penguin down at a place in the level, standing still.</summary>
    public static void Place(float x, float y = 0.4f)
    {
        GameObject penguin = Get("Penguin");
        penguin.transform.position = new Vector3(x, y);
        penguin.GetComponent<Rigidbody2D>().linearVelocity = Vector2.zero;
    }

    /// <summary>Walks the penguin to x with A or D, then lets it settle.</summary>
    public static void WalkTo(float x)
    {
        float from = Get("Penguin").transform.position.x;
        string key = x < from ? "A" : "D";
        Do($"press {key}", $"wait {Math.Abs(x - from) / 3f}", $"release {key}", "wait 0.2");
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Program.Execute(command);
    }

    /// <summary>What the game printed since the last call.</summary>
    public static string Printed()
    {
        string text = output.ToString();
        output.GetStringBuilder().Clear();
        return text;
    }

    /// <summary>How many times a text stands in what was printed.</summary>
    public static int Count(string printed, string text) => printed.Split(text).Length - 1;

    public static string Scene => SceneManager.GetActiveScene().name;

    public static GameObject Get(string name) => GameObject.Find(name);

    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>A serialized or private field of a game object's script.</summary>
    public static T Field<T>(object target, string field) => (T)SceneBuilder.FieldOf(target, field).GetValue(target);
}
