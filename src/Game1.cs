/*
 * Drives the title, the menus, the game run and the score screen from integer frame counters.
 * UpdateGame advances these counters once per call, and Draw renders from the same fields, so both
 * run each frame with UpdateGame first. gameState steps from the title (-1) through a fade (-5) to
 * the menus (0), the game (1) and the score screen (2), and menuState chooses the menu phase. Menu
 * input comes from getMenuControls and is compared with oldMenuControls, so actions fire on the
 * press rather than while a button is held. The chosen driver, gear and comment option go to
 * Main.Instance.strecke.startGame, and its quit and game-over events send control back to the menu
 * or the score screen.
 */
using UnityEngine;

public class Game1 : MonoBehaviour
{

    /// <summary>
    /// One frame's snapshot of menu input. aPush is set by either Return/StartButton or
    /// LeftControl/Fire1, and realStartpush and realApush record which of the two it was.
    /// </summary>
    public struct TMenuControls
    {
        public bool upPush, downPush, leftPush, rightPush, aPush, bPush, realApush, realStartpush, inGameStartPush;
    }

    /// <summary>
    /// Snapshot from the last frame that stored one; a press counts only when a field is true now
    /// and false here.
    /// </summary>
    TMenuControls oldMenuControls;
    Skyline skyline;


    public Texture people, peoplenot, peopleChoser, card1, card2, card3, peopleheadline;
    public Texture manual, automatic, manualChoser, oceandrive, challenge, palmline;
    public Texture big1, big2, big3, big4, blackfader, leisteup, leistedown, movieeck, bbackblend, abselectend;
    public Texture mainmenu, mainmenu2, mainmenuback2, mainmarker, peopleChoserWhite, manualChoserWhite;
    public Texture mainmenuback, menumarker, selecttransmission, drivercomments, showcomments, hidecomments;
    public Texture credits, howtoplay, achievements;
    public Texture signin;
    /// <summary>
    /// Frames of the scrolling reel in menuState 2. Draw picks them by index modulo Length - 1, so
    /// the array needs at least two entries.
    /// </summary>
    public Texture[] bilder = new Texture[14];
    public Texture pressstart, logo;
    public Texture achBarrom, achCynthia, achGatlin, achHalf, achCrazy;

    /// <summary>
    /// Timer for the switch to the score screen: 0 when idle, otherwise advanced each frame. Draw
    /// fades out over 1..60 and fades the score background in after that, and at 120 gameState
    /// becomes 2.
    /// </summary>
    int highFader;
    /// <summary>
    /// Started by the first main menu row: it fades the screen out over 30 frames in menuState 0,
    /// then keeps counting to 60 while the selection screen fades in.
    /// </summary>
    int firstFade;
    /// <summary>
    /// Set to 1 when the comment option is confirmed, and it keeps counting into gameState 1 up to
    /// 200. The menu swooshes out with secondFade/100 and the game swooshes in with (secondFade -
    /// 100)/100, so one counter spans the hand-off.
    /// </summary>
    int secondFade;

    /// <summary>
    /// Horizontal slide of the main menu page, moved 20 per frame toward menuXtogo. The only
    /// targets are 0 and ±1000, both multiples of 20, so menuX lands on them exactly, which the ==
    /// tests in UpdateGame rely on.
    /// </summary>
    int menuX;
    int menuXtogo;

    /// <summary>
    /// -1 title, -5 title fade, 0 menus, 1 in game, 2 score screen. UpdateGame tests these in
    /// separate ifs, so a state set in one block also runs its own block in the same frame when
    /// that block comes later.
    /// </summary>
    int gameState;
    /// <summary>
    /// -1 logo strip intro, 0 main menu, 1 driver, gear and comment selection, 2 scrolling reel.
    /// </summary>
    int menuState;
    /// <summary>
    /// Frames since the current menu phase began; it is also the time base for pulsing and blinking
    /// in Draw.
    /// </summary>
    int menuIntro;
    /// <summary>
    /// Step counter for the selection screen. It halts at 60, 120 and 180 to wait for a choice, an
    /// A press moves it one past each stop, and at 300 the game starts.
    /// </summary>
    int selMenuCount;

    /// <summary>
    /// Main menu row, 0..5; Draw places rows 43 pixels apart.
    /// </summary>
    int mainMenuSelection;

    float peopleChoserX;
    float carChoserX;
    int peopleChoserSel;

    float manualChoserX;
    int manualChoserSel;

    /// <summary>
    /// Each stays -1 until its choice is confirmed, and Draw switches that chooser from pulsing to
    /// blinking once it is not -1.
    /// </summary>
    int selectedDriver;
    int selectedGear;
    int selectedComic;

    /// <summary>
    /// Frames into the title fade; neither reset method clears it.
    /// </summary>
    int infade;
    /// <summary>
    /// Drives the blink of the press-start prompt: visible for 60 of every 120 frames.
    /// </summary>
    int titleCounter;

