/*
 * The host's part: what the engine and the first scene would do. It builds the boot object as the
 * scene holds it (DeepThoughtBehaviour, GameApplicationBinder, GameSceneInitialise and FlowLoader,
 * their inspector fields set), activates it and steps frames, reading the player's input from
 * standard input, one command a line (see README.md). End of input quits.
 */
using System;
using System.Globalization;
using System.IO;

using UnityEngine;

public static partial class Program
{
    public const string START_LOCATION = "copyrightInfo";

    public static int Main(string[] args)
    {
        Boot();
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Run(line.Trim());
        }
        return 0;
    }

    /// <summary>
    /// Creates the boot object inactive, fills its fields as the scene would and activates it.
    /// </summary>
    public static GameObject Boot()
    {
        GameObject deepThought = new GameObject("DeepThought");
        deepThought.SetActive(false);

        DeepThoughtBehaviour behaviour = deepThought.AddComponent<DeepThoughtBehaviour>();
        behaviour.rootXml = Resources.Load("root", typeof(TextAsset)) as TextAsset;
        behaviour.preInitialisationPrefabs = new GameObject[0];
        behaviour.launchPrefabs = LaunchPrefabs();
        behaviour.delayedInitialisationPrefabs = new GameObject[0];
        behaviour.launchPrefabs_Web = new GameObject[0];
        behaviour.launchPrefabs_Mobile = new GameObject[0];

        GameApplicationBinder binder = deepThought.AddComponent<GameApplicationBinder>();
        binder.fonts = new FontPack[0];

        deepThought.AddComponent<GameSceneInitialise>();

        FlowLoader flowLoader = deepThought.AddComponent<FlowLoader>();
        flowLoader.flowXml = Resources.Load("Flow", typeof(TextAsset)) as TextAsset;
        flowLoader.startLocation = START_LOCATION;

        EngineHost.OnLevelLoad = BuildLevel;
        deepThought.SetActive(true);
        return deepThought;
    }

    /// <summary>
    /// Runs one input command: frames N, click SCREEN/PATH, type TEXT, key NAME, button NAME,
    /// axis NAME VALUE, screen, quit.
    /// </summary>
    public static void Run(string command)
    {
        string[] words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        switch (words[0])
        {
            case "frames":
                EngineHost.Step(words.Length > 1 ? int.Parse(words[1], CultureInfo.InvariantCulture) : 1);
                break;
            case "click":
                Click(words[1]);
                break;
            case "screen":
                PrintScreens();
                break;
            case "type":
                Type(command.Substring(words[0].Length).TrimStart());
                break;
            case "key":
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                EngineHost.SetKey(key, true);
                EngineHost.Step();
                EngineHost.SetKey(key, false);
                EngineHost.Step();
                break;
            case "button":
                EngineHost.SetButton(words[1], true);
                EngineHost.Step();
                EngineHost.SetButton(words[1], false);
                EngineHost.Step();
                break;
            case "axis":
                EngineHost.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("Unknown command: " + command);
                break;
        }
    }
}
