/*
 * The host's GUI part: the objects the launch prefabs held, the pointer click on a GUI object, the
 * keyboard's typed characters and the renderer's stand-in that prints the visible text of the
 * active screens.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using DeepThought;

public static partial class Program
{
    // The effect clips the scripts play by name (SoundManager.allSFXClips).
    static readonly string[] SoundEffects =
    {
        "Menu_Select_02", "Menu_HoverOver", "Menu_HoverOff", "Menu_Back_02", "Menu_Locked", "Menu_Award",
        "Buy", "HUD_Start321", "HUD_StartRip", "HUD_Chi", "Chi_Pickup", "Obj_Tree_01", "Obj_Tree_02", "Obj_Crate_01",
        "Obj_Crate_02", "Obj_Rocks_01", "Obj_Rocks_02",
    };

    static GameObject[] LaunchPrefabs()
    {
        GameObject sound = EngineHost.CreatePrefab("SoundManager");
        SoundManager manager = sound.AddComponent<SoundManager>();
        manager.allSFXClips = Array.ConvertAll(SoundEffects, name => (AudioClip)Resources.Load("Sounds/" + name, typeof(AudioClip)));

        GameObject tickRelay = EngineHost.CreatePrefab("DeepThoughtTickRelayHandler");
        tickRelay.AddComponent<DeepThoughtTickRelayHandler>();

        return new GameObject[] { sound, tickRelay };
    }

    /// <summary>
    /// Moves the pointer to the centre of the object's screen rectangle (SCREEN/PATH), presses
    /// and releases there, a frame each; the GUI's own hit test decides what happens.
    /// </summary>
    public static void Click(string screenPath)
    {
        int slash = screenPath.IndexOf('/');
        GUIObject target = slash < 0 ? null : GUIObject.Find(screenPath.Substring(slash + 1), screenPath.Substring(0, slash));
        if (target == null)
        {
            Console.WriteLine("click: no GUI object " + screenPath);
            return;
        }
        Rect rect = target.screenBounds;
        EngineHost.SetMousePosition(rect.center.x, Screen.height - rect.center.y);
        EngineHost.Step();
        EngineHost.SetMouseButton(0, true);
        EngineHost.Step();
        EngineHost.SetMouseButton(0, false);
        EngineHost.Step();
    }

    /// <summary>
    /// Types the text in one frame, as Input.inputString; a text field clicked before takes it.
    /// </summary>
    public static void Type(string text)
    {
        EngineHost.SetInputString(text);
        EngineHost.Step();
    }

    /// <summary>
    /// The visible text of the active screens, one "SCREEN/PATH: text" line per text object
    /// that is shown with some alpha.
    /// </summary>
    public static List<string> ScreenLines()
    {
        List<string> lines = new List<string>();
        GUILayoutFacade layout = Facades<GUILayoutFacade>.Instance;
        List<Neuron> docks = new List<Neuron>();
        if (layout != null)
        {
            layout.getChildren("GUIScreenDock", docks);
        }
        foreach (GUIScreenDock dock in docks)
        {
            if (!dock.active)
            {
                continue;
            }
            List<GUIObject> objects = new List<GUIObject>();
            GUIObject.Collect(dock, objects);
            foreach (GUIObject o in objects)
            {
                if (o.HasTextData() && o.IsShown && o.ShownAlpha > 0 && o.textData.GetLocalisedText().Trim().Length > 0)
                {
                    lines.Add(o.getPath().Substring(layout.getPath().Length + 1) + ": " + o.textData.GetLocalisedText());
                }
            }
        }
        return lines;
    }

    static void PrintScreens()
    {
        foreach (string line in ScreenLines())
        {
            Console.WriteLine(line);
        }
    }
}