    /// <summary>
    /// Back transition from the selection screen: it fades out over frames 1..29, resets the menu
    /// at 30 and fades in until 60, where it returns to 0.
    /// </summary>
    int backTime;

    bool showSentence;

    /// <summary>
    /// Limits the music start at menuIntro 3 to the first visit; later returns start the menu music
    /// where they hand control back.
    /// </summary>
    bool musicOncePlayed;

    /// <summary>
    /// moviescroll advances each frame in menuState 2 and sets the reel offset. realendcounter,
    /// once above 0, runs to 120 and switches to menuState 2 at 60, between a fade-out and a
    /// fade-in.
    /// </summary>
    int realendcounter, moviescroll;

    /// <summary>
    /// One-shot request: in gameState 1 it becomes a start press and is cleared on the same frame.
    /// </summary>
    bool steamActivated = false;

    public void SetSteamActivatedFlag()
    {
        steamActivated = true;
    }

    public AudioClip startgame;
    public AudioClip startpad;
    public AudioClip swooshin;
    public AudioClip swooshout;
    public AudioClip select;
    public AudioClip updownmenu;
    public AudioClip rollsound;
    public AudioClip mainupdown;

    /// <summary>
    /// Builds a fresh snapshot from keyboard and gamepad on each call. The D-pad counts past 0.4
    /// but the analog stick only past 0.8, so light stick movement does not move the menus.
    /// </summary>
    public TMenuControls getMenuControls()
    {
        TMenuControls res = new TMenuControls();

        res.upPush = Input.GetKey(KeyCode.UpArrow) || Input.GetAxis("DPadY") > 0.4f;
        res.downPush = Input.GetKey(KeyCode.DownArrow) || Input.GetAxis("DPadY") < -0.4f;
        res.leftPush = Input.GetKey(KeyCode.LeftArrow) || Input.GetAxis("DPadX") < -0.4f;
        res.rightPush = Input.GetKey(KeyCode.RightArrow) || Input.GetAxis("DPadX") > 0.4f;

        if (Input.GetKey(KeyCode.Return) || Input.GetButton("StartButton"))
        {
            res.aPush = true;
            res.realStartpush = true;
        }
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetButton("Fire1"))
        {
            res.aPush = true;
            res.realApush = true;
        }

        if (Input.GetKey(KeyCode.Escape) || Input.GetButton("Fire2")) { res.bPush = true; }

        // StartButton also sets aPush above, and Escape sets bPush too, so one press can count as
        // two actions depending on which field the current state reads.
        if (Input.GetKey(KeyCode.Escape) || Input.GetButton("StartButton")) { res.inGameStartPush = true; }

        if (Input.GetAxis("Horizontal") > 0.8f)
        {
            res.rightPush = true;
        }
        if (Input.GetAxis("Horizontal") < -0.8f)
        {
            res.leftPush = true;
        }
        // Positive Vertical counts as down here, the reverse of DPadY above.
        if (Input.GetAxis("Vertical") > 0.8f)
        {
            res.downPush = true;
        }
        if (Input.GetAxis("Vertical") < -0.8f)
        {
            res.upPush = true;
        }

