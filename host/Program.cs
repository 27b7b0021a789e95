using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start of the game: it does the engine's part. It registers the scene builders, loads Main,
/// then runs the player's commands from standard input until the input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Boot();
        string line;
        while (!World.QuitRequested && (line = Console.ReadLine()) != null)
            Execute(line);
    }

    /// <summary>A fresh world with the builders registered and Main loaded and started.</summary>
    public static void Boot()
    {
        World.Reset();
        SceneManager.Register("Main", MainScene.Build);
        SceneManager.Register("Egloo", EglooScene.Build);
        SceneManager.Register("Tutorial", TutorialScene.Build);
        SceneManager.LoadScene("Main");
        World.Step();
        World.Step();
    }

    /// <summary>press KEY, release KEY, wait SECONDS, click NAME, slide NAME VALUE or show.</summary>
    public static void Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;

        KeyCode key = default;
        float number = 0f;
        bool keyGiven = words.Length == 2 && Enum.TryParse(words[1], out key);
        bool numberGiven = float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        switch (words[0])
        {
            case "press" when keyGiven:
                Input.Press(key);
                break;
            case "release" when keyGiven:
                Input.Release(key);
                break;
            case "wait" when numberGiven && words.Length == 2:
                World.Run(number);
                break;
            case "click" when words.Length == 2:
                Button button = GameObject.Find(words[1])?.GetComponent<Button>();
                if (button == null || !button.interactable)
                    Console.WriteLine($"click: no active button {words[1]}");
                else
                    button.onClick.Invoke();
                break;
            case "slide" when numberGiven && words.Length == 3:
                Slider slider = GameObject.Find(words[1])?.GetComponent<Slider>();
                if (slider == null)
                    Console.WriteLine($"slide: no active slider {words[1]}");
                else
                    slider.value = number;
                break;
            case "show":
                Console.Write(ScreenView.Render());
                break;
            default:
                Console.WriteLine($"unknown command: {line}");
                break;
        }
    }
}
