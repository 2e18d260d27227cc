/*
 * Scores a ten-round bowling game and resets the lane between throws. Each ball that reaches the
 * hole calls RoundPlayed, which after a delay writes the pins knocked down into rounds. It then
 * adds spare and strike bonuses to earlier rounds, refreshes the score table and moves
 * Round_Number and Frame_Number on. The Reset flag links scoring to SpawnPins: it is set when a
 * fresh rack is needed, and SpawnPins only clears and respawns pins while it is set. ResetRound,
 * also run from Start, opens the frame and spawns new pins and a new ball.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GameManager : MonoBehaviour {



    AudioSource AC;
    public AudioClip RoundResetSound;

	public static GameManager instance;
	public PlayerScoreTable ScoreTable;

	public GameObject BallPrefab;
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
	/// <summary>
	/// Cleared by SpawnPins once it respawns the rack, so after a non-strike first roll the
	/// standing pins stay for the second roll.
	/// </summary>
	bool Reset;

	public int GrandTotal;
	public int Frame_Number;
	public int Round_Number;

	[System.Serializable]
	public struct Round
	{
		public int Frame_1;
		public int Frame_2;
		public int Frame_3;

		public int total;
	};

	public Round[] rounds;
	public int[] totalScorePerFrame;

	public int PinsDroped;

	/// <summary>
	/// Latch so only the first RoundPlayed per ball starts scoring; SpawnBall clears it for the
	/// next ball.
	/// </summary>
	bool BallInHole;

	bool IsSpear;
	int SpearRoundNumber;

	bool IsStrike;

	int NumberOfStrikes;

	int round_1_Scored;
	int round_2_Scored;

	/// <summary>
	/// The pass that first moves to round 9 roll 3 only sets this, and the pass for that third roll
	/// ends the game.
	/// </summary>
	bool LastFrame;



    // Use this for initialization
    void Start()
    {
		AdsManager.instance.ShowBanner();

		AC = GetComponent<AudioSource>();

		gameover = false;

		totalScorePerFrame = new int[10];
		rounds = new Round[10];
		GrandTotal = 0;
		Frame_Number = 1;
		Round_Number = 0;

		instance = this;
		AssignSpownPoints();

		ResetRound();

		// Both SpawnPins runs wait 3 seconds, and the first to resume clears Reset, so only one
		// rack is spawned.
		Reset = true;

		StartCoroutine(SpawnPins());

		for(int i = 0; i < ScoreTable.Table.Length; i++)
		{
			ScoreTable.Table[i].Frame_1_Text.text = "-";
			ScoreTable.Table[i].Frame_2_Text.text = "-";
			ScoreTable.Table[i].RoundTotalText.text = "-";
		}


    }

	public void DownPins(int x)
	{
		PinsDroped += x;
	}

	public void RoundPlayed()
	{
		if (!BallInHole)
		{
			BallInHole = true;

			StartCoroutine(CalculateScore());

		}
	}



	IEnumerator CalculateScore()
	{
		// The wait lets PinsDroped finish gathering before it is read.
		yield return new WaitForSeconds(3);
		UpdateScore();

		// UpdateScore runs first so the bonus steps read this roll from rounds.
		CalculateSpearsScore(SpearRoundNumber);
		CalculateStrikeScore();

		UpdateScoreTable();

		if (Round_Number < 10)
		{
			if (Frame_Number == 1)
			{
				round_1_Scored = PinsDroped;

				// Example: ten pins on roll 1 of round 3 move play to round 4 roll 1 and mark the
				// rack for respawn; in round 9 play goes to roll 2 instead.
				if (PinsDroped == 10)
				{
					Debug.Log("Strike");
					Instantiate(StrikeAnimatingText, CanvasTransform);

					NumberOfStrikes++;
					IsStrike = true;

					Reset = true;

					if (Round_Number < 9)
					{
						Round_Number++;
					}
					else
					{
						Frame_Number = 2;
					}
				}
				else
				{
					Frame_Number = 2;
				}
			}
			else if (Frame_Number == 2)
			{
				round_2_Scored = PinsDroped;

				// For example, 7 then 3 makes a spare, and the round number is kept so the next
				// round's first roll can be added to it.
				if (round_1_Scored + round_2_Scored == 10)
				{
					IsSpear = true;
					
					SpearRoundNumber = Round_Number;
					Debug.Log("Spear");
					Instantiate(SpearAnimatingText, CanvasTransform);

				}

				if (Round_Number < 9)
				{
				
					Round_Number++;
					Frame_Number = 1;
					Reset = true;
				}
				else if(Round_Number == 9)
					{
						Frame_Number = 3;
					Reset = true;
					}


			}


		}

		if (Round_Number == 9 && Frame_Number == 3)
		{
			if(!LastFrame)
			{
				LastFrame = true;
				
			}
			else
			{
				GameOver();
			}
	
		}

		PinsDroped = 0;


	}

	void UpdateScore()
	{
		if (Round_Number < 10)
		{

			if (Frame_Number == 1)
			{
				rounds[Round_Number].Frame_1 = PinsDroped;

			}
			else if (Frame_Number == 2)
			{
				rounds[Round_Number].Frame_2 = PinsDroped;

			}

			if (Round_Number == 9 && Frame_Number == 3)
			{
				rounds[Round_Number].Frame_3 = PinsDroped;
			}

			// Only the current round is rebuilt here, so bonuses already added to earlier rounds
			// stay.
			rounds[Round_Number].total = rounds[Round_Number].Frame_1 + rounds[Round_Number].Frame_2 + rounds[Round_Number].Frame_3;


			Player_1_TotalScore = 0;

			for (int i = 0; i < rounds.Length; i++)
			{
				Player_1_TotalScore += rounds[i].total;
			}


		}

	}

	void UpdateScoreTable()
	{


		if (Frame_Number == 1)
		{

			ScoreTable.Table[Round_Number].Frame_1_Text.text = "" + rounds[Round_Number].Frame_1;



		}
		else if (Frame_Number == 2)
		{

			ScoreTable.Table[Round_Number].Frame_2_Text.text = "" + rounds[Round_Number].Frame_2;

		}

		ScoreTable.GrandTotalScore.text = "" + Player_1_TotalScore;

		if (Round_Number == 9 && Frame_Number == 3)
		{
			ScoreTable.Table[Round_Number].Frame_3_text.text = "" + rounds[Round_Number].Frame_3;
		}


		ScoreTable.Table[Round_Number].RoundTotalText.text = "" + rounds[Round_Number].total;
	}

	void CalculateSpearsScore(int Round)
	{


		// Example: round 2 rolled 7 and 3 for a total of 10; when round 3's first roll of 6 is
		// scored, round 2 becomes 16.
		if (IsSpear && Round_Number > Round)
		{

			rounds[Round].total += rounds[Round_Number].Frame_1;

			IsSpear = false;

			ScoreTable.Table[Round].RoundTotalText.text = "" + rounds[Round].total;
		}



		for (int i = 0; i < rounds.Length; i++)
		{
			Player_1_TotalScore += rounds[i].total;
		}
		
		Player_1_TotalScore = 0;
		ScoreTable.GrandTotalScore.text = "" + Player_1_TotalScore;


	}

	void CalculateStrikeScore()
	{
		if (Round_Number > 0)
		{

			// Example: a strike in round 4 followed by 3 and 4 in round 5 adds 3 on the first roll
			// and 4 on the second, making 17.
			if (rounds[Round_Number - 1].Frame_1 == 10)
			{

				
				if (rounds[Round_Number].Frame_1 < 10 && Frame_Number == 2)
				{
					rounds[Round_Number - 1].total += rounds[Round_Number].Frame_2;

					ScoreTable.Table[Round_Number-1].RoundTotalText.text = "" + rounds[Round_Number-1].total;
				}

				else if (rounds[Round_Number].Frame_1 < 10 && Frame_Number == 1)
				{
					rounds[Round_Number - 1].total += rounds[Round_Number].Frame_1;

					ScoreTable.Table[Round_Number - 1].RoundTotalText.text = "" + rounds[Round_Number - 1].total;
				}
				else if (rounds[Round_Number].Frame_1== 10 && Frame_Number == 1)
				{
					rounds[Round_Number - 1].total += 10;

					ScoreTable.Table[Round_Number - 1].RoundTotalText.text = "" + rounds[Round_Number - 1].total;
				}

				
			}

		}

		if (Round_Number > 1)
		{
			// Three strikes in a row set the two earlier rounds straight to 30 and 20 rather than
			// adding to them.
			if (rounds[Round_Number - 2].Frame_1 == 10 && rounds[Round_Number - 1].Frame_1 == 10 && rounds[Round_Number].Frame_1 == 10)
			{
				rounds[Round_Number - 2].total = 30;
				rounds[Round_Number - 1].total = 20;

				ScoreTable.Table[Round_Number-1].RoundTotalText.text = "" + rounds[Round_Number-1].total;
				ScoreTable.Table[Round_Number-2].RoundTotalText.text = "" + rounds[Round_Number-2].total;
			}
		}

		// Summing all ten rounds again picks up the bonuses just added.
		Player_1_TotalScore = 0;
		for (int i = 0; i < rounds.Length; i++)
		{
			Player_1_TotalScore += rounds[i].total;
		}

		ScoreTable.GrandTotalScore.text = "" + Player_1_TotalScore;
	}


	public void ResetRound()
	{
		FrameAnimator.SetBool("Open", true);


		StartCoroutine(SpawnPins());

		StartCoroutine(SpawnBall());



	}

	IEnumerator SpawnPins()
	{
		yield return new WaitForSeconds(3);

        
        if (Reset)
		{

            if (PlayerPrefs.GetInt("Sound_Volume") == 1)
            {
                AC.PlayOneShot(RoundResetSound);
            }
         Reset = false;
         FrameAnimator.SetBool("Open", false);
        
         PinsDroped = 0;

         yield return new WaitForSeconds(0.3f);

         // Every object tagged Pin is destroyed before a new pin is made at each spawn point.
         GameObject[] Pins = GameObject.FindGameObjectsWithTag("Pin");

         foreach (GameObject go in Pins)
         {
            if (go)
            {
               Destroy(go);
            }
         }
        
         foreach (Transform t in SpawnPoints)
         {

            Instantiate(PinPrefab, t.transform.position, t.transform.rotation);


         }


		}

	}


	IEnumerator SpawnBall()
	{
		// BallInHole is cleared only here, so a throw that reaches the hole before the new ball
		// appears is ignored.
		yield return new WaitForSeconds(2.3f);

		Instantiate(BallPrefab, BallSpawnPoint.position, Quaternion.identity);

		FrameAnimator.SetBool("Open", false);

		BallInHole = false;

	}


	void AssignSpownPoints()
	{
		// Spawn points follow the children of PinsSpawnParent in order, one pin per child.
		SpawnPoints = new Transform[PinsSpawnParent.childCount];

		for (int i = 0; i < SpawnPoints.Length; i++)
		{

			SpawnPoints[i] = PinsSpawnParent.GetChild(i);

		}

	}

	void GameOver()
	{
		AdsManager.instance.ShowInterstitial();

		gameover = true;

		GetComponent<LevelManager>().ShowGameOverPanel(Player_1_TotalScore);

	}

}
