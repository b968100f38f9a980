/*
 * Moves the camera forward along x every frame while it is enabled. Its speed grows with the
 * square of how far it lags behind the character's travelled distance, and it steers sideways in z
 * toward the character's side offset. If the character is less than 2 units ahead in x, it calls
 * MainCharacterKilled and disables itself. It also toggles global audio and its icons.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Cameraa : MonoBehaviour 
{

    public float offset;
    public Vector3 startSpeedOfCamera;
	public Vector3 speepUpCamera;
    private Vector3 speedOfCamera;

	public float normalZ;

	public Vector3 startPosition;

	public MainCharacter mainChar;

	public Vector3 speedToSide;

    private bool soundsOn = true;

    public GameObject soundsON;
    public GameObject soundsOFF;


    public static float positionCameraX;

	private Transform myTransform;

	

    private float difference;
    private float absDifference;
    private Vector3 tempoSpeed;

	private float differDlina;

	private Vector3 checkIfOver;


	

	void Awake () 
	{
		myTransform = transform;
		// Starts disabled, so Update runs only once other code enables it.
		this.enabled = false;
	}

	void Start() 
	{
		speedOfCamera = startSpeedOfCamera;
		// Overwrites any inspector value with the starting z, the base for sideways tracking.
		normalZ = myTransform.position.z;
	}

    public void GameStart()
    {
		myTransform.position = startPosition;
    }

	public void GameOver(bool needShake = false)
	{
		speedOfCamera = startSpeedOfCamera;

        if (needShake)
            myTransform.DOShakePosition(0.15f, 4, 10, 90f, false, true);

        StartCoroutine(waitDisable());
	}

    IEnumerator waitDisable()
    {
        // The camera keeps moving for 0.4 s before it stops.
        yield return new WaitForSeconds(0.4f);
        this.enabled = false;
    }
         

	public void SpeedUpCamera()
	{
		speedOfCamera += speepUpCamera;
	}

	void Update () 
	{
		if(mainChar.transform.position.x - myTransform.position.x < 2)
        {
            mainChar.MainCharacterKilled(true, false);
            this.enabled = false;
		}


		
		tempoSpeed = Vector3.zero;

		differDlina = MainCharacter.distanceTravelled - myTransform.position.x - offset;
		// Lag beyond 1 scales the speed by its square, so a lag of 3 gives 9 times speedOfCamera;
		// a lag of 1 or less uses the plain speed.
		if (differDlina > 1)
        	tempoSpeed += speedOfCamera*differDlina*differDlina;
			else
        	tempoSpeed += speedOfCamera;


		difference = MainCharacter.distanceToTheSide + normalZ - myTransform.position.z;
        
        absDifference = Mathf.Abs(difference);
        // A z gap of 0.7 or less gets no correction, which avoids jitter; on a log the camera
        // follows 75% of the log speed instead.
        if ((absDifference >.7f)&& (!mainChar.touchingBrevno))
        {            
            checkIfOver = (difference > 0 ? 1 : -1) * speedToSide * Mathf.Abs(MainCharacter.deltaTimeCoeff);
            // Takes the sideways step only if it stays within maximumOffsetSide; only the upper
            // bound is checked.
            if (myTransform.position.z + checkIfOver.z <= mainChar.maximumOffsetSide)
				tempoSpeed += checkIfOver*absDifference;
        }
		else if (mainChar.touchingBrevno)
		{
			tempoSpeed += .75f*mainChar.speedOnBrevno*MainCharacter.deltaTimeCoeff;
		}
		

		myTransform.position += tempoSpeed*Time.deltaTime;

		// Static, so other code can read the latest camera x without holding a reference.
		positionCameraX = myTransform.position.x;
	}


    public void TurnMusicOff()
    {
        // Flips the state on each call despite the name, so it also turns sound back on.
        soundsOn = !soundsOn;
        AudioListener.volume = (soundsOn ? 1 : 0);

        soundsON.SetActive(soundsOn);
        soundsOFF.SetActive(!soundsOn);
    }
}
