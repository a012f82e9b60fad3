/*
 * Drives one animal character in a Unity scene. It spawns the animal prefab and moves it either
 * along a loop of waypoints or toward floor points the player taps. Eat, roar and name actions are
 * timed through Animator booleans: each public set method records a start time and raises a check
 * flag, and Update polls those flags every frame and calls the matching checkTime method, which
 * ends the action once its duration has passed. Food is either a prefab instance held in food or,
 * for two animals, a child object of the model that its own timers switch on and off. The field
 * step indexes animalList and decides which animal is current, and chageAnimal swaps the model
 * while keeping its position, rotation and run state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class AnimalController : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler{
	
	/// <summary>
	/// Order matters: step is an index into this array, so 0 to 17 are the 18 valid values, and
	/// setAnimalStep hard-codes the index of five of these names.
	/// </summary>
	string[] animalList = {"buffalo", "cheetah", "crocodile", "dromader", "elephant", "gazelle", "giraffe", "gorilla", "hippo", "hyena", "leopard", "lion", "lioness", "rhino", "warthog", "wildass", "zebra", "wildebeest"};
	/// <summary>
	/// Each name here must also be a key added in setSelectedImages, because
	/// deactivateAllSelectedImages looks up every one of them directly and a missing key would
	/// throw.
	/// </summary>
	string[] animalListSelectedImage = {"cheetah", "elephant", "rhino", "warthog", "wildass"};
	
	
	private AudioManager audioManager;
	private AdManager adManager;

    private Animator aniController;
    public GameObject menu;
	public cam_cs cam;
	public Transform currentAnimal;
	public Text text;
	public Text nameText;
	
	/// <summary>
	/// When false, no AdManager is looked up and every call on adManager is skipped.
	/// </summary>
	public bool adManagerLoad;
		
	/// <summary>
	/// Set when the animal comes within StoppingDistance of its tapped destination, and cleared
	/// only by a new floor hit, so the animal stays stopped until the next tap.
	/// </summary>
	private bool arrived;
	private bool checkRoar;
	private bool checkEat;
	private bool checkAnswer;
	/// <summary>
	/// Mirrors whether menu is active so that setMenu can toggle it.
	/// </summary>
	private bool menuEnabled = false;
	/// <summary>
	/// False during the first ad cycle of about 60 seconds and true afterwards, which switches
	/// Update to the longer cycle.
	/// </summary>
	private bool playedOnce = false;
	
	private bool rotateLeft;
	private bool rotateRight;
	/// <summary>
	/// True when no food instance or built-in food object is out; setEat and the food timers keep
	/// it in step with food.
	/// </summary>
	private bool isFoodDestroyed = true;
	private bool run = false;
	private bool reverse = false;
	
	
	private bool destroyed = false;
	
	private bool autoFoodDestroy = false;
	private bool bananaHandChange = false;
	private bool bananaDestroy = false;
	
	private float roarStartTime;
	private float eatStartTime;
	private float answerStartTime;
	private float foodStartTime;
	private float bananaStartTime;
	
	/// <summary>
	/// Start time of the current ad cycle, reset each time ads are shown.
	/// </summary>
	private float gameStartedTime;
	
	public float bananaHandChangeTime;
	public float bananaDestroyTime;
	public float appleDestroyTime;
	

    /// <summary>
    /// Heading toward the next waypoint as a fraction of a full turn, written by moveAutomatic.
    /// </summary>
    public float turnAngle;
	
	public Transform btnFeed;
	
	public Transform food;
	
	/// <summary>
	/// Horizontal distance in world units under which a tapped destination counts as reached.
	/// </summary>
	private const float StoppingDistance = 1.5f;
	/// <summary>
	/// lerpSpeed scales the per-frame Slerp toward characterTargetRotation. speed is the distance
	/// moved along the local forward axis on each frame, and the movement methods overwrite it.
	/// </summary>
	public float lerpSpeed = 1f;
	public float speed = 0.1f;
	
	/// <summary>
	/// Set only in manual mode, so the raycast in moveWithTouch can hit nothing but the Floor
	/// layer.
	/// </summary>
	private int floorMask;
	private Quaternion characterTargetRotation;
	private Vector3 destination;
	
	private float rayLength = Mathf.Infinity;
	
	

	public Transform[] Paths;
	public Transform startPoint;
	public int currentPath = 0;
	
	public bool isAutomatic;
	
	/// <summary>
	/// currentPath returns to 0 when it reaches this value, so this bounds the loop of waypoints
	/// taken from Paths.
	/// </summary>
	public int turningPath = 20;
	
	/// <summary>
	/// Index into animalList for the animal now shown; Start sets it to 1 (cheetah) through
	/// activateSelectedImage.
	/// </summary>
	private int step = 0;
	public float foodX;
	public float foodY;
	public float foodZ;
	
	public GameObject imgSelected_Cheetah;
	public GameObject imgSelected_Elephant;
	public GameObject imgSelected_Rhino;
	public GameObject imgSelected_Warthog;
	public GameObject imgSelected_Wildass;
	
	/// <summary>
	/// Maps the five names in animalListSelectedImage to their selection images; setSelectedImages
	/// fills it once.
	/// </summary>
	private Dictionary<string, GameObject> selectedImageTable;
	

	/// <summary>
	/// The order matters. createAnimal must run before currentAnimal is positioned and before the
	/// camera reads its settings. setSelectedImages must fill the table before the images are
	/// hidden and the cheetah's is shown, which also sets step to 1.
	/// </summary>
	void Start(){
		
		gameStartedTime = Time.time;
		
		if(adManagerLoad){
			adManager = GameObject.Find("AdManager").GetComponent<AdManager>();
			adManager.RequestBanner(false);
		}
		
		audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
		
		createAnimal("cheetah");
		changeFeedImage("meat");
		currentAnimal.position = startPoint.position;
		
		setSelectedImages();
		deactivateAllSelectedImages();
		activateSelectedImage("cheetah");
		
		cam.setCameraSettings(currentAnimal.GetComponent<AnimalStickToTerrain>().getCameraAngle(), 
		                      currentAnimal.GetComponent<AnimalStickToTerrain>().getCameraDistance(), 
		                      currentAnimal.GetComponent<AnimalStickToTerrain>().getCameraHeight());
		
		
		if(!isAutomatic){
			floorMask = LayerMask.GetMask("Floor");
			// Manual mode starts its destination at this component's own transform position, not
			// at the spawned animal's position.
			destination = transform.position;
		}else{
		    currentAnimal.position = startPoint.position;
		}
	}
	
	void Update(){
		
		// Timers are polled first, then the camera and the movement, so an action that ends this
		// frame already changes this frame's speed.
		if(!destroyed){
			if(checkRoar){
				checkTimeRoar();
			}
			if(checkEat){
				checkTimeEat();
			}
			if(checkAnswer){
				checkTimeAnswer();
			}
			if(autoFoodDestroy){
				checkTimeFoodDestroy();
			}
			if(bananaHandChange){
				checkTimeBananaHandChange();
			}
			if(bananaDestroy){
				checkTimeBananaDestroy();
			}
			// The camera rotates only while exactly one rotate button is held; holding both does
			// nothing.
			if(rotateLeft && !rotateRight){
				cam.rotate("left");
			}
			if(rotateRight && !rotateLeft){
				cam.rotate("right");
			}
			
			
			if(isAutomatic){
				moveAutomatic();    // Automatic Movement of Character
			}else{
				moveWithTouch();    // Manual Movement
			}
			
			// The animal turns smoothly toward the heading set by setDestination and then moves
			// speed units along its own forward axis, so a speed of zero leaves it turning in
			// place.
			currentAnimal.rotation = Quaternion.Slerp(currentAnimal.rotation, characterTargetRotation, lerpSpeed * Time.deltaTime);
			currentAnimal.Translate(0.0f, 0.0f, speed);
				
		}
		
		// The first cycle shows ads after 59 seconds and later cycles after 209. In the last five
		// seconds text shows the remaining whole seconds: 56.4 seconds into the first cycle gives
		// (int)(60 - 56.4) = 3. Otherwise text is emptied, so anything else written to text lasts
		// only until the next frame.
		if(playedOnce){
			if(Time.time - gameStartedTime > 204f){
				if(Time.time - gameStartedTime > 209f){
					gameStartedTime = Time.time;	
					
					if(adManagerLoad){
						adManager.showAds();
					}
				}else{
					text.text = "Video Ads in " + ((int)(210f - (Time.time - gameStartedTime))) + " seconds...";
				}
			}else{
				text.text = string.Empty;
			}
		}else{
			if(Time.time - gameStartedTime > 54f){
				if(Time.time - gameStartedTime > 59f){
					gameStartedTime = Time.time;	
					
					if(adManagerLoad){
						adManager.showAds();
					}
					
					playedOnce = true;
					
				}else{
					text.text = "Video Ads in " + ((int)(60f - (Time.time - gameStartedTime))) + " seconds...";
				}
			}else{
				text.text = string.Empty;
			}
		}
		
		
		if(Time.frameCount%30==0){
			System.GC.Collect();    // Garbage collection done for memory saving	
		}
	}
	
	void FixedUpdate(){
		// In automatic mode the animal goes back to walking whenever it is neither eating nor
		// roaring.
		if(isAutomatic){	
			if(!(getBool("eat") || getBool("roar"))){
				setWalk();
			}else{
				if(getBool("eat")){
					// While a crocodile eats, each physics step moves the food to one jaw bone's
					// position and gives it a parent bone's rotation, so it follows the mouth.
					switch(animalList[step]){
						case "crocodile":
							
							Transform food_mouth = currentAnimal.GetChild(1).GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0).transform;
							Transform up_mouth = currentAnimal.GetChild(1).GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).transform;
							food.position = new Vector3(up_mouth.position.x, up_mouth.position.y, up_mouth.position.z);
							food.rotation = food_mouth.rotation;
							break;
						case "elephant":
							break;
					}
				}
					
					
			}
		}
	}
	
	
	
	
	/// <summary>
	/// The method reads menuEnabled rather than the object's state, so menu must only be toggled
	/// through here.
	/// </summary>
	public void setMenu(){
		if(menuEnabled){
			menu.SetActive(false);
			menuEnabled = false;
		}else{
			menu.SetActive(true);
			menuEnabled = true;
		}
	}
	
	/// <summary>
	/// The banner is hidden before the Main scene replaces this one.
	/// </summary>
	public void goMain(){
		if(adManagerLoad){
			adManager.setBannerViewInvisible(true);
		}
		
		SceneManager.LoadScene("Main");
	}
	
	
	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so this must run only once, as Start does.
	/// </summary>
	private void setSelectedImages(){
		selectedImageTable = new Dictionary<string, GameObject> ();
		
		selectedImageTable.Add("cheetah", imgSelected_Cheetah);
		selectedImageTable.Add("elephant", imgSelected_Elephant);
		selectedImageTable.Add("rhino", imgSelected_Rhino);
		selectedImageTable.Add("warthog", imgSelected_Warthog);
	    selectedImageTable.Add("wildass", imgSelected_Wildass);
	}
	
	
	/// <summary>
	/// Hides every selection image; setSelectedImages must have run first.
	/// </summary>
	private void deactivateAllSelectedImages(){
		for(int i=0; i<animalListSelectedImage.Length; i++){
			selectedImageTable[animalListSelectedImage[i]].SetActive(false);
		}
	}
	
	private void activateSelectedImage(string animal){
		// An animal with no entry in selectedImageTable (such as the empty name) selects no image.
		if(selectedImageTable.ContainsKey(animal))
			selectedImageTable[animal].SetActive(true);
		setAnimalStep(animal);
	}
	
	/// <summary>
	/// Sets step to the animalList index of each of the five animals that have selection images.
	/// For any other name, the empty one included, step is left unchanged, and chageAnimal relies
	/// on that when it advances step for an empty name.
	/// </summary>
	private void setAnimalStep(string animal){
		switch(animal){
		case "cheetah":
			step = 1;
			break;
		case "elephant":
			step = 4;
			break;
		case "rhino":
			step = 13;
			break;
		case "warthog":
			step = 14;
			break;
		case "wildass":
			step = 15;
			break;
		}	
	}
	
	/// <summary>
	/// Steers toward Paths[currentPath] on the horizontal plane. Within 2 units it moves on to the
	/// next waypoint without steering that frame. For turnAngle, a target straight along +x gives
	/// Atan2(1, 0) = 90 degrees, stored as 0.25.
	/// </summary>
	private void moveAutomatic(){

		Vector3 NextTarget = Paths[currentPath].position;
		float distance = Vector3.Distance(currentAnimal.position, NextTarget);
		if(distance > 2f){
			NextTarget.y = currentAnimal.position.y;
			Vector3 relativePos = (NextTarget - currentAnimal.position).normalized;
			turnAngle = Mathf.Atan2(relativePos.x, relativePos.z)*Mathf.Rad2Deg/360;
			
			setDestination(NextTarget);

		} else {
			// The index wraps at turningPath rather than at Paths.Length, so Paths must hold at
			// least turningPath entries.
			currentPath += 1;
			if(currentPath == turningPath){
				currentPath = 0;	
			}
		}
		
		
		// Speed comes from the animal's AnimalStickToTerrain for walk or run, and turning is
		// faster while running (lerpSpeed 5 against 2). While roaring, the listed grazers keep
		// moving at run speed and every other animal stops.
		if(getBool("walk")){
			if(!run){
				speed = currentAnimal.GetComponent<AnimalStickToTerrain>().getSpeed("walk");
				lerpSpeed = 2f;
			}else{
				speed = currentAnimal.GetComponent<AnimalStickToTerrain>().getSpeed("run");
				lerpSpeed = 5f;
			}
		}else{
			if(getBool("roar")){
				if(animalList[step]=="buffalo" || animalList[step]=="gazelle" || animalList[step]=="rhino" || animalList[step]=="warthog" || animalList[step]=="wildass" || animalList[step]=="zebra" || animalList[step]=="wildebeest"){
					speed = currentAnimal.GetComponent<AnimalStickToTerrain>().getSpeed("run");
				}else{
					speed = 0f;
				}
			}else{
				speed = 0f;
			}
		}
	}
	
	/// <summary>
	/// A release of Fire1 that is not over a UI element cancels eating and, if the screen ray hits
	/// the Floor layer, sets a new destination.
	/// </summary>
	private void moveWithTouch(){
		if(clicked() && !EventSystem.current.IsPointerOverGameObject()){
				
			if(aniController.GetBool("eat")){
				setEat(false);
				checkEat = false;
			}
				
			Vector2 screenPosition = GetCurrentPosition();
			Ray screenRay = Camera.main.ScreenPointToRay(screenPosition);
				
			RaycastHit hit;
			if(Physics.Raycast(screenRay, out hit, rayLength, floorMask)){
					
				arrived = false;
					
				setDestination(hit.point);

			}
				
		}


			// Every frame, the horizontal distance to the destination is compared with
			// StoppingDistance: closer than 1.5 units stops walking, otherwise the animal walks at
			// its walk or run speed.
			Vector3 NextTarget = destination;
			NextTarget.y = currentAnimal.position.y;
			
			float distance = Vector3.Distance(currentAnimal.position, NextTarget);
			if(distance < StoppingDistance){
				arrived = true;
			}
			
			if(arrived){
				stopWalk();
				speed = 0.0f;
			}else{
				setWalk();
				
				if(!run){
					speed = currentAnimal.GetComponent<AnimalStickToTerrain>().getSpeed("walk");
				}else{
					speed = currentAnimal.GetComponent<AnimalStickToTerrain>().getSpeed("run");
				}
			}
	
		
	}
	
	
	public void MoveAnimal(){
	}

    /// <summary>
    /// The empty handlers satisfy the IPointerDownHandler and IPointerEnterHandler interfaces.
    /// </summary>
    public void OnPointerDown(PointerEventData data){
	}
	
	public void OnPointerEnter(PointerEventData data){
	}

	public void setText(string name){
		text.text = name;
	}

    public void setWalk()
    {
		// The parameter is written only when it is not already set.
		if(!getBool("walk"))
			aniController.SetBool("walk", true);
    }

    public void stopWalk()
    {
        aniController.SetBool("walk", false);
	}


    public void setBoolOn(string name)
    {
        aniController.SetBool(name, true);
    }

	/// <summary>
	/// The rotate flags are set on press and cleared by the matching end methods; Update reads
	/// them.
	/// </summary>
	public void rotateCharacterLeft(){
		rotateLeft = true;
	}
	public void rotateCharacterRight(){
		rotateRight = true;
	}
	
	public void endRotateLeft(){
		rotateLeft = false;
	}
	
	public void endRotateRight(){
		rotateRight = false;
	}
	
	/// <summary>
	/// Marks the food as gone without touching the food object, so the following setEat call skips
	/// its Destroy.
	/// </summary>
	public void destroyFood(){
		isFoodDestroyed = true;
	}
	
	/// <summary>
	/// Spawns or shows the food for animalList[step]. For "meat" it instantiates the meat prefab
	/// and, for each carnivore, scales it and moves it to child 2 of the animal, or to a jaw bone
	/// for the crocodile.
	/// </summary>
	public void createMeat(string feed){
		switch(feed){
			case "meat":
				food = ((GameObject) Instantiate(Resources.Load("Prefabs/meat"))).transform;
				switch(animalList[step]){
					case "cheetah":
						food.transform.localScale = new Vector3(0.07f, 0.1f, 0.07f);
						food.position = new Vector3(currentAnimal.GetChild(2).transform.position.x, 
					                       currentAnimal.GetChild(2).transform.position.y,
					                       currentAnimal.GetChild(2).transform.position.z);
						break;
						
					case "crocodile":
						food.transform.localScale = new Vector3(0.07f, 0.07f, 0.07f);
						
						Transform food_mouth = currentAnimal.GetChild(1).GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).transform;
						food.position = new Vector3(food_mouth.position.x, 
					                       food_mouth.position.y,
					                       food_mouth.position.z);
						break;
						
					case "hyena":
						food.transform.localScale = new Vector3(0.02f, 0.02f, 0.02f);
						food.position = new Vector3(currentAnimal.GetChild(2).transform.position.x, 
					                       currentAnimal.GetChild(2).transform.position.y,
					                       currentAnimal.GetChild(2).transform.position.z);
						break;
						
					case "leopard":
						food.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
						food.position = new Vector3(currentAnimal.GetChild(2).transform.position.x, 
					                       currentAnimal.GetChild(2).transform.position.y,
					                       currentAnimal.GetChild(2).transform.position.z);
						break;
						
					case "lion":
						food.transform.localScale = new Vector3(0.07f, 0.07f, 0.07f);
						food.position = new Vector3(currentAnimal.GetChild(2).transform.position.x, 
					                       currentAnimal.GetChild(2).transform.position.y,
					                       currentAnimal.GetChild(2).transform.position.z);
						break;
						
					case "lioness":
						food.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
						food.position = new Vector3(currentAnimal.GetChild(2).transform.position.x, 
					                       currentAnimal.GetChild(2).transform.position.y,
					                       currentAnimal.GetChild(2).transform.position.z);
						break;
				}
				break;
			
			case "grass":
				// The giraffe gets a tree prefab. The elephant and gorilla get no instance, and
				// food keeps its current value. Every other animal gets a grass prefab.
				if(animalList[step]=="giraffe"){
					food = ((GameObject) Instantiate(Resources.Load("Prefabs/tree"))).transform;
					
				}else if(animalList[step]=="elephant" || animalList[step]=="gorilla"){
					
				}else{
					food = ((GameObject) Instantiate(Resources.Load("Prefabs/grass"))).transform;
				}
				// Buffalo and dromader anchor the food at children 3 and 4 and keep the prefab
				// scale; the other animals listed use child 2 with their own scale.
				switch(animalList[step]){
				    case "buffalo":
				    	food.position = new Vector3(currentAnimal.GetChild(3).transform.position.x, 
					                       currentAnimal.GetChild(3).transform.position.y,
					                       currentAnimal.GetChild(3).transform.position.z);
				    	break;
				    
				    case "dromader":
				    	food.position = new Vector3(currentAnimal.GetChild(4).transform.position.x, 
					                       currentAnimal.GetChild(4).transform.position.y,
					                       currentAnimal.GetChild(4).transform.position.z);
				    	break;
				    	
				    // Instead of a prefab, a child deep in the elephant model is shown and a timer
				    // started; checkTimeFoodDestroy hides the same child after appleDestroyTime.
				    case "elephant":
				    	autoFoodDestroy = true;
						foodStartTime = Time.time;
				    	Transform ele = currentAnimal.GetChild(1).GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).transform;
				    	ele.gameObject.SetActive(true);
				    	
				    	break;
				    	
				    case "gazelle":
				    	food.position = new Vector3(currentAnimal.GetChild(2).transform.position.x, 
					                       currentAnimal.GetChild(2).transform.position.y,
					                       currentAnimal.GetChild(2).transform.position.z);
				    	break;	
				    	
				    case "giraffe":
				    	food.position = new Vector3(currentAnimal.GetChild(2).transform.position.x, 
					                       currentAnimal.GetChild(2).transform.position.y,
					                       currentAnimal.GetChild(2).transform.position.z);
				   		break;
				   		
				    // Shows one banana object in the gorilla model and starts the first of two
				    // timers, handled by checkTimeBananaHandChange and then by
				    // checkTimeBananaDestroy.
				    case "gorilla":
						bananaStartTime = Time.time;
						bananaHandChange = true;
				    	
				    	Transform goril_banana1 = currentAnimal.GetChild(1).GetChild(0).GetChild(2).GetChild(0).GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetChild(0).transform;
				    	
				    	goril_banana1.gameObject.SetActive(true);
				    	
				    	break;
				    	
				    case "hippo":
				    	food.transform.localScale = new Vector3(0.8f, 0.4f, 0.8f);
				    	food.position = new Vector3(currentAnimal.GetChild(2).transform.position.x, 
					                       currentAnimal.GetChild(2).transform.position.y,
					                       currentAnimal.GetChild(2).transform.position.z);
				    	break;
				    	
				    case "rhino":
				    	food.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
				    	food.position = new Vector3(currentAnimal.GetChild(2).transform.position.x, 
					                       currentAnimal.GetChild(2).transform.position.y,
					                       currentAnimal.GetChild(2).transform.position.z);
				    	break;
				    	
				    case "warthog":     
				    	food.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
				    	food.position = new Vector3(currentAnimal.GetChild(2).transform.position.x, 
					                       currentAnimal.GetChild(2).transform.position.y,
					                       currentAnimal.GetChild(2).transform.position.z);
				    	break;
				    	
				    case "wildass":
				    	food.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
				    	food.position = new Vector3(currentAnimal.GetChild(2).transform.position.x, 
					                       currentAnimal.GetChild(2).transform.position.y,
					                       currentAnimal.GetChild(2).transform.position.z);
				    	break;
				    	
				    case "zebra":
						food.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
				    	food.position = new Vector3(currentAnimal.GetChild(2).transform.position.x, 
					                       currentAnimal.GetChild(2).transform.position.y,
					                       currentAnimal.GetChild(2).transform.position.z);
				    	break;
				    		
				    case "wildebeest":
						food.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
				    	food.position = new Vector3(currentAnimal.GetChild(2).transform.position.x, 
					                       currentAnimal.GetChild(2).transform.position.y,
					                       currentAnimal.GetChild(2).transform.position.z);
				   	
				   		break;
				}
				
				
				break;
		
			default:
				break;
		}
	}

    public void setEat(bool eat)
    {
		if(eat){
			if(getBool("walk")){
				stopWalk();
			}
			
			// In manual mode the destination is pinned to where the animal stands, so
			// moveWithTouch sees it as arrived and does not walk on.
			if(!isAutomatic){
				destination = currentAnimal.transform.position;
			}
			
			aniController.SetBool("eat", true);
			// checkEat makes Update call checkTimeEat, which ends eating after the animal's eating
			// time.
			checkEat = true;
			eatStartTime = Time.time;

			// Food still out from an earlier feed is removed before the new food is made.
			if(!isFoodDestroyed && food != null){
				Destroy(food.gameObject);
				food = null;
			}

			// The twelve names here and the six meat-eaters tested in chageAnimal split all 18
			// entries of animalList, so the food made and the feed button agree.
			if(animalList[step]=="buffalo" || animalList[step]=="dromader" || animalList[step]=="elephant" || animalList[step]=="gazelle" || animalList[step]=="giraffe" || animalList[step]=="gorilla" || animalList[step]=="hippo" || animalList[step]=="rhino" || animalList[step]=="warthog" || animalList[step]=="wildass" || animalList[step]=="zebra" || animalList[step]=="wildebeest"){
				createMeat("grass");
			}else{
				createMeat("meat");	
			}

			// Also set for the elephant and gorilla, whose food timers clear it again.
			isFoodDestroyed = false;

			if (audioManager.isSoundEnabled())
				currentAnimal.GetComponent<AnimalStickToTerrain>().playSound("eat", 0.7f, true);
				
				
		}else{
			aniController.SetBool("eat", false);
			checkEat = false;

			// The reference is cleared before Destroy so nothing uses the food transform after
			// removal. The elephant and gorilla have no food object: their own timers hide theirs.
			if(!isFoodDestroyed && food != null){
				GameObject foodObj = food.gameObject;
				food = null;
				Destroy(foodObj);
				isFoodDestroyed = true;
			}
			currentAnimal.GetComponent<AnimalStickToTerrain>().stopSound();
		}
    }

	/// <summary>
	/// run is kept here so that chageAnimal can apply it again on the new Animator.
	/// </summary>
	public void setRun(){
		if(!run){
			aniController.SetBool("run", true);
			run = true;
		}else{
			aniController.SetBool("run", false);
			run = false;
		}
	}
	
    /// <summary>
    /// Like setEat, it stops walking and starts a timer polled through checkRoar, and checkTimeRoar
    /// ends the roar after the animal's roar time.
    /// </summary>
    public void setRoar(bool roar)
    {
        if (roar)
        {
			if(getBool("walk")){
				stopWalk();
			}
			
            aniController.SetBool("roar", true);
			checkRoar = true;
			roarStartTime = Time.time;
			
			if (audioManager.isSoundEnabled())
				currentAnimal.GetComponent<AnimalStickToTerrain>().playSound("roar",  0.7f, true);
        }
        else
        {
            aniController.SetBool("roar", false);
			checkRoar = false;
			currentAnimal.GetComponent<AnimalStickToTerrain>().stopSound();
        }
    }


    /// <summary>
    /// Shows the animal's name at full opacity and starts the answer timer; checkTimeAnswer then
    /// fades and hides it.
    /// </summary>
    public void setAniswer()
    {
		if (audioManager.isSoundEnabled())
			currentAnimal.GetComponent<AnimalStickToTerrain>().playSound("name", 0.7f, false);

        nameText.text = currentAnimal.GetComponent<AnimalStickToTerrain>().getName();
		nameText.color = new Color(1, 1, 1, 1);
		nameText.gameObject.SetActive(true);
		checkAnswer = true;
		answerStartTime = Time.time;
    }

	public void setAnimalName(bool val){
		if(val){
			// Alpha falls by 0.5 per second: 1 second after setAniswer it is 0.5 and at 2 seconds
			// it is 0, after which checkTimeAnswer hides the text.
			float alpha = 1.0f - ((Time.time - answerStartTime) * 0.5f);
			nameText.color = new Color(1, 1, 1, alpha);
		}else{
			nameText.gameObject.SetActive(false);
			checkAnswer = false;
		}
	}

	public void checkTimeAnswer(){
		if(Time.time - answerStartTime > 2.0f){
			setAnimalName(false);
		}else{
			setAnimalName(true);
		}
	}
	
	public bool getBool(string name){
		return aniController.GetBool(name);
	}
	
	public void checkTimeEat(){
		if(Time.time - eatStartTime > currentAnimal.GetComponent<AnimalStickToTerrain>().getEatingTime()){
			setEat(false);
		}
	}
	
	
	public void checkTimeRoar(){
		if(Time.time - roarStartTime > currentAnimal.GetComponent<AnimalStickToTerrain>().getRoarTime()){
			setRoar(false);
		}
	}
	
	/// <summary>
	/// Hides the same elephant child that createMeat showed and ends the timer.
	/// </summary>
	public void checkTimeFoodDestroy(){
		if(Time.time - foodStartTime > appleDestroyTime){
			Transform ele = currentAnimal.GetChild(1).GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).transform;
			ele.gameObject.SetActive(false);
			isFoodDestroyed = true;
			autoFoodDestroy = false;
		}
	}
	
	
	/// <summary>
	/// After bananaHandChangeTime it shows the object whose path takes child 0 at the fifth step
	/// and hides the one createMeat showed (child 2 at that step). It then restarts bananaStartTime
	/// for the destroy timer.
	/// </summary>
	public void checkTimeBananaHandChange(){
		if(Time.time - bananaStartTime > bananaHandChangeTime){
			Transform goril_banana1 = currentAnimal.GetChild(1).GetChild(0).GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetChild(0).transform;
			goril_banana1.gameObject.SetActive(true);
			
			goril_banana1 = currentAnimal.GetChild(1).GetChild(0).GetChild(2).GetChild(0).GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetChild(0).transform;
			goril_banana1.gameObject.SetActive(false);
			
			
			bananaHandChange = false;
			bananaDestroy = true;
			bananaStartTime = Time.time;
		}
	}
	
	/// <summary>
	/// After bananaDestroyTime from the swap, it hides the swapped-in object and marks the food
	/// gone, which ends the gorilla sequence.
	/// </summary>
	public void checkTimeBananaDestroy(){
		if(Time.time - bananaStartTime > bananaDestroyTime){
			Transform goril_banana1 = currentAnimal.GetChild(1).GetChild(0).GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetChild(0).transform;
			goril_banana1.gameObject.SetActive(false);
			
			bananaDestroy = false;
			isFoodDestroyed = true;
		}
	}
	
	/// <summary>
	/// Loads the prefab by name from Resources under Prefabs/LowPoly, so every animalList name
	/// needs a matching prefab. currentAnimal and aniController then point at the new instance, and
	/// the camera follows it. The messages written to text stay only until Update next rewrites it.
	/// </summary>
	public void createAnimal(string animal){
		text.text = "cam set1";
		
				GameObject animalObj = (GameObject)Instantiate(Resources.Load("Prefabs/LowPoly/" + animal));
        		text.text = "cam set2";
        		currentAnimal = animalObj.transform;
        		text.text = "cam set3";
        		
		
        		aniController = currentAnimal.GetComponent<Animator>();
        		text.text = "cam set4";
        		cam.switchTarget(currentAnimal);
        		
text.text = "cam set5";
			
	}
	
	/// <summary>
	/// Does nothing when the name is already the current animal. An empty name steps to the next
	/// animal in animalList and wraps after index 17 to 0: from cheetah (step 1) it loads crocodile
	/// (step 2).
	/// </summary>
	public void chageAnimal(string animal){

		audioManager.playClickedSound(0.7f);

		if(animal != animalList[step]){
			
			// The old model's position and rotation carry over to the new one.
			Vector3 prevPosition = currentAnimal.position;
			Quaternion prevRotation = currentAnimal.rotation;
			
			Transform childToDestroy = currentAnimal.transform;
			currentAnimal = null;
			childToDestroy.GetComponent<AnimalStickToTerrain>().destroy();  // Stop all sounds attached for animal
			// The old animal's built-in food goes with it, so its food timers stop.
			autoFoodDestroy = false;
			bananaHandChange = false;
			bananaDestroy = false;
			deactivateAllSelectedImages();
			activateSelectedImage(animal);
			
			if(animal==string.Empty){
				step+=1;
        		if(step > 17){	
        			step = 0;
        		}
        		
        		createAnimal(animalList[step]);
        		
			}else{
				createAnimal(animal);
			}

        	currentAnimal.position = prevPosition;
        	currentAnimal.rotation = prevRotation;

            // Assigned again after createAnimal, which has already set it from the same instance.
            aniController = currentAnimal.GetComponent<Animator>();

			if(run){
				aniController.SetBool("run", true);
			}
			
			cam.switchTarget(currentAnimal);
			

				
			cam.setCameraSettings(currentAnimal.GetComponent<AnimalStickToTerrain>().getCameraAngle(), 
			                      currentAnimal.GetComponent<AnimalStickToTerrain>().getCameraDistance(), 
			                      currentAnimal.GetComponent<AnimalStickToTerrain>().getCameraHeight());
			
			
			// The feed button shows meat for the six meat-eaters and grass for every other animal.
			if(animalList[step]=="cheetah" || animalList[step]=="crocodile" || animalList[step]=="hyena" || animalList[step]=="leopard" || animalList[step]=="lion" || animalList[step]=="lioness"){
				changeFeedImage("meat");
			}else{
				changeFeedImage("grass");
			}
			
		}
		
	}
	
	public void changeFeedImage(string feed){
		switch(feed){
			case "meat":
				btnFeed.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/btnMeat");
				break;
			case "grass":
				btnFeed.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/btnGrass");
				break;
		}
	}
	
	
	/// <summary>
	/// Looks toward the destination at the animal's own height, so the target rotation only turns
	/// it about its up axis; Update does the actual turning and moving.
	/// </summary>
	public void setDestination(Vector3 destination){
		this.destination = destination;
		
		Vector3 NextTarget = destination;
		NextTarget.y = currentAnimal.position.y;
		Vector3 relativePos = NextTarget - currentAnimal.position;
		characterTargetRotation = Quaternion.LookRotation(relativePos, currentAnimal.up);
	}
	
	
	
	/// <summary>
	/// True only on the frame in which Fire1 is released.
	/// </summary>
	public bool clicked(){
		if(Input.GetButtonUp("Fire1")){
			return true;
		}else{
			return false;
		}
	}
	
	
	/// <summary>
	/// Screen coordinates of the mouse; converting to Vector2 drops the z of Input.mousePosition.
	/// </summary>
	public Vector2 GetCurrentPosition(){
		return Input.mousePosition;
	}
	
}
