/*
 * Runs a ten-round pin game between the local player and a computer opponent, keeping each side's
 * shots, round totals, bonuses and score-table text. Shots reach it through DownPins, which adds
 * to the shared PinsDroped count, and RoundPlayed, which starts one delayed CalculateScore per
 * ball. CalculateScore records the shot for whoever's turn it is, adds strike and Spear bonuses to
 * earlier rounds, refreshes the table, then moves that side's Round_Number and Frame_Number
 * counters and the turn on. ResetRound spawns the next ball for the current turn and rebuilds the
 * pins only when the Reset flag is raised. GameOver compares the two totals and opens the win,
 * lose or draw panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class AI_Multiplayer : MonoBehaviour
{
    public enum WhoesTurn
    {
        Player_1,
        Player_2,
    }

    /// <summary>
    /// Scores for one round: Frame_1 to Frame_3 hold the pins knocked down by each shot, with
    /// Frame_3 used only in the last round, and total is their sum plus any strike or Spear bonus
    /// added while later rounds are played.
    /// </summary>
    [System.Serializable]
    public struct Round
    {
        public int Frame_1;
        public int Frame_2;
        public int Frame_3;
        public int total;
    }
    public AudioClip RoundResetSound;
    AudioSource AC;
    [Header("Opponent Details")]
    public string[] OpponentsNames;
    public string SelectedOpponentName;


    public GameObject PlayersTurnText;
    /// <summary>
    /// Assigned in Start; Ball_AI_Controller reads instance.gameover through it every frame.
    /// </summary>
    public static AI_Multiplayer instance;
    public PlayerScoreTable Player_1_ScoreTable;
    public PlayerScoreTable AI_ScoreTable;
    public GameObject BallPrefabPlayer_1;
    public GameObject BallPrefab_AI;
    public Transform BallSpawnPoint;
    public Transform PinsSpawnParent;
    public Transform[] SpawnPoints;
    public Animator FrameAnimator;
    public GameObject PinPrefab;
    public GameObject StrikeAnimatingText;
    public GameObject SpearAnimatingText;
    public Transform CanvasTransform;
    public bool gameover;
    public int Player_1_TotalScore;
    public int AI_TotalScore;
    /// <summary>
    /// When true, the next SpawnPins clears every pin and builds a full rack; while false, the
    /// standing pins stay for the second shot. SpawnPins clears it again after use.
    /// </summary>
    bool Reset;

    public int GrandTotal;

    /// <summary>
    /// Frame_Number_* counts the shot within the current round starting at 1 and passes 2 only in
    /// the last round (the player's reaches 4, the opponent's 3); Round_Number_* is the 0-based
    /// index into the Rounds arrays and score-table rows, and only increments while below 9.
    /// </summary>
    public int Frame_Number_P1;
    public int Round_Number_P1;
    public int Frame_Number_P2;
    public int Round_Number_P2;

    /// <summary>
    /// Ten rounds per side, allocated in Start; index 9 is the last round, the only one that can
    /// use Frame_3.
    /// </summary>
    public Round[] Player_1_Rounds;
    public Round[] Player_2_Rounds;
    public WhoesTurn whoesTurn;
    public int[] totalScorePerFrame;
    /// <summary>
    /// Pins knocked down on the current shot, summed by DownPins and cleared at the end of
    /// CalculateScore and when SpawnPins rebuilds the rack.
    /// </summary>
    public int PinsDroped;
    string Player_1Name;
    string Player_2Name;
    int Ping;
    /// <summary>
    /// Guards RoundPlayed so one ball starts at most one score calculation; SpawnBall clears it
    /// when the next ball appears.
    /// </summary>
    bool BallInHole;
    public bool ExtraTurn_p1;
    public bool ExtraTurn_p2;

    bool IsSpear_P1;
    bool IsSpear_P2;

    /// <summary>
    /// Round index of the latest Spear, passed to CalculateSpearsScore to say which round receives
    /// the bonus.
    /// </summary>
    int SpearRound_P1;
    int SpearRound_P2;

    bool IsStrike_P1;
    bool IsStrike_P2;

    /// <summary>
    /// Pins from the first and second shot of the current round; their sum is compared with 10 to
    /// detect a Spear.
    /// </summary>
    int round_1_Scored_P1;
    int round_2_Scored_P1;

    int round_1_Scored_P2;
    int round_2_Scored_P2;

    /// <summary>
    /// Raised the first time the opponent's turn ends with Frame_Number_P2 at 3, so the next scored
    /// shot after that ends the game.
    /// </summary>
    bool LastFrame;


    private void Start()
    {
        AdsManager.instance.ShowBanner();
        AC = GetComponent<AudioSource>();
        // Random.Range with int bounds excludes the upper bound, so every index of OpponentsNames
        // can be picked; the array must hold at least one name.
        SelectedOpponentName = OpponentsNames[Random.Range(0,OpponentsNames.Length)];
        Player_2Name = SelectedOpponentName;
        Player_1Name = PlayerPrefs.GetString("PlayerNickName");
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

        AssignSpownPoints();

        // Reset is raised so a full rack is built; whichever of the two SpawnPins coroutines (one
        // from ResetRound, one started below) resumes first builds it and clears Reset, so the
        // other does nothing.
        Reset = true;
        ResetRound();

        StartCoroutine(SpawnPins());

        // Blanks both tables row by row; the loop length comes from the player's table, so
        // AI_ScoreTable needs at least as many rows.
        for (int i = 0; i < Player_1_ScoreTable.Table.Length; i++)
        {
            Player_1_ScoreTable.Table[i].Frame_1_Text.text = "-";
            Player_1_ScoreTable.Table[i].Frame_2_Text.text = "-";
            Player_1_ScoreTable.Table[i].RoundTotalText.text = "-";

            AI_ScoreTable.Table[i].Frame_1_Text.text = "-";
            AI_ScoreTable.Table[i].Frame_2_Text.text = "-";
            AI_ScoreTable.Table[i].RoundTotalText.text = "-";
        }
        Player_1_ScoreTable.PlayerNameText.text = Player_1Name;
        AI_ScoreTable.PlayerNameText.text = Player_2Name;
    }

    void Update()
    {

    }

    /// <summary>
    /// Adds x to the running count for the shot in progress; the count is only read when
    /// CalculateScore runs after its delay.
    /// </summary>
    public void DownPins(int x)
    {
        PinsDroped += x;
    }

    /// <summary>
    /// The BallInHole guard turns repeated calls for the same ball into no-ops until SpawnBall
    /// spawns the next one, and the 3 second delay gives falling pins time to add their count
    /// through DownPins before the shot is scored.
    /// </summary>
    public void RoundPlayed()
    {
        if (!BallInHole)
        {
            BallInHole = true;
            StartCoroutine(CalculateScore(3));
        }

    }

    /// <summary>
    /// The steps run in a fixed order: UpdateScore writes PinsDroped into the current round first
    /// because the Spear and strike methods read that value, and UpdateScoreTable runs while
    /// Round_Number and Frame_Number still point at the shot just played; only then are the
    /// counters advanced.
    /// </summary>
    IEnumerator CalculateScore(float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);
        #region Player_1 Score Calculation
        if (whoesTurn == WhoesTurn.Player_1)
        {
            UpdateScore();
            CalculateSpearsScore(SpearRound_P1);
            CalculateStrikeScore_P1();

            //calculate the score and update the players
            UpdateScoreTable();

            if (Round_Number_P1 < 10)
            {
                // First shot of a round. A 10 is a strike: the rack is reset and, before the last
                // round, play passes straight to the opponent with the frame number left at 1; in
                // the last round the player keeps shooting with frame 2.
                if (Frame_Number_P1 == 1)
                {
                    //First shot, First frame in the round
                    round_1_Scored_P1 = PinsDroped;
                    
                    //----- Strike -------
                    if (PinsDroped == 10)
                    {
                        //Displaying Strike Text
                        Debug.Log("Strike");
                        Instantiate(StrikeAnimatingText, CanvasTransform);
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
                        // Reset is not raised here, so the pins left standing are not rebuilt for
                        // the second shot.
                        Frame_Number_P1 = 2;
                    }
                }
                else if (Frame_Number_P1 == 2)
                {
                    //Second shot, Second frame in the round
                    round_2_Scored_P1 = PinsDroped;

                    // Example: 6 then 4 sums to 10 and marks a Spear for this round; its bonus is
                    // added when the next round's first shot is scored.
                    if ((round_1_Scored_P1 + round_2_Scored_P1) == 10)
                    {
                        IsSpear_P1 = true;
                        SpearRound_P1 = Round_Number_P1;

                        Debug.Log("Spear");
                        Instantiate(SpearAnimatingText, CanvasTransform);
                    }

                    // Before the last round a round ends after two shots: the counters move to the
                    // next round, the rack resets and the opponent plays.
                    if (Round_Number_P1 < 9)
                    {
                        Round_Number_P1++;
                        Frame_Number_P1 = 1;
                        Reset = true;
                        SwitchTurn();
                        ExtraTurn_p1 = false;
                    }
                    else if (Round_Number_P1 == 9)
                    {
                        // Here total is Frame_1 plus Frame_2, so a strike or Spear in the last
                        // round grants a third shot with a fresh rack; otherwise the turn passes
                        // on.
                        if (Player_1_Rounds[9].total >= 10)
                        {
                            ExtraTurn_p1 = true;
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
                    //this is only for last round (tenth round) IF IT IS A SPEER 
                    Frame_Number_P1 = 4;
                }
            }



        }
        #endregion
        #region Player_2 Score Calculation
        else if (whoesTurn == WhoesTurn.Player_2)
        {
            UpdateScore();
            CalculateSpearsScore(SpearRound_P2);
            CalculateStrikeScore_P2();

            //calculate the score and update the players
            UpdateScoreTable();
            if (Round_Number_P2 < 10)
            {

                // The opponent's first and second shots follow the same strike and Spear rules as
                // the player's, using the _P2 counters.
                if (Frame_Number_P2 == 1)
                {
                    //First shot, First frame in the round
                    round_1_Scored_P2 = PinsDroped;

                    //----- Strike -------
                    if (PinsDroped == 10)
                    {
                        //Displaying Strike Text
                        Debug.Log("Strike");
                        Instantiate(StrikeAnimatingText, CanvasTransform);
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
                    //Second shot, Second frame in the round
                    round_2_Scored_P2 = PinsDroped;

                    if ((round_1_Scored_P2 + round_2_Scored_P2) == 10)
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
                        if (Player_2_Rounds[9].total >= 10)
                        {
                            ExtraTurn_p2 = true;
                            Frame_Number_P2 = 3;
                            Reset = true;
                            ExtraTurn_p2 = false;
                            UpdateScore();
                        }
                        else
                        {
                            // Under 10 after two shots in the opponent's last round, the game ends
                            // right away and GameOver compares the totals.
                            Reset = true;
                            UpdateScore();
                            GameOver();
                        }
                    }
                }


            }
        }
        #endregion
        // These checks read whoesTurn after any SwitchTurn above. Once the player's last round
        // reaches frame 4, play passes to the opponent with a fresh rack.
        if (whoesTurn == WhoesTurn.Player_1)
        {
            if (Round_Number_P1 == 9)
            {
                if (Frame_Number_P1 == 4)
                {
                    whoesTurn = WhoesTurn.Player_2;
                    Reset = true;
                }

            }
        }
        else if (whoesTurn == WhoesTurn.Player_2)
        {
            // The opponent has no branch for frame 3: the first pass here with Frame_Number_P2 at
            // 3, in the same call that set it, only raises LastFrame, and the next scored shot,
            // stored in Frame_3 by UpdateScore, ends the game.
            if (Round_Number_P2 == 9)
            {
                if (Frame_Number_P2 == 3)
                {
                    if (!LastFrame)
                    {
                        LastFrame = true;
                       
                    }
                    else
                    {
                        GameOver();
                    }
                }
            }
        }

        // Clears the count so the next shot starts from zero.
        PinsDroped = 0;
    }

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

    /// <summary>
    /// Stores PinsDroped as the shot for the current frame number of the side whose turn it is,
    /// rebuilds that round's total as Frame_1 + Frame_2 + Frame_3 and re-sums all ten round totals
    /// into the side's grand total. Example: Frame_1 = 7 and Frame_2 = 2 give a round total of 9.
    /// Frame number 4 stores no shot, and the rebuilt total replaces whatever this round's total
    /// held before.
    /// </summary>
    void UpdateScore()
    {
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

                // Only the last round, index 9, takes a third shot.
                if (Round_Number_P1 == 9 && Frame_Number_P1 == 3)
                {
                    Player_1_Rounds[Round_Number_P1].Frame_3 = PinsDroped;
                }
                Player_1_Rounds[Round_Number_P1].total = Player_1_Rounds[Round_Number_P1].Frame_1 + Player_1_Rounds[Round_Number_P1].Frame_2 + Player_1_Rounds[Round_Number_P1].Frame_3;
                Player_1_TotalScore = 0;
                for (int i = 0; i < Player_1_Rounds.Length; i++)
                {
                    Player_1_TotalScore += Player_1_Rounds[i].total;
                }
            }


        }
        else if(whoesTurn == WhoesTurn.Player_2)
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
                Player_2_Rounds[Round_Number_P2].total = Player_2_Rounds[Round_Number_P2].Frame_1 + Player_2_Rounds[Round_Number_P2].Frame_2 + Player_2_Rounds[Round_Number_P2].Frame_3;
                AI_TotalScore = 0;
                for (int i = 0; i < Player_2_Rounds.Length; i++)
                {
                    AI_TotalScore += Player_2_Rounds[i].total;
                }
            }
        }
    }

    /// <summary>
    /// Copies the shot just stored, the current round total and the grand total into the text of
    /// the side whose turn it is; rows are indexed by round number, so each table needs at least 10
    /// rows, and any turn other than Player_1 updates AI_ScoreTable.
    /// </summary>
    void UpdateScoreTable()
    {
        if (whoesTurn == WhoesTurn.Player_1)
        {
            if (Frame_Number_P1 == 1)
            {
                Player_1_ScoreTable.Table[Round_Number_P1].Frame_1_Text.text = "" + Player_1_Rounds[Round_Number_P1].Frame_1;
            }
            else if (Frame_Number_P1 == 2)
            {
                Player_1_ScoreTable.Table[Round_Number_P1].Frame_2_Text.text = "" + Player_1_Rounds[Round_Number_P1].Frame_2;
            }

            if (Round_Number_P1 == 9 && Frame_Number_P1 == 3)
            {
                Player_1_ScoreTable.Table[Round_Number_P1].Frame_3_text.text = "" + Player_1_Rounds[Round_Number_P1].Frame_3;
            }
            Player_1_ScoreTable.Table[Round_Number_P1].RoundTotalText.text = Player_1_Rounds[Round_Number_P1].total.ToString();
            Player_1_ScoreTable.GrandTotalScore.text = "" + Player_1_TotalScore;
        }
        else
        {

            if (Frame_Number_P2 == 1)
            {
                AI_ScoreTable.Table[Round_Number_P2].Frame_1_Text.text = "" + Player_2_Rounds[Round_Number_P2].Frame_1;
            }
            else if (Frame_Number_P2 == 2)
            {
                AI_ScoreTable.Table[Round_Number_P2].Frame_2_Text.text = "" + Player_2_Rounds[Round_Number_P2].Frame_2;
            }

            if (Round_Number_P2 == 9 && Frame_Number_P2 == 3)
            {
                AI_ScoreTable.Table[Round_Number_P2].Frame_3_text.text = "" + Player_2_Rounds[Round_Number_P2].Frame_3;
            }
            AI_ScoreTable.Table[Round_Number_P2].RoundTotalText.text = Player_2_Rounds[Round_Number_P2].total.ToString();
            AI_ScoreTable.GrandTotalScore.text = "" + AI_TotalScore;
        }
    }

    /// <summary>
    /// Once the side's round index has moved past the Spear round, that round's total gains the
    /// first shot of the current round, the flag clears so the bonus is added once, and the row
    /// text is refreshed. Example: a Spear in round 3 with 6 and 4 (total 10) followed by a 5 on
    /// round 4's first shot makes round 3 total 15. A Spear in round 9 never passes the check
    /// because the index stays 9; its extra shot is counted through Frame_3.
    /// </summary>
    void CalculateSpearsScore(int Round)
    {
        if (whoesTurn == WhoesTurn.Player_1)
        {
            if (IsSpear_P1 && Round_Number_P1 > Round)
            {
                Player_1_Rounds[Round].total += Player_1_Rounds[Round_Number_P1].Frame_1;
                IsSpear_P1 = false;
                Player_1_ScoreTable.Table[Round].RoundTotalText.text = "" + Player_1_Rounds[Round].total;
            }

            // The grand total is rebuilt from all rounds on every call, whether or not a bonus was
            // added.
            Player_1_TotalScore = 0;
            for (int i = 0; i < Player_1_Rounds.Length; i++)
            {
                Player_1_TotalScore += Player_1_Rounds[i].total;
            }

            Player_1_ScoreTable.GrandTotalScore.text = "" + Player_1_TotalScore;
        }
        else if(whoesTurn == WhoesTurn.Player_2)
        {
            if (IsSpear_P2 && Round_Number_P2 > Round)
            {
                Player_2_Rounds[Round].total += Player_2_Rounds[Round_Number_P2].Frame_1;
                IsSpear_P2 = false;
                AI_ScoreTable.Table[Round].RoundTotalText.text = "" + Player_2_Rounds[Round].total;
            }

            AI_TotalScore = 0;
            for (int i = 0; i < Player_2_Rounds.Length; i++)
            {
                AI_TotalScore += Player_2_Rounds[i].total;
            }

            AI_ScoreTable.GrandTotalScore.text = "" + AI_TotalScore;
        }
    }

    /// <summary>
    /// Each shot of the round after a strike is added to the strike round's total as it is scored.
    /// Example: a strike in round 2 (total 10) followed by 3 and 4 in round 3 gives 13 after the
    /// first shot and 17 after the second.
    /// </summary>
    void CalculateStrikeScore_P1()
    {
        // Check the ScoreTable and fetch the strike players
        if (Round_Number_P1 > 0)
        {
            //This work for both, 1st and 2nd shots in any round
            if (Player_1_Rounds[Round_Number_P1 - 1].Frame_1 == 10)
            {
                if (Player_1_Rounds[Round_Number_P1].Frame_1 < 10 && Frame_Number_P1 == 2)
                {
                    Player_1_Rounds[Round_Number_P1 - 1].total += Player_1_Rounds[Round_Number_P1].Frame_2;
                    Player_1_ScoreTable.Table[Round_Number_P1 - 1].RoundTotalText.text = "" + Player_1_Rounds[Round_Number_P1 - 1].total;
                }
                else if (Player_1_Rounds[Round_Number_P1].Frame_1 < 10 && Frame_Number_P1 == 1)
                {
                    Player_1_Rounds[Round_Number_P1 - 1].total += Player_1_Rounds[Round_Number_P1].Frame_1;
                    Player_1_ScoreTable.Table[Round_Number_P1 - 1].RoundTotalText.text = "" + Player_1_Rounds[Round_Number_P1 - 1].total;
                }
                else
                {
                    // A strike straight after a strike adds 10 to the previous round.
                    if (Player_1_Rounds[Round_Number_P1].Frame_1 == 10 && Frame_Number_P1 == 1)
                    {
                        Player_1_Rounds[Round_Number_P1 - 1].total += 10;
                        Player_1_ScoreTable.Table[Round_Number_P1 - 1].RoundTotalText.text = "" + Player_1_Rounds[Round_Number_P1 - 1].total;
                    }
                }
            }

        }

        // Three strikes in a row overwrite the two earlier rounds with fixed values. Example:
        // strikes in rounds 0, 1 and 2; after round 1, round 0 holds 20; after round 2, round 1
        // has grown to 20, round 0 is set to 30 and round 2 holds 10.
        if (Round_Number_P1 > 1)
        {
            //need to update score if we have 3 strikes in a row
            if (Player_1_Rounds[Round_Number_P1 - 2].Frame_1 == 10 && Player_1_Rounds[Round_Number_P1 - 1].Frame_1 == 10 && Player_1_Rounds[Round_Number_P1].Frame_1 == 10)
            {
                Player_1_Rounds[Round_Number_P1 - 2].total = 30;
                Player_1_Rounds[Round_Number_P1 - 1].total = 20;
                Player_1_ScoreTable.Table[Round_Number_P1 - 1].RoundTotalText.text = "" + Player_1_Rounds[Round_Number_P1 - 1].total;
                Player_1_ScoreTable.Table[Round_Number_P1 - 2].RoundTotalText.text = "" + Player_1_Rounds[Round_Number_P1 - 2].total;
            }
        }
        Player_1_TotalScore = 0;
        for (int i = 0; i < Player_1_Rounds.Length; i++)
        {
            Player_1_TotalScore += Player_1_Rounds[i].total;
        }
        Player_1_ScoreTable.GrandTotalScore.text = "" + Player_1_TotalScore;
    }

    /// <summary>
    /// Strike bonus pass for the opponent over Player_2_Rounds and AI_ScoreTable, with the same
    /// previous-round check, three-in-a-row overwrite to 30 and 20, and grand-total rebuild as the
    /// player's version.
    /// </summary>
    void CalculateStrikeScore_P2()
    {
        // Check the ScoreTable and fetch the strike players
        if (Round_Number_P2 > 0)
        {
            //This work for both, 1st and 2nd shots in any round
            if (Player_2_Rounds[Round_Number_P2 - 1].Frame_1 == 10)
            {
                if (Player_2_Rounds[Round_Number_P2].Frame_1 < 10 && Frame_Number_P2 == 2)
                {
                    Player_2_Rounds[Round_Number_P2 - 1].total += Player_2_Rounds[Round_Number_P2].Frame_2;
                    AI_ScoreTable.Table[Round_Number_P2 - 1].RoundTotalText.text = "" + Player_2_Rounds[Round_Number_P2 - 1].total;
                }
                else if (Player_2_Rounds[Round_Number_P2].Frame_2 < 10 && Frame_Number_P2 == 1)
                {
                    Player_2_Rounds[Round_Number_P2 - 1].total += Player_2_Rounds[Round_Number_P2].Frame_1;
                    AI_ScoreTable.Table[Round_Number_P2 - 1].RoundTotalText.text = "" + Player_2_Rounds[Round_Number_P2 - 1].total;
                }
                else
                {
                    if (Player_2_Rounds[Round_Number_P2].Frame_2 == 10 && Frame_Number_P2 == 1)
                    {
                        Player_2_Rounds[Round_Number_P2 - 1].total += 10;
                        AI_ScoreTable.Table[Round_Number_P2 - 1].RoundTotalText.text = "" + Player_2_Rounds[Round_Number_P2 - 1].total;
                    }
                }
            }

        }

        if (Round_Number_P2 > 1)
        {
            //need to update score if we have 3 strikes in a row
            if (Player_2_Rounds[Round_Number_P2 - 2].Frame_1 == 10 && Player_2_Rounds[Round_Number_P2 - 1].Frame_1 == 10 && Player_2_Rounds[Round_Number_P2].Frame_1 == 10)
            {
                Player_2_Rounds[Round_Number_P2 - 2].total = 30;
                Player_2_Rounds[Round_Number_P2 - 1].total = 20;
                AI_ScoreTable.Table[Round_Number_P2 - 1].RoundTotalText.text = "" + Player_2_Rounds[Round_Number_P2 - 1].total;
                AI_ScoreTable.Table[Round_Number_P2 - 2].RoundTotalText.text = "" + Player_2_Rounds[Round_Number_P2 - 2].total;
            }

        }
        AI_TotalScore = 0;
        for (int i = 0; i < Player_2_Rounds.Length; i++)
        {
            AI_TotalScore += Player_2_Rounds[i].total;
        }
        AI_ScoreTable.GrandTotalScore.text = "" + AI_TotalScore;
    }
    /// <summary>
    /// Sets the animator's Open flag and starts both timed spawns: the ball for the current turn
    /// after 2.3 seconds and, if Reset is raised, a new rack after 3 seconds.
    /// </summary>
    public void ResetRound()
    {
        FrameAnimator.SetBool("Open", true);
        StartCoroutine(SpawnPins());
        StartCoroutine(SpawnBall());

    }

    /// <summary>
    /// Reset is cleared before the 0.3 second wait, so another SpawnPins resuming in that gap skips
    /// the rebuild; the sound plays only when Sound_Volume is 1.
    /// </summary>
    private IEnumerator SpawnPins()
    {
        yield return new WaitForSeconds(3f);
        if (Reset)
        {
            if (PlayerPrefs.GetInt("Sound_Volume") == 1) AC.PlayOneShot(RoundResetSound);

            Reset = false;
            FrameAnimator.SetBool("Open", false);
            PinsDroped = 0;

            yield return new WaitForSeconds(0.3f);
            GameObject[] pins = GameObject.FindGameObjectsWithTag("Pin");
            foreach (GameObject pin in pins)
            {
                // Unity's object check also treats an already destroyed pin as false, so it is not
                // destroyed twice.
                if (pin)
                    Destroy(pin);

            }
            foreach (Transform spawnPoint in SpawnPoints)
            {
                Instantiate(PinPrefab, spawnPoint.transform.position, spawnPoint.transform.rotation);
            }
        }
    }

    /// <summary>
    /// Runs 0.7 seconds before a rebuilt rack appears; clearing BallInHole re-arms RoundPlayed for
    /// the new ball.
    /// </summary>
    private IEnumerator SpawnBall()
    {

        yield return new WaitForSeconds(2.3f);
        if (whoesTurn == WhoesTurn.Player_1)
        {
            Instantiate(BallPrefabPlayer_1, BallSpawnPoint.position, BallSpawnPoint.rotation);
        }
        else if (whoesTurn == WhoesTurn.Player_2)
        {
            Instantiate(BallPrefab_AI, BallSpawnPoint.position, BallSpawnPoint.rotation);
        }
        FrameAnimator.SetBool("Open", false);
        BallInHole = false;
    }

    /// <summary>
    /// Takes the pin positions from the children of PinsSpawnParent in child order, replacing any
    /// array set in the Inspector, so the rack size equals the child count.
    /// </summary>
    void AssignSpownPoints()
    {
        SpawnPoints = new Transform[PinsSpawnParent.childCount];
        for (int i = 0; i < SpawnPoints.Length; i++)
        {
            SpawnPoints[i] = PinsSpawnParent.GetChild(i);
        }
    }

    /// <summary>
    /// Setting gameover stops Ball_AI_Controller's state actions; the panel is opened through a
    /// LevelManager on the same GameObject, which must be present, and an interstitial ad follows.
    /// </summary>
    void GameOver()
    {
        gameover = true;
        if (Player_1_TotalScore > AI_TotalScore)
        {
            GetComponent<LevelManager>().YouWinPanel_AI();
        }
        else if (Player_1_TotalScore < AI_TotalScore)
        {
            GetComponent<LevelManager>().YouLosePanel_AI();
        }
        else if (Player_1_TotalScore == AI_TotalScore)
        {
            GetComponent<LevelManager>().Draw_AI();
        }
        AdsManager.instance.ShowInterstitial();
    }
}
