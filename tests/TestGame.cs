/*
 * Test helper: a fresh engine with its own PlayerPrefs file, the game booted by the start's own
 * Boot and stepped until the boot has finished, and the log lines seen since.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestGame
{
    public static readonly List<string> Logs = new List<string>();

    static TestGame()
    {
        EngineHost.LogReceived += (type, message) => Logs.Add(message);
    }

    /// <summary>
    /// A fresh engine and PlayerPrefs file; no game yet.
    /// </summary>
    public static void Reset(string prefsPath = null)
    {
        EngineHost.Reset();
        EngineHost.PlayerPrefsPath = prefsPath ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
        Logs.Clear();
    }

    /// <summary>
    /// Boots the game as the start does and steps frames until the boot has finished.
    /// </summary>
    public static DeepThoughtRoot Boot(string prefsPath = null)
    {
        Reset(prefsPath);
        Program.Boot();
        for (int frame = 0; frame < 100 && !Logs.Contains("DeepThoughtBehaviour::~LoadPrefabs()"); frame++)
        {
            EngineHost.Step();
        }
        Assert.Contains("DeepThoughtBehaviour::~LoadPrefabs()", Logs);
        return DeepThoughtBehaviour.Instance.RootNeuron;
    }
}
