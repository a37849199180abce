// The example that plays Unity's part: it builds the scene a Unity editor would hold, calls
// the behaviours in Unity's order and feeds them the keys of a key script on standard input:
//   N KEY...   hold these keys (KeyCode names) for N frames; "N" alone holds none
//   show       print what the last frame drew and the sound sources that are playing
//   overlay    open the Steam overlay (of the Steam stand-in)
//   # ...      a comment
// Each start of a sound or of music is printed with its frame; "quit" when the game quits.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Steamworks;

/// <summary>
/// Builds one scene and drives it frame by frame; the stubs keep their state in statics, so every
/// Scene resets them first.
/// </summary>
public class Scene
{
    // the AudioSources in the order Main.Start reads them
    static readonly string[] audioSources = { "sound", "motor1", "motor2", "motor3", "enemy1", "enemy2", "enemy3", "drift", "atstart", "crowd", "music" };

    public GameObject gameObject = new GameObject();
    public List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    public List<string> played = new List<string>();
    public int frame;

    public Scene()
    {
        // Static clock, keys and quit flag would otherwise carry over from an earlier Scene.
        Time.time = 0;
        Input.held.Clear();
        Application.quitRequested = false;
        // Replaces any earlier scene's handler, so starts are recorded only into this scene's
        // list, tagged with the current frame.
        AudioSource.started = (source, clip) => played.Add("frame " + frame + " " + source.name + ": " + clip.name);
        // The sources are added before any behaviour and in this order, since GetComponents
        // returns components in the order they were added.
        foreach (string name in audioSources)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.name = name;
            // A 30 s clip keeps isPlaying true for 1500 frames at 0.02 s per frame.
            source.clip = new AudioClip(name, 30f);
        }

        // The list order is also the order in which every message is called each frame, so Main
        // always runs first.
        Main main = add<Main>();
        add<MusicManager>();
        main.game1 = add<Game1>();
        main.skyline = add<Skyline>();
        main.strecke = add<Strecke>();
        main.hintergrund = add<Hintergrund>();
        main.mirrorTalk = add<MirrorTalk>();
        main.particles = add<Particles>();
        add<Blending>();
        add<Highscorescreen>();
        add<SteamManager>();
        add<SteamHelper>();
        main.RenderText = new RenderTexture("RenderText", 1280, 720);
        main.SpriteRenderMat = new Material();
        foreach (MonoBehaviour b in behaviours)
        {
            // Fields must be filled before Awake and Start, which may read them.
            placeholders(b);
        }

        call("Awake");
        call("Start");
    }

    T add<T>() where T : MonoBehaviour, new()
    {
        T b = gameObject.AddComponent<T>();
        behaviours.Add(b);
        return b;
    }

    // missing art: a blank placeholder named after its field
    static void placeholders(MonoBehaviour b)
    {
        foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // The tests look for the "256x128" size in the drawn lines.
            if (f.FieldType == typeof(Texture) || f.FieldType == typeof(Texture2D)) { f.SetValue(b, new Texture2D(f.Name, 256, 128)); }
            if (f.FieldType == typeof(AudioClip)) { f.SetValue(b, new AudioClip(f.Name, 30f)); }
            if (f.FieldType == typeof(Font)) { f.SetValue(b, new Font(f.Name)); }
            if (f.FieldType == typeof(Texture[]))
            {
                // The array must already exist with its length; only its entries are replaced.
                Texture[] all = (Texture[])f.GetValue(b);
                for (int i = 0; i < all.Length; i++) { all[i] = new Texture2D(f.Name + i, 256, 128); }
            }
        }
    }

    void call(string method)
    {
        foreach (MonoBehaviour b in behaviours)
        {
            // Behaviours without the method are skipped; NonPublic is needed because the messages
            // are mostly private.
            b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(b, null);
        }
    }

    // Unity's frame: FixedUpdate, Update and OnGUI (Repaint) of each behaviour
    public void run(int frames, params KeyCode[] keys)
    {
        // The same keys are held for every frame of this call.
        Input.held = new HashSet<KeyCode>(keys);
        for (int i = 0; i < frames && !Application.quitRequested; i++)
        {
            frame++;
            call("FixedUpdate");
            call("Update");
            Event.current.type = EventType.Repaint;
            call("OnGUI");
            // The clock advances after the frame: 50 frames make one second of sound time.
            Time.time += Time.fixedDeltaTime;
        }
    }

    public void end()
    {
        call("OnDestroy");
    }
}

public static class Program
{
    public static void Main()
    {
        Scene scene = new Scene();
        int printed = 0;
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) { continue; }
            if (words[0] == "show")
            {
                Console.WriteLine("frame " + scene.frame + " drew:");
                foreach (string drawn in Graphics.frame) { Console.WriteLine("  " + drawn); }
                Console.WriteLine("  playing: " + string.Join(" ", scene.gameObject.components.OfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.name)));
                continue;
            }
            if (words[0] == "overlay")
            {
                SteamFriends.ActivateGameOverlay("Friends");
                continue;
            }
            // An unknown key name or a non-number first word throws and ends the program.
            KeyCode[] keys = words.Skip(1).Select(k => Enum.Parse<KeyCode>(k)).ToArray();
            // One frame per call, so each start is printed right after its frame and a quit stops
            // at once.
            for (int i = int.Parse(words[0]); i > 0 && !Application.quitRequested; i--)
            {
                scene.run(1, keys);
                for (; printed < scene.played.Count; printed++) { Console.WriteLine(scene.played[printed]); }
            }
        }
        if (Application.quitRequested) { Console.WriteLine("quit"); }
        // OnDestroy runs after a quit as well as at the end of input.
        scene.end();
    }
}
