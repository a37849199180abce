/*
 * Runs one race and draws it. startGame resets every race field and starts the sounds. updateGame
 * then advances the race one frame at a time: pause menu, countdown, gearbox, speed, curve push,
 * roadside collisions, checkpoints, and finally the finish or the time-out. After that, endRace
 * hands the result to the highscore screen and raises EVENT_GAMEOVER. The draw methods leave the
 * race fields as they are; only drawStreet refills the slice lists, which it reads back in the
 * same call to place the roadside sprites. Start calls zSpriteDef.init ahead of any drawing that
 * reads zSpriteDef.zoomSprites.
 */
using UnityEngine;
using System.Collections.Generic;

// The race: seven stages of 8000 units, a checkpoint at the end of each, a timer.
// Drives the car, draws the background, the road, the roadside sprites, the car and the GUI.
public class Strecke : MonoBehaviour
{
    public Texture2D street;        // road and roadside; upper half the light stripe, lower half the dark one
    public Texture2D sprites;       // the sheet that zSpriteDef describes
    public Texture2D yellowcar;     // Mr. Gatlin
    public Texture2D bluecar;       // Cynthia
    public Texture2D redcar;        // JJ Barrom
    public Texture2D blackfader;

    public bool EVENT_QUIT_TO_MENU;
    public bool EVENT_GAMEOVER;

    const int STAGE_LENGTH = 8000;
    const int COURSE_LENGTH = 56000;
    const int START_TIME = 36 * 60;         // frames
    const int CHECKPOINT_TIME = 28 * 60;
    const int START_DELAY = 180;            // the countdown before the start
    const int FINISH_RUNOUT = 240;
    const int LAST_WORDS = 650;             // MirrorTalk.endTime's bubble: 50 + 500 + 50 frames and a little
    const int HORIZON = 360;
    /// <summary>
    /// The bottom row, dy 360, gets 21600 / 360 - NEAR = 0, the car's own depth.
    /// </summary>
    const float CAM = 21600f;               // depth = CAM / rows below the horizon
    const float NEAR = 60f;                 // depth of the bottom row, where the car is
    /// <summary>
    /// drawStreet stops at dy 4 (depth 5340); dy 8 (depth 2640) is the last row drawn, so a frame
    /// has 89 slices.
    /// </summary>
    const float FAR = 3000f;

    // per driver: acceleration, top speed (units per frame), grip
    static readonly float[,] cars = {
        { 0.045f, 5.2f, 0.9f },     // Mr. Gatlin
        { 0.055f, 5.0f, 1.0f },     // Cynthia
        { 0.040f, 5.4f, 0.8f },     // JJ Barrom
    };

    // per stage: curves as start, end (units into the stage) and bend (> 0 to the left)
    static readonly int[][] kurven = {
        new int[] { 1500, 3000, 2, 4500, 6000, -2 },
        new int[] { 1000, 2500, -3, 3500, 5000, 3, 6000, 7200, -2 },
        new int[] { 800, 2600, 2, 3000, 4200, -3, 5000, 7000, 3 },
        new int[] { 1200, 2000, -2, 2400, 4000, 2, 4800, 6400, -3 },
        new int[] { 600, 2200, 3, 2800, 3600, -2, 4400, 6000, -3, 6400, 7600, 2 },
        new int[] { 1000, 3000, -3, 3600, 5600, 3, 6200, 7400, -2 },
        new int[] { 800, 2000, 3, 2600, 3800, -3, 4400, 5600, 3, 6200, 7400, -3 },
    };

    // per stage: the zSpriteDef sprites left and right of the road, and every how many units they stand
    static readonly int[,] randSprites = {
        { 9, 10, 400 }, { 19, 20, 500 }, { 44, 45, 600 }, { 53, 54, 400 }, { 55, 56, 600 }, { 84, 85, 500 }, { 96, 97, 300 }
    };

