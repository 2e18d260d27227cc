/*
 * Runs the Example program under dotnet as a child process for each test and checks what it
 * prints. Commands go to its standard input, which is then closed. Everything it writes is read
 * back and searched: echoed "> command" lines, screen dumps after "--- screen ---", and "sound:"
 * and "ad:" lines. Some tests also read the prefs file it saves. Each test hands the game a prefs
 * file of its own with a fresh random name, so saved state never carries from one test to another,
 * and the assembly attribute stops tests from running at the same time. NewPrefs, Start and Rolls
 * are internal so the online tests can reuse them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example as a player would: its input piped in, what it prints read back.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Returns the path of a new file in the test output folder, named by a fresh Guid. With lines
    /// null nothing is written, so the game starts with no saved prefs. Otherwise the file is
    /// seeded with lines such as "s\tPlayerNickName\tAnn\n", which hold a type letter, a key and a
    /// value separated by tabs.
    /// </summary>
    internal static string NewPrefs(string lines = null)
    {
        string file = Path.Combine(AppContext.BaseDirectory, Guid.NewGuid() + ".prefs");
        if (lines != null)
        {
            File.WriteAllText(file, lines);
        }
        return file;
    }

    internal static Process Start(string file, string arguments, string server = null)
    {
        // The dll path is quoted so that a folder with spaces stays one argument. For example,
        // Start("Example.dll", "--prefs \"p\" --speed 10") runs dotnet on that dll with those
        // arguments.
        var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, file) + "\" " + arguments)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        // A server address reaches the child only through the PHOTON_SERVER variable; without one,
        // the child keeps whatever environment it inherits.
        if (server != null)
        {
            start.Environment["PHOTON_SERVER"] = server;
        }
        return Process.Start(start);
    }

    internal static string Play(string prefs, string input, string options = "")
    {
        using Process game = Start("Example.dll", "--prefs \"" + prefs + "\" " + options);
        game.StandardInput.Write(input);
        // Closing input after every command has been written lets the game's reads reach end of
        // input after the last command.
        game.StandardInput.Close();
        // The output is read to its end before WaitForExit, so a full output pipe cannot hold the
        // game up while the test waits for it to exit.
        string output = game.StandardOutput.ReadToEnd();
        game.WaitForExit();
        return output;
    }

    internal static string Rolls(params int[] pins)
    {
        // Rolls(10, 3) gives "roll 10\nroll 3\n", one command per pin count, in order.
        return string.Concat(pins.Select(n => "roll " + n + "\n"));
    }

    /// <summary>
    /// What follows the last "> action" line of that action.
    /// </summary>
    static string After(string output, string action)
    {
        // LastIndexOf picks the latest echo, so when "> sound" appears twice only the output after
        // the second one counts. An action that was never echoed gives -1, and Substring then
        // throws ArgumentOutOfRangeException.
        return output.Substring(output.LastIndexOf("> " + action + "\n"));
    }

    [Fact]
    public void FirstStartAsksForTheNicknameWithSoundOnAndShowsTheInterstitial()
    {
        string prefs = NewPrefs();
        string output = Play(prefs, "show\n");

        Assert.StartsWith("ad: interstitial shown\nad: banner hidden\n", output);
        Assert.Contains("Text NickNamePanel: Enter your nickname", output);
        Assert.Contains("Text SoundButton: Sound : OFF", output);
        Assert.Contains("sound: menu music", output);
        Assert.Matches("i\tSelectedAvatar\t[1-6]\n", File.ReadAllText(prefs));
    }

    [Fact]
    public void TheNicknameIsKeptForTheNextStart()
    {
        string prefs = NewPrefs();
        Play(prefs, "name Ann\n");
        string output = Play(prefs, "show\n");

        Assert.DoesNotContain("NickNamePanel", output);
        Assert.Contains("Text PlayerName: Ann", output);
    }

    [Fact]
    public void SoundOffSilencesEverySoundUntilItIsOnAgain()
    {
        string output = Play(NewPrefs(), "sound\nshow\nsolo\n" + Rolls(10) + "wait 3\nmenu\nsound\nshow\n");

        // This slice runs from the first "> sound" up to "> menu", which is the whole game played
        // with sound off. The After(output, "sound") checks below look at what follows the second
        // toggle.
        string off = output.Substring(output.IndexOf("> sound\n"), output.IndexOf("> menu\n") - output.IndexOf("> sound\n"));
        Assert.Contains("Text SoundButton: Sound : ON", off);
        Assert.Contains("Strike", off);
        Assert.DoesNotContain("sound: ", off);
        Assert.Contains("sound: menu music", After(output, "sound"));
        Assert.Contains("Text SoundButton: Sound : OFF", After(output, "sound"));
    }

    [Fact]
    public void SettingsOpensTheSettingsPanel()
    {
        Assert.Contains("Text SettingsPanel: Settings", Play(NewPrefs(), "settings\nshow\n"));
    }

    [Fact]
    public void TheChosenAvatarShowsInTheMenuAndInTheGame()
    {
        string output = Play(NewPrefs(), "avatar 6\nshow\nsolo\nshow\n");

        Assert.Contains("Image Avatar: avatar 6", output);
        Assert.Contains("Image PlayerAvatar: avatar 6", After(output, "solo"));
        Assert.DoesNotContain("AvatarPanel", After(output, "avatar 6"));
    }

    [Fact]
    public void TheStoreSelectsAnOwnedBallAndTheBallsWearIt()
    {
        // The seeded prefs mark only Ball_3 as owned, so "ball 2" is refused and "ball 3" becomes
        // the selected ball.
        string output = Play(NewPrefs("i\tBall_3\t1\n"), "store\nball 2\nball 3\nshow\nstore close\nshow\nsolo\nwait 3\nshow\n");

        string open = After(output, "ball 3");
        Assert.Contains("(no ball 2 to select)", output);
        Assert.Contains("Text Purchase ball 2: Purchase", open);
        Assert.Contains("Image Select ball 1: select\n", open);
        Assert.Contains("Image Select ball 3: selected\n", open);
        Assert.Contains("Mesh MenuBall: blue ball", open);
        Assert.DoesNotContain("StorePanel", After(output, "store close"));
        Assert.Contains("Mesh Ball(Clone): blue ball", After(output, "solo"));
    }

    [Fact]
    public void SoloPlaysTenFramesToTheGameOver()
    {
        string output = Play(NewPrefs(), "solo\n" + Rolls(3, 4, 10, 7, 3, 10, 10, 10, 0, 0, 5, 5, 10, 2, 3, 1) + "wait 5\n", "--speed 10");

        // These are per-frame scores, not running sums. Frame 2 is a strike plus the next rolls 7
        // and 3, giving 20; frame 10 takes 2, 3 and 1, giving 6. All ten add up to 148.
        int[] totals = { 7, 20, 20, 30, 20, 10, 0, 20, 15, 6 };
        for (int r = 0; r < 10; r++)
        {
            Assert.Contains("Text Score R" + (r + 1) + " total: " + totals[r] + "\n", output);
        }
        Assert.Contains("Text Score R10 ball 3: 1", output);
        Assert.Contains("Text GameOverPanel: Game Over", output);
        Assert.Contains("Text PlayerScore: Your Score :  / 148", output);
        // Tens open frames 2, 4, 5, 6 and 9, and frames 3 (7, 3) and 8 (5, 5) are spares, so the 5
        // strikes and 2 spares match the 7 cheers.
        Assert.Equal(5, Regex.Matches(output, "^Strike$", RegexOptions.Multiline).Count);
        Assert.Equal(2, Regex.Matches(output, "^Spear$", RegexOptions.Multiline).Count);
        Assert.Equal(7, Regex.Matches(output, "^sound: cheer$", RegexOptions.Multiline).Count);
        Assert.Contains("ad: banner shown", After(output, "solo"));
        Assert.Contains("ad: interstitial shown", After(output, "roll 1"));
        foreach (string sound in new[] { "ball release", "ball rolling", "pin hit", "pins reset" })
        {
            Assert.Contains("sound: " + sound, output);
        }
    }

    [Fact]
    public void AgainstTheAITurnsSwitchToTheResult()
    {
        // The input rolls serve both sides in turn, one frame each: 4, 4 for the player, then 3, 3
        // for the AI, ten times over. That gives 8 and 6 a frame, 80 against 60, and 20 AI roll
        // lines.
        string output = Play(NewPrefs("s\tPlayerNickName\tAnn\n"), "ai\n" + string.Concat(Enumerable.Repeat(Rolls(4, 4, 3, 3), 10)) + "wait 5\n", "--speed 10");

        Assert.Contains("Text P1 name: Ann", output);
        Assert.Matches("Text P2 name: (Alex|Sam|Robin|Kim)", output);
        Assert.Equal(20, Regex.Matches(output, "^ Rolling Sound On AI$", RegexOptions.Multiline).Count);
        Assert.Contains("Text P1 R10 total: 8", output);
        Assert.Contains("Text P2 R10 total: 6", output);
        Assert.Contains("Text YouWinPanel: You Win", output);
        Assert.Matches("Text YouWinScores: Your score : 80 / (Alex|Sam|Robin|Kim) Score : 60", output);
    }

    [Fact]
    public void PauseStopsTimeRestartAndMenuLeaveTheGame()
    {
        // Each show prints a screen after a "--- screen ---" marker. So screens[1] is the paused
        // game, screens[2] the game after resuming, screens[3] the game after restart and
        // screens[4] the menu.
        string output = Play(NewPrefs(), "solo\npause\nwait 3\nshow\npause\nwait 3\nshow\npause\nrestart\nwait 3\nshow\nmenu\nshow\n");

        string[] screens = output.Split("--- screen ---");
        Assert.Contains("Text PausePanel: Paused", screens[1]);
        Assert.DoesNotContain("Mesh Ball(Clone)", screens[1]);
        Assert.DoesNotContain("PausePanel", screens[2]);
        Assert.Contains("Mesh Ball(Clone)", screens[2]);
        Assert.DoesNotContain("PausePanel", screens[3]);
        Assert.Contains("Mesh Ball(Clone)", screens[3]);
        Assert.Contains("Text SoundButton", screens[4]);
    }

    [Fact]
    public void StrikeSpareThreeStrikeAndTenthRoundBonusesForBothPlayers()
    {
        // Rolls alternate by frame between player and AI: player 10, then AI 10, then player 3, 4,
        // then AI 7, 3, and so on. Player frame 1 is 10 + 3 + 4 = 17, and AI frame 2 is the spare
        // 7, 3 plus the AI's next roll 6, giving 16.
        string output = Play(NewPrefs(), "ai\n" + Rolls(10, 10, 3, 4, 7, 3, 10, 6, 1, 10, 0, 0, 10, 4, 4) + string.Concat(Enumerable.Repeat(Rolls(3, 4, 4, 4), 3))
            + Rolls(10, 10, 10, 10, 10, 10, 10, 3) + "wait 5\nshow\n", "--speed 10");

        int[] player = { 17, 7, 30, 20, 17, 7, 7, 7, 20, 30 };
        int[] opponent = { 20, 16, 7, 0, 8, 8, 8, 8, 20, 23 };
        for (int r = 0; r < player.Length; r++)
        {
            Assert.Contains("Text P1 R" + (r + 1) + " total: " + player[r] + "\n", output);
            Assert.Contains("Text P2 R" + (r + 1) + " total: " + opponent[r] + "\n", output);
        }
        Assert.Contains("Text P2 R10 ball 3: 3", output);
        // 162 and 118 are the sums of the player and opponent frame lists above.
        Assert.Matches("Text YouWinScores: Your score : 162 / (Alex|Sam|Robin|Kim) Score : 118", output);
    }
}
