// Starts the game as the start in example/ does, with fresh progress, and reads what it prints.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UniRx;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    readonly StringWriter output = new StringWriter();
    protected Host host;

    static Play() => Environment.SetEnvironmentVariable("PLAYER_PREFS", Path.Combine(Path.GetTempPath(), "tests-" + Environment.ProcessId + ".json"));

    protected Play()
    {
        Console.SetOut(output);
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        VPreferences.soundEnabled.Value = VPreferences.lightEnabled.Value = VPreferences.vibrationEnabled.Value = true;
        Restart();
    }

    /// <summary>Starts anew in the same process: statics that a new process would have fresh are reset.</summary>
    protected void Restart()
    {
        Engine.Reset();
        Application.quitting = false;
        VButton.listObject.Clear();
        ((IList)typeof(VSound).GetField("clips", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        host = new Host();
    }

    protected Scene S => host.scene;
    protected string Out => output.ToString();

    protected void Do(params string[] lines)
    {
        foreach (var line in lines) host.Do(line);
    }

    protected void Choose(int weapon) => Do("click play", "wait 0.5", "click weapon" + weapon, "wait 0.5");

    /// <summary>Chooses the weapon, opens all its parts and clicks the given ones in the part row, then closes the row.</summary>
    protected void Equip(int weapon, params string[] parts)
    {
        Choose(weapon);
        Saved(weapon).lockPart.Clear();
        Do("click parts");
        Do(parts.Select(x => "click " + x).ToArray());
        Do("click partBack", "wait 0.1");
    }

    protected static bool Active(string name) => GameObject.Find(name) != null;

    protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected DataWeapon Saved(int weapon) => S.build.dataSave.weaponDataList[weapon];

    public void Dispose() => Assert.DoesNotContain("Exception", Out);
}