    /// <summary>
    /// Indexes cars; anything but 0 or 1 gets the third motor and the red car.
    /// </summary>
    public int driver;
    /// <summary>
    /// With 1, each new press of special toggles the gear; any other value shifts by speed.
    /// </summary>
    public int gear;
    public int comic;
    public float position;
    public float speed;
    public float playerX;           // 0 the middle of the road, -1 and 1 its edges, > 0 right
    public int timeLeft;            // frames
    public int score;
    public bool highGear;
    public bool paused;
    public int pauseSelection;
    public int collisions;
    public bool drifting;
    public int startCounter;
    public int endCounter;
    public bool finished;
    public int checkpointMessage;

    float backX1, backX2;
    bool oldSpecial;
    /// <summary>
    /// Set by startGame and used by stopSounds, resume and updateGame, so startGame must come
    /// first.
    /// </summary>
    AudioSource motor;

    // the road of the last drawn frame, a slice every 4 rows, near to far
    List<float> sliceY = new List<float>(), sliceZ = new List<float>(), sliceCenter = new List<float>();

    void Start()
    {
        zSpriteDef.init();
    }

    public void startGame(int driver, int gear, int comic)
    {
        this.driver = driver;
        this.gear = gear;
        this.comic = comic;
        EVENT_QUIT_TO_MENU = false;
        EVENT_GAMEOVER = false;
        position = 0;
        speed = 0;
        playerX = 0;
        timeLeft = START_TIME;
        score = 0;
        highGear = false;
        paused = false;
        pauseSelection = 0;
        collisions = 0;
        drifting = false;
        startCounter = 0;
        endCounter = 0;
        finished = false;
        checkpointMessage = 0;
        backX1 = 0;
        backX2 = 0;
        oldSpecial = false;

        Main.Instance.hintergrund.reset();
        if (comic == 0) { Main.Instance.mirrorTalk.reset(driver); }

        Main.Instance.atstartIn.Play();
        motor = driver == 0 ? Main.Instance.motor1In : (driver == 1 ? Main.Instance.motor2In : Main.Instance.motor3In);
        motor.loop = true;
        motor.volume = 0.3f * Main.SoundVol;
        motor.Play();
    }

    int stageAt(float z)
    {
        // z 8000 gives stage 1; the clamp keeps positions past the finish on stage 6, inside
        // kurven and randSprites.
        int s = (int)z / STAGE_LENGTH;
        return s > 6 ? 6 : s;
    }

    float bendAt(float z)
    {
        int s = stageAt(z);
        float inStage = z - s * STAGE_LENGTH;
        int[] k = kurven[s];
        // Triples of start, end and bend; start is inclusive, end exclusive. Example: z 9200 is
        // 1200 into stage 1, inside 1000..2500, so the bend is -3.
        for (int i = 0; i < k.Length; i += 3)
        {
            if (inStage >= k[i] && inStage < k[i + 1]) { return k[i + 2]; }
        }
        return 0;
    }

    // the roadside sprite of a side (-1 left, 1 right) that stands in (from, to], or -1
    float spriteBetween(float from, float to, int side)
    {
        int abstand = randSprites[stageAt(to), 2];
        int offset = side < 0 ? 0 : abstand / 2;
        // Right-hand sprites stand half a spacing after left-hand ones, and this floors to the
        // last one at or before to: stage 0, right side, to 1050 gives floor(850 / 400) * 400 +
        // 200 = 1000. Callers step back by the spacing to find earlier ones.
        float z = Mathf.Floor((to - offset) / abstand) * abstand + offset;
        return (z > from && z > 0 && z < COURSE_LENGTH) ? z : -1;
    }

    bool raceRunning()
    {
        return timeLeft > 0 && !finished;
    }

    void stopSounds()
    {
        motor.Stop();
        Main.Instance.driftIn.Stop();
        drifting = false;
    }

    void resume()
    {
        paused = false;
        if (raceRunning()) { motor.Play(); }
    }

