// The host's part that Unity plays: it loads the game's scenes, runs the frames, and stands in for the
// player's touches and for physics, taking the player's actions from standard input, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Balls and pins already used by a roll. NextBall skips a ball listed here, so a thrown ball
    /// is not thrown again, and Roll skips a listed pin, so no pin is knocked down twice.
    /// </summary>
    static readonly HashSet<GameObject> Played = new HashSet<GameObject>();

    static void Main(string[] args)
    {
        string prefs = "bowling.prefs";
        // Arguments are read in pairs, so a flag is always followed by its value. A last flag with
        // no value is ignored, and an unknown flag's value is skipped with it. For example,
        // "--speed 2 --prefs a.prefs" sets Speed to 2 and prefs to a.prefs.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--prefs")
            {
                prefs = args[i + 1];
            }
            else if (args[i] == "--speed")
            {
                // The invariant culture reads "1.5" the same on every locale. A value that is not
                // a number throws and ends the program.
                Scenes.Speed = float.Parse(args[i + 1], CultureInfo.InvariantCulture);
            }
        }
        Host.Prefs(prefs);
        // Register has to come first, because it hands Host the scene builders: index 1 is the
        // menu that LoadLevel(1) then builds.
        Scenes.Register();
        Application.LoadLevel(1);
        Host.Run(0.5f);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Each action is echoed before its effects, so the output reads as a transcript of
            // action then result.
            Console.WriteLine("> " + line);
            Act(line.Trim());
            Host.Run(0.5f);
        }
        // Input has ended, so the final screen is printed and any Photon session is closed.
        Show();
        PhotonNetwork.Disconnect();
    }

    static T Find<T>() where T : UnityEngine.Object
    {
        // When several exist, the first one found is taken. When none exists, the note is printed
        // and null is returned. Callers test the result with UnityEngine.Object's bool conversion,
        // so an action for a screen that is not loaded does nothing.
        T found = UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault();
        if (found == null)
        {
            Console.WriteLine("(no " + typeof(T).Name + " here)");
        }
        return found;
    }

    static void Act(string line)
    {
        // Splitting into at most two parts keeps spaces in the argument: "name Ann Lee" gives the
        // command "name" and the argument "Ann Lee". An empty line gives the command "" and falls
        // to the unknown case.
        string[] words = line.Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : "";
        MainMenuManager menu;
        LevelManager level;
        switch (words[0])
        {
            case "name":
                if (menu = Find<MainMenuManager>())
                {
                    // The field is filled first because SetPlayerName is called as the panel's
                    // confirm would be, after typing.
                    menu.PlayerNameField.text = arg;
                    menu.SetPlayerName();
                }
                break;
            case "avatar":
                if (Find<AvatarManager>() is AvatarManager avatars && avatars)
                {
                    avatars.SelectNewAvatar();
                    // The avatar buttons sit under the avatar panel, which Scenes builds inactive.
                    // One frame runs after the panel is opened, and only then are the buttons
                    // searched for. Their IDs run from 1 to 6; an ID with no button does nothing,
                    // and an argument that is not a number throws.
                    Host.Frame();
                    UnityEngine.Object.FindObjectsOfType<AvatarButton>().FirstOrDefault(b => b.Avater_ID == int.Parse(arg))?.GetComponent<Button>().onClick.Invoke();
                }
                break;
            case "store":
                if (menu = Find<MainMenuManager>())
                {
                    // "store close" closes the store; any other argument, or none, opens it.
                    menu.StorePanel(arg != "close");
                }
                break;
            case "ball":
                StoreItem item = UnityEngine.Object.FindObjectsOfType<StoreItem>().FirstOrDefault(s => s.BallNumber == int.Parse(arg));
                // Scenes builds each select button inactive, so only a ball whose select button
                // the store has shown can be chosen. A number from 1 to 4 with no shown button
                // prints the note.
                if (item && item.SelectButton.activeSelf)
                {
                    item.SelectButton.GetComponent<Button>().onClick.Invoke();
                }
                else
                {
                    Console.WriteLine("(no ball " + arg + " to select)");
                }
                break;
            case "sound":
            case "settings":
            case "solo":
            case "ai":
            case "online":
            case "cancel":
                if (menu = Find<MainMenuManager>())
                {
                    // "cancel" is the only command left for the default arm, so it maps to
                    // CancelConnection.
                    Action press = words[0] switch
                    {
                        "sound" => menu.AudioOnOff,
                        "settings" => menu.Settings,
                        "solo" => menu.PlayeSinglePlayer,
                        "ai" => menu.PlayWithAI,
                        "online" => menu.PlayMultiplayer,
                        _ => menu.CancelConnection,
                    };
                    press();
                }
                break;
            case "pause":
            case "restart":
            case "menu":
                if (level = Find<LevelManager>())
                {
                    Action press = words[0] == "pause" ? level.PauseGame : words[0] == "restart" ? level.Restart : level.MainMenu;
                    press();
                }
                break;
            case "roll":
                // The argument is how many pins fall in this roll.
                Roll(int.Parse(arg));
                break;
            case "wait":
                // Runs the host for that many seconds of game time, read with the invariant
                // culture as for --speed.
                Host.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("(unknown action)");
                break;
        }
    }

    /// <summary>
    /// The next ball to play: the player's own, waiting to be thrown, or one the AI has released.
    /// Online, the player's own ball once it is activated on their turn.
    /// </summary>
    static GameObject NextBall()
    {
        foreach (BallScript_Multiplayer b in UnityEngine.Object.FindObjectsOfType<BallScript_Multiplayer>())
        {
            if (b.enabled && b.GetComponent<PhotonView>().isMine && b.GetComponent<SphereCollider>().enabled && !b.BallThrown)
            {
                return b.gameObject;
            }
        }
        foreach (BallScript b in UnityEngine.Object.FindObjectsOfType<BallScript>())
        {
            if (!Played.Contains(b.gameObject) && (b.IsAi ? b.GetComponent<Ball_AI_Controller>().Released : b.ballstate == BallScript.BallState.atEase))
            {
                return b.gameObject;
            }
        }
        return null;
    }

    static void Roll(int pins)
    {
        GameObject ball = null;
        // Frames run until NextBall finds a ball, and the lambda keeps that ball in ball. If none
        // appears within the limit, the roll is skipped.
        if (!Host.RunUntil(() => (ball = NextBall()) != null, 120))
        {
            Console.WriteLine("(no ball to roll)");
            return;
        }
        Played.Add(ball);
        // An AI ball throws itself, so only the player's ball gets the drag and release.
        if (!ball.GetComponent<Ball_AI_Controller>())
        {
            // The player looks at the lane until the pins stand, then drags the ball and lets go.
            Host.Run(2);
            ball.SendMessage("OnMouseDrag");
            Host.Frame();
            ball.SendMessage("OnMouseUp");
        }
        // The lane's order: the release trigger, the pins box around the pins, the pins, then the
        // camera trigger behind them, late enough that the round is counted before it is reset.
        Collider collider = ball.GetComponent<Collider>();
        Host.Run(0.2f);
        ball.SendMessage("OnCollisionEnter", new Collision(Scenes.Lane));
        Host.Run(0.2f);
        Scenes.ReleaseTrigger.SendMessage("OnTriggerEnter", collider);
        Host.Run(0.2f);
        Scenes.PinsBox.SendMessage("OnTriggerEnter", collider);
        Host.Run(0.2f);
        // The first pins not yet used are taken, up to the count. The test "?.isMine != false" is
        // true both for a pin with no PhotonView (solo and AI games) and for one this side owns
        // online. For example, "roll 3" on a fresh rack knocks 3 of the 10 pins; with only 2 left
        // it knocks those 2.
        foreach (GameObject pin in GameObject.FindGameObjectsWithTag("Pin").Where(p => !Played.Contains(p) && p.GetComponent<PhotonView>()?.isMine != false).Take(pins))
        {
            Played.Add(pin);
            // Child 0 is the PinTrigger that Scenes puts under each pin. Touching the Ground
            // collider counts the pin as down.
            pin.transform.GetChild(0).gameObject.SendMessage("OnTriggerEnter", Scenes.Ground);
        }
        Host.Run(1.3f);
        Scenes.CameraTrigger.SendMessage("OnTriggerEnter", collider);
    }

    static void Show()
    {
        Console.WriteLine("--- screen ---");
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            // Line breaks in a text become " / ", so each object prints on one line.
            Console.WriteLine("Text " + text.gameObject.name + ": " + text.text.Replace("\n", " / "));
        }
        foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>())
        {
            // An image with no sprite prints "none".
            Console.WriteLine("Image " + image.gameObject.name + ": " + (image.sprite ? image.sprite.name : "none"));
        }
        foreach (MeshRenderer mesh in UnityEngine.Object.FindObjectsOfType<MeshRenderer>())
        {
            Console.WriteLine("Mesh " + mesh.gameObject.name + ": " + mesh.sharedMaterial.name);
        }
    }
}
