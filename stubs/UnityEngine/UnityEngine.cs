// Stand-in for the Unity engine (namespace UnityEngine), which no registry serves.
// It holds only the members that the game's scripts call. Drawing is recorded as text
// into the current frame (Graphics.frame) instead of being rendered, with the part of the
// texture ("from", in 0-1 texture coordinates) where one is given; sounds are timed
// by their clip's length against Time.time; Input answers from the keys held this frame.
// The scene and the frame loop, Unity's other part, are in example/Program.cs.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public class GameObject
    {
        public List<Component> components = new List<Component>();

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }
    }

    public class Component
    {
        public GameObject gameObject;
        public string name = "";

        public T GetComponent<T>() where T : Component
        {
            T[] all = GetComponents<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            return gameObject.components.FindAll(c => c is T).ConvertAll(c => (T)c).ToArray();
        }
    }

    public class MonoBehaviour : Component { }

    public class Texture
    {
        public string name;
        public int width;
        public int height;

        public Texture(string name, int width, int height)
        {
            this.name = name;
            this.width = width;
            this.height = height;
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(string name, int width, int height) : base(name, width, height) { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(string name, int width, int height) : base(name, width, height) { }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Font
    {
        public string name;

        public Font(string name) { this.name = name; }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }

        public void Set(float x, float y, float width, float height)
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }

        /// <summary>
        /// Prints x,y widthxheight with at most one decimal, unlike Unity's Rect.ToString, which
        /// labels each value as x:, y:, width: and height:; the tests compare these strings.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:0.#},{1:0.#} {2:0.#}x{3:0.#}", x, y, width, height);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "rgba({0:0.##},{1:0.##},{2:0.##},{3:0.##})", r, g, b, a);
        }
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIContent
    {
        public string text = "";
    }

    public class GUIStyle
    {
        public int fontSize;
        public Font font;
        public bool stretchWidth = true;
        public bool stretchHeight;
        public GUIStyleState normal = new GUIStyleState();

        // An estimate: a glyph is about half the font size wide, a line 1.2 times as high.
        public Vector2 CalcSize(GUIContent content)
        {
            return new Vector2(content.text.Length * fontSize * 0.5f, fontSize * 1.2f);
        }
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style)
        {
            Graphics.frame.Add("text \"" + text + "\" " + position + " " + style.normal.textColor);
        }
    }

    public static class Graphics
    {
        // What the current frame drew, in order; GL.Clear starts the next frame.
        public static List<string> frame = new List<string>();

        public static void DrawTexture(Rect screenRect, Texture texture)
        {
            frame.Add(texture.name + " " + screenRect);
        }

        public static void DrawTexture(Rect screenRect, Texture texture, Material mat)
        {
            frame.Add(texture.name + " " + screenRect + " " + mat.color);
        }

        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder)
        {
            frame.Add(texture.name + " " + screenRect + " from " + sourceRect);
        }

        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat)
        {
            frame.Add(texture.name + " " + screenRect + " from " + sourceRect + " " + mat.color);
        }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
            Graphics.frame = new List<string>();
        }

        /// <summary>
        /// PushMatrix, PopMatrix and LoadPixelMatrix do nothing here; in Unity they change the
        /// matrices used for GL drawing.
        /// </summary>
        public static void PushMatrix() { }

        public static void PopMatrix() { }

        public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
    }

    public enum EventType { Repaint }

    public class Event
    {
        public static Event current = new Event();
        public EventType type = EventType.Repaint;
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
        // The clock that sounds are timed by; the frame loop advances it.
        public static float time;
    }

    /// <summary>
    /// Only eight key codes, far fewer than Unity's KeyCode.
    /// </summary>
    public enum KeyCode { UpArrow, DownArrow, LeftArrow, RightArrow, Return, LeftControl, Escape, Space }

    public static class Input
    {
        // The keys held in the current frame; the frame loop sets them. There is no gamepad.
        public static HashSet<KeyCode> held = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        /// <summary>
        /// Always 0 here, and GetButton is always false, whatever the input, unlike Unity, which
        /// reads the configured axes and buttons.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }

        public static bool GetButton(string buttonName) { return false; }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }

        public static float Sin(float f) { return (float)Math.Sin(f); }

        public static float Min(float a, float b) { return Math.Min(a, b); }

        public static float Max(float a, float b) { return Math.Max(a, b); }

        public static float Floor(float f) { return (float)Math.Floor(f); }
    }

    public static class Application
    {
        public static bool quitRequested;

        /// <summary>
        /// Only sets the flag the frame loop checks; Unity's Quit closes a built player.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("log: " + message); }

        public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
    }

    public class AudioClip
    {
        public string name;
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Component
    {
        // Told of each start: the source and the clip.
        public static Action<AudioSource, AudioClip> started;

        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        float playingUntil = -1f;
        bool looping;

        public bool isPlaying { get { return looping || Time.time < playingUntil; } }

        public void Play()
        {
            looping = loop;
            playingUntil = Time.time + clip.length;
            started?.Invoke(this, clip);
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        /// <summary>
        /// volumeScale is ignored here, while Unity scales the one-shot's loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            playingUntil = Math.Max(playingUntil, Time.time + clip.length);
            started?.Invoke(this, clip);
        }

        public void Stop()
        {
            looping = false;
            playingUntil = -1f;
        }
    }
}
