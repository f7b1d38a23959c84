using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test builds the scene that example/ plays, on a saves file of its own, and drives
/// it with the start's commands; what the stand-ins print is kept in Output.</summary>
public abstract class SceneTest : IDisposable
{
    static readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    protected readonly string prefsFile = Path.GetTempFileName();
    protected Scene scene;

    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", prefsFile);
        PlayerPrefs.Reload();
        UnityEngine.Random.InitState(7);
        Console.SetOut(output);
    }

    /// <summary>Builds the scene; saves say the tutorial was played, unless this is a first run.</summary>
    protected void Load(bool firstRun = false)
    {
        if (!firstRun)
        {
            SaveManager.Initialise();
            SaveManager.TutorialPlayed = true;
        }
        scene = Scene.Build();
    }

    protected void Start(bool firstRun = false)
    {
        Load(firstRun);
        Engine.Run(0.5f);
    }

    /// <summary>A second run of the program on the same saves file.</summary>
    protected void Restart()
    {
        Engine.Unload();
        PlayerPrefs.Reload();
        Start();
    }

    protected void Do(params string[] commands)
    {
        foreach (string c in commands) Commands.Run(scene, c);
    }

    protected string Screen => Commands.Show(scene);
    protected string Output => output.ToString();
    protected Vector3 PlayerAt => scene.player.transform.position;

    /// <summary>Places the first template of a tier at a point and starts its objects.</summary>
    protected static LevelTemplate Activate(Transform tier, Vector3 at)
    {
        var template = tier.GetChild(0).GetComponent<LevelTemplate>();
        template.gameObject.SetActive(true);
        template.transform.position = at;
        template.Initialise();
        return template;
    }

    /// <summary>Puts an obstacle on the player, as meeting it does.</summary>
    protected void Meet(Component obstacle)
    {
        obstacle.transform.position = PlayerAt;
        Engine.Frame();
    }

    public virtual void Dispose()
    {
        Engine.Unload();
        Console.SetOut(console);
        File.Delete(prefsFile);
    }
}
