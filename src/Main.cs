/*
 * Drives the scene. Start fixes the physics step at 1/60 s, binds eleven AudioSource components by
 * their order and builds the shared GUI styles. After that, FixedUpdate advances the game and
 * OnGUI draws it into RenderText on each repaint. The static Draw helpers work in the 1280×720
 * pixel space that BeginRenderTextureGUI sets up, and the tinted ones reach SpriteRenderMat
 * through Main.Instance, so they work only after Start. The scratch rectangles and content are
 * static and are overwritten by every call.
 */
using UnityEngine;
using System;

public class Main : MonoBehaviour
{
    public Game1 game1 = null;
    public Skyline skyline = null;
    public Strecke strecke = null;
    public Hintergrund hintergrund = null;
    public MirrorTalk mirrorTalk = null;
    public Particles particles = null;
    public static float musicVol = 0.5f;
    public static float SoundVol = 0.38f;


    public Font highscoreFont = null;
    public Font highscoreFont2 = null;
    public Font speechBubbleFont = null;

    // creation of RenderTexture and using it as active
    // set this get into gui call before drawing instead of it just drawn to screen
    public RenderTexture RenderText = null;
    private RenderTexture previousActiveTexture;
    public Material SpriteRenderMat = null;

    public static Main Instance = null;


    public static GUIStyle highFont = null;
    public static GUIStyle highfont2 = null;
    public static GUIStyle bubbleFont = null;

    private static Rect useRect;
    private static Rect useRect2;
    private static GUIContent useContent = new GUIContent();

    private AudioSource mainAudioSource;
    public AudioSource enemy1In;
    public AudioSource enemy2In;
    public AudioSource enemy3In;
    public AudioSource motor1In;
    public AudioSource motor2In;
    public AudioSource motor3In;
    public AudioSource driftIn;
    public AudioSource atstartIn;
    public AudioSource crowdIn;

    // Use this for initialization
    void Start()
    {

        Time.fixedDeltaTime = 0.016666668f;
        // Components are bound by their order on the GameObject: index 0 plays one-shot effects,
        // 1–3 are motor, 4–6 enemy, 7 drift, 8 start, 9 crowd, and 10 goes to the MusicManager.
        // Fewer than eleven sources throws IndexOutOfRangeException.
        mainAudioSource = GetComponents<AudioSource>()[0];
        motor1In = GetComponents<AudioSource>()[1];
        motor2In = GetComponents<AudioSource>()[2];
        motor3In = GetComponents<AudioSource>()[3];
        enemy1In = GetComponents<AudioSource>()[4];
        enemy2In = GetComponents<AudioSource>()[5];
        enemy3In = GetComponents<AudioSource>()[6];
        driftIn = GetComponents<AudioSource>()[7];
        atstartIn = GetComponents<AudioSource>()[8];
        crowdIn = GetComponents<AudioSource>()[9];
        GetComponent<MusicManager>().initMusicManager(GetComponents<AudioSource>()[10]);
        Main.Instance = this;

        Main.useRect = new Rect();
        Main.highFont = new GUIStyle();
        Main.highFont.fontSize = 20;
        Main.highFont.font = this.highscoreFont;

        Main.highfont2 = new GUIStyle();
        Main.highfont2.fontSize = 20;
        Main.highfont2.font = this.highscoreFont2;

        Main.bubbleFont = new GUIStyle();
        Main.bubbleFont.fontSize = 24;
        Main.bubbleFont.font = this.speechBubbleFont;
        Main.bubbleFont.stretchWidth = false;
        Main.bubbleFont.stretchHeight = false;
    }

    void OnGUI()
    {
        // set render target to texture
        if (Event.current.type.Equals(EventType.Repaint))
        {
            BeginRenderTextureGUI(this.RenderText);
            this.game1.Draw();
            // reset target to screen
            EndRenderTextureGUI();
        }
    }

    public void SetSteamActivatedFlag()
    {
        this.game1.SetSteamActivatedFlag();
    }


    void FixedUpdate()
    {
        game1.UpdateGame();
        
    }

    protected void BeginRenderTextureGUI(RenderTexture targetTexture)
    {
        // select target in rendering pipeline
        this.previousActiveTexture = RenderTexture.active;
        RenderTexture.active = targetTexture;

        // Clears colour to opaque black but keeps depth. The pixel matrix then puts 0 at the top
        // and 720 at the bottom, so game code draws in a fixed 1280×720 space with y growing
        // downward. EndRenderTextureGUI must follow to pop the matrix and restore the saved
        // target.
        GL.Clear(false, true, new Color(0f, 0f, 0f, 1));
        GL.PushMatrix();
        // load orthogonal projection, with pixel csale
        // Remember to pop it again
        GL.LoadPixelMatrix(0f, 1280f, 720f, 0f);
    }

