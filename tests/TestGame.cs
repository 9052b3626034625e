/*
 * Test helper: a fresh engine with its own PlayerPrefs file, the game booted by the start's own
 * Boot and stepped until the boot has finished (or on to the main menu), the log lines seen since,
 * and GUI objects found by the start's "Screen/path" names.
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

    // The files the test made (temporary files, a bundle it wrote), removed by RemoveFiles.
    static readonly List<string> _made = new List<string>();

    static TestGame()
    {
        EngineHost.LogReceived += (type, message) => Logs.Add(message);
    }

    /// <summary>
    /// A PlayerPrefs file of its own; two boots with the same one are two starts on one machine.
    /// </summary>
    public static string NewPrefsPath()
    {
        return NewTempPath("prefs-", ".txt");
    }

    /// <summary>
    /// A path of its own in the temporary folder, removed with the test's other files.
    /// </summary>
    public static string NewTempPath(string prefix, string extension)
    {
        return Made(Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N") + extension));
    }

    /// <summary>
    /// A file the test makes at that path, removed with the test's other files.
    /// </summary>
    public static string Made(string path)
    {
        _made.Add(path);
        return path;
    }

    /// <summary>
    /// Removes the files the test made.
    /// </summary>
    public static void RemoveFiles()
    {
        foreach (string path in _made)
        {
            File.Delete(path);
        }
        _made.Clear();
    }

    /// <summary>
    /// A fresh engine and PlayerPrefs file; no game yet.
    /// </summary>
    public static void Reset(string prefsPath = null)
    {
        EngineHost.Reset();
        EngineHost.PlayerPrefsPath = prefsPath ?? NewPrefsPath();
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

    /// <summary>
    /// Boots the game and lets the splash run on to the main menu, where the save is loaded.
    /// </summary>
    public static void BootToIntro(string prefsPath = null)
    {
        Boot(prefsPath);
        GlobalInGameData.ResetGameData();
        for (int frame = 0; frame < 400 && Facades<FlowFacade>.Instance.CurrentLocation != "Intro"; frame++)
        {
            EngineHost.Step();
        }
        EngineHost.Step();
        Assert.Equal("Intro", Facades<FlowFacade>.Instance.CurrentLocation);
    }

    /// <summary>
    /// A GUI object named as the start's click names it: "Screen/path".
    /// </summary>
    public static GUIObject Find(string screenPath)
    {
        int slash = screenPath.IndexOf('/');
        return GUIObject.Find(screenPath.Substring(slash + 1), screenPath.Substring(0, slash));
    }
}

/// <summary>
/// The test classes: xunit disposes the class after each test, which removes the files it made.
/// </summary>
public abstract class GameTests : IDisposable
{
    public void Dispose()
    {
        TestGame.RemoveFiles();
    }
}
