/*
 * Defines a component whose Start and Update have empty bodies.
 */
using UnityEngine;

public class displayAvatar : MonoBehaviour {
    
	void Start () {
		
	}
	
	void Update () {
		
	}
}
