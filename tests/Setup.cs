using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in keeps static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a reset engine with its own data folder (save file and PlayerPrefs) and
/// collects the exceptions the engine logged while the game ran.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Exceptions = new List<string>();

    protected GameTest()
    {
        Engine.Reset();
        Engine.DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
        {
            Exceptions.Add(condition + "\n" + stackTrace);
        }
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
    }

    /// <summary>Sets a field the inspector would set, private or public, declared on the type or a base.</summary>
    protected static void Set(object target, string field, object value)
    {
        Field(target.GetType(), field).SetValue(target, value);
    }

    protected static T Get<T>(object target, string field)
    {
        return (T)Field(target.GetType(), field).GetValue(target);
    }

    static FieldInfo Field(Type type, string name)
    {
        for (; type != null; type = type.BaseType)
        {
            FieldInfo f = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                return f;
            }
        }
        throw new MissingFieldException(name);
    }
}
