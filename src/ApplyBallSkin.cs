/*
 * Sets the ball's MeshRenderer sharedMaterial from the saved Selected_Ball value; a ball with
 * IsMaenuBall set reapplies it every frame, so later changes to the saved value show up.
 */
using UnityEngine;

public class ApplyBallSkin : MonoBehaviour
{
    public Material YellowBallMaterial;
    public Material BlueBallMaterial;
    public Material GreenBallMaterial;
    public Material BlackBallMaterial;


    MeshRenderer Rend;
    public bool IsMaenuBall;
    // Start is called before the first frame update
    void Start()
    {
        Rend = GetComponent<MeshRenderer>();
        ApplyMat();
    }

    // Update is called once per frame
    void Update()
    {
        if (IsMaenuBall)
        {
            ApplyMat();
        }

    }

    void ApplyMat()
    {
        // Values 1 to 4 pick yellow, green, blue and black; any other value, including the 0
        // PlayerPrefs returns for a missing key, leaves the current material in place.
        switch (PlayerPrefs.GetInt("Selected_Ball"))
        {
            case 1:
                Rend.sharedMaterial = YellowBallMaterial;
                break;
            case 2:
                Rend.sharedMaterial = GreenBallMaterial;
                break;
            case 3:
                Rend.sharedMaterial = BlueBallMaterial;
                break;
            case 4:
                Rend.sharedMaterial = BlackBallMaterial;
                break;
        }
    }

}
