/*
 * Base class for scene tests that points PlayerPrefs at a temp file, deletes the file before each
 * test, and wraps taps and label reads. Parallel tests are disabled because tests share the scene
 * and that file.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the example's scene as its Main does; each test starts with no PlayerPrefs file.
public abstract class SceneTest
{
    protected const string Dialog = Scene.Root + "/UserProtocol/";
    /// <summary>
    /// The process id in the name keeps separate test processes on separate files.
    /// </summary>
    protected static readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Environment.ProcessId + ".txt");
    protected string screen;

    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", PrefsPath);
        File.Delete(PrefsPath);
    }

    protected void Tap(string path)
    {
        screen = Scene.Run("tap " + path);
    }

    protected static string Text(string path)
    {
        return Scene.Find(path).GetComponent<UILabel>().text;
    }
}
