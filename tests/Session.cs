using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Engine state is global: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A Play session from a clean save: the showroom is open, commands run as typed.</summary>
public abstract class Session : IDisposable
{
    readonly StringWriter output = new StringWriter();
    protected Host host;

    protected Session()
    {
        PlayerPrefs.DeleteAll();
        Console.SetOut(output);
        host = new Host();
    }

    /// <summary>Runs the commands and returns what Play printed for them.</summary>
    protected string Run(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (var command in commands) host.Run(command);
        return output.ToString();
    }

    // Leaves the showroom loaded, so the next session's load saves nothing.
    public void Dispose()
    {
        SceneManager.LoadScene("MainMenu");
        Engine.Frames(1);
        PlayerPrefs.DeleteAll();
    }
}
