using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as a person does: an empty save, the example's scenes, the boot scene. The engine
/// and the scripts keep their state in static fields, so every static field of the engine, the game
/// and the example is put back as it was before the first test.
/// </summary>
public static class Harness
{
    static List<Tuple<FieldInfo, object>> initial;

    /// <summary>What the game printed since the last Boot.</summary>
    public static StringWriter Log;

    public static void Boot(bool keepSave = false)
    {
        var fields = new[] { typeof(Engine), typeof(ObroVik.TTGameFlow), typeof(Scenes) }
            .SelectMany(t => t.Assembly.GetTypes())
            .Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral);
        initial = initial ?? fields.Select(f => Tuple.Create(f, f.GetValue(null))).ToList();
        foreach (var field in initial)
        {
            if (!field.Item1.IsInitOnly)
            {
                field.Item1.SetValue(null, field.Item2);
            }
            MethodInfo clear = field.Item2?.GetType().GetMethod("Clear", System.Type.EmptyTypes);
            if (clear != null && field.Item2 is IEnumerable)
            {
                clear.Invoke(field.Item2, null);
            }
        }
        TabTale.Plugins.PSDK.PSDKMgr.Instance = new TabTale.Plugins.PSDK.PSDKMgr();
        Log = new StringWriter();
        Console.SetOut(Log);
        if (!keepSave)
        {
            PlayerPrefs.DeleteAll();
        }
        Scenes.Register();
        Engine.LoadScene(Scenes.Boot);
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>Booted, voted, on the main menu.</summary>
    public static void Menu()
    {
        Boot();
        Type("click VoteForYannyButton");
    }

    /// <summary>On the main menu, Play clicked, the run in Play.</summary>
    public static void Play()
    {
        Menu();
        Type("click PlayButton");
        Until(() => Flow.State == ObroVik.TTGameFlow.GameState.Play, 2);
    }

    /// <summary>Runs frames until the condition holds or the seconds pass; says whether it held.</summary>
    public static bool Until(Func<bool> condition, float seconds)
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (!condition())
        {
            if (DateTime.Now > end)
            {
                return false;
            }
            Engine.Frame();
        }
        return true;
    }

    public static ObroVik.TTGameFlow Flow { get { return Find<ObroVik.TTGameFlow>(); } }
    public static ObroVik.TTHudManager Hud { get { return Find<ObroVik.TTHudManager>(); } }
    public static ObroVik.TTDataHolder Data { get { return Find<ObroVik.TTDataHolder>(); } }
    public static ObroVik.PlayerState Player { get { return Find<ObroVik.PlayerState>(); } }
    public static ObroVik.TTScoreManager Score { get { return Find<ObroVik.TTScoreManager>(); } }
    public static ObroVik.TTCurrencyManager Coins { get { return Find<ObroVik.TTCurrencyManager>(); } }

    /// <summary>A component on a prefab that the levels' waves reach, e.g. an enemy's behaviour.</summary>
    public static T WavePrefab<T>()
    {
        return Data.levelsData.levels.SelectMany(l => l.weightedWaves).SelectMany(w => w.wavePrefabs)
            .SelectMany(w => Enumerable.Range(0, w.transform.childCount).Select(i => w.transform.GetChild(i).GetComponent<RenvoBex.EnemySpawnPoint>().enemyPrefab))
            .Select(e => e.GetComponent<T>()).First(c => c != null);
    }

    /// <summary>Puts a projectile prefab onto the spinner, so the blade touches it.</summary>
    public static GameObject HitSpinnerWith(GameObject prefab)
    {
        var go = SimplePool.Spawn(prefab, Player.spinner.transform.position + new Vector3(0.5f, 0, 0), Quaternion.identity);
        Engine.Run(0.2f);
        return go;
    }

    public static GameObject Explosion
    {
        get { return WavePrefab<RenvoBex.BombBehaviour>().bombPrefab.GetComponent<RenvoBex.ThrownBombBehaviour>().explosionPrefab; }
    }

    public static bool Visible(string name)
    {
        var go = GameObject.Find(name);
        return go != null && go.activeInHierarchy;
    }

    /// <summary>Applies typed lines as the example does, a frame after each.</summary>
    public static void Type(params string[] lines)
    {
        foreach (string line in lines)
        {
            Commands.Apply(line);
            Engine.Frame();
        }
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }
}