    public void updateGame(bool gas, bool brake, int steer, bool special, bool up, bool down, bool a, bool realA, bool start)
    {
        // Keeps an a pressed on the same frame as start from choosing CONTINUE as the pause opens.
        bool pauseOpened = false;
        if (start)
        {
            if (paused) { resume(); }
            else { paused = true; pauseOpened = true; pauseSelection = 0; stopSounds(); }
        }
        if (paused)
        {
            if (up && pauseSelection > 0) { pauseSelection--; }
            if (down && pauseSelection < 1) { pauseSelection++; }
            if (a && !pauseOpened)
            {
                if (pauseSelection == 0) { resume(); }
                else { EVENT_QUIT_TO_MENU = true; }
            }
            return;
        }

        Main.Instance.hintergrund.updateBack(stageAt(position));
        if (checkpointMessage > 0) { checkpointMessage--; }
        if (startCounter < START_DELAY)
        {
            startCounter++;
            // Music starts 180 frames after startGame; this frame still returns, so the car moves
            // from the next frame on.
            if (startCounter == START_DELAY) { MusicManager.Instance.startGameMusic(-1); }
            return;
        }

        float accel = cars[driver, 0];
        float top = cars[driver, 1];
        float grip = cars[driver, 2];
        bool running = raceRunning();
        // running is taken before the decrement, so the frame that brings timeLeft to 0 still
        // counts as running, and the time-up block below fires on that frame only.
        if (running) { timeLeft--; }

        // gearbox: the low gear pulls harder, the high one goes faster
        if (gear == 1)
        {
            if (special && !oldSpecial) { highGear = !highGear; }
        }
        else
        {
            // Hysteresis: for Cynthia (top 5.0) the gear goes up above 2.75 and down below 2.25,
            // so it cannot flip every frame.
            if (speed > top * 0.55f) { highGear = true; }
            if (speed < top * 0.45f) { highGear = false; }
        }
        oldSpecial = special;
        // The low gear caps speed at 60 % of top, and the high gear halves acceleration: Cynthia
        // gets 3.0 at 0.055, or 5.0 at 0.0275.
        float max = highGear ? top : top * 0.6f;
        if (highGear) { accel *= 0.5f; }

        if (gas && running)
        {
            if (speed < max) { speed = Mathf.Min(max, speed + accel); }
        }
        else
        {
            speed -= finished ? 0.03f : 0.015f;
        }
        if (brake) { speed -= 0.12f; }
        // Above the cap after a downshift, speed sinks 0.03 per frame instead of being cut at
        // once.
        if (speed > max) { speed = Mathf.Max(max, speed - 0.03f); }
        if (Mathf.Abs(playerX) > 1f && speed > top * 0.4f) { speed -= 0.08f; }
        if (speed < 0) { speed = 0; }

        // curves push outwards, the faster the more; steering needs some speed
        float bend = bendAt(position);
        // Bend 3 at speed 5 gives 3 * 25 * 0.00025 = 0.01875 per frame; a left bend (> 0) pushes
        // the car right, outwards.
        float push = bend * speed * speed * 0.00025f;
        playerX += push;
        // Positive steer moves the car left; steer 150, grip 1 and speed 2 or more give 0.03 per
        // frame, and less below speed 2.
        playerX -= steer / 150f * 0.03f * grip * Mathf.Min(1f, speed / 2f);
        if (playerX > 2f) { playerX = 2f; }
        if (playerX < -2f) { playerX = -2f; }
        // A drift means steering into the bend while the push passes 0.008: that happens above
        // speed 4 for bend 2, and above about 3.27 for bend 3.
        drifting = running && Mathf.Abs(push) > 0.008f && steer * bend > 0;
        if (drifting && !Main.Instance.driftIn.isPlaying) { Main.Instance.driftIn.Play(); }

        // a roadside sprite stops the car hard and puts it back on the edge of the road
        int side = playerX < 0 ? -1 : 1;
        // A collision needs the car past 1.2 and a sprite on its side that it passes this frame;
        // at speed 0 that interval is empty.
        if (Mathf.Abs(playerX) > 1.2f && spriteBetween(position, position + speed, side) >= 0)
        {
            speed = 0;
            collisions++;
            playerX = side * 0.9f;
        }

        float oldPosition = position;
        position += speed;
        backX1 += bend * speed * 0.6f;
        backX2 += bend * speed * 0.2f;
        if (running) { score += (int)(speed * (10 + speed * 2)); }

        // Integer division spots each stage border; position < COURSE_LENGTH leaves out the finish
        // line, so there are at most six checkpoints.
        if (running && (int)oldPosition / STAGE_LENGTH < (int)position / STAGE_LENGTH && position < COURSE_LENGTH)
        {
            timeLeft += CHECKPOINT_TIME;
            checkpointMessage = 180;
            Main.Instance.crowdIn.Play();
        }
        // This is not gated by running, so it also fires while the car rolls on after time-up.
        if (oldPosition < COURSE_LENGTH / 2 && position >= COURSE_LENGTH / 2)
        {
            SteamHelper.Instance.achievements.SetHalfAch();
        }
        if (running && position >= COURSE_LENGTH)
        {
            finished = true;
            // Whole seconds left times 10000: 130 frames left add 20000.
            score += timeLeft / 60 * 10000;
            stopSounds();
            Main.Instance.crowdIn.Play();
        }
        motor.volume = (0.3f + 0.7f * speed / top) * Main.SoundVol;

        if (comic == 0) { Main.Instance.mirrorTalk.update(speed, position); }
        if (running && timeLeft == 0)
        {
            stopSounds();
            if (comic == 0) { Main.Instance.mirrorTalk.endTime(); }
        }

        // The finishing frame still counted as running, so endRace comes 240 frames after it.
        if (!running) { endCounter++; }
        if (finished && endCounter == FINISH_RUNOUT) { endRace(COURSE_LENGTH, true); }
        // After time-up the race ends once the car stands still and 650 frames (comic 0) or 60
        // frames have passed, with the distance reached as mapDone.
        if (!finished && speed == 0 && endCounter >= (comic == 0 ? LAST_WORDS : 60)) { endRace((int)position, false); }
    }

