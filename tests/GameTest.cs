global using System;
global using System.IO;
global using System.Linq;
global using System.Reflection;
global using Bumperball.Controllers;
global using Bumperball.Managers;
global using Bumperball.Services;
global using Bumperball.UI.ThemeSelection;
global using Host;
global using UnityEngine;
global using UnityEngine.Purchasing;
global using UnityEngine.UI;
global using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs the scene the start builds, through the start's own commands; stand-ins print to Output.
public abstract class GameTest {
    private readonly StringWriter output = new StringWriter();

    protected GameTest() {
        PlayerPrefs.DeleteAll();
        AudioListener.volume = 1;
        Application.systemLanguage = SystemLanguage.English;
        Console.SetOut(output);
    }

    protected string Output { get { return output.ToString(); } }

    protected static void Run(params string[] commands) {
        foreach (string command in commands) {
            Session.Run(command);
        }
    }

    protected static GameObject Find(string name) { return Scene.Find(name); }
    protected static T Get<T>() { return Scene.Get<T>(); }
    protected static string Text(string name) { return Find(name).GetComponent<Text>().text; }
    protected static bool Shown(string name) { return Find(name).activeSelf; }
    protected static Rigidbody2D Ball { get { return GameManager.Ball.GetComponent<Rigidbody2D>(); } }

    protected static object Field(object target, string name) {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    // Starts the app, past the tutorial unless it is wanted.
    protected static void Start(bool tutorial = false) {
        if (!tutorial) {
            PlayerPrefs.SetInt("tutorialPassed", 1);
        }
        Session.Start();
    }

    // A game whose ball is slung straight up as far as it goes.
    protected static void Launch() { Run("click GameManager StartGame", "down 360 384", "move 360 0", "up"); }

    // A game, from the game over screen's retry button, whose ball barely rises and falls to the ground.
    protected static void ShortGame() { Run("click gameOverScreen SetActive false", "click GameManager StartGame", "down 360 384", "move 360 380", "up", "wait 1.5"); }
}
