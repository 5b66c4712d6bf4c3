using System;
using System.Collections;
using System.Collections.Generic;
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

    public static void Boot()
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
            MethodInfo clear = field.Item2?.GetType().GetMethod("Clear", Type.EmptyTypes);
            if (clear != null && field.Item2 is IEnumerable)
            {
                clear.Invoke(field.Item2, null);
            }
        }
        PlayerPrefs.DeleteAll();
        Scenes.Register();
        Engine.LoadScene("Boot");
        Engine.Frame();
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
