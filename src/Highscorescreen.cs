/*
 * Runs a results screen as a state machine driven once per frame. resetWithInit grants story
 * achievements, submits or skips the new score and picks the starting state. updateHintergrund
 * then advances the shared counters from input, and drawHintergrund renders whatever those
 * counters and the state describe. The sequence is an optional driver picture that fades in, waits
 * for a button and fades out; then a map whose red diagonal fill and car grow with mDone; then a
 * global or friends top list sliding in row by row. A button press on the list starts a fade that
 * also lowers the music.
 */
using UnityEngine;
using System.Collections.Generic;
using Steamworks;
using SteamworksTopScore;
using System.Linq;

public class Highscorescreen : MonoBehaviour
{
    public Texture2D hintergrund;
    public Texture2D entryback;
    public Texture2D highhead_friends;
    public Texture2D highhead_global;
    public Texture2D mapleft;
    public Texture2D mapright;
    public Texture2D mapdown;
    public Texture2D redsquare;
    public Texture2D cynthiaback;
    public Texture2D jjback;
    public Texture2D gatlinback;
    public Texture2D redcar;
    public Texture2D bluecar;
    public Texture2D yellowcar;
    public Texture2D backtomenu;
    public Texture2D star;
    public Texture2D threestar;
    public Texture2D woman;
    public Texture2D overdrive;

    /// <summary>
    /// State 4 is the fade-out entered from the list on a button press. State -1 has no update
    /// step, so after Start the screen idles until resetWithInit is called.
    /// </summary>
    public int state; //0..showmap, 1..showhigh -1,init, -2...start Pic anim
    /// <summary>
    /// Frames since the fade-out began; drives both the screen fade and the music ramp.
    /// </summary>
    public int counter;
    /// <summary>
    /// highincount counts frames spent on the list and drives its slide-in and the back-button
    /// brightness; allcount counts frames of the map animation.
    /// </summary>
    public int highincount, sortinplace, allcount;
    /// <summary>
    /// Chooses the global or friends list, and only the global view adds the player's own row when
    /// they are not in the list.
    /// </summary>
    private bool showGlobal = true;
    /// <summary>
    /// Map progress, scaled by 526/56000 into pixels of red fill, so 56000 gives 526 px and 28000
    /// gives 263 px.
    /// </summary>
    public int mDone;
    public int whichPic;
    /// <summary>
    /// 0 to 60 fades the picture in, 60 holds until a button press, 61 to 120 fades it out.
    /// </summary>
    public int picFader;
    /// <summary>
    /// Number of filled star icons; exactly 3 also shows the woman overlay.
    /// </summary>
    public int starCount;
    /// <summary>
    /// Increases on every update in every state and serves as the ramping brightness of the woman
    /// overlay.
    /// </summary>
    public int wCount;
    public bool einmalGeladen;
    public static Highscorescreen Instance;


    void Start()
    {
        Instance = this;
        state = -1;
        highincount = 0;
        counter = 0;
        einmalGeladen = false;
        allcount = 0;
        wCount = 0;
        showGlobal = true;
    }



    /// <summary>
    /// Only requests a top-10 refresh; drawHintergrund re-reads the lists each frame instead of
    /// keeping a copy.
    /// </summary>
    private void GetLeaderboardData()
    {
        if (SteamManager.Initialized)
        {
            SteamHelper.Instance.globalLeaderboard.UpdateCompleteTop10();
        }
    }


    /// <summary>
    /// Must be called before each showing, because it resets every animation counter and sets the
    /// state that updateHintergrund advances.
    /// </summary>
    public void resetWithInit(int mapDone, int newScore, int whichDriver, bool endStory, bool didCollideOnce = true)
    {
        if (endStory)
        {
            if (whichDriver == 3)
            {
                SteamHelper.Instance.achievements.SetBarromAch();
            }
            if (whichDriver == 2)
            {
                SteamHelper.Instance.achievements.SetCynthiaAch();
            }
            if (whichDriver == 1)
            {
                SteamHelper.Instance.achievements.SetGatlinAch();
            }
            // This achievement is granted only together with a story ending.
            if (!didCollideOnce)
            {
                SteamHelper.Instance.achievements.SetCrazyAch();
            }
        }

        state = -1;
        counter = 0;
        highincount = 0;
        sortinplace = -100;
        allcount = 0;
        whichPic = 0;
        picFader = 0;
        wCount = 0;
        mDone = mapDone;
        showGlobal = true;

        // A negative score means there is nothing to submit, so the list is refreshed at once and
        // the map is skipped.
        if (newScore >= 0)
        {
            state = 0;
            // The callback ignores its success flag, so the list is refreshed after the upload
            // whatever the outcome.
            SteamHelper.Instance.globalLeaderboard.UpdateScore(newScore, delegate (bool b)
            {
                GetLeaderboardData();
            });
        }
        else
        {
            GetLeaderboardData();
            state = 1;
        }

        starCount = 0;
        // With 0 or less whichPic stays 0, and no driver picture or car is drawn.
        if (whichDriver > 0)
            whichPic = whichDriver;
        // Overrides the state chosen above; the score upload or refresh has already been started.
        if (endStory)
        {
            state = -2;
        }
    }
    
