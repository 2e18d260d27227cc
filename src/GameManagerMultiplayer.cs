/*
 * Runs a two-player networked bowling match over Photon. It tracks whose turn it is, records the
 * pins knocked down on each throw into each player's ten-slot round array, adds spare and strike
 * bonuses, mirrors the results into two UI score tables and decides the winner. A throw ends
 * through RoundPlayed, which runs CalculateScore locally after 3 s and, after 2 s, sends the pin
 * count to the other client so it runs the same CalculateScore 1 s later. CalculateScore then
 * moves the throw and round counters forward, sets Reset and may switch the turn. ResetRound asks
 * every client to run SpawnPins and SpawnBall, which respawn the pins only while Reset is set and
 * activate the current player's ball.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManagerMultiplayer : MonoBehaviour
{
    /// <summary>
    /// Fetched in Start and used only to play the round-reset sound.
    /// </summary>
    AudioSource AC;
    public AudioClip RoundResetSound;
    public GameObject PingTooHighImage;
    public GameObject PlayersTurnText;

    public enum WhoesTurn
    {
        Player_1,
        Player_2,
    }

    /// <summary>
    /// Assigned in Start so other scripts can reach this manager; if several copies run Start, the
    /// last one wins.
    /// </summary>
    public static GameManagerMultiplayer instance;

    public PlayerScoreTable Player_1_ScoreTable;
    public PlayerScoreTable Player_2_ScoreTable;

    public GameObject BallPrefabPlayer_1;
    public GameObject BallPrefabPlayer_2;

    public Transform BallSpawnPoint;
    public Transform PinsSpawnParent;
    /// <summary>
    /// Replaced in Start by AssignSpownPoints with the children of PinsSpawnParent, so any values
    /// set in the inspector are overwritten.
    /// </summary>
    public Transform[] SpawnPoints;

    public Animator FrameAnimator;
    public GameObject PinPrefab;
    public GameObject StrikeAnimatingText;
    public GameObject SpearAnimatingText;
    public Transform CanvasTransform;
    
    public bool gameover;
    public int Player_1_TotalScore;
    public int Player_2_TotalScore;
    /// <summary>
    /// Gate for SpawnPins: CalculateScore sets it when a round or turn ends, and SpawnPins clears
    /// it once the pins have been respawned.
    /// </summary>
    bool Reset;

    public int GrandTotal;
    /// <summary>
    /// Frame_Number is the throw within a round (1 or 2, with 3 and 4 used in the tenth round),
    /// while Round_Number is the zero-based index 0..9 into the Rounds arrays and score tables.
    /// </summary>
    public int Frame_Number_P1;
    public int Round_Number_P1;

    public int Frame_Number_P2;
    public int Round_Number_P2;



    public Round[] Player_1_Rounds;
    public Round[] Player_2_Rounds;
    public WhoesTurn whoesTurn;
    public int[] totalScorePerFrame;

    private string Player_1Name;
    private string Player_2Name;

    /// <summary>
    /// Pins counted for the current throw; DownPins adds to it, the scoring RPCs overwrite it, and
    /// it is zeroed at the end of CalculateScore and in SpawnPins.
    /// </summary>
    public int PinsDroped;
    int Ping;
    /// <summary>
    /// Stops RoundPlayed from scheduling scoring twice for one throw; SpawnBall clears it when the
    /// next ball becomes active.
    /// </summary>
    bool BallInHole;
    /// <summary>
    /// A pending spare bonus: set when two throws add up to 10, with SpearRound holding that
    /// round's index, and used up by CalculateSpearsScore once the round index moves past it.
    /// </summary>
    bool IsSpear_P1;
    bool IsSpear_P2;

    int SpearRound_P1;
    int SpearRound_P2;

    bool IsStrike_P1;
    bool IsStrike_P2;
    /// <summary>
    /// Counts strikes by both players together.
    /// </summary>
    int NumberOfStrikes;


    //to calculate strikes we must keep track of both round scores.
    int round_1_Scored_P1;
    int round_2_Scored_P1;
    int round_1_Scored_P2;
    int round_2_Scored_P2;

    /// <summary>
    /// In Player 2's tenth round, the first pass that sees Frame_Number_P2 == 3 only sets this
    /// flag; the next pass calls Get_Winner.
    /// </summary>
    bool LastFrame;

    public BallScript_Multiplayer Player_1_Ball;
    public BallScript_Multiplayer Player_2_Ball;

    /// <summary>
    /// Once both ball references are filled, FindTheBalls stops searching the scene.
    /// </summary>
    bool AllBallsFound;

    /// <summary>
    /// One bowling round for one player; Frame_3 is written only for round index 9, and total is
    /// the sum of the throws plus bonuses added later.
    /// </summary>
    [System.Serializable]
    public struct Round
    {
        public int Frame_1;
        public int Frame_2;
        public int Frame_3;
        public int total;
    }
    /// <summary>
    /// Pin-drop trigger boxes, enabled only on the client whose turn it is (see
    /// Set_Pins_Drop_Trigger).
    /// </summary>
    public Pins_Box_Multiplayer[] Pins_Box_Triggers;


    // Start is called before the first frame update
    void Start()
    {

        AC = GetComponent<AudioSource>();

        whoesTurn = WhoesTurn.Player_1;
        gameover = false;
        totalScorePerFrame = new int[10];
        Player_1_Rounds = new Round[10];
        Player_2_Rounds = new Round[10];
        GrandTotal = 0;

        Frame_Number_P1 = 1;
        Round_Number_P1 = 0;

        Frame_Number_P2 = 1;
        Round_Number_P2 = 0;

        instance = this;

        // Must run before any SpawnPins resumes, because SpawnPins instantiates pins at these
        // points.
        AssignSpownPoints();

        // Reset is set so the first SpawnPins clears and spawns pins. ResetRound's RPC also
        // reaches this client and starts a second SpawnPins, and both wait the same 3 s; whichever
        // resumes first does the respawn and clears Reset, so the other skips it.
        Reset = true;
        ResetRound();
        StartCoroutine(SpawnPins());




        // The loop is bounded by Player 1's table, so Player 2's table needs at least as many
        // entries.
        for (int i = 0; i < Player_1_ScoreTable.Table.Length; i++)
        {
            Player_1_ScoreTable.Table[i].Frame_1_Text.text = "-";
            Player_1_ScoreTable.Table[i].Frame_2_Text.text = "-";
            Player_1_ScoreTable.Table[i].RoundTotalText.text = "-";

            Player_2_ScoreTable.Table[i].Frame_1_Text.text = "-";
            Player_2_ScoreTable.Table[i].Frame_2_Text.text = "-";
            Player_2_ScoreTable.Table[i].RoundTotalText.text = "-";
        }


        // On the master client Player 1's name comes from playerList index 1 and Player 2's from
        // index 0; other clients use the reverse order. At least two players must be in the list
        // or the indexing fails.
        if (PhotonNetwork.isMasterClient)
        {
            Player_1Name = PhotonNetwork.playerList[1].NickName;
            Player_2Name = PhotonNetwork.playerList[0].NickName;
        }

        else
        {
            Player_1Name = PhotonNetwork.playerList[0].NickName;
            Player_2Name = PhotonNetwork.playerList[1].NickName;
        }

        Player_1_ScoreTable.PlayerNameText.text = Player_1Name;
        Player_2_ScoreTable.PlayerNameText.text = Player_2Name;
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps polling for the two ball scripts until both have been found.
        FindTheBalls();
        Ping = PhotonNetwork.GetPing();

        // A round-trip time above 300 ms shows the warning image; anything lower hides it again.
        if (Ping > 300)
        {
            PingTooHighImage.SetActive(true);
        }
        else
        {
            PingTooHighImage.SetActive(false);
        }
        
    }
    /// <summary>
    /// Called with a number of pins to add to the current throw's count.
    /// </summary>
    public void DownPins(int x)
    {
        PinsDroped += x;
    }

    public void RoundPlayed()
    {
       
        // Only the first call per throw does anything; later calls wait until SpawnBall clears
        // BallInHole.
        if (!BallInHole)
        {
            BallInHole = true;

            // This client scores after 3 s. The other client gets PinsDroped at about 2 s and
            // scores 1 s later, so both score near the same moment with the same count, for
            // example 7 pins on both sides.
            StartCoroutine(CalculateScore(3.0f));
            StartCoroutine(StartOtherPlayerScoreRPC(2.0f));
        }
    }

    IEnumerator StartOtherPlayerScoreRPC(float timedelay)
    {
        BallInHole = true;
        yield return new WaitForSeconds(timedelay);
        GetComponent<PhotonView>().RPC("OtherPlayerCalculateScore", PhotonTargets.Others, PinsDroped);
    }

    [PunRPC]
    public void OtherPlayerCalculateScore(int x)
    {
        // The count from the thrower's client replaces any local count before scoring.
        PinsDroped = x;
       
        StartCoroutine(CalculateScore(1f));
        
    }
    
    //to calculate score, call this function after a short amount of time has elapsed from the round potentially ending.
    IEnumerator CalculateScore(float timeDelay)
    {
       
        // The delay gives pins time to settle before the count is read.
        yield return new WaitForSeconds(timeDelay);

     
        

        // The bonus methods and the table update read Frame_Number and Round_Number before they
        // are advanced below, so they must run first, in this order: record the throw, add a
        // pending spare bonus, add strike bonuses, then refresh the text.
        if (whoesTurn == WhoesTurn.Player_1)
        {
            UpdateScore();
            CalculateSpearsScore(SpearRound_P1);
            CalculateStrikeScore_P1();
            UpdateScoreTable();

            if (Round_Number_P1 < 10)
            {
                if (Frame_Number_P1 == 1)
                {
                    round_1_Scored_P1 = PinsDroped;

                    // A strike in rounds 0..8 ends the round at once: the round index moves on and
                    // the turn passes with Frame_Number_P1 left at 1. In round 9 the player moves
                    // on to a second throw instead.
                    if (PinsDroped == 10)
                    {
                        Debug.Log("Strike");
                        Instantiate(StrikeAnimatingText, CanvasTransform);
                        NumberOfStrikes++;
                        IsStrike_P1 = true;
                        Reset = true;
                        if (Round_Number_P1 < 9)
                        {
                            Round_Number_P1++;
                            SwitchTurn();
                        }
                        else
                        {
                            Frame_Number_P1 = 2;
                        }
                    }

                    else
                    {
                        
                        Frame_Number_P1 = 2;
                    }

                }
                else if (Frame_Number_P1 == 2)
                {
                   

                    round_2_Scored_P1 = PinsDroped;




                    // For example, 6 then 4 marks a spare for this round index; the bonus is added
                    // when the next round's first throw is scored.
                    if (round_1_Scored_P1 + round_2_Scored_P1 == 10)
                    {
                        IsSpear_P1 = true;
                        SpearRound_P1 = Round_Number_P1;
                        Debug.Log("Spear");
                        Instantiate(SpearAnimatingText, CanvasTransform);
                    }
                    if (Round_Number_P1 < 9)
                    {
                        Round_Number_P1++;

                        Frame_Number_P1 = 1;
                        Reset = true;
                        SwitchTurn();
                    }
                    
                    else if(Round_Number_P1 == 9)
                    {
                       
                         // In the tenth round an extra throw is granted when the round total so
                         // far is at least 10, for example 7+3=10 leads to Frame 3. Otherwise
                         // Player 1 is done and the turn passes.
                         if (Player_1_Rounds[9].total >= 10)
                        {
                            
                            
                         
                            Frame_Number_P1 = 3;
                            Reset = true;
                        }
                        else
                        {

                            Reset = true;
                            SwitchTurn();
                        }
                    }     
                    
                }
                else if (Frame_Number_P1 == 3)
                {

                    // Frame 4 marks Player 1's finished tenth round; the check after these
                    // branches uses it to hand the turn to Player 2.
                    Frame_Number_P1 = 4;
                }
            }
        }
        else if (whoesTurn == WhoesTurn.Player_2)
        {
            UpdateScore();
            CalculateSpearsScore(SpearRound_P2);
            CalculateStrikeScore_P2();
            UpdateScoreTable();

            if (Round_Number_P2 < 10)
            {
                if (Frame_Number_P2 == 1)
                {
                    round_1_Scored_P2 = PinsDroped;
                    if (PinsDroped == 10)
                    {
                        Debug.Log("Strike");
                        Instantiate(StrikeAnimatingText, CanvasTransform);
                        NumberOfStrikes++;
                        // Same flow as Player 1's strike branch, using Player 2's counters.
                        IsStrike_P2 = true;
                        Reset = true;
                        if (Round_Number_P2 < 9)
                        {
                            Round_Number_P2++;
                            SwitchTurn();
                        }
                        else
                        {
                            Frame_Number_P2 = 2;
                        }
                    }

                    else
                    {
                        
                        Frame_Number_P2 = 2;
                    }

                }
                else if (Frame_Number_P2 == 2)
                {
                    round_2_Scored_P2 = PinsDroped;

                    // For example, 8 then 2 marks a spare for Player 2's current round index.
                    if (round_1_Scored_P2 + round_2_Scored_P2 == 10)
                    {
                        IsSpear_P2 = true;
                        SpearRound_P2 = Round_Number_P2;
                        Debug.Log("Spear");
                        Instantiate(SpearAnimatingText, CanvasTransform);
                    }
                    if (Round_Number_P2 < 9)
                    {
                        Round_Number_P2++;
                        Frame_Number_P2 = 1;
                        Reset = true;
                        SwitchTurn();
                    }
                    else if (Round_Number_P2 == 9)
                    {
                        // Player 2 plays second, so a tenth round under 10 ends the match straight
                        // away through Get_Winner, while a total of 10 or more grants the third
                        // throw.
                        if (Player_2_Rounds[9].total >= 10)
                        {
                            
                            Frame_Number_P2 = 3;
                            Reset = true;

                            UpdateScore();
                        }
                        else
                        {
                            Reset = true;
                            UpdateScore();

                            //SWITCH THE TURN AND END MATCH
                            Get_Winner();                           
                        }
                    }
                }
               
            }
        }
        

        // After Player 1's third tenth-round throw, the turn goes to Player 2, and Reset lets the
        // next reset respawn pins.
        if (whoesTurn == WhoesTurn.Player_1 && Round_Number_P1 == 9)
        {
            if (Frame_Number_P1 == 4)
            {
                whoesTurn = WhoesTurn.Player_2;
                Reset = true;
            }
        }
        else if (whoesTurn == WhoesTurn.Player_2 && Round_Number_P2 == 9)
        {
            // Frame_Number_P2 stays at 3 after the third throw, since Player 2's branch has no
            // case for 3. The pass that grants the extra throw sets LastFrame, and the pass after
            // the third throw finds it set and calls Get_Winner.
            if (Frame_Number_P2 == 3)
            {
                if (!LastFrame)
                {
                    LastFrame = true;
                }
                else
                {
                    Get_Winner();
                }
            }
        }
        // Clears the count so the next throw starts from zero.
        PinsDroped = 0;

    

    }


   
    /// <summary>
    /// Toggles between the two players; CalculateScore calls it when a round ends.
    /// </summary>
    void SwitchTurn()
    {
        if (whoesTurn == WhoesTurn.Player_1)
        {
            whoesTurn = WhoesTurn.Player_2;
        }
        else
        {
            whoesTurn = WhoesTurn.Player_1;
        }
       
    }

    //updates the score for the current round
    void UpdateScore()
    {
        // Writes PinsDroped into the slot for the current throw, then rebuilds this round's total
        // from its throws. Bonuses earned from later throws are added to earlier rounds, which
        // this method does not touch. For example, 3 and 5 give a total of 8.
        if (whoesTurn == WhoesTurn.Player_1)
        {


            if (Round_Number_P1 < 10)
            {
                if (Frame_Number_P1 == 1)
                {
                    Player_1_Rounds[Round_Number_P1].Frame_1 = PinsDroped;
                }
                else if (Frame_Number_P1 == 2)
                {
                    Player_1_Rounds[Round_Number_P1].Frame_2 = PinsDroped;
                }
                // Frame_3 is recorded only in the tenth round, index 9.
                if (Round_Number_P1 == 9 && Frame_Number_P1 == 3)
                {
                    Player_1_Rounds[Round_Number_P1].Frame_3 = PinsDroped;
                }

                Player_1_Rounds[Round_Number_P1].total = Player_1_Rounds[Round_Number_P1].Frame_1 + 
                                                            Player_1_Rounds[Round_Number_P1].Frame_2 +
                                                            Player_1_Rounds[Round_Number_P1].Frame_3;

                // The grand total is summed over all ten rounds, so bonuses already added to
                // earlier rounds are included.
                Player_1_TotalScore = 0;
                for (int i = 0; i < Player_1_Rounds.Length; i++)//Update the Grand Total score.
                {

                    Player_1_TotalScore += Player_1_Rounds[i].total;
                }
            }

         
        }

        else if (whoesTurn == WhoesTurn.Player_2)
        {
            if (Round_Number_P2 < 10)
            {
                if (Frame_Number_P2 == 1)
                {
                    Player_2_Rounds[Round_Number_P2].Frame_1 = PinsDroped;
                }
                else if (Frame_Number_P2 == 2)
                {
                    Player_2_Rounds[Round_Number_P2].Frame_2 = PinsDroped;
                }
                if (Round_Number_P2 == 9 && Frame_Number_P2 == 3)
                {
                    Player_2_Rounds[Round_Number_P2].Frame_3 = PinsDroped;
                }
                Player_2_Rounds[Round_Number_P2].total = Player_2_Rounds[Round_Number_P2].Frame_1 + 
                                                        Player_2_Rounds[Round_Number_P2].Frame_2 +
                                                        Player_2_Rounds[Round_Number_P2].Frame_3;

                Player_2_TotalScore = 0;
                for (int i = 0; i < Player_2_Rounds.Length; i++)//Update the Grand Total score.
                {

                    Player_2_TotalScore += Player_2_Rounds[i].total;
                }
            }
        }
    }
    //Update the Score Table which is a UI element in the game.
    void UpdateScoreTable()
    {
        // Runs before the counters advance, so Frame_Number still names the throw just scored;
        // string.Empty + int turns the count into text.
        if (whoesTurn == WhoesTurn.Player_1)
        {
            if (Frame_Number_P1 == 1)
            {
                Player_1_ScoreTable.Table[Round_Number_P1].Frame_1_Text.text = string.Empty + Player_1_Rounds[Round_Number_P1].Frame_1;
            }
            else if (Frame_Number_P1 == 2)
            {
                Player_1_ScoreTable.Table[Round_Number_P1].Frame_2_Text.text = string.Empty + Player_1_Rounds[Round_Number_P1].Frame_2;
            }
            if (Round_Number_P1 == 9 && Frame_Number_P1 == 3)
            {
                Player_1_ScoreTable.Table[Round_Number_P1].Frame_3_text.text = string.Empty + Player_1_Rounds[Round_Number_P1].Frame_3;
            }
            Player_1_ScoreTable.Table[Round_Number_P1].RoundTotalText.text = Player_1_Rounds[Round_Number_P1].total.ToString();
            Player_1_ScoreTable.GrandTotalScore.text = string.Empty + Player_1_TotalScore;
        }
        else
        {
            if (Frame_Number_P2 == 1)
            {
                Player_2_ScoreTable.Table[Round_Number_P2].Frame_1_Text.text = string.Empty + Player_2_Rounds[Round_Number_P2].Frame_1;
            }
            else if (Frame_Number_P2 == 2)
            {
                Player_2_ScoreTable.Table[Round_Number_P2].Frame_2_Text.text = string.Empty + Player_2_Rounds[Round_Number_P2].Frame_2;
            }
            if (Round_Number_P2 == 9 && Frame_Number_P2 == 3)
            {
                Player_2_ScoreTable.Table[Round_Number_P2].Frame_3_text.text = string.Empty + Player_2_Rounds[Round_Number_P2].Frame_3;
            }
            Player_2_ScoreTable.Table[Round_Number_P2].RoundTotalText.text = Player_2_Rounds[Round_Number_P2].total.ToString();
            Player_2_ScoreTable.GrandTotalScore.text = string.Empty + Player_2_TotalScore;
        }
    }

    /// <summary>
    /// Called with the current player's SpearRound. Once the round index has moved past that round,
    /// the first throw of the current round is added to it once and the flag is cleared. For
    /// example, a 6/4 spare in round 2 followed by a 5 in round 3 makes round 2 total 10+5=15.
    /// </summary>
    void CalculateSpearsScore(int Round)
    {
        if (whoesTurn == WhoesTurn.Player_1)
        {
            if (IsSpear_P1 && Round_Number_P1 > Round)
            {
                Player_1_Rounds[Round].total += Player_1_Rounds[Round_Number_P1].Frame_1;
                IsSpear_P1 = false;
                Player_1_ScoreTable.Table[Round].RoundTotalText.text = string.Empty + Player_1_Rounds[Round].total;
            }

            // Rebuilt after every throw, whether or not a bonus was added.
            Player_1_TotalScore = 0;
            for (int i = 0; i < Player_1_Rounds.Length; i++)//Update the Grand Total score.
            {

                Player_1_TotalScore += Player_1_Rounds[i].total;
            }
            Player_1_ScoreTable.GrandTotalScore.text = string.Empty + Player_1_TotalScore;
        }

        else if (whoesTurn == WhoesTurn.Player_2)
        {
            if (IsSpear_P2 && Round_Number_P2 > Round)
            {
                Player_2_Rounds[Round].total += Player_2_Rounds[Round_Number_P2].Frame_1;
                IsSpear_P2 = false;
                Player_2_ScoreTable.Table[Round].RoundTotalText.text = string.Empty + Player_2_Rounds[Round].total;
            }

            Player_2_TotalScore = 0;
            for (int i = 0; i < Player_2_Rounds.Length; i++)//Update the Grand Total score.
            {

                Player_2_TotalScore += Player_2_Rounds[i].total;
            }
            Player_2_ScoreTable.GrandTotalScore.text = string.Empty + Player_2_TotalScore;
        }

      
    }
    void CalculateStrikeScore_P1()
    {

        // If the previous round opened with a strike, each throw of the current round is added to
        // it: the first throw (10 when it is itself a strike) and then the second. For example, a
        // strike in round 4 followed by 3 and 4 gives round 4 a total of 10+3+4=17.
        if (Round_Number_P1 > 0 && Player_1_Rounds[Round_Number_P1 - 1].Frame_1 == 10)
        {
            if (Player_1_Rounds[Round_Number_P1].Frame_1 < 10 && Frame_Number_P1 == 2)
            {
                Player_1_Rounds[Round_Number_P1 - 1].total += Player_1_Rounds[Round_Number_P1].Frame_2;

                Player_1_ScoreTable.Table[Round_Number_P1 - 1].RoundTotalText.text = string.Empty + Player_1_Rounds[Round_Number_P1 - 1].total;
            }

            else if (Player_1_Rounds[Round_Number_P1].Frame_1 < 10 && Frame_Number_P1 == 1)
            {
                Player_1_Rounds[Round_Number_P1 - 1].total += Player_1_Rounds[Round_Number_P1].Frame_1;

                Player_1_ScoreTable.Table[Round_Number_P1 - 1].RoundTotalText.text = string.Empty + Player_1_Rounds[Round_Number_P1 - 1].total;

            }

            else if (Player_1_Rounds[Round_Number_P1].Frame_1 == 10 && Frame_Number_P1 == 1)
            {
                Player_1_Rounds[Round_Number_P1 - 1].total += 10;
                Player_1_ScoreTable.Table[Round_Number_P1 - 1].RoundTotalText.text = string.Empty + Player_1_Rounds[Round_Number_P1 - 1].total;
            }
        }

        // Three strikes in a row set the two earlier rounds to fixed totals. Trace with strikes in
        // rounds 2, 3 and 4: round 3's strike lifts round 2 to 20; at round 4's strike the block
        // above lifts round 3 to 20, and this block sets round 2 to 30 and round 3 to 20.
        if (Round_Number_P1 > 1)
        {
            if (Player_1_Rounds[Round_Number_P1 - 2].Frame_1 == 10 &&
            Player_1_Rounds[Round_Number_P1 - 1].Frame_1 == 10 &&
            Player_1_Rounds[Round_Number_P1].Frame_1 == 10)
            {
                Player_1_Rounds[Round_Number_P1 - 2].total = 30;
                Player_1_Rounds[Round_Number_P1 - 1].total = 20;

                Player_1_ScoreTable.Table[Round_Number_P1 - 1].RoundTotalText.text = string.Empty + Player_1_Rounds[Round_Number_P1 - 1].total;
                Player_1_ScoreTable.Table[Round_Number_P1 - 2].RoundTotalText.text = string.Empty + Player_1_Rounds[Round_Number_P1 - 2].total;

            }
        }

        //Calculate the grandtotal after + the calculated strikes.
        Player_1_TotalScore = 0;
        for (int i = 0; i < Player_1_Rounds.Length; i++)
        {

            Player_1_TotalScore += Player_1_Rounds[i].total;
        }
        Player_1_ScoreTable.GrandTotalScore.text = string.Empty + Player_1_TotalScore;
    }

    void CalculateStrikeScore_P2()
    {

        // When the previous round opened with a strike and the current round's first throw was not
        // one, the second throw is added to it, the same as for Player 1.
        if (Round_Number_P2 > 0 && Player_2_Rounds[Round_Number_P2 - 1].Frame_1 == 10)
        {
            if (Player_2_Rounds[Round_Number_P2].Frame_1 < 10 && Frame_Number_P2 == 2)
            {
                Player_2_Rounds[Round_Number_P2 - 1].total += Player_2_Rounds[Round_Number_P2].Frame_2;

                Player_2_ScoreTable.Table[Round_Number_P2 - 1].RoundTotalText.text = string.Empty + Player_2_Rounds[Round_Number_P2 - 1].total;
            }

            else if (Player_2_Rounds[Round_Number_P2].Frame_2 < 10 && Frame_Number_P2 == 1)
            {
                Player_2_Rounds[Round_Number_P2 - 1].total += Player_2_Rounds[Round_Number_P2].Frame_1;

                Player_2_ScoreTable.Table[Round_Number_P2 - 1].RoundTotalText.text = string.Empty + Player_2_Rounds[Round_Number_P2 - 1].total;

            }

            else if (Player_2_Rounds[Round_Number_P2].Frame_2 == 10 && Frame_Number_P2 == 1)
            {
                Player_2_Rounds[Round_Number_P2 - 1].total += 10;
                Player_2_ScoreTable.Table[Round_Number_P2 - 1].RoundTotalText.text = string.Empty + Player_2_Rounds[Round_Number_P2 - 1].total;
            }
        }

        // Same fixed 30 and 20 totals for three strikes in a row as in Player 1's version.
        if (Round_Number_P2 > 1 &&
            Player_2_Rounds[Round_Number_P2 - 2].Frame_1 == 10 &&
            Player_2_Rounds[Round_Number_P2 - 1].Frame_1 == 10 &&
            Player_2_Rounds[Round_Number_P2].Frame_1 == 10)
        {
            Player_2_Rounds[Round_Number_P2 - 2].total = 30;
            Player_2_Rounds[Round_Number_P2 - 1].total = 20;

            Player_2_ScoreTable.Table[Round_Number_P2 - 1].RoundTotalText.text = string.Empty + Player_2_Rounds[Round_Number_P2 - 1].total;
            Player_2_ScoreTable.Table[Round_Number_P2 - 2].RoundTotalText.text = string.Empty + Player_2_Rounds[Round_Number_P2 - 2].total;

        }
        //Calculate the grandtotal after + the calculated strikes.
        Player_2_TotalScore = 0;
        for (int i = 0; i < Player_2_Rounds.Length; i++)
        {

            Player_2_TotalScore += Player_2_Rounds[i].total;
        }
        Player_2_ScoreTable.GrandTotalScore.text = string.Empty + Player_2_TotalScore;
    }

    /// <summary>
    /// Sent to all clients, the sender included, so each one opens the frame animator and starts
    /// SpawnPins and SpawnBall.
    /// </summary>
    public void ResetRound()
    {
        GetComponent<PhotonView>().RPC("CallResetRPC", PhotonTargets.All);
    }

    [PunRPC]
    void CallResetRPC()
    {
        FrameAnimator.SetBool("Open", true);
        StartCoroutine(SpawnPins());
        StartCoroutine(SpawnBall());
    }
    //Respawn the pins after each round is played.
    IEnumerator SpawnPins()
    {

        // Waits longer than SpawnBall's 2.3 s, so the ball is already active when the pins are
        // replaced.
        yield return new WaitForSeconds(3.0f);
        if (Reset==true)
        {
            // The sound plays only when the stored volume preference is exactly 1.
            if (PlayerPrefs.GetInt("Sound_Volume") == 1)
            {
                AC.PlayOneShot(RoundResetSound);
            }
            // Cleared before the next yield, so a second SpawnPins resuming later skips the
            // respawn.
            Reset = false;
            FrameAnimator.SetBool("Open", false);
            PinsDroped = 0;

            yield return new WaitForSeconds(0.3f);

            GameObject[] Pins = GameObject.FindGameObjectsWithTag("Pin");
            foreach (GameObject pin in Pins)
            {
                // Each client destroys only pins its own PhotonView owns; PhotonNetwork.Destroy
                // removes them on every client.
                if (pin && pin.GetComponent<PhotonView>().isMine)
                {
                    PhotonNetwork.Destroy(pin);
                }
            }

            // Only the active player's client spawns pins, the master for Player 1 and the other
            // client for Player 2, so the new pins belong to the thrower's client and its next
            // clear can remove them.
            if(PhotonNetwork.isMasterClient && whoesTurn == WhoesTurn.Player_1)
            {
                foreach (Transform t in SpawnPoints)
                {
                    PhotonNetwork.Instantiate(PinPrefab.name, t.transform.position, t.transform.rotation, 0);
                }
            }
            else if(!PhotonNetwork.isMasterClient && whoesTurn == WhoesTurn.Player_2)
            {
                foreach (Transform t in SpawnPoints)
                {
                    PhotonNetwork.Instantiate(PinPrefab.name, t.transform.position, t.transform.rotation, 0);
                }
            }
        }



    }

    IEnumerator SpawnBall()
    {
       
        yield return new WaitForSeconds(2.3f);
        // Only the client that owns this PhotonView switches the balls and announces the turn to
        // everyone through ShowPlayerName.
        if(whoesTurn == WhoesTurn.Player_1 && GetComponent<PhotonView>().isMine)
        {
            Player_1_Ball.ActivateBall();
            Player_2_Ball.DeActivateBall();
            GetComponent<PhotonView>().RPC("ShowPlayerName", PhotonTargets.All, 1);
        }
        else if(whoesTurn == WhoesTurn.Player_2 && GetComponent<PhotonView>().isMine)
        {
            Player_2_Ball.ActivateBall();
            Player_1_Ball.DeActivateBall();
            GetComponent<PhotonView>().RPC("ShowPlayerName", PhotonTargets.All, 2);
        }
        // Runs on every client, so the triggers follow the current turn everywhere.
        Set_Pins_Drop_Trigger();

        FrameAnimator.SetBool("Open", false);
        // Clearing this lets RoundPlayed accept the next throw.
        BallInHole = false;

    }

    void FindTheBalls()
    {
        if (!AllBallsFound)
        {
            // Scans the scene and sorts the balls into the two slots by their whoesBall value;
            // AllBallsFound is set on the first call after both slots are filled.
            if (Player_1_Ball == null || Player_2_Ball == null)
            {
                Debug.Log("Finding Balls");
                BallScript_Multiplayer[] balls = FindObjectsOfType<BallScript_Multiplayer>();

                foreach (BallScript_Multiplayer ball in balls)
                {
                    if (ball.whoesBall == BallScript_Multiplayer.WhoesBall.Player_1)
                        Player_1_Ball = ball;
                    else if (ball.whoesBall == BallScript_Multiplayer.WhoesBall.Player_2)
                        Player_2_Ball = ball;
                   
                }
                
            }

            else
            {
                AllBallsFound = true;
            }
        }
    }

    [PunRPC]
    void ShowPlayerName(int x)
    {
        GameObject PlayerName = Instantiate(PlayersTurnText, CanvasTransform);
        // Only 1 and 2 set text; any other value leaves the prefab's own text.
        switch (x)
        {
            case 1:
                PlayerName.GetComponent<Text>().text = Player_1Name+"'s Turn";
                break;
            case 2:
                PlayerName.GetComponent<Text>().text = Player_2Name + "'s Turn";
                break;
        }
    }

    [PunRPC]
    public void OtherPlayerTrunEnded(int x)
    {
        // Takes the thrower's count and runs the normal end-of-throw path, which does nothing
        // while BallInHole is already set.
        PinsDroped = x;
        RoundPlayed();
    }

    void Set_Pins_Drop_Trigger()
    {
        // Triggers are enabled on the master client during Player 1's turn and on the other client
        // during Player 2's turn, the same mapping SpawnPins uses, and disabled on every other
        // combination.
        if(PhotonNetwork.player.IsMasterClient && whoesTurn == WhoesTurn.Player_1)
        {
            foreach (Pins_Box_Multiplayer p in Pins_Box_Triggers)
            {
                p.IsEnabled = true;
            }
        }
        else if(!PhotonNetwork.player.IsMasterClient && whoesTurn == WhoesTurn.Player_2)
        {
            foreach (Pins_Box_Multiplayer p in Pins_Box_Triggers)
            {
                p.IsEnabled = true;
            }
        }
        else
        {
            foreach (Pins_Box_Multiplayer p in Pins_Box_Triggers)
            {
                p.IsEnabled = false;
            }
        }
    }

    void Get_Winner()
    {
        // The master client is treated as Player 1 here: it wins when Player 1's total is higher
        // and loses when Player 2's is higher; equal totals give a draw on both clients.
        if (Player_1_TotalScore > Player_2_TotalScore)
        {
            if(PhotonNetwork.player.IsMasterClient)
            {
                GetComponent<LevelManager>().You_Win_MP();
            }
            else
            {
                GetComponent<LevelManager>().You_Lose_MP();
            }
        }
        else if(Player_2_TotalScore > Player_1_TotalScore)
        {
            if(!PhotonNetwork.player.IsMasterClient)
            {
                GetComponent<LevelManager>().You_Win_MP();
            }
            else
            {
                GetComponent<LevelManager>().You_Lose_MP();
            }
        }
        else if (Player_1_TotalScore == Player_2_TotalScore)
        {
            GetComponent<LevelManager>().Draw_MP();
        }
    }

    void AssignSpownPoints()
    {
        // One spawn point per child of PinsSpawnParent, kept in child order.
        SpawnPoints = new Transform[PinsSpawnParent.childCount];

        

        for (int i = 0; i < SpawnPoints.Length; i++)
        {
            SpawnPoints[i] = PinsSpawnParent.GetChild(i);
        }
    }

    void GameOver()
    {
        // Sets the flag and shows the game-over panel with Player 1's total.
        gameover = true;
        GetComponent<LevelManager>().ShowGameOverPanel(Player_1_TotalScore);
    }
}