    void endRace(int mapDone, bool endStory)
    {
        MusicManager.Instance.endGameMusic();
        MusicManager.Instance.playHighscoreMusic();
        Highscorescreen.Instance.resetWithInit(mapDone, score, driver + 1, endStory, collisions > 0);
        EVENT_GAMEOVER = true;
    }

    public void drawBack()
    {
        Main.Instance.hintergrund.drawBack((int)backX1, (int)backX2, HORIZON);
    }

    public void drawStreet()
    {
        // the road from the bottom up: each slice of rows one depth, the curves bending it more with the distance
        sliceY.Clear(); sliceZ.Clear(); sliceCenter.Clear();
        float x = 0, dx = 0;
        for (int dy = 720 - HORIZON; CAM / dy - NEAR < FAR; dy -= 4)
        {
            float z = position + CAM / dy - NEAR;
            float w = dy * 1.8f;    // half the road's width in pixels
            float center = 640 - playerX * w + x;
            int stripe = (int)(z / 200) % 2;
            // Screen edges in road units: with playerX 0 at the bottom row, center is 640 and w is
            // 648, so u0 is -0.99 and u1 is 0.99; (u + 2) / 4 turns them into shares of the
            // texture width.
            float u0 = (0 - center) / w, u1 = (1280 - center) / w;    // -1..1 the road, -2..2 the texture
            Main.Draw(street, new Rect(0, HORIZON + dy - 4, 1280, 4),
                new Rect((u0 + 2) / 4 * street.width, stripe * street.height / 2, (u1 - u0) / 4 * street.width, 1));
            sliceY.Add(HORIZON + dy); sliceZ.Add(z); sliceCenter.Add(center);
            // Bends add to dx and dx adds to x, so the offset grows with the square of the
            // distance.
            dx -= bendAt(z) * 0.08f;
            x += dx;
        }

        // the roadside sprites, far ones first, each at its own depth between two slices
        for (int i = sliceZ.Count - 1; i > 0; i--)
        {
            for (int side = -1; side <= 1; side += 2)
            {
                // spriteBetween's -1 ends the loop, since sliceZ[0] is position and not negative.
                for (float z = spriteBetween(sliceZ[i - 1], sliceZ[i], side); z > sliceZ[i - 1]; z -= randSprites[stageAt(z), 2])
                {
                    int s = stageAt(z);
                    zSpriteDef.TZoomSprite sp = zSpriteDef.zoomSprites[side < 0 ? randSprites[s, 0] : randSprites[s, 1]];
                    float y = HORIZON + CAM / (z - position + NEAR);
                    float f = (sliceY[i - 1] - y) / (sliceY[i - 1] - sliceY[i]);
                    float w = sp.sourceW * sp.scaleFac * (y - HORIZON) * 1.8f / 600f;
                    float h = sp.sourceH * sp.scaleFac * (y - HORIZON) * 1.8f / 600f;
                    float sx = sliceCenter[i - 1] + (sliceCenter[i] - sliceCenter[i - 1]) * f + side * 1.5f * (y - HORIZON) * 1.8f;
                    Rect source = new Rect(sp.sourceX, sp.sourceY, sp.sourceW, sp.sourceH);
                    // A negative width drawn from the right edge mirrors the sprite; with upFac 1
                    // its bottom sits on row y.
                    if (sp.mirror) { Main.Draw(sprites, new Rect(sx + w / 2, y - h * sp.upFac, -w, h), source); }
                    else { Main.Draw(sprites, new Rect(sx - w / 2, y - h * sp.upFac, w, h), source); }
                }
            }
        }

        Texture2D car = driver == 0 ? yellowcar : (driver == 1 ? bluecar : redcar);
        Main.Draw(car, new Vector2(640 - car.width / 2, 700 - car.height));
    }