    public void fadeIn(float progress)
    {
        Blending.Instance.fadePictureBlockSwooshOut(hintergrund, progress);
    }

    /// <summary>
    /// Draws the background first, then the layers of the current state, so later draws cover
    /// earlier ones.
    /// </summary>
    public void drawHintergrund()
    {
        Main.Draw(hintergrund, new Vector2(0, 0));
        if (starCount == 3)
        {
            int star3brightness = wCount;
            if (star3brightness > 255)
                star3brightness = 255;

            Main.Draw(woman, new Vector2(504, 318), new Color(star3brightness, star3brightness, star3brightness, star3brightness));
        }

        if (state == -2)
        {
            // Fades in, holds, and fades out: picFader 30 gives 127, 60 gives 255, 90 gives 128,
            // 120 gives 0.
            int picbrightness = 255;
            if (picFader < 60)
                picbrightness = picFader * 255 / 60;
            if (picFader > 60)
                picbrightness = (255 - (picFader - 60) * 255 / 60);
            if (whichPic == 3)
                Main.Draw(jjback, new Vector2(0, 0), new Color(picbrightness, picbrightness, picbrightness, picbrightness));
            if (whichPic == 2)
                Main.Draw(cynthiaback, new Vector2(0, 0), new Color(picbrightness, picbrightness, picbrightness, picbrightness));
            if (whichPic == 1)
                Main.Draw(gatlinback, new Vector2(0, 0), new Color(picbrightness, picbrightness, picbrightness, picbrightness));
        }

        if (state == 0)
        {

            int upTrans = -40;
            int overshootx = allcount - 100;
            if (overshootx > 0)
            {
                overshootx = 0;
            }
            // Slides the map in from the left: allcount 0 gives -2540 and allcount 100 gives -40,
            // where it rests.
            int moveAsideX = -overshootx * overshootx / 4 - 40;

            // Once the fill has finished and 250 more frames have passed, the positive overshoot
            // pushes the map off to the right. With mDone 28000 this starts after frame 613, and
            // by the switch to state 1 at 713 the map is at 2460.
            if (allcount > (526 * mDone) / 56000 + 350)
            {
                overshootx = allcount - ((526 * mDone) / 56000 + 350);
                moveAsideX = overshootx * overshootx / 4 - 40;
            }




            Main.Draw(mapdown, new Vector2((396 + moveAsideX), (122 + upTrans)));

            // The fill starts growing one pixel per frame only after the map has settled at
            // allcount 100, and it stops at the mDone length.
            int drawnLine = allcount - 100;
            if (drawnLine < 0)
            {
                drawnLine = 0;
            }
            int drawnPixelsFull = (526 * mDone) / 56000;
            if (drawnLine < drawnPixelsFull)
            {
                drawnPixelsFull = drawnLine;
            }
            // The fill is a staircase of 156x76 blocks, each 75 px right and 76 px up from the
            // previous one. 263 px gives 3 full blocks and a 35 px partial block whose top edge
            // rises with the fill.
            int derDrueber = drawnPixelsFull / 76;

            for (int i = 0; i < derDrueber; i++)
            {
                Main.Draw(redsquare, new Rect(450 + i * 75 + moveAsideX, 651 - 76 * (i + 1) + upTrans, 156, 76));
            }

            Main.Draw(redsquare, new Rect(450 + derDrueber * 75 + moveAsideX, 651 - 76 * derDrueber - (drawnPixelsFull % 76) + upTrans, 156, drawnPixelsFull % 76));




            // The car is drawn between the left and right map layers, then drawn again dimmed
            // above the right layer. The part of the car under that layer still shows, but darker.
            Main.Draw(mapleft, new Vector2((100 + moveAsideX), (100 + upTrans)));


            if (whichPic == 3)
                Main.Draw(redcar, new Vector2(444 + drawnPixelsFull + moveAsideX, 588 - drawnPixelsFull));
            if (whichPic == 2)
                Main.Draw(bluecar, new Vector2(444 + drawnPixelsFull + moveAsideX, 588 - drawnPixelsFull));
            if (whichPic == 1)
                Main.Draw(yellowcar, new Vector2(444 + drawnPixelsFull + moveAsideX, 588 - drawnPixelsFull));

            Main.Draw(mapright, new Vector2((562 + moveAsideX), (100 + upTrans)));


            if (whichPic == 3)
                Main.Draw(redcar, new Vector2(444 + drawnPixelsFull + moveAsideX, 588 - drawnPixelsFull), new Color(120, 120, 120, 120));
            if (whichPic == 2)
                Main.Draw(bluecar, new Vector2(444 + drawnPixelsFull + moveAsideX, 588 - drawnPixelsFull), new Color(120, 120, 120, 120));
            if (whichPic == 1)
                Main.Draw(yellowcar, new Vector2(444 + drawnPixelsFull + moveAsideX, 588 - drawnPixelsFull), new Color(120, 120, 120, 120));


        }

        if (state >= 1)
        {
            // Stays null when Steam is not initialized, which leads to the error text below.
            List<LeaderboardEntry> curHighscore = null;

            if (showGlobal)
            {
                if (SteamManager.Initialized)
                {
                    curHighscore = SteamHelper.Instance.globalLeaderboard.globalTop10;
                }
            }
            else
            {
                if (SteamManager.Initialized)
                {
                    curHighscore = SteamHelper.Instance.globalLeaderboard.friendTop10;
                }
            }

            int verschieb = 10;
            // Each element slides in as 100 minus the squared overshoot over 4, reaching x 100
            // after 100 frames. Row i waits a further (i+1)*10 frames.
            int overshootx = 100 - highincount;
            if (overshootx < 0)
                overshootx = 0;

            int backBrightness = highincount;
            if (backBrightness > 255)
            {
                backBrightness = 255;
            }

            Main.Draw(backtomenu, new Vector2(990, 75), new Color(backBrightness, backBrightness, backBrightness, backBrightness));

            if (!showGlobal)
                Main.Draw(highhead_friends, new Vector2(100 - overshootx * overshootx / 4, 51 + verschieb));
            else
                Main.Draw(highhead_global, new Vector2(100 - overshootx * overshootx / 4, 51 + verschieb));

            // The star frame is drawn and then starCount stars are laid 40 px apart over it.
            Main.Draw(threestar, new Vector2(100 - overshootx * overshootx / 4 + 489+150, 95));
            for (int i = 0; i < starCount; i++)
            {
                Main.Draw(star, new Vector2(100 - overshootx * overshootx / 4 + 489 + 1 + 40 * i+150, 96));
            }

            int hm = 42;

            if (curHighscore != null)
            {

                bool hasFound = false;

                // Rows are read from the end of the list backwards, while the rank shown is just
                // the row number i+1.
                for (int i = 0; i < curHighscore.Count; i++)
                {
                    int anotherOvershootx = 100 + (i + 1) * 10 - highincount;
                    if (anotherOvershootx < 0)
                        anotherOvershootx = 0;

                    int just = curHighscore.Count - i - 1;

                    Main.Draw(entryback, new Vector2(100 - anotherOvershootx * anotherOvershootx / 4, 130 + i * hm + verschieb));

                    // Each text is drawn twice: a black copy 2 px down and right as a shadow, then
                    // the coloured text.
                    Main.DrawString(Main.highfont2, (i + 1).ToString(), new Vector2(100 - anotherOvershootx * anotherOvershootx / 4 + 18 + 2, 130 + i * hm + verschieb + 2 + 10), Color.black);
                    Main.DrawString(Main.highfont2, (i + 1).ToString(), new Vector2(100 - anotherOvershootx * anotherOvershootx / 4 + 18, 130 + i * hm + verschieb + 10), Color.white);

                    Main.DrawString(Main.highFont, curHighscore[just].name, new Vector2(100 - anotherOvershootx * anotherOvershootx / 4 + 80 + 2, 130 + i * hm + verschieb + 2 + 10), Color.black);
                    // Scores are right-aligned at x 700 by subtracting their measured width.
                    Main.DrawString(Main.highfont2, curHighscore[just].score.ToString(), new Vector2(700 - anotherOvershootx * anotherOvershootx / 4 - Main.CalcTextSize(Main.highfont2, curHighscore[just].score.ToString()).x + 2, 130 + i * hm + verschieb + 2 + 10), Color.black);

                    if (curHighscore[just].isYou)
                    {
                        hasFound = true;
                        Main.DrawString(Main.highFont, curHighscore[just].name, new Vector2(100 - anotherOvershootx * anotherOvershootx / 4 + 80, 130 + i * hm + verschieb + 10), new Color(250, 250, 0));
                    }
                    else
                    {
                        Main.DrawString(Main.highFont, curHighscore[just].name, new Vector2(100 - anotherOvershootx * anotherOvershootx / 4 + 80, 130 + i * hm + verschieb + 10), Color.white);
                    }

                    Main.DrawString(Main.highfont2, curHighscore[just].score.ToString(), new Vector2(700 - anotherOvershootx * anotherOvershootx / 4 - Main.CalcTextSize(Main.highfont2, curHighscore[just].score.ToString()).x, 130 + i * hm + verschieb + 10), Color.white);
                }

                // If the player is in none of the global rows, their own rank, name and best score
                // go in an extra row. It arrives 120 frames late.
                if (!hasFound && showGlobal)
                {
                    // Slot 11 leaves one empty row after a full ten before the player's row.
                    int i = 11;

                    int anotherOvershootx = 100 + (i + 1) * 10 - highincount;
                    if (anotherOvershootx < 0)
                        anotherOvershootx = 0;

                    Main.Draw(entryback, new Vector2(100 - anotherOvershootx * anotherOvershootx / 4, 130 + i * hm + verschieb));

                    Main.DrawString(Main.highfont2, SteamHelper.Instance.globalLeaderboard.ownGlobalRank.ToString(), new Vector2(100 - anotherOvershootx * anotherOvershootx / 4 + 18 + 2, 130 + i * hm + verschieb + 2 + 10), Color.black);
                    Main.DrawString(Main.highfont2, SteamHelper.Instance.globalLeaderboard.ownGlobalRank.ToString(), new Vector2(100 - anotherOvershootx * anotherOvershootx / 4 + 18, 130 + i * hm + verschieb + 10), Color.white);

                    Main.DrawString(Main.highFont, SteamHelper.Instance.globalLeaderboard.ownName, new Vector2(100 - anotherOvershootx * anotherOvershootx / 4 + 80 + 2, 130 + i * hm + verschieb + 2 + 10), Color.black);
                    Main.DrawString(Main.highfont2, SteamHelper.Instance.globalLeaderboard.ownBestScore.ToString(), new Vector2(700 - anotherOvershootx * anotherOvershootx / 4 - Main.CalcTextSize(Main.highfont2, SteamHelper.Instance.globalLeaderboard.ownBestScore.ToString()).x + 2, 130 + i * hm + verschieb + 2 + 10), Color.black);

                    Main.DrawString(Main.highFont, SteamHelper.Instance.globalLeaderboard.ownName, new Vector2(100 - anotherOvershootx * anotherOvershootx / 4 + 80, 130 + i * hm + verschieb + 10), new Color(250, 250, 0));
                    Main.DrawString(Main.highfont2, SteamHelper.Instance.globalLeaderboard.ownBestScore.ToString(), new Vector2(700 - anotherOvershootx * anotherOvershootx / 4 - Main.CalcTextSize(Main.highfont2, SteamHelper.Instance.globalLeaderboard.ownBestScore.ToString()).x, 130 + i * hm + verschieb + 10), Color.white);

                }
            }else
                Main.DrawString(Main.highfont2, "Sorry, there was an error fetching the leaderboard from Steam.", new Vector2(300, 300), Color.white);

        }

        // The list is still drawn in state 4, since the block above covers every state from 1 up.
        // The fade goes over a list that has stopped moving.
        if (state == 4)
        {
            Blending.Instance.fadeOut(counter / 100.0f);

        }
    }

