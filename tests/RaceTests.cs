/*
 * Drives whole races through Play and checks the race from outside. Each test picks a setup in
 * startRace, feeds keys frame by frame, and asserts on the Strecke fields, the draw strings of the
 * latest frame in Graphics.frame, the clip names the scene recorded and the text of
 * steam_standin.txt. Every Play switches to a fresh temporary folder, so a file written by one
 * test is not seen by the next, but Main, Highscorescreen and SteamHelper are read through their
 * Instance properties.
 */
using System.IO;
using Steamworks;
using UnityEngine;
using Xunit;

public class RaceTests
{
    /// <summary>
    /// Array.Find yields null when no AudioSource has that name, so a wrong name fails at isPlaying
    /// with an exception rather than as a failed assertion.
    /// </summary>
    internal static AudioSource source(string name) { return System.Array.Find(Main.Instance.GetComponents<AudioSource>(), s => s.name == name); }

    [Fact]
    public void the_race_starts_with_background_road_car_gui_start_sound_and_music()
    {
        using Play p = new Play();
        p.startRace(2, 1, 0);
        Assert.Single(p.played("atstart"));
        Assert.True(source("motor3").isPlaying);
        Assert.Contains("bg1mountain 0,296 256x128", Graphics.frame);
        // A straight road at the start is drawn as 89 separate street strips in one frame.
        Assert.Equal(89, p.drawn("street").Count);
        Assert.Contains("redcar 512,572 256x128", Graphics.frame);
        Assert.Contains("text \"TIME 36\" 40,30 70x24 rgba(1,1,1,1)", Graphics.frame);
        Assert.Contains("text \"LOW\" 1100,660 30x24 rgba(1,1,1,1)", Graphics.frame);
        Assert.Equal(0, p.race.position);
        Assert.Empty(p.played("pirMusic"));
        // startCounter reaching 180 ends the countdown; the first music track starts only then,
        // not at the start sound.
        while (p.race.startCounter < 180) { p.run(1); }
        Assert.Single(p.played("pirMusic"));
        p.run(100);
        Assert.True(source("music").isPlaying);
        Assert.Empty(p.played("brazilMusic"));
    }

    [Fact]
    public void gas_brake_and_steering_move_the_car_only_after_the_countdown()
    {
        using Play p = new Play();
        p.startRace(0, 0, 1);
        // 150 frames of gas still fall inside the countdown, so neither position nor the 36-second
        // clock (36 * 60, matching "TIME 36" on screen) may move yet.
        p.run(150, KeyCode.UpArrow);
        Assert.Equal(0, p.race.position);
        Assert.Equal(36 * 60, p.race.timeLeft);
        p.run(100, KeyCode.UpArrow);
        float speed = p.race.speed;
        Assert.True(speed > 2);
        // Ten frames of brake must take more than 1 off the speed reached with full gas.
        p.run(10, KeyCode.DownArrow);
        Assert.True(p.race.speed < speed - 1);
        // After 20 frames left the car is past -0.2; 40 frames right are needed to cross over to
        // past +0.2.
        p.run(20, KeyCode.UpArrow, KeyCode.LeftArrow);
        Assert.True(p.race.playerX < -0.2f);
        p.run(40, KeyCode.UpArrow, KeyCode.RightArrow);
        Assert.True(p.race.playerX > 0.2f);
    }

    [Fact]
    public void a_curve_pushes_outwards_off_the_road_slows_and_a_sprite_stops_the_car()
    {
        using Play p = new Play();
        p.startRace(1, 0, 1);
        // The drift clip must sound once in the curve before position 2000 even though drive keeps
        // steering to the middle.
        while (p.race.position < 2000) { p.drive(1); }
        Assert.Single(p.played("drift"));
        // A sprites draw string reads "sprites x,y ...", so splitting on space and comma puts the
        // x coordinate at index 1.
        Assert.True(float.Parse(p.drawn("sprites")[0].Split(' ', ',')[1]) < 640);
        float x = p.race.playerX;
        while (p.race.collisions == 0) { p.run(1, KeyCode.UpArrow); }
        Assert.Equal(0, p.race.speed);
        // Hitting a sprite sets speed to exactly 0 and pins playerX at 0.9.
        Assert.Equal(0.9f, p.race.playerX);
        Assert.True(p.race.position < 3000);
        Assert.True(p.race.playerX > x);
        // Off the road (playerX above 1) full gas for 300 frames still leaves the speed under 2.6.
        p.run(300, KeyCode.UpArrow, KeyCode.RightArrow);
        Assert.True(p.race.playerX > 1);
        Assert.True(p.race.speed < 2.6f);
    }