        return res;
    }





    /// <summary>
    /// Returns every menu counter and choice to its start, which leaves the game in gameState 0 and
    /// menuState 0. menuIntro 0 replays the main menu slide-in, and infade, titleCounter and
    /// musicOncePlayed are left as they are.
    /// </summary>
    public void resetMenu()
    {
        backTime = 0;
        moviescroll = 0;
        realendcounter = 0;

        highFader = 0;

        peopleChoserX = 0;
        peopleChoserSel = 0;

        manualChoserX = 0;
        manualChoserSel = 0;

        menuX = 0;
        menuXtogo = 0;

        gameState = 0;
        menuState = 0;
        selMenuCount = 0;
        menuIntro = 0;
        mainMenuSelection = 0;

        firstFade = 0;
        secondFade = 0;

        selectedDriver = -1;
        selectedGear = -1;
        selectedComic = -1;
    }

    /// <summary>
    /// Same as resetMenu, except backTime keeps running so the back transition's fade-in can
    /// finish, and menuIntro is set to 300. At 300 the slide-in is settled, and main menu input
    /// opens on the next frame because it needs menuIntro above 300.
    /// </summary>
    public void resetBackMenu()
    {
        moviescroll = 0;
        realendcounter = 0;

        highFader = 0;

        peopleChoserX = 0;
        peopleChoserSel = 0;

        manualChoserX = 0;
        manualChoserSel = 0;

        menuX = 0;
        menuXtogo = 0;

        gameState = 0;
        menuState = 0;
        selMenuCount = 0;
        menuIntro = 300;
        mainMenuSelection = 0;

        firstFade = 0;
        secondFade = 0;

        selectedDriver = -1;
        selectedGear = -1;
        selectedComic = -1;
    }


    /// <summary>
    /// Clears the counters through resetMenu, then sets both states to -1 so play opens on the
    /// title and the menus later open with the logo strip intro.
    /// </summary>
    public void Start()
    {
        titleCounter = 0;
        resetMenu();
        menuState = -1;
        gameState = -1;
    }



    /// <summary>
    /// Advances one frame: the shared background and music updates, then the back-transition timer,
    /// then each gameState block in order.
    /// </summary>
    public void UpdateGame()
    {
        Main.Instance.skyline.CustomUpdate();
        MusicManager.Instance.updateMusicManager();

        // Runs before the state blocks. At 30 resetBackMenu returns to the main menu while
        // backTime keeps counting, and the timer clears itself at 60.
        if (backTime > 0) {
            backTime++;
            if (backTime == 30) {
                resetBackMenu();
            }
            if (backTime == 60)
                backTime = 0;
        }

        // Any input leaves the title, and the sound plays once because gameState changes at once.
        if (gameState == -1) {
            TMenuControls menuControls = getMenuControls();
            if (menuControls.aPush || menuControls.bPush || menuControls.downPush || menuControls.inGameStartPush || menuControls.leftPush
                || menuControls.realApush || menuControls.realStartpush || menuControls.rightPush || menuControls.upPush)
            {
                gameState = -5;
                Main.Instance.PlaySound(startpad);
            }
            titleCounter++;
        }

        // A 100-frame fade before the menus; the gameState 0 block below runs in the same frame
        // that infade reaches 100.
        if (gameState == -5) {
            infade++;
            if (infade == 100) {
                gameState = 0;
            }
        }

        if (gameState == 0) {
            TMenuControls menuControls = getMenuControls();
            menuIntro++;

            // Menu music starts a few frames in, and only on the first visit.
            if (menuIntro == 3 && !musicOncePlayed) {
                MusicManager.Instance.playMenuMusic();
                musicOncePlayed = true;
            }


            // The logo strip intro lasts 500 frames, then menuIntro restarts at 0 for the main
            // menu's own slide-in.
            if (menuState == -1) {
                if (menuIntro >= 500) {
                    menuState = 0;
                    menuIntro = 0;
                }
            }


            if (menuState == 0) {

                // Steps toward the target page at 20 pixels a frame, so 1000 pixels take 50
                // frames.
                if (menuXtogo > menuX) {
                    menuX += 20;
                }
                if (menuXtogo < menuX) {
                    menuX -= 20;
                }
                // A on a side page (menuX at ±1000) slides back. This sits outside the guard
                // below, which needs menuX == 0, so the same press cannot also pick a main menu
                // row.
                if (menuControls.aPush == true && oldMenuControls.aPush == false)
                {
                    if (menuX == -1000) { menuXtogo = 0; Main.Instance.PlaySound(rollsound); }
                    if (menuX == 1000) { menuXtogo = 0; Main.Instance.PlaySound(rollsound); }


                }
                // Main menu input is taken only when no fade runs, the page is centred and the
                // slide-in is past 300 frames.
                if ((firstFade == 0) && (highFader == 0) && (menuX == 0) && (realendcounter == 0) && (menuIntro > 300)) {
                    if (menuControls.upPush && !oldMenuControls.upPush)
                    {
                        if (mainMenuSelection > 0) {
                            mainMenuSelection--;
                            Main.Instance.PlaySound(mainupdown);
                        }
                    }
                    if (menuControls.downPush && !oldMenuControls.downPush)
                    {
                        if (mainMenuSelection < 5) {
                            mainMenuSelection++;
                            Main.Instance.PlaySound(mainupdown);
                        }
                    }


                    showSentence = false;
                    // Row 0 starts firstFade and row 1 starts highFader. Rows 2 and 3 slide to the
                    // page where Draw shows achievements or how-to-play depending on the row, row
                    // 4 slides to credits and row 5 quits.
                    if (menuControls.aPush == true && oldMenuControls.aPush == false && realendcounter == 0)
                    {
                        if (mainMenuSelection == 0) { firstFade = 1; Main.Instance.PlaySound(startgame); }
                        if (mainMenuSelection == 1) { Highscorescreen.Instance.resetWithInit(-100, -100, 0, false, true); highFader = 1; Main.Instance.PlaySound(rollsound); }
                        if (mainMenuSelection == 2) { menuXtogo = 1000; Main.Instance.PlaySound(rollsound); }
                        if (mainMenuSelection == 3) { menuXtogo = 1000; Main.Instance.PlaySound(rollsound); }

                        if (mainMenuSelection == 4) { menuXtogo = -1000; Main.Instance.PlaySound(rollsound); }
                        if (mainMenuSelection == 5) { Application.Quit(); }
                    }
                }


                // Once started, firstFade counts on its own; at 30 the selection screen takes
                // over.
                if (firstFade > 0) {
                    firstFade++;
                }
                if (firstFade == 30) { menuState = 1; }

                // At 120 the score screen takes over with its music; highFader is cleared so Draw
                // stops that fade.
                if (highFader > 0) {
                    highFader++;
                    if (highFader == 120)
                    {
                        MusicManager.Instance.playHighscoreMusic();
                        highFader = 0;
                        gameState = 2;
                    }
                }
            }

            if (menuState == 2)
            {
                moviescroll++;
            }

            // The selection screen freezes while the back transition runs.
            if ((menuState == 1) && (backTime == 0)) {

                if (firstFade < 60) { firstFade++; }
                if (secondFade > 0) { secondFade++; }

                // Each range leaves out its stop value, so the counter halts at 60, 120 and 180
                // until an A press moves it one past. From 181 it runs on to 300 without input.
                if (selMenuCount < 60) { selMenuCount++; }
                if ((selMenuCount > 60) && (selMenuCount < 120)) { selMenuCount++; }
                if ((selMenuCount > 120) && (selMenuCount < 180)) { selMenuCount++; }
                if ((selMenuCount > 180) && (selMenuCount < 300)) { selMenuCount++; }

                // B starts the back transition, which the top of UpdateGame counts on from the
                // next frame.
                if ((menuControls.bPush == true) && (oldMenuControls.bPush == false))
                {
                    backTime = 1;
                }
                // Confirms the choice at the current stop: driver at 60, gear at 120, and comment
                // option at 180, which also starts secondFade. manualChoserSel is zeroed at the
                // driver step so the gear chooser starts on the left.
                if ((menuControls.aPush == true) && (oldMenuControls.aPush == false))
                {
                    if (selMenuCount == 60) { Main.Instance.PlaySound(select); selMenuCount = 61; manualChoserSel = 0; selectedDriver = peopleChoserSel; }
                    if (selMenuCount == 120) { Main.Instance.PlaySound(select); selMenuCount = 121; selectedGear = manualChoserSel; }
                    if (selMenuCount == 180) { Main.Instance.PlaySound(select); selMenuCount = 181; secondFade = 1; selectedComic = manualChoserSel; }
                }
                // Menu music ends at 250, 50 frames before startGame is called at 300.
                if (selMenuCount == 250)
                {
                    MusicManager.endMenuMusic();
                }
                if (selMenuCount == 300)
                {
                    gameState = 1;
                    Main.Instance.strecke.startGame(selectedDriver, selectedGear, selectedComic);
                }
                // Left and right move both indices together, clamped to 0..2 for drivers and 0..1
                // for the two-option rows. The sound plays only when the relevant index actually
                // changed, so pushing against an edge is silent.
                if ((selMenuCount == 60) || (selMenuCount == 120) || (selMenuCount == 180))
                {
                    int prevsel = peopleChoserSel;
                    int oldPrev = manualChoserSel;
                    if ((menuControls.rightPush) && (!oldMenuControls.rightPush))
                    {
                        peopleChoserSel++;
                        manualChoserSel++;
                    }
                    if (manualChoserSel > 1) { manualChoserSel = 1; }
                    if (peopleChoserSel > 2) { peopleChoserSel = 2; }
                    if ((menuControls.leftPush) && (!oldMenuControls.leftPush))
                    {
                        peopleChoserSel--;
                        manualChoserSel--;
                    }
                    if (peopleChoserSel < 0) { peopleChoserSel = 0; }
                    if (manualChoserSel < 0) { manualChoserSel = 0; }
                    if ((selMenuCount == 60) && (prevsel != peopleChoserSel)) { Main.Instance.PlaySound(updownmenu); }
                    if ((selMenuCount == 120) && (oldPrev != manualChoserSel)) { Main.Instance.PlaySound(updownmenu); }
                    if ((selMenuCount == 180) && (oldPrev != manualChoserSel)) { Main.Instance.PlaySound(updownmenu); }


                }

                // Pins the choosers to confirmed values while their rows slide away. At 140
                // manualChoserSel becomes 0 so the comment row starts on its left option, and
                // after 180 it holds the chosen comment option.
                if (selectedDriver != -1) { peopleChoserSel = selectedDriver; }
                if ((selectedGear != -1) && (selMenuCount < 140)) { manualChoserSel = selectedGear; }
                if (selMenuCount == 140) { manualChoserSel = 0; }
                if (selMenuCount > 180) { manualChoserSel = selectedComic; }


                // Exponential easing: each frame covers 20% of the remaining distance. Moving from
                // driver 0 to 1 sets a target of 237, so peopleChoserX goes 47.4, 85.3, 115.7 and
                // onward, while carChoserX follows more slowly at 10%.
                peopleChoserX = (peopleChoserX * 0.8f) + (peopleChoserSel * 237 * 0.2f);
                carChoserX = (carChoserX * 0.9f) + (peopleChoserSel * 237 * 0.1f);
                manualChoserX = (manualChoserX * 0.8f) + (manualChoserSel * 300 * 0.2f);
            }




            // Stored at the end of every gameState 0 frame.
            oldMenuControls = menuControls;
        }

        // Builds driving input from raw keys and axes each frame and hands it to
        // strecke.updateGame.
        if (gameState == 1)
        {
            if (secondFade < 200) { secondFade++; }

            int steer = 0;
            bool gasPush = false;
            bool brakePush = false;
            if (Input.GetKey(KeyCode.UpArrow)) { gasPush = true; }
            if (Input.GetKey(KeyCode.DownArrow)) { brakePush = true; }

            // Analog steering has a 0.25 dead zone and is inverted and scaled to ±100. For
            // example, an axis of 0.5 gives -50, which is passed on as -75 after the 1.5 factor
            // below.
            if (Mathf.Abs(Input.GetAxis("Horizontal")) > 0.25f)
            {
                steer = (int)(Input.GetAxis("Horizontal") * -100f);
                if (steer > 100) { steer = 100; }
                if (steer < -100) { steer = -100; }
            }
            // Digital left or right replaces any analog value with full lock.
            if (Input.GetKey(KeyCode.LeftArrow) || Input.GetAxis("DPadX") < -0.4f) { steer = 100; }
            if (Input.GetKey(KeyCode.RightArrow) || Input.GetAxis("DPadX") > 0.4f) { steer = -100; }

            bool specialPush = false;
            if (Input.GetKey(KeyCode.Space)) { specialPush = true; }

            TMenuControls menuControls = getMenuControls();

            bool upPressed = false;
            bool downPressed = false;
            bool aPressed = false;
            bool realAPressed = false;
            bool startPressed = false;

            if (Input.GetButton("Fire1")) { gasPush = true; }
            if (Input.GetButton("Fire2")) { brakePush = true; }
            if (Input.GetButton("Fire3")) { specialPush = true; }

            // Edge presses for the in-game menus, taken against the same stored snapshot.
            if ((menuControls.upPush == true) && (oldMenuControls.upPush == false)) { upPressed = true; }
            if ((menuControls.downPush == true) && (oldMenuControls.downPush == false)) { downPressed = true; }
            if ((menuControls.aPush == true) && (oldMenuControls.aPush == false)) { aPressed = true; }
            if ((menuControls.realApush == true) && (oldMenuControls.realApush == false)) { realAPressed = true; }
            if ((menuControls.inGameStartPush == true) && (oldMenuControls.inGameStartPush == false)) { startPressed = true; }

            if (steamActivated)
            {
                startPressed = true;
                steamActivated = false;
            }

            Main.Instance.strecke.updateGame(gasPush, brakePush, (int)(steer * 1.5f), specialPush, upPressed, downPressed, aPressed, realAPressed, startPressed);

            // Quit returns to the main menu with menu music, and game over goes to the score
            // screen. Both call resetMenu, which sets gameState 0, before the line that sets the
            // target state.
            if (Main.Instance.strecke.EVENT_QUIT_TO_MENU)
            {
                resetMenu();
                gameState = 0;
                MusicManager.Instance.endGameMusic();
                MusicManager.Instance.playMenuMusic();
            }
            if (Main.Instance.strecke.EVENT_GAMEOVER)
            {
                resetMenu();
                gameState = 2;
            }

            oldMenuControls = menuControls;
        }

        // The score screen receives edge presses only. When its counter is 100 in state 4,
        // resetMenu sends control back to gameState 0 with menu music.
        if (gameState == 2) {
            TMenuControls menuControls = getMenuControls();

            bool aPressed = false;
            if ((menuControls.aPush == true) && (oldMenuControls.aPush == false))
            {
                aPressed = true;
            }

            bool rightPressed = false;
            bool leftPressed = false;

            if ((menuControls.leftPush == true) && (oldMenuControls.leftPush == false))
            {
                leftPressed = true;
            }
            if ((menuControls.rightPush == true) && (oldMenuControls.rightPush == false))
            {
                rightPressed = true;
            }

            Highscorescreen.Instance.updateHintergrund(aPressed, leftPressed, rightPressed);
            if ((Highscorescreen.Instance.counter == 100) && (Highscorescreen.Instance.state == 4))
            {
                MusicManager.Instance.playMenuMusic();
                resetMenu();
            }

            oldMenuControls = menuControls;
        }



        // Runs in any gameState once started; at 60, halfway through the fade pair Draw shows, the
        // reel replaces the menu.
        if ((realendcounter > 0) && (realendcounter < 120)) {
            realendcounter++;

            if (realendcounter == 60) {
                menuState = 2;
                MusicManager.Instance.playMovieTheme();
            }

        }



    }

    /// <summary>
    /// Draws from the fields UpdateGame set this frame; later blocks draw over earlier ones, so
    /// fades issued late cover what came before.
    /// </summary>
    public void Draw()
    {
        if (gameState == 0) {

            Main.Instance.skyline.Draw();


            if (menuState == -1) {
                // The four images sit 1280 pixels apart, start at x 2000 and move 15 pixels a
                // frame, so at menuIntro 100 the strip starts at x 500. The black fills cover the
                // screen left of the strip and right of its end at xOffst + 5120, and the bars
                // leave a band from y 160 to 560.
                int xOffst = 2000 - (menuIntro * 15);
                Main.Draw(blackfader, new Rect(0, 0, 1280, 160));
                Main.Draw(blackfader, new Rect(0, 560, 1280, 160));

                if (xOffst > 0) {
                    Main.Draw(blackfader, new Rect(0, 0, xOffst, 720));
                }

                if (xOffst + 128 * 40 < 1280) {
                    Main.Draw(blackfader, new Rect(xOffst + 128 * 40, 0, 1280 - (xOffst + 128 * 40), 720));
                }


                Main.Draw(big1, new Vector2(xOffst + 128 * 0, 160));
                Main.Draw(big2, new Vector2(xOffst + 128 * 10, 160));
                Main.Draw(big3, new Vector2(xOffst + 128 * 20, 160));
                Main.Draw(big4, new Vector2(xOffst + 128 * 30, 160));
            }



            if (menuState == 0) {

                // Nothing moves for the first 100 frames, then introX and divr fall from 200 to 0
                // by menuIntro 300. colrr rises from 0 after menuIntro 240 to 253 at 339, and at
                // menuIntro 300 colr is 40 and colrr is 153.
                int introAdd = menuIntro - 100;
                if (introAdd < 0) { introAdd = 0; }
                int introX = 200 - introAdd;
                if (introX < 0) { introX = 0; }
                int divr = 200 - introAdd;
                if (divr < 0) { divr = 0; }
                int colr = 240 - introAdd;
                if (colr > 100) { colr = 100; }
                if (colr < 1) { colr = 1; }

                int colrr = 255 - ((colr * 255) / 100);

                int choserPushX = 255;

                int mainMenuSelectOffst = 33;

                if (colr > 0) {
                    Main.Draw(palmline, new Vector2(-12 + 85 + choserPushX, 2 + mainMenuSelectOffst), new Color(colrr * 1.0f / 255.0f, colrr * 1.0f / 255.0f, colrr * 1.0f / 255.0f, colrr));
                    Main.Draw(mainmenuback, new Vector2(449 + menuX, 340), new Color(colrr * 1.0f / 255.0f, colrr * 1.0f / 255.0f, colrr * 1.0f / 255.0f, colrr));
                    if (menuIntro > 300) Main.Draw(menumarker, new Vector2(465 + menuX, 367 + mainMenuSelection * 43));
                    Main.Draw(mainmenu, new Vector2(449 + menuX, 340), new Color(colrr * 1.0f / 255.0f, colrr * 1.0f / 255.0f, colrr * 1.0f / 255.0f, colrr));
                }
                // The marker bobs left by up to 30 pixels on a sine of menuIntro, steps 43 pixels
                // per row and moves with the page.
                if (menuIntro > 300) Main.Draw(mainmarker, new Vector2(499 - (int)(Mathf.Abs(Mathf.Sin(menuIntro / 10.0f) * 30)) + menuX, 366 + mainMenuSelection * 43));


                // Side pages sit 1000 pixels off centre and follow menuX: credits is centred when
                // menuX is -1000, and achievements or how-to-play when it is +1000.
                Main.Draw(credits, new Vector2((1280 - credits.width) / 2 + menuX + 1000, 338 + 42));
                if (mainMenuSelection == 2) {
                    Main.Draw(achievements, new Vector2((1280 - achievements.width) / 2 + menuX - 1000, 330));
                    // Badges are drawn only when SteamManager reports initialized, each on its own
                    // row.
                    if (SteamManager.Initialized)
                    {
                        if (SteamHelper.Instance.achievements.AchievementCrazy) Main.Draw(achCrazy, new Vector2((1280 - achievements.width) / 2 + menuX - 1000 + 30, 615));
                        if (SteamHelper.Instance.achievements.AchievementHalf) Main.Draw(achHalf, new Vector2((1280 - achievements.width) / 2 + menuX - 1000 + 30, 338 + 136 + 73));
                        if (SteamHelper.Instance.achievements.AchievementGatlin) Main.Draw(achGatlin, new Vector2((1280 - achievements.width) / 2 + menuX - 1000 + 30, 479));
                        if (SteamHelper.Instance.achievements.AchievementCynthia) Main.Draw(achCynthia, new Vector2((1280 - achievements.width) / 2 + menuX - 1000 + 30, 411));
                        if (SteamHelper.Instance.achievements.AchievementBarrom) Main.Draw(achBarrom, new Vector2((1280 - achievements.width) / 2 + menuX - 1000 + 30, 343));
                    }

                }
                else
                {
                    Main.Draw(howtoplay, new Vector2((1280 - howtoplay.width) / 2 + menuX - 1000, 338 + 2));
                }

                // oceandrive enters from the right and challenge from the left by divr²/10 and
                // introX²/10. Both offsets are 4000 at menuIntro 100 and 0 at 300.
                Main.Draw(oceandrive, new Vector2((divr * divr / 10) + choserPushX, -52 + 117 + mainMenuSelectOffst));
                Main.Draw(challenge, new Vector2((-12 + 64) - (introX * introX / 10) + choserPushX, -52 + 217 + mainMenuSelectOffst));

                // Swoosh-in over the first 150 frames of the main menu.
                int oldtimer = menuIntro;
                if (oldtimer < 0) { oldtimer = 0; }
                if ((oldtimer < 150)) {
                    Blending.Instance.fadeBlockSwooshIn(oldtimer / 150.0f);
                }


                if (firstFade > 0) {
                    Blending.Instance.fadeOut(firstFade / 30.0f);
                }
            }




            if (menuState == 1) {
                Main.Draw(blackfader, new Rect(0, 0, 1280, 140));
                Main.Draw(blackfader, new Rect(0, 580, 1280, 140));
                Main.Draw(bbackblend, new Vector2(1280 - 250, 625));

                int xoff = 490;
                int yoff = 92 + 28;


                // Pulse for unconfirmed choosers, with a period of about 19 frames.
                int flimm = (int)(Mathf.Sin(menuIntro / 3.0f) * 255 + 128);


                // Each row slides by the square of its distance from its stop. The driver row is
                // in place at selMenuCount 60 and 49 pixels right at 67, and after 61 it
                // accelerates away the same way.
                Main.Draw(people, new Vector2(xoff + (selMenuCount - 60) * (selMenuCount - 60), yoff));

                if (selectedDriver == -1) {
                    Main.Draw(peopleChoser, new Vector2(xoff + peopleChoserX + (selMenuCount - 60) * (selMenuCount - 60) + 1, yoff - 28));
                    Main.Draw(peopleChoserWhite, new Vector2(xoff + peopleChoserX + (selMenuCount - 60) * (selMenuCount - 60) + 1, yoff - 28),
                        new Color(flimm * 1.0f / 255.0f, flimm * 1.0f / 255.0f, flimm * 1.0f / 255.0f, flimm));
                }
                else {
                    // A confirmed chooser blinks two frames on, two off.
                    if ((menuIntro % 4) < 2) {
                        Main.Draw(peopleChoser, new Vector2(xoff + peopleChoserX + (selMenuCount - 60) * (selMenuCount - 60) + 1, yoff - 28));
                    }
                }


                Main.Draw(peopleheadline, new Vector2(0 - (selMenuCount - 60) * (selMenuCount - 60), 92));

                // Cards are stacked 592.5 pixels apart, which is 237 × 2.5, so once carChoserX
                // settles at 237 × the driver index, the chosen card lands at y 197.
                Main.Draw(card3, new Vector2(101 - (selMenuCount - 60) * (selMenuCount - 60), 92 + 105 + carChoserX * 2.5f));
                Main.Draw(card2, new Vector2(101 - (selMenuCount - 60) * (selMenuCount - 60), 92 + 105 + carChoserX * 2.5f - 592.5f));
                Main.Draw(card1, new Vector2(101 - (selMenuCount - 60) * (selMenuCount - 60), 92 + 105 + carChoserX * 2.5f - 1185.0f));


                // Transmission row: two options 300 pixels apart, centred, whose elements move
                // vertically by (selMenuCount - 120)²/2.
                xoff = (1280 - (manual.width + 300)) / 2;
                yoff = 92 + 128;

                Main.Draw(selecttransmission, new Vector2(1280 / 2 - selecttransmission.width / 2, 92 - (selMenuCount - 120) * (selMenuCount - 120) / 2));
                Main.Draw(automatic, new Vector2(xoff, yoff + (selMenuCount - 120) * (selMenuCount - 120) / 2));
                Main.Draw(manual, new Vector2(xoff + 300, yoff + (selMenuCount - 120) * (selMenuCount - 120) / 2));

                if (selMenuCount < 140) {
                    if (selectedGear == -1) {
                        Main.Draw(manualChoser, new Vector2(xoff + manualChoserX, yoff + (selMenuCount - 120) * (selMenuCount - 120) / 2));
                        Main.Draw(manualChoserWhite, new Vector2(xoff + manualChoserX, yoff + (selMenuCount - 120) * (selMenuCount - 120) / 2),
                            new Color(flimm * 1.0f / 255.0f, flimm * 1.0f / 255.0f, flimm * 1.0f / 255.0f, flimm));
                    }
                    else {
                        if ((menuIntro % 4) < 2) {
                            Main.Draw(manualChoser, new Vector2(xoff + manualChoserX, yoff + (selMenuCount - 120) * (selMenuCount - 120) / 2));
                        }
                    }
                }


                int shiftOffsetX = 0;
                int shiftOffsetY = 0;

                // The comment row enters horizontally before 180 and leaves downward after it,
                // reusing xoff and yoff from the transmission row.
                if (selMenuCount < 180) {
                    shiftOffsetX = ((selMenuCount - 180) * (selMenuCount - 180) / 2);
                }
                else {
                    shiftOffsetY = ((selMenuCount - 180) * (selMenuCount - 180) / 2);
                }

                Main.Draw(drivercomments, new Vector2(1280 / 2 - drivercomments.width / 2 - shiftOffsetX, 92 - shiftOffsetY));
                Main.Draw(showcomments, new Vector2(xoff + shiftOffsetX, yoff + shiftOffsetY));
                Main.Draw(hidecomments, new Vector2(xoff + 300 + shiftOffsetX, yoff + shiftOffsetY));

                if (selMenuCount >= 140) {
                    if (selectedComic == -1) {
                        Main.Draw(manualChoser, new Vector2(xoff + manualChoserX + shiftOffsetX, yoff + shiftOffsetY));
                        Main.Draw(manualChoserWhite, new Vector2(xoff + manualChoserX + shiftOffsetX, yoff + shiftOffsetY),
                            new Color(flimm * 1.0f / 255.0f, flimm * 1.0f / 255.0f, flimm * 1.0f / 255.0f, flimm));
                    }
                    else {
                        if ((menuIntro % 4) < 2) {
                            Main.Draw(manualChoser, new Vector2(xoff + manualChoserX + shiftOffsetX, yoff + shiftOffsetY));
                        }
                    }
                }

                // firstFade from 30 to 60 fades the selection screen in; at 30 the progress is 0.
                if (firstFade < 60) {
                    Blending.Instance.fadeIn(((firstFade - 30) / 30.0f));
                }
                // Swoosh out once the comment choice starts secondFade.
                if (secondFade > 0) {
                    Blending.Instance.fadePictureBlockSwooshOut(Highscorescreen.Instance.overdrive, secondFade / 100.0f);
                }
            }

            // Fades to black over 60 frames, then fades the score background in.
            if (highFader > 0) {
                if (highFader <= 60) { Blending.Instance.fadeOut(highFader / 60.0f); }
                if (highFader > 60)
                {
                    Main.Draw(Highscorescreen.Instance.hintergrund, new Vector2(0,0));
                    Blending.Instance.fadeIn((highFader - 60) / 60.0f);
                }
            }
        }
        // The reel scrolls 5 pixels per frame with pictures 950 pixels apart. The offset wraps
        // every 950 × (bilder.Length - 1) pixels, and the edge marks every 50.
        if (menuState == 2) {
            int geh = 5;
            for (int i = 0; i < bilder.Length * 2 + 5; i++) {
                Main.Draw(bilder[i % (bilder.Length - 1)], new Vector2(-(i) * 950 + (((moviescroll * geh) % (950 * (bilder.Length - 1)))) + 500, 82));
            }

            Main.Draw(leisteup, new Vector2(0, -5));
            Main.Draw(leistedown, new Vector2(0, 680 + 12));

            for (int i = -2; i < 40; i++) {
                Main.Draw(movieeck, new Vector2(i * 50 + ((moviescroll * geh) % 50), 35 + 00));
                Main.Draw(movieeck, new Vector2(i * 50 + ((moviescroll * geh) % 50), 649));
            }

            Main.Draw(abselectend, new Vector2(770, 80 + 28));
        }

        // Fades out over 60 frames, then in over the next 60.
        if ((realendcounter > 0) && (realendcounter < 120)) {
            if (realendcounter < 60) {
                Blending.Instance.fadeOut(realendcounter / 60.0f);
            }
            else {
                Blending.Instance.fadeIn((realendcounter - 60) / 60.0f);
            }
        }


        // Fades out over 29 frames, then in after the menu resets at 30.
        if (backTime > 0) {
            if (backTime < 30) {
                Blending.Instance.fadeOut(backTime / 30.0f);
            }
            else {
                Blending.Instance.fadeIn((backTime - 30) / 30.0f);

            }
        }


        if (gameState == 1) {
            Main.Instance.strecke.drawBack();
            Main.Instance.strecke.drawStreet();

            Main.Instance.strecke.drawGUI();

            // Continues the menu's swoosh with the shared secondFade, so values below 100 give a
            // negative progress.
            if (secondFade < 200) {
                Blending.Instance.fadePictureBlockSwooshIn(Highscorescreen.Instance.overdrive, (secondFade - 100) / 100.0f);
            }

            Main.Instance.strecke.drawPause();
        }

        if (gameState == 2) {
            Highscorescreen.Instance.drawHintergrund();
        }

        if (gameState == -1) {
            Main.Draw(logo, new Vector2(1280 / 2 - logo.width / 2, 100));
            // The press-start prompt blinks 60 frames on, 60 off.
            if ((titleCounter % 120) < 60) {
                Main.Draw(pressstart, new Vector2(1280 / 2 - pressstart.width / 2, 500));
            }
        }

        if (gameState == -5) {
            // Alpha falls from 255 to 0 over 100 frames, so at infade 50 it is 128, and the prompt
            // blinks every 5 frames.
            int alpha = 255 - (infade * 255 / 100);
            Main.Draw(logo, new Vector2(1280 / 2 - logo.width / 2, 100), new Color(0, 0, 0, alpha));
            if ((infade % 10) < 5) {
                Main.Draw(pressstart, new Vector2(1280 / 2 - pressstart.width / 2, 500), new Color(0, 0, 0, alpha));
            }
        }


    }
}
