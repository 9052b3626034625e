/*
 * The host's GUI part: the objects the launch prefabs held, the pointer click on a GUI object and
 * the renderer's stand-in that prints the visible text of the active screens.
 */
using System;

using UnityEngine;

public static partial class Program
{
    static GameObject[] LaunchPrefabs()
    {
        return new GameObject[0];
    }

    static void Click(string screenPath)
    {
        Console.WriteLine("click: no GUI yet: " + screenPath);
    }

    static void PrintScreens()
    {
    }
}
