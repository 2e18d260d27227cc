/*
 * Forces Time.timeScale to GameSpeed every frame, replacing any value set elsewhere, such as
 * LevelManager's pause.
 */
using UnityEngine;

public class TimeScaleTesting : MonoBehaviour {

    public float GameSpeed = 1;
	void Start () {
		
	}
	
	void Update () {

        Time.timeScale = GameSpeed;
		
	}
}
