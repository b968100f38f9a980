/*
 * Drives the player hero in a grid-hopping game: each frame it reads the first touch, turns it
 * into a one-cell step, checks the target with linecasts against the block, brevno and water
 * layers, and animates the result with DOTween jumps run inside coroutines. isMoving gates input
 * so only one jump runs at a time, with at most one extra move buffered in cashedMoves; the jump
 * coroutines clear isMoving when they end unless killMainCharacter was set. Deaths from vehicles,
 * water and drifting off a brevno all reach MainCharacterKilled, which ends any flask effect,
 * freezes physics and triggers game over one second later through GameEventManager. The same
 * component runs the hero picker and chest-opening screens. They use a duplicate model whose
 * renderers line up by index with the in-game ones and read or write unlock flags in
 * floorManager.gameControl.playerData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using SmartLocalization;
using UnityEngine.UI;


public class MainCharacter : MonoBehaviour {

	/// <summary>
	/// Duration of the current jump in seconds. Update sets it to 0.2 for a fresh move and 0.15 for
	/// a buffered one, and car-dodge and brevno landing predictions multiply speeds by it.
	/// </summary>
	public float TimeOfJumping;
	/// <summary>
	/// DOJump height. Flask effect 5 swaps in a random value between 1 and 2 and restores the old
	/// one from oldJumpPower.
	/// </summary>
	public float jumpPower;
	/// <summary>
	/// Total flask effect length: the warning animation fires at flaskTime - 1 seconds and the
	/// effect is undone one second after that.
	/// </summary>
	public float flaskTime;

	public FloorManager floorManager;
	/// <summary>
	/// Second hero model for the picker and chest screens. Its first child holds one renderer per
	/// hero, in the same order as the first child of this object.
	/// </summary>
	public Transform mainCharDublicate;	
	
	public InAppManager inAppPurchaser;

	public GameObject restartButtonInChanging;
	public GameObject buyButtonInChanging;
	public GameObject lockedHeroImage;
	public GameObject buyButtonForRich;

	public Localize localize;
	
	/// <summary>
	/// Absolute z limit while riding a brevno. Past this limit minus 0.02, moving further outward
	/// kills the hero.
	/// </summary>
	public int maximumOffsetSide;
	/// <summary>
	/// Mask for the one-cell obstacle check in AttemptMove: borders, trees and vehicles.
	/// </summary>
	public LayerMask block;
	/// <summary>
	/// Mask scanned by PlayerJumpsToCell to find WaterEnemies objects to land on.
	/// </summary>
	public LayerMask brevno;
	/// <summary>
	/// A hit on this mask at the landing cell makes the jump end in water.
	/// </summary>
	public LayerMask water;

	/// <summary>
	/// Placed by Start and again by GameStart for each new run.
	/// </summary>
	public  Vector3 startPosition;

	public AudioSource bonusPlayer;
	public AudioSource simplePlayer;
	public AudioSource deathPlayer;

	public AudioClip jumpSound;
	public AudioClip[] axeSound;
	public AudioClip bonusSound;
	public AudioClip[] deathInWaterSound;
	public AudioClip cantGoSound;

	public AudioClip bigBonusSound;
	public AudioClip deathByTrain;
	public AudioClip[] deathByCar;
	public AudioClip[] kubikiSound;
	public AudioClip jumpOnBrevnoSound;
	public AudioClip[] jumpOnFlowerSound;
	public AudioClip uehalNaBrevne;
	public AudioClip deathSoundTrevoga;
	public AudioClip[] flaskBonus;
	public AudioClip[] bonusNewHero;

	public Cameraa mainCamera;
	public Canvasmanager canvasManager;

	public Text nameInCanvas;
	public GameObject plus3;
	public Text plusNfromFlask;
	public Text nameOfHeroWhenOpened;
	public GameObject nameOfFlaskBonus;
	public Text alreadyOpenedText;
	public GameObject thereIsNoChests;
	public GameObject openChestButton;

	[HideInInspector]
	public int totalAmountOfHeroes;
	[HideInInspector]
	public bool touchingBrevno;
	[HideInInspector]
	public Vector3 speedOnBrevno;
	
	/// <summary>
	/// Static x position truncated to int. Update calls RefreshScore whenever it differs from the
	/// current x.
	/// </summary>
	public static int distanceTravelled;	
	public static float distanceToTheSide;
		
	/// <summary>
	/// Static flag set once a death starts. Update then ignores input, and jump coroutines leave
	/// isMoving and physics as they are.
	/// </summary>
	public static bool killMainCharacter;
	
	[HideInInspector]
	public string nameOfCurrentCharacter;
	[HideInInspector]
	private Animator animator;
	private Animator animatorDuplicate;
	private Animator plus3Animator;
	private Animator showingFlaskBonusAnimator;
	private BoxCollider boxCollider;	
	
	private bool isMoving;
	private bool isDeadOnCar;
	private bool isDeadOnBrevno;
	
	private Rigidbody rigidBody;

	private Transform myTransform;
	private Vector3 tempVector3;
	private Quaternion startQuater;
	private MeshRenderer tempMR;

	/// <summary>
	/// Velocity the body drifts with after being hit by a vehicle while isDeadOnCar is set.
	/// </summary>
	private Vector3 speedOnDead;
		
	/// <summary>
	/// In-game hero renderers. Exactly one is enabled, at globalIndexOfHero.
	/// </summary>
	private List<MeshRenderer> listOfCharacters;
	/// <summary>
	/// Picker and chest renderers. Entries for the last three heroes point to a grandchild renderer
	/// once those heroes are unlocked.
	/// </summary>
	private List<MeshRenderer> listOfDouplicateCharacters;
	/// <summary>
	/// Index of the hero shown in play. duplicateGlobalIndexOfHero is the index shown in the
	/// picker, and the two meet only when a game is started from the picker.
	/// </summary>
	private int globalIndexOfHero;
	private int duplicateGlobalIndexOfHero;
	/// <summary>
	/// Rotation switch for the duplicate model, turned on while a hero is displayed and off when
	/// leaving a screen.
	/// </summary>
	private mainCharDuplicateScript duplicatedHeroes;
	
	/// <summary>
	/// Buffer for a move swiped during a jump, stored as (x step, z step). Update keeps at most one
	/// entry.
	/// </summary>
	public Queue<Vector2> cashedMoves;
	private Vector2 tempV2;
	private Vector2 touchStart;
	private int horizontal;
	private int vertical;
	/// <summary>
	/// Flask effect 1 to 10, drawn in OnTriggerEnter. The same number is passed again to undo the
	/// effect.
	/// </summary>
	private int whichEffectIsActive;
	/// <summary>
	/// Multiplier on swipe direction. Effect 6 sets it to -1, which mirrors every swipe, and a tap
	/// then becomes a backward step.
	/// </summary>
	private int minusOdinEffectFLask = 1;
	private bool underEffect;
	/// <summary>
	/// Hero index saved by effect 4 so the random transformation can be undone.
	/// </summary>
	private int whoYouWasBeforeTransformation;
	private float oldJumpPower;
	private float oldMainLightStrength;
	
	/// <summary>
	/// Static multiplier on moving speeds. Effects 7, 8 and 9 set it to 0.4, 2.3 and -1, and a
	/// negative value flips the direction used for brevno drift and car predictions.
	/// </summary>
	public static float deltaTimeCoeff = 1f;
	/// <summary>
	/// Index chosen by OpenChest. DelayedOpenChest, BackFromOpenedChest and PlayFromOpenedChest
	/// read it afterwards.
	/// </summary>
	private int droppedHero;
	
	private Cars tempoCar;

	/// <summary>
	/// Fraction of TimeOfJumping spent on each half of the dip after landing on a brevno.
	/// </summary>
	private float coefOfSitDown;
	
	private float howLowBrevnoGo;

	/// <summary>
	/// Heroes whose flag is exactly 1 when Awake runs. OpenChest adds this run's unlocks to it to
	/// decide how to draw.
	/// </summary>
	private int totalOpenedHeroOnStart;

	/// <summary>
	/// Update replaces this with a fresh sequence every frame, and the jump tweens of the current
	/// frame are joined into it.
	/// </summary>
	private Sequence mySeq;

	private void Awake()
	{
		// Per-session counters are reset before saved data is loaded. numberOfTimePlayed also acts
		// as a run token for flask timers.
		GameEventManager.numberOfTimePlayed = 0;
		GameEventManager.counterOfFlaskPickedUp = 0;

		// Must run before any read of playerData below.
		floorManager.LoadDataFromFile();
		// The flask and side-chest counters are reset only while thisUserWasOfferedToRate is
		// false. After that they keep their values.
		if(!GameEventManager.thisUserWasOfferedToRate){
		GameEventManager.amountOfPickedFlasksInGame = 0;
		GameEventManager.wasPickedUpChestOnSide = false;
		}
		GameEventManager.numberOfNewHeroesOpenedThisGame = 0;

		// Update does not run until the component is enabled again elsewhere.
		enabled = false;
		myTransform = transform;
		tempVector3 = new Vector3(0f, 0f, 0f);
		startQuater = myTransform.rotation;
		tempV2 = default(Vector2);
		cashedMoves = new Queue<Vector2>();
		coefOfSitDown = 0.5f;

		killMainCharacter = false;
		touchingBrevno = false;
		isDeadOnCar = false;
		isMoving = false;
		isDeadOnBrevno = false;
		underEffect = false;

		// All hero renderers start hidden, with shadows and probes off. Only the last-played one
		// is enabled at the end of Awake.
		myTransform.GetChild(0).gameObject.SetActive(true);
		listOfCharacters = new List<MeshRenderer>();

		totalAmountOfHeroes = myTransform.GetChild(0).childCount;
		for (int i = 0; i < totalAmountOfHeroes; i++) {
			tempMR = myTransform.GetChild(0).GetChild(i).GetComponent<MeshRenderer>();
			tempMR.enabled = false;
			tempMR.receiveShadows = false;
			tempMR.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
			tempMR.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
			listOfCharacters.Add(tempMR);
		}

		duplicatedHeroes = mainCharDublicate.GetComponent<mainCharDuplicateScript>();

		mainCharDublicate.GetChild(0).gameObject.SetActive(true);
		listOfDouplicateCharacters = new List<MeshRenderer>();
		// For the last three slots (car, dark_knight, evil_alien), an unlocked hero uses the
		// grandchild renderer instead of the slot's own. OnTriggerEnter does the same swap when
		// one is unlocked during play.
		for (int i = 0; i < totalAmountOfHeroes; i++) {
			tempMR = mainCharDublicate.GetChild(0).GetChild(i).GetComponent<MeshRenderer>();
			tempMR.enabled = false;
			if(i == totalAmountOfHeroes - 1){
				if(floorManager.gameControl.playerData.massivOfAvaliableHeroes1000[GameEventManager.heroesAndIndexes["car"]] != 0){
					tempMR = tempMR.transform.GetChild(0).GetComponent<MeshRenderer>();
				}
			}else if(i == totalAmountOfHeroes - 2){
				if(floorManager.gameControl.playerData.massivOfAvaliableHeroes1000[GameEventManager.heroesAndIndexes["dark_knight"]] != 0){
				tempMR = tempMR.transform.GetChild(0).GetComponent<MeshRenderer>();
				}
			}else if(i == totalAmountOfHeroes - 3){
				if(floorManager.gameControl.playerData.massivOfAvaliableHeroes1000[GameEventManager.heroesAndIndexes["evil_alien"]] != 0){
				tempMR = tempMR.transform.GetChild(0).GetComponent<MeshRenderer>();
				}
			}
			tempMR.enabled = false;
			// The lookup goes by renderer name through heroesAndIndexes, so every name, including
			// the swapped grandchildren, must be a key there.
			if(floorManager.gameControl.playerData.massivOfAvaliableHeroes1000[GameEventManager.heroesAndIndexes[tempMR.name]] == 1){
				totalOpenedHeroOnStart++;
			}
			listOfDouplicateCharacters.Add(tempMR);
		}
		animatorDuplicate = mainCharDublicate.GetChild(0).GetComponent<Animator>();
		Debug.Log(totalOpenedHeroOnStart);
	

		boxCollider = GetComponent<BoxCollider>();
		animator = GetComponentInChildren<Animator>();
		rigidBody = GetComponent<Rigidbody>();
		showingFlaskBonusAnimator = nameOfFlaskBonus.GetComponent<Animator>();

		plus3Animator = plus3.GetComponent<Animator>();


		// Saved index of the last hero. It has to be below totalAmountOfHeroes.
		globalIndexOfHero = floorManager.gameControl.playerData.whoYouPlayedLastTime;
		listOfCharacters[globalIndexOfHero].enabled = true;
		nameOfCurrentCharacter = listOfDouplicateCharacters[globalIndexOfHero].name;
	}

	
	private void Start () {
		// Also places the hero at startPosition before the first frame.
		GameEventManager.GameOver += GameOver;		
		myTransform.position = startPosition;
	}



	private void Update () {
		// After a vehicle death the body drifts with the vehicle only while within half the floor
		// width of z = 0, and then stays put. Input is ignored either way.
		if(isDeadOnCar){
			 if(myTransform.position.z < FloorManager.widthStatic / 2 && myTransform.position.z > -FloorManager.widthStatic / 2 ){
			myTransform.position += speedOnDead * Time.deltaTime * deltaTimeCoeff;
			 }
			return;
		}

		// Same drift for a death off a brevno, using the last brevno speed.
		if(isDeadOnBrevno){
			if(myTransform.position.z < FloorManager.widthStatic / 2 && myTransform.position.z > -FloorManager.widthStatic / 2 ){
			myTransform.position += speedOnBrevno * Time.deltaTime * deltaTimeCoeff;
			 }
			return;
		}

		if(killMainCharacter)
		return;

		// Rides the brevno inside the limit. At the edge, death comes only when the effective
		// movement points outward. For example, with limit 5, z = 4.99 is at least 4.98, so a
		// positive speed.z times coefficient kills, while a speed that carries the hero back
		// inward just keeps moving.
		if(touchingBrevno){
			if (Mathf.Abs(myTransform.position.z) < maximumOffsetSide - 0.02f) {
				myTransform.position += speedOnBrevno * Time.deltaTime * deltaTimeCoeff;
			}
			else{
				if(myTransform.position.z >= maximumOffsetSide - 0.02f && speedOnBrevno.z * deltaTimeCoeff > 0 ){
					animator.SetBool("Sitdown", false);
					isDeadOnBrevno = true;
					PlayDeathSound(uehalNaBrevne, 2f);	
					MainCharacterKilled(true,false);			
					return;
					}
					
				if(myTransform.position.z <= -maximumOffsetSide + 0.02f && speedOnBrevno.z * deltaTimeCoeff < 0){
					animator.SetBool("Sitdown", false);										
					isDeadOnBrevno = true;
					PlayDeathSound(uehalNaBrevne, 2f);
					MainCharacterKilled(true,false);
					return;
				}
				
				myTransform.position += speedOnBrevno * Time.deltaTime * deltaTimeCoeff;
			}
		}
		
		// Direction values are rebuilt each frame, and zero means no move.
		horizontal = 0;
		vertical = 0;
		mySeq = DOTween.Sequence();

		// Only the first touch counts. Began stores the start point and crouches the hero, and
		// Ended classifies the swipe.
		if (Input.touchCount > 0) {
			Touch touch = Input.touches [0];

			if (touch.phase == TouchPhase.Began) {				
				touchStart = touch.position;
				animator.SetBool("Sitdown", true);
			} else if (touch.phase == TouchPhase.Ended && touchStart != Vector2.zero) {
					tempV2 = touch.position;
					var deltaX = Mathf.Abs(tempV2.x - touchStart.x);
					var deltaY = Mathf.Abs(tempV2.y - touchStart.y);										

					// A short movement is a tap, which means one step forward. For example, on
					// 1080x1920 a tap stays under 54 px horizontally and 76.8 px vertically.
					if (deltaX < 0.05f * Screen.width && deltaY < 0.04f * Screen.height) {						
						vertical = 1;
						tempVector3.Set(0f, 0f, 0f);
					}else if (deltaX > deltaY){
						if ( tempV2.x - touchStart.x > 0) {
							horizontal = 1;
							tempVector3.Set(0f, 90f, 0f);
						} else {
							horizontal = -1;
							tempVector3.Set(0f, -90f, 0f);
						}						
					}				
					else if ( tempV2.y - touchStart.y > 0) {
							vertical = 1;
							tempVector3.Set(0f, 0f, 0f);
						} else {
							vertical = -1;
							tempVector3.Set(0f, 180f, 0f);
						}												
					mySeq.Join(myTransform.DORotate(tempVector3, 0.15f));
					animator.SetBool("Sitdown", false);
					// Resetting to zero makes a later Ended without a recorded start point be
					// ignored.
					touchStart = Vector2.zero;									
				}else if (touch.phase == TouchPhase.Canceled){
					animator.SetBool("Sitdown", false);
					touchStart = Vector2.zero;	
				}					
			}
			// Applied after the swipe is read, so the rotation above still faces the swiped
			// direction.
			horizontal *= minusOdinEffectFLask;
			vertical *= minusOdinEffectFLask;
				
		// During a jump one swipe is queued as (vertical, -horizontal). A right swipe becomes z
		// -1. While the queue is full, further swipes are dropped.
		if(isMoving){
			if(vertical != 0 || horizontal != 0){
				if(cashedMoves.Count < 1){
				tempV2.Set(vertical, -horizontal);
				cashedMoves.Enqueue(tempV2);
				return;
				}
			} 
		}

		// A fresh swipe takes priority over the buffered one, and the buffered move uses the
		// shorter 0.15 second jump.
		if ((horizontal != 0 || vertical != 0) && !isMoving) {
			TimeOfJumping = 0.2f;
			AttemptMove(vertical, -horizontal);
			
		}else if(cashedMoves.Count > 0 && !isMoving){
			tempV2 = cashedMoves.Dequeue();
			TimeOfJumping = 0.15f;
			AttemptMove((int)tempV2.x, (int)tempV2.y);
		}

		// The int is compared with the float x, so during a jump with fractional x the score
		// refresh runs every frame.
		if(distanceTravelled != myTransform.position.x){
		distanceTravelled = (int)myTransform.position.x;
		floorManager.RefreshScore();
		}
		if(distanceToTheSide != myTransform.position.z){
			distanceToTheSide = myTransform.position.z;
		}
		
	}
	
	

	/// <summary>
	/// Resets the run state after MainCharacterKilled: clears the buffer and all death and movement
	/// flags, restores scale, rotation, collider and position, and replays the alive animation.
	/// </summary>
	public void GameStart(){
		cashedMoves = new Queue<Vector2>();		
		
		killMainCharacter = false;
		touchingBrevno = false;
		isDeadOnCar = false;
		isMoving = false;
		isDeadOnBrevno = false;
		underEffect = false;
		
		tempVector3.Set(1f, 1f, 1f);
		myTransform.localScale = tempVector3;
		myTransform.rotation = startQuater;
		boxCollider.enabled = true;
		
		myTransform.position = startPosition;
		
		// Fetches the animator again if the reference is missing.
		if(!animator){
			animator = GetComponentInChildren<Animator>();
		}
		
		animator.SetTrigger("aliveagain");
		
		distanceTravelled = 0;
		distanceToTheSide = 0f;
		
		mainCamera.GameStart();

	}	

	private void GameOver(){
	}

	

	/// <summary>
	/// Uses one chest, saves, and picks droppedHero with the int Random.Range. That gives indexes 1
	/// to totalAmountOfHeroes - 5, so index 0 and the last four never drop.
	/// </summary>
	public void OpenChest(){
		if(GameEventManager.AmountsOfChests > 0){
			openChestButton.SetActive(false);
			StartCoroutine(waitAndDissapearOpenButton());
			canvasManager.OpenedHeroOnly();
			PlayBonusSound(bonusNewHero[Random.Range(0, bonusNewHero.Length)], 0.6f);
			GameEventManager.AmountsOfChests--;
			floorManager.SaveDataToFile();
			floorManager.amountOfChests.text = "x"+GameEventManager.AmountsOfChests.ToString();
			// Before the rating offer, up to three draws are made while the result is already
			// opened, which favours new heroes.
			if (!GameEventManager.thisUserWasOfferedToRate)
			{
				int counter = 0;
				do{
					droppedHero = Random.Range(1, totalAmountOfHeroes - 4);
					counter++;
				}while(floorManager.gameControl.playerData.massivOfAvaliableHeroes1000[GameEventManager.heroesAndIndexes[listOfDouplicateCharacters[droppedHero].name]] == 1 && counter < 3);
			}
			else if (GameEventManager.numberOfNewHeroesOpenedThisGame + totalOpenedHeroOnStart > 0.66*totalAmountOfHeroes)
			{
				int counter = 0;
				do{
					droppedHero = Random.Range(1, totalAmountOfHeroes - 4);
					counter++;
				}while(floorManager.gameControl.playerData.massivOfAvaliableHeroes1000[GameEventManager.heroesAndIndexes[listOfDouplicateCharacters[droppedHero].name]] == 0 && counter < 2);
			}
			else{
			droppedHero = Random.Range(1, totalAmountOfHeroes - 4);}
			floorManager.chestForShow.SetRotate(false);
			floorManager.chestForShowAnimator.SetBool("openchest", true);
			// Puts the duplicate at the screen centre, at 40% of screen height and 4.5 units from
			// the camera.
			tempVector3.Set(Screen.width / 2, 0.4f*Screen.height, 4.5f);
			mainCharDublicate.position = Camera.main.ScreenToWorldPoint(tempVector3);
			// A new hero gets its flag set to 1 and is counted. A repeat shows the already-opened
			// text and pays 20 stars.
			if(floorManager.gameControl.playerData.massivOfAvaliableHeroes1000[GameEventManager.heroesAndIndexes[listOfDouplicateCharacters[droppedHero].name]] == 0)
			{
				floorManager.gameControl.playerData.massivOfAvaliableHeroes1000[GameEventManager.heroesAndIndexes[listOfDouplicateCharacters[droppedHero].name]] = 1;
				GameEventManager.numberOfNewHeroesOpenedThisGame++;
				alreadyOpenedText.enabled = false;
			}else{
			alreadyOpenedText.enabled = true;
			alreadyOpenedText.text = LanguageManager.Instance.GetTextValue("already");
			GameEventManager.TotalStars += 20;
			floorManager.RefreshScoreText();
			}
		}
		else{
			thereIsNoChests.SetActive(true);
			StartCoroutine(waitAndDissapearHelperText());
		}
		
	}

	/// <summary>
	/// Hides the no-chests hint again one second later.
	/// </summary>
	IEnumerator waitAndDissapearHelperText(){
		yield return new WaitForSeconds(1f);
		thereIsNoChests.SetActive(false);
	}
	/// <summary>
	/// Brings the open button back after one second, so a second tap cannot start another opening
	/// meanwhile.
	/// </summary>
	IEnumerator waitAndDissapearOpenButton(){
		yield return new WaitForSeconds(1f);
		openChestButton.SetActive(true);
	}

	/// <summary>
	/// Second stage of the reveal, after OpenChest has set droppedHero: parks the chest at
	/// FloorManager.sklad, shakes the duplicate and shows the dropped hero with its localized name.
	/// </summary>
	public void DelayedOpenChest(){		
		floorManager.chestForShowAnimator.SetBool("openchest", false);		
		floorManager.chestForShow.transform.position = FloorManager.sklad;
		mainCharDublicate.DOShakeScale(0.3f, 1f, 10, 90, true);
		duplicatedHeroes.TurnOnRotation(true);
		listOfDouplicateCharacters[droppedHero].enabled = true;
		nameOfHeroWhenOpened.text = LanguageManager.Instance.GetTextValue(listOfDouplicateCharacters[droppedHero].name);
	}

	/// <summary>
	/// Hides the dropped hero and puts the chest back at the same screen point the picker uses (52%
	/// height, 2.5 depth), showing the updated chest count.
	/// </summary>
	public void BackFromOpenedChest(){
		duplicatedHeroes.TurnOnRotation(false);
		listOfDouplicateCharacters[droppedHero].enabled = false;
		tempVector3.Set(Screen.width / 2, 0.52f*Screen.height, 2.5f);
		floorManager.chestForShow.transform.position = Camera.main.ScreenToWorldPoint(tempVector3);
		floorManager.chestForShow.SetRotate(true);
		floorManager.amountOfChests.text = "x"+GameEventManager.AmountsOfChests.ToString();
		canvasManager.ChestOnlyFromOpenedHero();
	}
	

	/// <summary>
	/// Makes the dropped hero the in-game one, saves it as the last played hero and starts a new
	/// game.
	/// </summary>
	public void PlayFromOpenedChest(){
		duplicatedHeroes.TurnOnRotation(false);
		listOfDouplicateCharacters[droppedHero].enabled = false;
		
	 	listOfCharacters[globalIndexOfHero].enabled = false;
		globalIndexOfHero = droppedHero;
		listOfCharacters[globalIndexOfHero].enabled = true;

		floorManager.gameControl.playerData.whoYouPlayedLastTime = globalIndexOfHero;
		floorManager.gameControl.Save();		
		nameOfCurrentCharacter = listOfDouplicateCharacters[globalIndexOfHero].name;
		floorManager.NewGameHosted("openedHero");

	}

	
	/// <summary>
	/// Buys the hero currently shown in the picker, by its renderer name.
	/// </summary>
	public void BuyCurrentHero(){
		inAppPurchaser.Buy_product_Hero(listOfDouplicateCharacters[duplicateGlobalIndexOfHero].name);
	}
	public void BuyRichCapitan(){
		inAppPurchaser.Buy_product_Hero("captain");
	}

	/// <summary>
	/// Copies the picker index to the in-game hero, saves it and starts a new game. No lock check
	/// is done here: the start button is shown only for opened heroes by IsHeroOpenedInGame.
	/// </summary>
	public void StartGameFromChangingCanvas(){
		listOfCharacters[globalIndexOfHero].enabled = false;
		globalIndexOfHero = duplicateGlobalIndexOfHero;
		duplicatedHeroes.TurnOnRotation(false);
		animatorDuplicate.SetBool("changing", false);
		listOfDouplicateCharacters[duplicateGlobalIndexOfHero].enabled = false;
		listOfCharacters[globalIndexOfHero].enabled = true;
		floorManager.gameControl.playerData.whoYouPlayedLastTime = globalIndexOfHero;
		floorManager.gameControl.Save();		
		nameOfCurrentCharacter = listOfDouplicateCharacters[globalIndexOfHero].name;
		floorManager.NewGameHosted("change");
	}
	
	/// <summary>
	/// Leaves the picker without changing the in-game hero, going back to the restart screen.
	/// </summary>
	public void BackToRestartFromChanging(){
		listOfDouplicateCharacters[duplicateGlobalIndexOfHero].enabled = false;
		duplicatedHeroes.TurnOnRotation(false);
		animatorDuplicate.SetBool("changing", false);
		canvasManager.RestartOnly("change");
	}
	/// <summary>
	/// Same as above, but returns to the start screen.
	/// </summary>
	public void BackToStartFromChanging(){
		listOfDouplicateCharacters[duplicateGlobalIndexOfHero].enabled = false;		
		duplicatedHeroes.TurnOnRotation(false);
		animatorDuplicate.SetBool("changing", false);
		canvasManager.StartOnly();
	}

	/// <summary>
	/// Updates the picker buttons as a side effect and returns the localized name plus its
	/// position. For example, index 2 of 20 gives "name\n3/20".
	/// </summary>
	public string SetNameInCanvas(){
		IsHeroOpenedInGame();			
		return LanguageManager.Instance.GetTextValue(listOfDouplicateCharacters[duplicateGlobalIndexOfHero].name) + "\n" + (duplicateGlobalIndexOfHero + 1).ToString() + "/" + listOfDouplicateCharacters.Count;
	}
	
	/// <summary>
	/// Any non-zero flag counts as opened. Locked car, dark_knight and evil_alien get no buy
	/// button, captain gets the rich button, and every other locked hero gets the normal buy
	/// button.
	/// </summary>
	private bool IsHeroOpenedInGame(){
		var isItOpenedOrNot = floorManager.gameControl.playerData.massivOfAvaliableHeroes1000[GameEventManager.heroesAndIndexes[listOfDouplicateCharacters[duplicateGlobalIndexOfHero].name]] != 0;
		if(isItOpenedOrNot){
			restartButtonInChanging.SetActive(true);
			lockedHeroImage.SetActive(false);
			buyButtonInChanging.SetActive(false);
			buyButtonForRich.SetActive(false);
		}else{
			restartButtonInChanging.SetActive(false);
			lockedHeroImage.SetActive(true);
			if(listOfDouplicateCharacters[duplicateGlobalIndexOfHero].name == "car"
			|| listOfDouplicateCharacters[duplicateGlobalIndexOfHero].name == "dark_knight"
			|| listOfDouplicateCharacters[duplicateGlobalIndexOfHero].name == "evil_alien"){
				buyButtonInChanging.SetActive(false);
				buyButtonForRich.SetActive(false);
			}else if(	listOfDouplicateCharacters[duplicateGlobalIndexOfHero].name != "captain"){
			buyButtonInChanging.SetActive(true);
			buyButtonForRich.SetActive(false);			
			}else if(listOfDouplicateCharacters[duplicateGlobalIndexOfHero].name == "captain"){
			buyButtonInChanging.SetActive(false);
			buyButtonForRich.SetActive(true);				
			}
		}
		return isItOpenedOrNot;
	}

	
	
	/// <summary>
	/// Opens the picker on the current hero and places the duplicate at 52% screen height, 4.5
	/// units deep. needBackButtonToStart chooses which canvas variant is shown.
	/// </summary>
	public void ChangeHero(bool needBackButtonToStart){
		duplicateGlobalIndexOfHero = globalIndexOfHero;		

		animatorDuplicate.SetBool("changing", true);
		tempVector3.Set(Screen.width / 2, 0.52f*Screen.height, 4.5f);
		mainCharDublicate.position = Camera.main.ScreenToWorldPoint(tempVector3);
		nameInCanvas.text = SetNameInCanvas();
		duplicatedHeroes.TurnOnRotation(true);
		listOfDouplicateCharacters[duplicateGlobalIndexOfHero].enabled = true;
		if(needBackButtonToStart){
		canvasManager.ChangeHeroOnlyFromStart(true);
		}else{
		canvasManager.ChangeHeroOnly(false);
		}
	}
	

	/// <summary>
	/// Steps to the next hero and wraps from the last index back to 0.
	/// </summary>
	public void RightButton()
	{
		listOfDouplicateCharacters[duplicateGlobalIndexOfHero].enabled = false;
		duplicateGlobalIndexOfHero ++;
		if(duplicateGlobalIndexOfHero >= listOfDouplicateCharacters.Count){
			duplicateGlobalIndexOfHero = 0;
		}
		listOfDouplicateCharacters[duplicateGlobalIndexOfHero].enabled = true;
		nameInCanvas.text = SetNameInCanvas();

	}

	/// <summary>
	/// Steps to the previous hero and wraps from 0 to the last index.
	/// </summary>
	public void LeftButton()
	{
		listOfDouplicateCharacters[duplicateGlobalIndexOfHero].enabled = false;
		duplicateGlobalIndexOfHero --;
		if(duplicateGlobalIndexOfHero <= -1){
			duplicateGlobalIndexOfHero = listOfDouplicateCharacters.Count - 1;
		}
		listOfDouplicateCharacters[duplicateGlobalIndexOfHero].enabled = true;
		nameInCanvas.text = SetNameInCanvas();
	}

	/// <summary>
	/// Draws indexes until one differs from the shown hero, so each press changes the model.
	/// </summary>
	public void RandomHeroActivate(){
		PlayBonusSound(kubikiSound[Random.Range(0, kubikiSound.Length)], 0.7f);
		listOfDouplicateCharacters[duplicateGlobalIndexOfHero].enabled = false;
		int randomNumber = -1;
		do {			
			randomNumber = Random.Range(0, listOfDouplicateCharacters.Count);
		} while (randomNumber == duplicateGlobalIndexOfHero);
		duplicateGlobalIndexOfHero = randomNumber;
		listOfDouplicateCharacters[duplicateGlobalIndexOfHero].enabled = true;
		nameInCanvas.text = SetNameInCanvas();
	}
	
	/// <summary>
	/// Delay between the death and the game over event.
	/// </summary>
	IEnumerator WaitSomeSecondsAndGG(float seconds)
	{	
		yield return new WaitForSeconds (seconds);
		
		GameEventManager.TriggerGameOver();
	}

	/// <summary>
	/// Ends any flask effect for the current run first, then increments numberOfTimePlayed so
	/// pending FlaskEffectTime coroutines from this run find a different token and do nothing.
	/// needShake is passed to the camera, and razdavili true sets the playerDies trigger, while
	/// callers that set their own animation pass false.
	/// </summary>
	public void MainCharacterKilled(bool needShake = false, bool razdavili = true) {
		FunctionAfterFlask(GameEventManager.numberOfTimePlayed);		
		GameEventManager.numberOfTimePlayed++;
		killMainCharacter = true;
		mainCamera.GameOver(needShake);
		boxCollider.enabled = false;
		if(razdavili)
		animator.SetTrigger("playerDies");
		rigidBody.isKinematic = true;
		StartCoroutine(WaitSomeSecondsAndGG(1f));
	}	

	/// <summary>
	/// Checks one cell ahead on the block mask. Free space starts a jump, a border starts a bump,
	/// and a tree or damaged_tree starts a chop, but only when not on a brevno. Any other tag, or a
	/// tree while on a brevno, does nothing and the move is dropped.
	/// </summary>
	private void AttemptMove(int xDir, int zDir) {			
		RaycastHit hit;
		Vector3 start = myTransform.position; 
		
		tempVector3.Set(xDir, 0f, zDir);
		Vector3 end = start + tempVector3;  

		bool hitSomething = Physics.Linecast (start, end, out hit, block);
		
		if (!hitSomething) {			
			isMoving = true;
			
			StartCoroutine(PlayerJumpsToCell(xDir, zDir));
		}else{			
		if(hit.transform.gameObject.tag == "border"){
			isMoving = true;
			StartCoroutine(PlayerOnBorder());
		}else if(hit.transform.gameObject.tag == "tree" && !touchingBrevno){
			isMoving = true;						
			StartCoroutine(PlayerHits(hit.transform.gameObject, hit.transform.gameObject.tag));						
		}else if(hit.transform.gameObject.tag == "damaged_tree" && !touchingBrevno){
			isMoving = true;						
			StartCoroutine(PlayerHits(hit.transform.gameObject, hit.transform.gameObject.tag));			
		}else if(hit.transform.gameObject.tag == "enemy" || hit.transform.gameObject.tag == "train" || hit.transform.gameObject.tag == "fast_enemy"){
			// A sideways step into a regular car moving the same way is allowed when the car will
			// already be past the landing spot. For example, hero z 0, car z 0.5, speed 5, time
			// 0.2: predicted car z 1.5, and landing 1 + 0.15 < 1.5, so the jump goes ahead. At
			// speed 2 the prediction is 0.9 and the hero dies.
			if(hit.transform.gameObject.tag == "enemy" && xDir == 0){
				tempoCar = hit.transform.gameObject.GetComponent<Cars>();
				if(zDir > 0 && tempoCar.speed.z * TimeOfJumping * deltaTimeCoeff > 0){
					if(end.z + 0.15f < tempoCar.transform.position.z + tempoCar.speed.z * TimeOfJumping * deltaTimeCoeff){
					isMoving = true;
					StartCoroutine(PlayerJumpsToCell(xDir, zDir));
					return;
					}
				}
				if(zDir < 0 && tempoCar.speed.z * TimeOfJumping * deltaTimeCoeff < 0){
					if(end.z - 0.15f > tempoCar.transform.position.z + tempoCar.speed.z * TimeOfJumping * deltaTimeCoeff){
					isMoving = true;
					StartCoroutine(PlayerJumpsToCell(xDir, zDir));
					return;
					}
				}
				}
			// Every other vehicle hit ends in a death lunge. isMoving is not set here, but
			// killMainCharacter stops input instead.
			StartCoroutine(PlayerJumpsIntoCar(xDir, zDir, hit.transform.gameObject));
		}		
		}
	}

	/// <summary>
	/// Decides whether the step lands on a brevno, on ground, or in water, then runs the jump.
	/// </summary>
	private IEnumerator PlayerJumpsToCell(int xDir, int zDir)
	{
		touchingBrevno = false;

		Vector3 start = myTransform.position; 		
		Vector3 end = start;

		bool thereIsBrevno = false;
		bool waterInFront = false;
		bool brevnoIsButFar = false;

		float heightToCheck = 0.3f;

		end.Set(start.x + xDir, heightToCheck, start.z + zDir);
		RaycastHit hit;
		// The direct probe runs at height 0.3 toward the target cell. Sideways jumps use only this
		// probe.
		thereIsBrevno = Physics.Linecast (start, end, out hit, brevno);
		if(!thereIsBrevno && zDir == 0){
			// For a forward jump, the lane is scanned sideways far enough to meet a log that
			// reaches the spot during the jump. For example, with max log speed 2, jump time 0.2
			// and coefficient 1, searchDistance = 0.5 + 0.4 = 0.9.
			float searchDistance = 0.5f + WaterEnemies.maximumSpeedOfWaterEnemy * TimeOfJumping * Mathf.Abs(deltaTimeCoeff);
			end.Set(start.x + xDir, heightToCheck, start.z + searchDistance);
			thereIsBrevno = Physics.Linecast (start, end, out hit, brevno);
			if(thereIsBrevno){
				// A brevno on the +z side counts only if its effective speed is negative, meaning
				// it moves toward the hero's spot. The -z scan below needs the opposite sign.
				if(hit.transform.gameObject.GetComponent<WaterEnemies>().speed.z * deltaTimeCoeff < 0){
					thereIsBrevno = true;
				}else
				{thereIsBrevno = false;}
			}
			if(!thereIsBrevno){
				end.Set(start.x + xDir, heightToCheck, start.z - searchDistance);
				thereIsBrevno = Physics.Linecast (start, end, out hit, brevno);
				if(thereIsBrevno){
					if(hit.transform.gameObject.GetComponent<WaterEnemies>().speed.z * deltaTimeCoeff > 0){
						thereIsBrevno = true;
					}else
					{thereIsBrevno = false;}
				}
			}

			// With nothing usable nearby, a scan twice as long only notes that some brevno is in
			// the lane.
			if(!thereIsBrevno){
				end.Set(start.x + xDir, heightToCheck, start.z + 2f*searchDistance);
				brevnoIsButFar = Physics.Linecast (start, end, out hit, brevno);
				if(!brevnoIsButFar){
					end.Set(start.x + xDir, heightToCheck, start.z - 2f*searchDistance);
					brevnoIsButFar = Physics.Linecast (start, end, out hit, brevno);
				}
			}

		}		

		if(thereIsBrevno){			
			StartCoroutine(PlayerJumpsOnBrevno(hit.transform.gameObject, end, zDir));
		}
		else{
			touchingBrevno = false;

			// A distant brevno coming toward the hero makes the jump fall short at the drifted z
			// and counts as water. For example, speedZ -2 and time 0.2 put the end at z - 0.4. One
			// moving away falls back to the normal water check.
			if(brevnoIsButFar){
				float speedZ;
				if(hit.transform.position.z > myTransform.position.z){
				speedZ = hit.transform.gameObject.GetComponent<WaterEnemies>().speed.z * deltaTimeCoeff;
				
					if(speedZ < 0){
						end.Set(start.x + xDir, 1f, start.z + speedZ * TimeOfJumping);						
						waterInFront = true;
						Debug.Log("слева направо");
					}else{						
						end.Set(start.x + xDir, heightToCheck, start.z + zDir);
						waterInFront = Physics.Linecast (start, end, out hit, water);
						end.Set(start.x + xDir, 1.5f, start.z + zDir);
						end = RoundVectorToInt(end);
					}
				}
				else if(hit.transform.position.z < myTransform.position.z){
				speedZ = hit.transform.gameObject.GetComponent<WaterEnemies>().speed.z * deltaTimeCoeff;
				
					if(speedZ > 0){
						end.Set(start.x + xDir, 1f, start.z + speedZ * TimeOfJumping);						
						waterInFront = true;
						Debug.Log("справа налево");
					}else{						
						end.Set(start.x + xDir, heightToCheck, start.z + zDir);
						waterInFront = Physics.Linecast (start, end, out hit, water);
						end.Set(start.x + xDir, 1.5f, start.z + zDir);
						end = RoundVectorToInt(end);
					}
				}	
				else{
					end.Set(start.x + xDir, heightToCheck, start.z + zDir);
					waterInFront = Physics.Linecast (start, end, out hit, water);
					end.Set(start.x + xDir, 1.5f, start.z + zDir);
					end = RoundVectorToInt(end);
				}
			}else{
				// Normal case: the water probe at height 0.3, then a landing at height 1.5 with x
				// and z rounded to the grid.
				end.Set(start.x + xDir, heightToCheck, start.z + zDir);
				waterInFront = Physics.Linecast (start, end, out hit, water);
				end.Set(start.x + xDir, 1.5f, start.z + zDir);
				end = RoundVectorToInt(end);
				}
			
			// Steps along x turn physics kinematic for the duration of the jump.
			if(zDir == 0){rigidBody.isKinematic = true;}

			// A safe jump waits TimeOfJumping. A water jump kills first, then plays a
			// three-times-higher, one-second jump and the water sounds.
			if(!waterInFront){		
			mySeq.Join(myTransform.DOJump(end, jumpPower, 1, TimeOfJumping));
			PlaySound(jumpSound, 0.3f, Random.Range(0.9f,1.1f));
			yield return new WaitForSeconds(TimeOfJumping);
			}else{
			MainCharacterKilled(false, false);
			mySeq.Join(myTransform.DOJump(end, jumpPower * 3, 1, 1f));			
			animator.SetTrigger("water");
			Debug.Log("hero suiceded water");
			yield return new WaitForSeconds(TimeOfJumping);
			PlaySound(deathInWaterSound[Random.Range(0, deathInWaterSound.Length)], 0.4f, 1f);			
			PlayDeathSound(deathSoundTrevoga, 0.5f);
			}
			// Physics and input come back only if the hero is still alive.
			if(!killMainCharacter){
				rigidBody.isKinematic = false;
				isMoving = false;
			}
		}

	}
	
	/// <summary>
	/// Snaps x and z to whole cells and keeps y. Mathf.RoundToInt sends .5 to the even neighbour.
	/// </summary>
	private Vector3 RoundVectorToInt(Vector3 vectorIn){
		
		vectorIn.Set(Mathf.RoundToInt(vectorIn.x), vectorIn.y, Mathf.RoundToInt(vectorIn.z));

		return vectorIn;
	}

	/// <summary>
	/// Predicts where the brevno will be after the jump, shifts the target by the same drift, snaps
	/// it to a slot with GivePositionOnBrevno, and jumps to height 1.55 above the brevno's x.
	/// </summary>
	private IEnumerator PlayerJumpsOnBrevno(GameObject brevno, Vector3 end, int zDir){		
		var realBrevno = brevno.GetComponentInParent<WaterEnemies>();
		// Starts from the linecast end passed in, which after a widened scan is the far end of
		// that scan rather than the cell itself.
		float whereToJump = end.z;
		float brevnoSpeed = realBrevno.speed.z;
		int brevnowidth = realBrevno.width;
		Vector3 brevnoPosition = realBrevno.transform.position;

		float positionBrevnoZ = realBrevno.transform.position.z + TimeOfJumping*brevnoSpeed * deltaTimeCoeff;
		whereToJump += TimeOfJumping*brevnoSpeed * deltaTimeCoeff;
		float result = GivePositionOnBrevno(brevnowidth, whereToJump, positionBrevnoZ);
		
		tempVector3.Set(brevnoPosition.x, 1.55f, result);
		if(zDir == 0){ rigidBody.isKinematic = true;
		boxCollider.enabled = false;}
		
		mySeq.Join(myTransform.DOJump(tempVector3, jumpPower * 1.5f, 1, TimeOfJumping));

		yield return new WaitForSeconds(TimeOfJumping);	
			// After landing the hero and the hit object dip together: 0.25 under effect 1, 0.05
			// under effect 2, and 0.15 otherwise. With time 0.2 and coefficient 0.5, each half of
			// the dip lasts 0.1 s.
			if(underEffect){
				if(whichEffectIsActive == 1){
					howLowBrevnoGo = -0.25f;
				}else if(whichEffectIsActive == 2){
					howLowBrevnoGo = -0.05f;
				}else
				{howLowBrevnoGo = -0.15f;}
			}else{howLowBrevnoGo = -0.15f;}

		brevno.transform.DOMoveY((0.2f + howLowBrevnoGo), TimeOfJumping*coefOfSitDown);
		brevno.transform.DOMoveY(0.2f, TimeOfJumping*coefOfSitDown).SetDelay(TimeOfJumping*coefOfSitDown);
		mySeq.Join(myTransform.DOMoveY((1.61f + howLowBrevnoGo), TimeOfJumping*coefOfSitDown));
		mySeq.Join(myTransform.DOMoveY(1.61f, TimeOfJumping*coefOfSitDown).SetDelay(TimeOfJumping*coefOfSitDown));
		PlayDeathSound(jumpOnBrevnoSound, 0.45f);

		// Copied after landing, so Update carries the hero with the brevno from the next frame on.
		speedOnBrevno = realBrevno.speed;
		if(!killMainCharacter){
			boxCollider.enabled = true;
			rigidBody.isKinematic = false;
			isMoving = false;
			touchingBrevno = true;
		}
	}

	/// <summary>
	/// Snaps the landing onto the nearest log slot. Width 3 has two slots at ±0.5. Any other width
	/// has three slots at -1, 0 and +1. For example, a width-3 log at z = 4 with target 4.3 gives
	/// distances 0.2 and 0.8, so the hero lands at 4.5.
	/// </summary>
	float GivePositionOnBrevno(int dlina, float whereToJump, float positionBrevnoZ){
			float[] distances;
			float min;
			if(dlina == 3){
			distances = new float[2]{Mathf.Abs(positionBrevnoZ + 0.5f - whereToJump),Mathf.Abs(positionBrevnoZ - 0.5f - whereToJump)};
			min = Mathf.Min(distances);
			return min == distances[0] ? positionBrevnoZ + 0.5f : positionBrevnoZ - 0.5f;
			}else{
			distances = new float[3]{Mathf.Abs(positionBrevnoZ + 1f - whereToJump),Mathf.Abs(positionBrevnoZ - 1f - whereToJump),Mathf.Abs(positionBrevnoZ - whereToJump)};
			min = Mathf.Min(distances);
			// On equal distances the earlier slot wins: +1, then -1, then the centre.
			return min == distances[0] ? positionBrevnoZ + 1f : min == distances[1] ? positionBrevnoZ - 1f : positionBrevnoZ;
			}
	}

	
	
	 

	private IEnumerator PlayerJumpsIntoCar(int xDir, int zDir, GameObject obj)//Called when hits an enemy. 
	{		
		isDeadOnCar = true;//death
		killMainCharacter = true;//now we can not open chest
		boxCollider.enabled = false;//now we can not be harmed
		rigidBody.isKinematic = true;
		// The lunge covers this fraction of a cell over TimeOfJumping times the second value. A
		// regular car gives 0.594 of a cell in 0.1188 s at time 0.2. A train takes TimeOfJumping
		// squared, and a fast car takes 0.1 of the jump time.
		float coeffToJumpInCar = 0.594f;
		float timeToJumpInCar = 0.594f;
		if(obj.tag == "enemy"){
			Cars tempCar = obj.GetComponent<Cars>();
			// Stored so Update drifts the body along with the car after death.
			speedOnDead = tempCar.speed;//death speed
			if(tempCar.type == TypeOfCar.LongCar){
				coeffToJumpInCar = 0.53f;
				timeToJumpInCar = 0.53f;
			}
		}else if(obj.tag == "train"){
			speedOnDead = obj.GetComponent<Train>().speed;
			coeffToJumpInCar = 0.65f;
			timeToJumpInCar = TimeOfJumping;
		}else if(obj.tag == "fast_enemy"){
			Cars tempCar = obj.GetComponent<Cars>();
			speedOnDead = tempCar.speed;
			coeffToJumpInCar = 0.48f;
			timeToJumpInCar = 0.1f;
		}
		tempVector3.Set(coeffToJumpInCar * xDir, 0f, coeffToJumpInCar * zDir);

		mySeq.Append(myTransform.DOJump(myTransform.position + tempVector3, jumpPower, 1, TimeOfJumping*timeToJumpInCar));
		animator.SetTrigger("hitCar");
		// false keeps playerDies from overriding the hitCar trigger set above.
		MainCharacterKilled(false, false);
		PlayDeathSound(deathSoundTrevoga, 0.5f);
		yield return new WaitForSeconds(0.5f);
	}

	/// <summary>
	/// Chopping a tree leaves the hero in place. tree removes its first child and damaged_tree its
	/// last through floorManager, and input is blocked for one jump time.
	/// </summary>
	private IEnumerator PlayerHits(GameObject tree, string tag)
	{				
		Trees damagedTree = tree.GetComponent<Trees>();
		damagedTree.HittedByPlayer();
		
		if(tag == "tree"){
		GameObject[] toDel = new GameObject[]{tree.transform.GetChild(0).gameObject};
		floorManager.DeleteSelectedObject(toDel);
		}else if(tag == "damaged_tree"){
		GameObject[] toDel = new GameObject[]{tree.transform.GetChild(tree.transform.childCount - 1).gameObject};
		floorManager.DeleteSelectedObject(toDel);
		}

		PlaySound(axeSound[Random.Range(0, axeSound.Length)], 0.4f);

		animator.SetTrigger("playerHit");
		yield return new WaitForSeconds(TimeOfJumping);
		isMoving = false;
	}

	/// <summary>
	/// Plays the bump animation and sound, and blocks input for one jump time without moving.
	/// </summary>
	private IEnumerator PlayerOnBorder()
	{
		animator.SetTrigger("playerBorder");
		PlaySound(cantGoSound, 0.4f);
		yield return new WaitForSeconds(TimeOfJumping);
		isMoving = false;
	}

	

	void OnTriggerEnter (Collider col)
	{
		// Chests only increase the stored count here. wasPickedUpChestOnSide is set only before
		// the rating offer.
		if(col.gameObject.tag == "chest"){
			PlayBonusSound(bigBonusSound, 0.45f);
			Chest chest = col.gameObject.GetComponent<Chest>();
			chest.CollectedByPlayer();
			if (GameEventManager.thisUserWasOfferedToRate == false)
			{
				GameEventManager.wasPickedUpChestOnSide = true;
			}
			GameEventManager.AmountsOfChests++;			
		}else if(col.gameObject.tag == "flower"){			
			PlayDeathSound(jumpOnFlowerSound[Random.Range(0, jumpOnFlowerSound.Length)], 0.45f);
			Flower flower = col.gameObject.GetComponent<Flower>();
			flower.CollectedByPlayer();
		}else if(col.gameObject.tag == "flask"){
								
			PlayBonusSound(flaskBonus[Random.Range(0, flaskBonus.Length)], 0.5f);			
			Flask flask = col.gameObject.GetComponent<Flask>();
			if (GameEventManager.thisUserWasOfferedToRate == false)
			{
				GameEventManager.amountOfPickedFlasksInGame++;
			}

			// Pays 1, 2 and then 3 stars for the first, second and each later pickup. The counter
			// is reset only in Awake.
			if(GameEventManager.counterOfFlaskPickedUp == 0){
				GameEventManager.TotalStars += 1;
				plusNfromFlask.text = "+1";
			}else if(GameEventManager.counterOfFlaskPickedUp == 1){
				GameEventManager.TotalStars += 2;
				plusNfromFlask.text = "+2";
			}else{
				GameEventManager.TotalStars += 3;
				plusNfromFlask.text = "+3";
			}
			GameEventManager.counterOfFlaskPickedUp ++;
			floorManager.RefreshScoreText();
			floorManager.starsTotal.transform.DOScale(1.5f, 0.4f);
			floorManager.starsTotal.transform.DOScale(1f, 0.6f).SetDelay(0.4f);
			
			// Places the +N popup at the hero's screen position.
			plus3.transform.position = Camera.main.WorldToScreenPoint(myTransform.position);
			plus3Animator.SetTrigger("plus3");

			underEffect = true;
			// The int Random.Range gives an effect number from 1 to 10. The timer is given the
			// current run token.
			whichEffectIsActive = Random.Range(1,11);
			EffectsAfterFlask(whichEffectIsActive, underEffect);
			StartCoroutine(FlaskEffectTime(GameEventManager.numberOfTimePlayed));
			flask.CollectedByPlayer();			
		}else if(col.gameObject.tag == "secret_horse"){
			col.gameObject.SetActive(false);
			Debug.Log("Horse");
			PlayBonusSound(bonusNewHero[Random.Range(0, bonusNewHero.Length)], 0.5f);										
			// On first unlock, the list entry is swapped to the grandchild renderer, matching what
			// Awake does for unlocked secret heroes. Count - 1 is car, Count - 2 is dark_knight
			// and Count - 3 is evil_alien.
			if(floorManager.gameControl.playerData.massivOfAvaliableHeroes1000[GameEventManager.heroesAndIndexes["car"]] == 0)			{
				floorManager.gameControl.playerData.massivOfAvaliableHeroes1000[GameEventManager.heroesAndIndexes["car"]] = 1;
				listOfDouplicateCharacters[listOfDouplicateCharacters.Count - 1] = listOfDouplicateCharacters[listOfDouplicateCharacters.Count - 1].transform.GetChild(0).GetComponent<MeshRenderer>();
				}
			}else if(col.gameObject.tag == "dark_knight"){
			col.gameObject.SetActive(false);
			Debug.Log("Dark knight");
			PlayBonusSound(bonusNewHero[Random.Range(0, bonusNewHero.Length)], 0.5f);										
			if(floorManager.gameControl.playerData.massivOfAvaliableHeroes1000[GameEventManager.heroesAndIndexes["dark_knight"]] == 0)			{
				floorManager.gameControl.playerData.massivOfAvaliableHeroes1000[GameEventManager.heroesAndIndexes["dark_knight"]] = 1;				
				listOfDouplicateCharacters[listOfDouplicateCharacters.Count - 2] = listOfDouplicateCharacters[listOfDouplicateCharacters.Count - 2].transform.GetChild(0).GetComponent<MeshRenderer>();
				}
			}else if(col.gameObject.tag == "planeta"){
				// Turning off the collider stops this trigger from firing again.
				col.transform.GetComponent<BoxCollider>().enabled = false;
				Animator aliensAnimator = col.transform.GetChild(0).GetComponent<Animator>();
				aliensAnimator.SetTrigger("collected");
				PlayBonusSound(bonusNewHero[Random.Range(0, bonusNewHero.Length)], 0.5f);										
				if(floorManager.gameControl.playerData.massivOfAvaliableHeroes1000[GameEventManager.heroesAndIndexes["evil_alien"]] == 0)			{
				floorManager.gameControl.playerData.massivOfAvaliableHeroes1000[GameEventManager.heroesAndIndexes["evil_alien"]] = 1;				
				listOfDouplicateCharacters[listOfDouplicateCharacters.Count - 3] = listOfDouplicateCharacters[listOfDouplicateCharacters.Count - 3].transform.GetChild(0).GetComponent<MeshRenderer>();
				}
			}
	}
	

	/// <summary>
	/// Does nothing unless the effect is still on and the run token still matches. A death in the
	/// meantime has already undone the effect and changed the token.
	/// </summary>
	private IEnumerator FlaskEffectTime(int startedIndex){
		yield return new WaitForSeconds(flaskTime - 1f);
		if(underEffect && startedIndex == GameEventManager.numberOfTimePlayed){		
		showingFlaskBonusAnimator.SetTrigger("migate");
		yield return new WaitForSeconds(1f);
		FunctionAfterFlask(startedIndex);
		}
	}

	/// <summary>
	/// Guarded so the effect is undone only once, whether the timer or MainCharacterKilled calls it
	/// first.
	/// </summary>
	private void FunctionAfterFlask(int startedIndex){
		if(underEffect  && startedIndex == GameEventManager.numberOfTimePlayed){		
		FloorManager.FlaskExist = false;
		underEffect = false;
		EffectsAfterFlask(whichEffectIsActive, underEffect);
		}
		}

	/// <summary>
	/// The same number both applies and undoes an effect, and activate chooses which. Each branch
	/// that changes a value saves the old one in a field before overwriting it, so the value can be
	/// restored later.
	/// </summary>
	private void EffectsAfterFlask(int numberOfEffect, bool activate){
		if(numberOfEffect == 1){
			localize.TranslateFlaskBonus("scale_to_3", activate);
			if(activate){
			listOfCharacters[globalIndexOfHero].transform.DOScale(3, 0.8f);
			Debug.Log("on 3");
			}else{
			listOfCharacters[globalIndexOfHero].transform.DOScale(1, 0.8f);
			}
		}else if(numberOfEffect == 2){
			localize.TranslateFlaskBonus("scale_to_0.33", activate);
			if(activate){
			listOfCharacters[globalIndexOfHero].transform.DOScale(0.3f, 0.8f);
			Debug.Log("on 0.33");
			}else{
			listOfCharacters[globalIndexOfHero].transform.DOScale(1, 0.8f);
			}
		}else if(numberOfEffect == 3){
			localize.TranslateFlaskBonus("shadow_only", activate);
			if(activate){
			listOfCharacters[globalIndexOfHero].GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
			Debug.Log("on shadows only");
			}else{
			listOfCharacters[globalIndexOfHero].GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
			}
		}else if(numberOfEffect == 4){
			localize.TranslateFlaskBonus("random_hero", activate);
			// Random transformation: hides the current renderer, draws any other index, and
			// remembers the original index for the undo.
			if(activate){
			whoYouWasBeforeTransformation = globalIndexOfHero;
			listOfCharacters[globalIndexOfHero].enabled = false;			
			int randomNumber;
			do {				
				randomNumber = Random.Range(0, listOfCharacters.Count);
			} while (randomNumber == globalIndexOfHero);
			globalIndexOfHero = randomNumber;
			listOfCharacters[globalIndexOfHero].enabled = true;
			Debug.Log("random hero");
			}else{
			listOfCharacters[globalIndexOfHero].enabled = false;
			globalIndexOfHero = whoYouWasBeforeTransformation;
			listOfCharacters[globalIndexOfHero].enabled = true;
			}
		}else if(numberOfEffect == 5){
			localize.TranslateFlaskBonus("jump_high", activate);
			if(activate){
			oldJumpPower = jumpPower; 
			jumpPower = Random.Range(1f,2f);
			Debug.Log("JUmp");
			}else{
			jumpPower = oldJumpPower;
			}
		}else if(numberOfEffect == 6){
			localize.TranslateFlaskBonus("reverse", activate);
			if(activate){
			minusOdinEffectFLask = -1;
			Debug.Log("-1");
			}else{
			minusOdinEffectFLask = 1;
			}
		}else if(numberOfEffect == 7){
			localize.TranslateFlaskBonus("slow_mo", activate);
			if(activate){
			deltaTimeCoeff = 0.4f;
			Debug.Log("slow mo");
			}else{
			deltaTimeCoeff = 1f;
			}
		}else if(numberOfEffect == 8){
			localize.TranslateFlaskBonus("faster", activate);
			if(activate){
			deltaTimeCoeff = 2.3f;
			Debug.Log("faster");
			}else{
			deltaTimeCoeff = 1f;
			}
		}else if(numberOfEffect == 9){
			localize.TranslateFlaskBonus("reverse_cars", activate);
			if(activate){
			// A negative coefficient reverses every movement that is multiplied by it.
			deltaTimeCoeff = -1f;
			Debug.Log("reverse cars");
			}else{
			deltaTimeCoeff = 1f;
			}
		}else if(numberOfEffect == 10){
			localize.TranslateFlaskBonus("darkness", activate);
			if(activate){
			// Darkness saves the canvas light strength and sets both the stored strength and the
			// light intensity to 0.
			oldMainLightStrength = canvasManager.mainLightStrength;
			canvasManager.mainLightStrength = 0f;
			canvasManager.mainLight.intensity = 0f;
			Debug.Log("darkness");
			}else{
			canvasManager.mainLightStrength = oldMainLightStrength;
			canvasManager.mainLight.intensity = oldMainLightStrength;
			}
		}


	}

	

	void OnCollisionEnter (Collision col)
	{
		// A regular car uses the normal death animation. isMoving blocks further jumps.
		if(col.gameObject.tag == "enemy"){
			Debug.Log("hero suiceded car");
			PlaySound(deathByCar[Random.Range(0, deathByCar.Length)], 0.3f);			
			PlayDeathSound(deathSoundTrevoga, 0.5f);
		isMoving = true;
		MainCharacterKilled(false,true);
		}else if(col.gameObject.tag == "fast_enemy"){
			Debug.Log("hero suiceded car");
			PlaySound(deathByCar[Random.Range(0, deathByCar.Length)], 0.3f);			
			PlayDeathSound(deathSoundTrevoga, 0.5f);
			isDeadOnCar = true;//death
		killMainCharacter = true;//now we can not open chest
		boxCollider.enabled = false;//now we can not be harmed
		rigidBody.isKinematic = true;
		speedOnDead = col.gameObject.GetComponent<Cars>().speed * 1.5f;//death speed
		tempVector3.Set(speedOnDead.z > 0 ? -180 : 180, 0, 0);
		myTransform.DORotate(tempVector3, TimeOfJumping);
		MainCharacterKilled(false, false);
		}else if(col.gameObject.tag == "train"){
			Debug.Log("hero suiceded train");
			PlaySound(deathByTrain, 0.5f);
			PlayDeathSound(deathSoundTrevoga, 0.5f);
			isDeadOnCar = true;//death
		killMainCharacter = true;//now we can not open chest
		boxCollider.enabled = false;//now we can not be harmed
		rigidBody.isKinematic = true;
		speedOnDead = col.gameObject.GetComponent<Train>().speed * 1.5f;//death speed
		tempVector3.Set(speedOnDead.z > 0 ? -180 : 180, 0, 0);
		myTransform.DORotate(tempVector3, TimeOfJumping);
		
		MainCharacterKilled(false, false);
		}
	}

	
	

	/// <summary>
	/// Three separate sources let a death sound, a bonus sound and a jump sound overlap. Each call
	/// replaces the clip on its own source.
	/// </summary>
	private void PlayDeathSound (AudioClip clip, float volume){
		deathPlayer.clip = clip;
		deathPlayer.volume = volume;
		deathPlayer.Play();
	}

	private void PlayBonusSound (AudioClip clip, float volume){
		bonusPlayer.clip = clip;
		bonusPlayer.volume = volume;
		bonusPlayer.Play();
	}

	/// <summary>
	/// The pitch defaults to 1. Jumps pass a random value between 0.9 and 1.1 for variety.
	/// </summary>
	private void PlaySound (AudioClip clip, float volume, float pitch = 1){
		simplePlayer.clip = clip;
		simplePlayer.volume = volume;
		simplePlayer.pitch = pitch;
		simplePlayer.Play();
	}

}
