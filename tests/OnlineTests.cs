/*
 * Starts the PhotonServer program as a child process for each test and points copies of the
 * Example program at it through the PHOTON_SERVER variable. The constructor finds a free loopback
 * port, starts the server there and blocks until the server prints its first line; Dispose kills
 * the server. Player starts one game, collects its output on a background thread and lets a test
 * wait for a given line, so games can be started in a set order, for example the second only after
 * the first has joined a room. End waits for each game to exit, and the tests then compare the
 * screens each side printed.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

/// <summary>
/// Two or three example programs on this machine play through the stand-in Photon server, started on
/// a free port for each test.
/// </summary>
public class OnlineTests : IDisposable
{
    readonly Process server;
    readonly string address;

    public OnlineTests()
    {
        // Binding to port 0 lets the system pick a free port. The listener is stopped at once so
        // the server can bind that same port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        address = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        server = GameTests.Start("PhotonServer.dll", "", address);
        // ReadLine blocks until the server prints its first line, so no player starts before the
        // server reports that it is listening.
        Assert.Contains("listening", server.StandardOutput.ReadLine());
    }

    public void Dispose()
    {
        // xUnit builds a new instance for each test, so each test's server is killed here once
        // that test ends.
        server.Kill();
        server.Dispose();
    }

    /// <summary>
    /// A player's program, its input piped in; Wait tells when a line has been printed, Output all of it.
    /// </summary>
    class Player
    {
        readonly Process game;
        readonly StringBuilder output = new StringBuilder();

        public Player(string address, string name, string input, string options = "")
        {
            game = GameTests.Start("Example.dll", "--prefs \"" + GameTests.NewPrefs() + "\" " + options, address);
            // Lines arrive on a thread-pool thread, so the lock keeps the builder from being
            // appended to while Output reads it. The final event carries null Data, which appends
            // only a newline.
            game.OutputDataReceived += (sender, e) =>
            {
                lock (output)
                {
                    output.Append(e.Data).Append('\n');
                }
            };
            game.BeginOutputReadLine();
            // Every player sets its nickname first, so the names can appear on the other side's
            // screens.
            game.StandardInput.Write("name " + name + "\n" + input);
            game.StandardInput.Close();
        }

        /// <summary>
        /// Polls every 100 ms for up to 600 tries, about a minute. It returns whether or not the
        /// line appears and throws nothing, so a missing line only shows up in the asserts.
        /// </summary>
        public void Wait(string line)
        {
            for (int i = 0; i < 600 && !Output.Contains(line); i++)
            {
                Thread.Sleep(100);
            }
        }

        public string Output
        {
            get
            {
                lock (output)
                {
                    return output.ToString();
                }
            }
        }

        public string End()
        {
            // WaitForExit with no timeout also waits until the asynchronous output has been fully
            // read, so Output is complete afterwards.
            game.WaitForExit();
            return Output;
        }
    }

    [Fact]
    public void TheSecondPlayerJoinsTheFirstsRoomAndAThirdDoesNot()
    {
        // The test waits until Ann's first screen, where she is searching, before starting Bob.
        // Cid starts only after Bob has printed "Joined Room", so Cid tries to join once two
        // players are already in.
        var ann = new Player(address, "Ann", "online\nwait 3\nshow\nwait 8\nshow\n");
        ann.Wait("--- screen ---");
        var bob = new Player(address, "Bob", "online\nwait 6\nshow\n");
        bob.Wait("Joined Room");
        var cid = new Player(address, "Cid", "online\nwait 4\nshow\n");
        string[] first = ann.End().Split("--- screen ---");
        string second = bob.End(), third = cid.End();

        Assert.Contains("Text SearchingPanel: Searching for a player", first[1]);
        Assert.Contains("Text PlayersNames: Ann /  VS  / \n", first[1]);
        foreach (string match in new[] { first[2], second })
        {
            Assert.Contains("Text P1 name: Ann", match);
            Assert.Contains("Text P2 name: Bob", match);
        }
        Assert.Contains("Joining to random room has failed!", third);
        Assert.Contains("Text PlayersNames: Cid /  VS  / \n", third);
    }

    [Fact]
    public void AMatchAlternatesTurnsAndBothSidesAgreeOnTheResult()
    {
        var ann = new Player(address, "Ann", "online\n" + GameTests.Rolls(10, 3, 4, 10, 10, 10, 10, 10, 3, 4, 10, 10, 10, 10) + "wait 30\nshow\nwait 15\n", "--speed 10");
        ann.Wait("Joined Room");
        var bob = new Player(address, "Bob", "online\n" + GameTests.Rolls(10) + string.Concat(Enumerable.Repeat(GameTests.Rolls(3, 4), 7)) + GameTests.Rolls(10, 10, 10, 3) + "wait 10\nshow\n", "--speed 10");
        string bobs = bob.End();
        string anns = ann.End();
        string annScreen = anns.Substring(anns.LastIndexOf("--- screen ---"));
        string bobScreen = bobs.Substring(bobs.LastIndexOf("--- screen ---"));

        // There is one ball release per roll: Ann rolls 14 times and Bob 19. Bob's rolls are 10,
        // then seven frames of 3, 4, then 10 and 10, 10, 3, which score 17 + 49 + 20 + 23 = 109.
        Assert.Equal(14, Regex.Matches(anns, "sound: ball release").Count);
        Assert.Equal(19, Regex.Matches(bobs, "sound: ball release").Count);
        // Exactly one "pins reset" line comes before Ann's first ball release.
        Assert.Single(Regex.Matches(anns.Substring(0, anns.IndexOf("sound: ball release")), "sound: pins reset"));
        foreach (string screen in new[] { annScreen, bobScreen })
        {
            Assert.Contains("Text P1 R1 total: 17\n", screen);
            Assert.Contains("Text P1 R9 total: 20\n", screen);
            Assert.Contains("Text P1 R10 ball 3: 10", screen);
            Assert.Contains("Text P2 R1 total: 17\n", screen);
            Assert.Contains("Text P2 R9 total: 20\n", screen);
            Assert.Contains("Text P2 R10 ball 3: 3", screen);
            Assert.Contains("Text P1 total: 208", screen);
            Assert.Contains("Text P2 total: 109", screen);
            Assert.Contains("Text TurnText(Clone): Bob's Turn", screen);
            Assert.DoesNotContain("PingTooHigh", screen);
        }
        // Both sides must print identical screens up to the line with player 2's tenth-frame
        // total.
        Assert.Equal(annScreen.Substring(0, annScreen.IndexOf("Text P2 R10 total")), bobScreen.Substring(0, bobScreen.IndexOf("Text P2 R10 total")));
        Assert.Contains("Text YouWinScores: Scores /  Ann : 208 /  Bob : 109", annScreen);
        Assert.Contains("Text YouLoseScores: Scores /  Bob : 109 /  Ann : 208", bobScreen);
    }

    [Fact]
    public void CancelClosesThePanelsAndEndsTheConnection()
    {
        var ann = new Player(address, "Ann", "online\nwait 2\ncancel\nwait 6\nshow\n");
        // Bob starts only after Ann has echoed cancel, and his join then fails.
        ann.Wait("> cancel");
        string bob = new Player(address, "Bob", "online\nwait 2\n").End();
        string anns = ann.End();

        Assert.Contains("Joined Room", anns);
        Assert.DoesNotContain("Panel", anns.Substring(anns.LastIndexOf("--- screen ---")));
        Assert.Contains("Joining to random room has failed!", bob);
    }

    [Fact]
    public void WhenTheOtherPlayerLeavesTheMatchGoesBackToTheMenu()
    {
        var ann = new Player(address, "Ann", "online\nwait 6\nshow\nwait 5\nshow\n");
        ann.Wait("Joined Room");
        // Bob's input ends after "wait 3", and End waits for his program to exit. Ann's first
        // screen shows the player-left text and her second shows the menu.
        new Player(address, "Bob", "online\nwait 3\n").End();
        string[] screens = ann.End().Split("--- screen ---");

        Assert.Contains("Text PlayerLeftText: Plaer Left  /   / Bob Left the game  /  You will be re directed to main menu", screens[1]);
        Assert.Contains("Text SoundButton", screens[2]);
    }
}