    [Fact]
    public void the_manual_gear_switch_changes_acceleration_and_top_speed()
    {
        using Play p = new Play();
        p.startRace(1, 1, 1);
        while (p.race.startCounter < 180) { p.run(1); }
        // The low gear reaches 0.55 after ten frames of gas and caps at 3.
        p.run(10, KeyCode.UpArrow);
        Assert.Equal(0.55f, p.race.speed, 3);
        p.run(200, KeyCode.UpArrow);
        Assert.Equal(3f, p.race.speed, 3);
        Assert.Contains("text \"LOW\" 1100,660 30x24 rgba(1,1,1,1)", Graphics.frame);
        // Space switches to HIGH in a frame that also holds gas, so 11 frames of gas add 0.3025
        // above the low-gear cap of 3.
        p.run(1, KeyCode.UpArrow, KeyCode.Space);
        p.run(10, KeyCode.UpArrow);
        Assert.Equal(3.3025f, p.race.speed, 2);
        Assert.Contains("text \"HIGH\" 1100,660 40x24 rgba(1,1,1,1)", Graphics.frame);
    }

    [Fact]
    public void a_checkpoint_adds_time_and_brings_the_next_background_and_halfway_earns_the_achievement()
    {
        using Play p = new Play();
        p.startRace(0, 0, 1);
        int time = 0;
        // time holds timeLeft from before the last frame, so crossing 8000 in that frame yields
        // time - 1 + 28 * 60: one frame ticks off and the checkpoint adds 28 seconds.
        while (p.race.position < 8000) { time = p.race.timeLeft; p.drive(1); }
        Assert.Single(p.played("crowd"));
        Assert.Equal(time - 1 + 28 * 60, p.race.timeLeft);
        Assert.Single(p.drawn("text \"CHECKPOINT! EXTENDED TIME\""));
        // The next background only fades in after the checkpoint; 50 more frames show bg2sky at
        // half alpha.
        Assert.Empty(p.drawn("bg2sky"));
        p.drive(50);
        Assert.Contains("bg2sky 0,-152 256x128 rgba(1,1,1,0.5)", Graphics.frame);
        // Stopping at 27990 and driving five more frames shows the halfway achievement is set
        // between those two positions and written as a tab-separated line for the user.
        while (p.race.position < 27990) { p.drive(1); }
        Assert.False(SteamHelper.Instance.achievements.AchievementHalf);
        p.drive(5);
        Assert.True(SteamHelper.Instance.achievements.AchievementHalf);
        Assert.Contains("achievement\tAnn\tHALFWAY_THROUGH", File.ReadAllText("steam_standin.txt"));
    }

    [Fact]
    public void driver_comments_show_the_mirror_and_bubbles_only_when_chosen()
    {
        // Two runs differ only in the third setup choice: 0 turns driver comments on, 1 turns them
        // off.
        using (Play p = new Play())
        {
            p.startRace(2, 0, 0);
            while (p.race.position < 1500) { p.drive(1); }
            Assert.Single(p.played("meldung"));
            Assert.Single(p.drawn("jjface"));
            Assert.Single(p.drawn("text \"Here I go again\""));
        }
        using (Play p = new Play())
        {
            p.startRace(2, 0, 1);
            while (p.race.position < 1500) { p.drive(1); }
            Assert.Empty(p.played("meldung"));
            Assert.Empty(p.drawn("mirror"));
        }
    }

    [Fact]
    public void the_pause_stops_everything_continues_and_quits_to_the_menu_and_the_overlay_pauses()
    {
        using Play p = new Play();
        p.startRace(0, 0, 1);
        p.drive(300);
        p.press(KeyCode.Escape);
        float position = p.race.position;
        int time = p.race.timeLeft;
        p.run(100, KeyCode.UpArrow);
        Assert.Equal(position, p.race.position);
        Assert.Equal(time, p.race.timeLeft);
        Assert.False(source("motor1").isPlaying);
        Assert.Contains("text \">\" 550,320 10x24 rgba(1,1,1,1)", Graphics.frame);
        p.press(KeyCode.Return);
        Assert.True(source("motor1").isPlaying);
        p.drive(10);
        Assert.True(p.race.position > position);

        // Opening the Steam overlay pauses the race within two frames; Down then Return picks the
        // second pause entry, which quits and plays the menu music a second time.
        SteamFriends.ActivateGameOverlay("Friends");
        p.run(2);
        Assert.True(p.race.paused);
        p.press(KeyCode.DownArrow);
        p.press(KeyCode.Return);
        Assert.Equal(2, p.played("miamiMusic").Count);
        p.run(400);
        Assert.Single(p.drawn("mainmenu"));
    }