    public void drawGUI()
    {
        // Rounds up: 2160 frames show 36, and one frame left shows 1.
        Main.DrawString(Main.highFont, "TIME " + (timeLeft + 59) / 60, new Vector2(40, 30), Color.white);
        Main.DrawString(Main.highFont, "SCORE " + score, new Vector2(540, 30), Color.white);
        Main.DrawString(Main.highFont, "STAGE " + (stageAt(position) + 1), new Vector2(1100, 30), Color.white);
        Main.DrawString(Main.highFont, (int)(speed * 56) + " km/h", new Vector2(40, 660), Color.white);
        Main.DrawString(Main.highFont, gear == 0 ? "AUTOMATIC" : (highGear ? "HIGH" : "LOW"), new Vector2(1100, 660), Color.white);

        // Counter 0 shows 4 for one frame, then 3, 2 and 1 show for about 60 frames each.
        if (startCounter < START_DELAY) { Main.DrawString(Main.highFont, "" + ((START_DELAY - startCounter) / 60 + 1), new Vector2(635, 250), Color.white); }
        if (checkpointMessage > 0) { Main.DrawString(Main.highFont, "CHECKPOINT! EXTENDED TIME", new Vector2(500, 250), Color.white); }
        if (finished) { Main.DrawString(Main.highFont, "GOAL!", new Vector2(610, 250), Color.white); }
        else if (timeLeft == 0) { Main.DrawString(Main.highFont, "TIME UP", new Vector2(600, 250), Color.white); }

        if (comic == 0) { Main.Instance.mirrorTalk.drawOver(); }
    }

    public void drawPause()
    {
        if (!paused) { return; }
        Main.Draw(blackfader, new Rect(0, 0, 1280, 720), new Color(160, 160, 160, 160));
        Main.DrawString(Main.highFont, "CONTINUE", new Vector2(580, 320), Color.white);
        Main.DrawString(Main.highFont, "QUIT TO MENU", new Vector2(580, 370), Color.white);
        // The marker moves 50 px per entry, matching the rows of the two entries.
        Main.DrawString(Main.highFont, ">", new Vector2(550, 320 + pauseSelection * 50), Color.white);
    }
}
