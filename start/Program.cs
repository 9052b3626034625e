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
    /// axis NAME VALUE, resize W H, screen, quit. A mistyped one is an unknown command.
    /// </summary>
    public static void Run(string command)
    {
        string[] words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        int count = 1, width = 0, height = 0;
        float value = 0f;
        KeyCode key = KeyCode.None;
        switch (words[0])
        {
            case "frames" when words.Length == 1 || int.TryParse(words[1], NumberStyles.None, CultureInfo.InvariantCulture, out count):
                EngineHost.Step(count);
                break;
            case "click" when words.Length > 1:
                Click(words[1]);
                break;
            case "screen":
                PrintScreens();
                break;
            case "type":
                Type(command.Substring(words[0].Length).TrimStart());
                break;
            case "key" when words.Length > 1 && Enum.TryParse(words[1], true, out key) && Enum.IsDefined(key):
                EngineHost.SetKey(key, true);
                EngineHost.Step();
                EngineHost.SetKey(key, false);
                EngineHost.Step();
                break;
            case "button" when words.Length > 1:
                EngineHost.SetButton(words[1], true);
                EngineHost.Step();
                EngineHost.SetButton(words[1], false);
                EngineHost.Step();
                break;
            case "axis" when words.Length > 2 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value):
                EngineHost.SetAxis(words[1], value);
                break;
            // The window resized by the user: the engine's screen size, then one frame.
            case "resize" when words.Length > 2 && int.TryParse(words[1], NumberStyles.None, CultureInfo.InvariantCulture, out width)
                && int.TryParse(words[2], NumberStyles.None, CultureInfo.InvariantCulture, out height):
                EngineHost.SetScreenSize(width, height);
                EngineHost.Step();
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