    [Fact]
    public void the_frame_that_opens_the_pause_does_not_also_confirm()
    {
        using Play p = new Play();
        p.startRace(0, 0, 1);
        // One direct call stands for a single frame whose inputs open the pause and would also
        // confirm; the pause must open without firing the quit event.
        p.race.updateGame(false, false, 0, false, false, true, true, false, true);
        Assert.True(p.race.paused);
        Assert.False(p.race.EVENT_QUIT_TO_MENU);
    }

    [Fact]
    public void out_of_time_the_driver_has_last_words_then_the_map_and_the_list_show_the_score()
    {
        using Play p = new Play();
        p.startRace(0, 0, 0);
        bool lastWords = false;
        while (!p.race.EVENT_GAMEOVER)
        {
            // Holding right keeps the car off the road until the time runs out; the last words
            // only have to show on some frame along the way.
            p.run(1, KeyCode.UpArrow, KeyCode.RightArrow);
            lastWords |= p.drawn("text \"Ahhrrrrgh!!\"").Count == 1;
        }
        Assert.True(lastWords);
        Assert.False(p.race.finished);
        // A race that ends by timeout leaves the highscore screen at state 0 with the reached
        // position, truncated to int, as mDone.
        Assert.Equal(0, Highscorescreen.Instance.state);
        Assert.Equal((int)p.race.position, Highscorescreen.Instance.mDone);
        p.run(200);
        Assert.Single(p.drawn("mapdown"));
        Assert.Single(p.drawn("yellowcar"), d => d.EndsWith("rgba(1,1,1,0.47)"));
        p.run(400);
        Assert.Contains("text \"Ann\" 180,150 30x24 rgba(250,250,0,1)", Graphics.frame);
        Assert.Single(p.drawn("text \"" + p.race.score + "\""), d => d.EndsWith("rgba(1,1,1,1)"));
        p.press(KeyCode.Return);
        p.run(200);
        Assert.Single(p.drawn("mainmenu"));
    }

    [Fact]
    public void a_car_that_coasts_over_a_checkpoint_after_the_time_is_up_gets_no_more_time()
    {
        using Play p = new Play();
        p.startRace(0, 0, 1);
        // Idling for the countdown plus 540 frames uses up enough time that the clock hits zero
        // between 7000 and 7999, before the 8000 checkpoint.
        p.run(180 + 540);
        while (p.race.timeLeft > 0) { p.drive(1); }
        Assert.InRange(p.race.position, 7000, 7999);
        p.run(300, KeyCode.UpArrow);
        Assert.True(p.race.position > 8000);
        Assert.Equal(0, p.race.timeLeft);
        Assert.Empty(p.played("crowd"));
    }

    [Fact]
    public void at_the_finish_the_bonus_the_story_the_achievements_and_the_map()
    {
        using Play p = new Play();
        p.startRace(0, 0, 1);
        int score = 0;
        while (!p.race.finished) { score = p.race.score; p.drive(1); }
        // timeLeft / 60 is integer division, so 125 frames left count as 2 seconds, a bonus floor
        // of 20000.
        Assert.True(p.race.score > score + p.race.timeLeft / 60 * 10000);
        Assert.Single(p.drawn("text \"GOAL!\""));
        p.drive(300);
        Assert.True(p.race.EVENT_GAMEOVER);
        // A finished race sets the highscore screen to state -2, where a timeout gave 0.
        Assert.Equal(-2, Highscorescreen.Instance.state);
        p.run(60);
        Assert.Single(p.drawn("gatlinback"));
        Assert.True(SteamHelper.Instance.achievements.AchievementGatlin);
        Assert.True(SteamHelper.Instance.achievements.AchievementCrazy);
        p.press(KeyCode.Return);
        p.run(100);
        Assert.Single(p.drawn("mapdown"));
    }

    [Fact]
    public void the_game_music_plays_its_three_tracks_one_after_the_other()
    {
        using Play p = new Play();
        p.startRace(0, 0, 1);
        while (p.race.startCounter < 180) { p.run(1); }
        p.press(KeyCode.Escape);
        // While paused the race cannot end, and 5500 frames are expected to run through all three
        // tracks and start the first again; miamiMusic is left out and each entry is cut after its
        // ": ".
        p.run(5500);
        Assert.Equal(new[] { "pirMusic", "brazilMusic", "electricMusic", "pirMusic" },
            p.scene.played.FindAll(s => s.Contains(" music: ") && !s.EndsWith("miamiMusic")).ConvertAll(s => s.Substring(s.IndexOf(": ") + 2)));
    }
}
