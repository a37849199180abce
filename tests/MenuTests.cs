/*
 * xUnit tests that play the title, the intro and the main menu frame by frame through Play,
 * pressing keys and counting frames. They check the strings recorded in Graphics.frame and the
 * sounds that played reports.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void title_shows_the_logo_and_a_blinking_press_start()
    {
        using Play p = new Play();
        p.run(10);
        Assert.Single(p.drawn("logo"));
        Assert.Single(p.drawn("pressstart"));
        // Press start blinks: it is shown at frame 10 and gone at frame 70.
        p.run(60);
        Assert.Single(p.drawn("logo"));
        Assert.Empty(p.drawn("pressstart"));
    }

    [Fact]
    public void any_key_leads_through_the_fade_and_the_intro_to_the_menu()
    {
        using Play p = new Play();
        p.run(5, KeyCode.Escape);
        Assert.Single(p.played("startpad"));
        p.run(100);
        Assert.Contains("big1 1910,160 256x128", Graphics.frame);
        Assert.Single(p.played("miamiMusic"));
        p.run(1);
        // One frame later big1 has moved 15 px to the left.
        Assert.Contains("big1 1895,160 256x128", Graphics.frame);
        p.run(800);
        Assert.Single(p.drawn("mainmenu"));
        string skyline = p.drawn("skyline")[0];
        p.run(10);
        Assert.NotEqual(skyline, p.drawn("skyline")[0]);
        p.run(1900);
        // About 2800 frames after the key, the music source still plays.
        Assert.True(RaceTests.source("music").isPlaying);
    }

    [Fact]
    public void up_and_down_move_the_marker_over_the_six_entries_and_not_past_them()
    {
        using Play p = new Play();
        p.toMenu();
        p.press(KeyCode.UpArrow);
        Assert.Empty(p.played("mainupdown"));
        // Up at the top plays no sound; entries lie 43 px apart, so five steps down reach 367 + 5
        // * 43 = 582, and the last two downs play nothing.
        Assert.Contains("menumarker 465,367 256x128", Graphics.frame);
        for (int i = 0; i < 7; i++) { p.press(KeyCode.DownArrow); }
        Assert.Equal(5, p.played("mainupdown").Count);
        Assert.Contains("menumarker 465,582 256x128", Graphics.frame);
        p.press(KeyCode.UpArrow);
        Assert.Contains("menumarker 465,539 256x128", Graphics.frame);
    }

    [Fact]
    public void achievements_how_to_play_and_credits_slide_in_and_back()
    {
        using Play p = new Play();
        p.toMenu();
        p.press(KeyCode.DownArrow);
        foreach (string panel in new[] { "achievements 512,330", "howtoplay 512,340", "credits 512,380" })
        {
            p.press(KeyCode.DownArrow);
            p.press(KeyCode.Return);
            p.run(60);
            Assert.Contains(panel + " 256x128", Graphics.frame);
            p.press(KeyCode.Return);
            p.run(60);
            Assert.DoesNotContain(panel + " 256x128", Graphics.frame);
        }
        // Six rollsounds for three panels, each opened and closed once.
        Assert.Equal(6, p.played("rollsound").Count);
    }

    [Fact]
    public void quit_ends_the_program()
    {
        using Play p = new Play();
        p.toMenu();
        // Five steps down reach the sixth entry, the one that quits.
        for (int i = 0; i < 5; i++) { p.press(KeyCode.DownArrow); }
        Assert.False(Application.quitRequested);
        p.press(KeyCode.Return);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void setup_chooses_driver_gearbox_and_comments_and_b_goes_back()
    {
        using Play p = new Play();
        p.toMenu();
        p.press(KeyCode.Return);
        Assert.Single(p.played("startgame"));
        p.run(5);
        // The source rect starts at y 1 with height -1, so blackfader is drawn flipped vertically.
        Assert.Single(p.drawn("blackfader"), d => d.Contains(" from 0,1 1x-1 "));
        p.run(95);
        Assert.Single(p.drawn("peopleChoserWhite"));
        for (int i = 0; i < 3; i++) { p.press(KeyCode.RightArrow); }
        // Three presses to the right play only two updownmenu sounds.
        Assert.Equal(2, p.played("updownmenu").Count);
        p.press(KeyCode.Escape);
        p.run(60);
        Assert.Single(p.drawn("mainmenu"));
        Assert.Empty(p.drawn("people"));

        p.press(KeyCode.Return);
        p.run(100);
        p.press(KeyCode.RightArrow);
        p.press(KeyCode.Return);
        p.run(70);
        p.press(KeyCode.RightArrow);
        p.press(KeyCode.Return);
        p.run(70);
        p.press(KeyCode.Return);
        Assert.Equal(3, p.played("select").Count);
        p.run(140);
        // Driver 1, gear 1 and comic 0 come from the two presses to the right, one on the driver
        // and one on the gear, and none on the comments.
        Assert.Equal(1, p.race.driver);
        Assert.Equal(1, p.race.gear);
        Assert.Equal(0, p.race.comic);
        Assert.InRange(MusicManager.Instance.miamiMusicVolume, 1, 98);
    }
}