    /// <summary>
    /// Cascades within one call: a state set by one block is handled by the next block in the same
    /// frame. So reaching 120 also counts the first map frame, and a button press on the list's
    /// first frame goes straight to the fade.
    /// </summary>
    public void updateHintergrund(bool buttonPush, bool leftPush, bool rightPush)
    {
        

        if (leftPush)
        {
            showGlobal = false;
        }
        // If both are pressed in one frame, the global view wins because this check comes last.
        if (rightPush)
        {
            showGlobal = true;
        }


        wCount++;


        if (state == -2)
        {
            if (picFader < 60)
                picFader++;

            // The fade-in holds at full brightness until a button press moves it on to the
            // fade-out.
            if (picFader == 60)
                if (buttonPush)
                    picFader = 61;

            if (picFader > 60)
                if (picFader < 120)
                    picFader++;

            if (picFader == 120)
                state = 0;
        }
        if (state == 0)
        {
            allcount++;

            // allcount rises by one from 0, so it meets this target exactly: the fill length plus
            // 450 frames, which covers the 100-frame slide-in, the growth and the slide-out.
            if (allcount == (526 * mDone) / 56000 + 450)
            {
                state = 1;
            }
        }
        if (state == 1)
        {
            if (buttonPush)
            {
                state = 4;
                counter = 0;
            }

            highincount++;

        }

        if (state == 4)
        {
            counter++;
            // Lowers the music to zero over 90 frames: counter 45 gives half of Main.musicVol.
            // After that the volume is no longer set here.
            if (counter < 90)
            {
                MusicManager.Instance.setVolumeDirect((1 - counter / 90.0f) * Main.musicVol);
            }
        }

    }

}