    protected void EndRenderTextureGUI()
    {
        // pop matrix
        GL.PopMatrix();
        // reset back to previously drawn texture
        RenderTexture.active = this.previousActiveTexture;
    }







    public static void Draw(Texture t, Vector2 pos)
    {
        Main.useRect.Set(pos.x, pos.y, t.width, t.height);
        Graphics.DrawTexture(Main.useRect, t);
    }

    public static void DrawRealColor(Texture t, Vector2 pos,Color c)
    {
        Main.useRect.Set(pos.x, pos.y, t.width, t.height);
        Main.Instance.SpriteRenderMat.color = c;
        Graphics.DrawTexture(Main.useRect, t, Main.Instance.SpriteRenderMat);
    }

    /// <summary>
    /// Reads the colour's alpha on a 0–255 scale and ignores its rgb, so Color(127,127,127,127)
    /// becomes material colour (1,1,1,0.498), a half-transparent, untinted draw. DrawRealColor
    /// instead passes the colour as given.
    /// </summary>
    public static void Draw(Texture t, Vector2 pos, Color c)
    {
        Main.useRect.Set(pos.x, pos.y, t.width, t.height);
        c.a = c.a / 255.0f;
        c.r = 1.0f;
        c.g = 1.0f;
        c.b = 1.0f;
        Main.Instance.SpriteRenderMat.color = c;
        Graphics.DrawTexture(Main.useRect, t, Main.Instance.SpriteRenderMat);
    }

    public static void Draw(Texture t, Rect rect)
    {
        Graphics.DrawTexture(rect, t);
    }

    /// <summary>
    /// Copies a sub-rectangle at its own pixel size. Passing useRect on is fine because Rect is a
    /// struct and the callee receives a copy before it overwrites useRect.
    /// </summary>
    public static void Draw(Texture t, Vector2 pos, Rect rect)
    {
        useRect.Set(pos.x, pos.y, rect.width, rect.height);
        Draw(t, useRect, rect);
    }

    //draw without rotation
    public static void Draw(Texture t, Rect drect, Rect source)
    {
        // The destination is flipped to start at its bottom edge with a negative height. The
        // source is converted from pixels measured from the top into normalised texture
        // coordinates, also with a negative height. Example: source (0,0,500,1) on a 1000×256
        // texture gives (0, 1, 0.5, -1/256).
        Main.useRect.Set(drect.x, drect.y + drect.height, drect.width, -drect.height);
        Main.useRect2.Set(source.x / t.width, 1.0f - source.y / t.height, source.width / t.width, -source.height / t.height);
        Graphics.DrawTexture(Main.useRect, t, Main.useRect2, 0, 0, 0, 0);
    }

    public static void Draw(Texture t, Rect drect, Color c)
    {
        Draw(t, drect, new Rect(0, 0, t.width, t.height), c);
    }

    public static void Draw(Texture t, Rect drect, Rect source, Color c)
    {
        Main.useRect.Set(drect.x, drect.y + drect.height, drect.width, -drect.height);
        Main.useRect2.Set(source.x / t.width, 1.0f - source.y / t.height, source.width / t.width, -source.height / t.height);
        c.a = c.a / 255.0f;
        c.r = 1.0f;
        c.g = 1.0f;
        c.b = 1.0f;
        Main.Instance.SpriteRenderMat.color = c;
        Graphics.DrawTexture(Main.useRect, t, Main.useRect2, 0, 0, 0, 0, Main.Instance.SpriteRenderMat);
    }

    public static void DrawString(GUIStyle style, string text, Vector2 pos, Color c)
    {
        // Sets the colour on the passed style itself, so later users of that style keep it. The
        // label is sized to the measured text so it is not clipped. GUI.Label works only inside
        // OnGUI, which is where game1.Draw runs.
        style.normal.textColor = c;
        Vector2 size = Main.CalcTextSize(style, text);

        Main.useRect.Set(pos.x, pos.y, size.x, size.y);

        GUI.Label(Main.useRect, text, style);
    }

    public static Vector2 CalcTextSize(GUIStyle style, string text)
    {
        Main.useContent.text = text;
        return style.CalcSize(Main.useContent);
    }

    public void PlaySound(AudioClip sound,float volume = 1F)
    {
        // PlayOneShot lets several clips overlap on the first AudioSource, and volume scales that
        // source's own volume.
        mainAudioSource.PlayOneShot(sound,volume);
    }
}
