/*
 * Checks the Steam-backed screens against a steam_standin.txt written before the game starts, with
 * tab-separated score and achievement lines per user. The helpers reach the highscore screen
 * (first main menu entry down) and the achievements screen (second down), and the tests read what
 * is drawn there or what SteamHelper and the file hold afterwards.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SteamTests
{
    static void toHighscore(Play p)
    {
        p.toMenu();
        p.press(KeyCode.DownArrow);
        p.press(KeyCode.Return);
        p.run(400);
    }

    static void toAchievements(Play p)
    {
        p.toMenu();
        p.press(KeyCode.DownArrow);
        p.press(KeyCode.DownArrow);
        p.press(KeyCode.Return);
        p.run(60);
    }

    [Fact]
    public void highscore_lists_the_best_first_highlights_the_player_and_switches_to_friends()
    {
        using Play p = new Play("Ann", steamFile: "score\tHighscore\tBob\t900\nscore\tHighscore\tAnn\t500\nscore\tHighscore\tCid\t1200\n");
        toHighscore(p);
        Assert.Single(p.played("fallingMusic"));
        Assert.Contains("text \"Cid\" 180,150 30x24 rgba(1,1,1,1)", Graphics.frame);
        Assert.Contains("text \"Bob\" 180,192 30x24 rgba(1,1,1,1)", Graphics.frame);
        Assert.Contains("text \"Ann\" 180,234 30x24 rgba(250,250,0,1)", Graphics.frame);
        // With the player already inside the top ten, no extra row is drawn at y 612.
        Assert.Empty(Graphics.frame.FindAll(d => d.Contains(",612 ")));

        // Left switches to the friends list, where Ann moves up to the first row.
        p.press(KeyCode.LeftArrow);
        Assert.Single(p.drawn("highhead_friends"));
        Assert.Contains("text \"Ann\" 180,150 30x24 rgba(250,250,0,1)", Graphics.frame);
        Assert.DoesNotContain("text \"Cid\" 180,150 30x24 rgba(1,1,1,1)", Graphics.frame);
        p.press(KeyCode.RightArrow);
        Assert.Single(p.drawn("highhead_global"));
        // After 1900 idle frames on the highscore screen the music source is playing.
        p.run(1900);
        Assert.True(RaceTests.source("music").isPlaying);

        p.press(KeyCode.Return);
        p.run(120);
        Assert.Equal(2, p.played("miamiMusic").Count);
        Assert.Single(p.drawn("mainmenu"));
    }

    [Fact]
    public void a_player_outside_the_top_ten_gets_a_row_with_rank_name_and_best()
    {
        string file = "score\tHighscore\tAnn\t50\n";
        // Eleven other players score 100 to 110, so Ann's 50 is twelfth: P10 tops the list and her
        // row at y 612 carries rank 12.
        for (int i = 0; i < 11; i++) { file += "score\tHighscore\tP" + i + "\t" + (100 + i) + "\n"; }
        using Play p = new Play("Ann", steamFile: file);
        toHighscore(p);
        Assert.Contains("text \"P10\" 180,150 30x24 rgba(1,1,1,1)", Graphics.frame);
        Assert.Contains("text \"12\" 118,612 20x24 rgba(1,1,1,1)", Graphics.frame);
        Assert.Contains("text \"Ann\" 180,612 30x24 rgba(250,250,0,1)", Graphics.frame);
        Assert.Contains("text \"50\" 680,612 20x24 rgba(1,1,1,1)", Graphics.frame);
    }

    [Fact]
    public void without_steam_the_highscore_says_sorry_and_no_achievement_shows()
    {
        using Play p = new Play("Ann", steamOff: true, steamFile: "achievement\tAnn\tHALFWAY_THROUGH\n");
        toAchievements(p);
        Assert.Single(p.drawn("achievements"));
        Assert.Empty(p.drawn("achHalf"));
        p.press(KeyCode.Return);
        p.run(60);
        // Back at the menu the cursor stays on the achievements entry, so Up lands on the
        // highscore entry.
        p.press(KeyCode.UpArrow);
        p.press(KeyCode.Return);
        p.run(400);
        Assert.Single(Graphics.frame.FindAll(d => d.StartsWith("text \"Sorry, there was an error fetching the leaderboard from Steam.\"")));
    }

    [Fact]
    public void achievements_are_loaded_at_start_and_one_set_in_play_is_stored_for_the_next_start()
    {
        string file;
        // Bob's CYNTHIA line must not count for Ann.
        using (Play p = new Play("Ann", steamFile: "achievement\tAnn\tHALFWAY_THROUGH\nachievement\tBob\tCYNTHIA_PLAYTHROUGH\n"))
        {
            toAchievements(p);
            Assert.Single(p.drawn("achHalf"));
            Assert.Empty(p.drawn("achCynthia"));
            // After this call and two frames the file is read back and handed to a second game,
            // which must then show CYNTHIA and CRAZY for Ann but not GATLIN.
            Highscorescreen.Instance.resetWithInit(56000, 100, 2, true, false);
            p.run(2);
            file = File.ReadAllText("steam_standin.txt");
        }
        using (Play p = new Play("Ann", steamFile: file))
        {
            toAchievements(p);
            Assert.Single(p.drawn("achHalf"));
            Assert.Single(p.drawn("achCynthia"));
            Assert.Single(p.drawn("achCrazy"));
            Assert.Empty(p.drawn("achGatlin"));
        }
    }

    [Fact]
    public void an_uploaded_score_keeps_the_players_best_and_shows_in_the_list()
    {
        using Play p = new Play("Ann", steamFile: "score\tHighscore\tAnn\t900\n");
        p.run(2);
        // Uploading 700 against a stored 900 leaves 900 as the top score; uploading 1200 replaces
        // it in the list, in ownBestScore and in the file.
        Highscorescreen.Instance.resetWithInit(1000, 700, 1, false);
        p.run(3);
        Assert.Equal(900, SteamHelper.Instance.globalLeaderboard.globalTop10[0].score);
        Highscorescreen.Instance.resetWithInit(1000, 1200, 1, false);
        p.run(3);
        Assert.Equal(1200, SteamHelper.Instance.globalLeaderboard.globalTop10[0].score);
        Assert.Equal(1200, SteamHelper.Instance.globalLeaderboard.ownBestScore);
        Assert.Contains("score\tHighscore\tAnn\t1200", File.ReadAllText("steam_standin.txt"));
    }
}
