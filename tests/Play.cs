using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One run of the game through the example's scene, in a folder of its own (for the Steam stand-in's file).
public class Play : IDisposable
{
    public Scene scene;

    public Play(string user = "Ann", bool steamOff = false, string steamFile = null)
    {
        // A fresh temporary folder per run keeps each test's steam_standin.txt apart; current
        // folder and environment are process-wide, which is why parallel test runs are switched
        // off above.
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("oceandrive").FullName);
        if (steamFile != null) { File.WriteAllText("steam_standin.txt", steamFile); }
        Environment.SetEnvironmentVariable("OCEANDRIVE_STEAM_USER", user);
        // Null removes the variable, so steamOff from an earlier run never carries over.
        Environment.SetEnvironmentVariable("OCEANDRIVE_STEAM_OFF", steamOff ? "1" : null);
        scene = new Scene();
    }

    public void Dispose() { scene.end(); }

    public Strecke race { get { return Main.Instance.strecke; } }

    // a test that waits for the race longer than this has found it stuck
    public void run(int frames, params KeyCode[] keys) { Assert.InRange(scene.frame, 0, 30000); scene.run(frames, keys); }

    /// <summary>
    /// One frame held, then one released, so two presses of the same key in a row count as two
    /// presses.
    /// </summary>
    public void press(KeyCode key) { run(1, key); run(1); }

    /// <summary>
    /// The trailing space keeps a name from also matching longer names that start with it.
    /// </summary>
    public List<string> drawn(string what) { return Graphics.frame.FindAll(d => d.StartsWith(what + " ")); }

    public List<string> played(string clip) { return scene.played.FindAll(p => p.EndsWith(": " + clip)); }

    // from the title to the main menu, ready for keys
    public void toMenu() { press(KeyCode.Return); run(910); }

    // main menu entry 0, then the three setup screens (each choice: Right that many times, then A)
    public void startRace(int driver, int gear, int comic)
    {
        toMenu();
        press(KeyCode.Return);
        run(100);
        foreach (int choice in new[] { driver, gear, comic })
        {
            for (int i = 0; i < choice; i++) { press(KeyCode.RightArrow); }
            press(KeyCode.Return);
            run(70);
        }
        run(70);
    }

    // full gas, steering back to the middle of the road
    public void drive(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            // Within ±0.05 of the middle it drives straight, so it does not swing from side to
            // side every frame.
            if (race.playerX > 0.05f) { run(1, KeyCode.UpArrow, KeyCode.LeftArrow); }
            else if (race.playerX < -0.05f) { run(1, KeyCode.UpArrow, KeyCode.RightArrow); }
            else { run(1, KeyCode.UpArrow); }
        }
    }
}
