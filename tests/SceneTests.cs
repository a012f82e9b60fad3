using System;
using System.Globalization;
using System.IO;
using System.Linq;
using AdNetwork;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The jobs of the scene, most of them built and driven by the example as a player would.</summary>
public class SceneTests {
	
	static void Near(Vector3 expected, Vector3 actual, float within = 0.001f){
		Assert.True(Vector3.Distance(expected, actual) < within, actual + " is not near " + expected);
	}
	
	static AnimalController Play(bool isAutomatic = false){
		AnimalController c = GameScene.Build(isAutomatic);
		Engine.Frame();
		return c;
	}
	
	static void Do(AnimalController c, params string[] lines){
		foreach(string line in lines){
			Assert.Null(GameScene.Run(c, line));
		}
	}
	
	static string Output(AnimalController c, params string[] lines){
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try{
			Do(c, lines);
		}finally{
			Console.SetOut(console);
		}
		return output.ToString();
	}
	
	static AnimalStickToTerrain Animal(AnimalController c) => c.currentAnimal.GetComponent<AnimalStickToTerrain>();
	static AudioSource Sound(AnimalController c) => c.currentAnimal.GetComponent<AudioSource>();
	static bool Is(AnimalController c, string parameter) => c.currentAnimal.GetComponent<Animator>().GetBool(parameter);
	static string Feed(AnimalController c) => c.btnFeed.GetComponent<Image>().sprite.name;
	static bool[] Selected(AnimalController c) => new[]{c.imgSelected_Cheetah, c.imgSelected_Elephant, c.imgSelected_Rhino, c.imgSelected_Warthog, c.imgSelected_Wildass}.Select(i => i.activeSelf).ToArray();
	
	/// <summary>Where the follow camera sits once it has turned to the animal's heading.</summary>
	static Vector3 CameraSpot(AnimalController c){
		AnimalStickToTerrain a = Animal(c);
		return c.currentAnimal.position + Quaternion.Euler(a.getCameraAngle(), c.currentAnimal.eulerAngles.y + 180, 0) * new Vector3(0, a.getCameraHeight(), -a.getCameraDistance());
	}
	
	[Fact]
	public void FollowCameraTurnsTowardTheTargetAndStaysPutInModeOne(){
		Engine.NewScene();
		Transform target = new GameObject("target").transform;
		target.position = new Vector3(1, 0, 3);
		target.rotation = Quaternion.Euler(0, 100, 0);
		target.localScale = new Vector3(2, 2, 2);
		cam_cs cam = new GameObject("camera").AddComponent<cam_cs>();
		cam.switchTarget(target);
		cam.setCameraSettings(0, 4, 2);
		
		Engine.Frame();
		// 5% of the way from 0 to 100, behind the half turn e: the offset (0, 4, -8) turned 185 degrees.
		Assert.Equal(185f, cam.transform.eulerAngles.y, 3);
		Near(new Vector3(1 + 0.6972f, 4, 3 + 7.9696f), cam.transform.position);
		Engine.Frame();
		Assert.Equal(189.75f, cam.transform.eulerAngles.y, 3);
		
		cam.toggleCamera();
		Vector3 still = cam.transform.position;
		target.position = new Vector3(9, 0, 9);
		Engine.Frame();
		Near(still, cam.transform.position);
		cam.moveCamera("foward");
		// 0.3 along the view, heading 189.75.
		Near(still + new Vector3(-0.0508f, 0, -0.2957f), cam.transform.position);
		cam.moveCamera("backward");
		cam.moveCamera("up");
		Near(still, cam.transform.position);
	}
	
	[Fact]
	public void StartShowsTheCheetahAtTheStartPointWithItsCameraAndTheBanner(){
		AnimalController c = Play();
		Assert.Equal("cheetah(Clone)", c.currentAnimal.name);
		Near(c.startPoint.position, c.currentAnimal.position);
		Assert.Equal("btnMeat", Feed(c));
		Assert.Equal(new[]{true, false, false, false, false}, Selected(c));
		Assert.Same(c.currentAnimal, c.cam.target);
		Near(CameraSpot(c), c.cam.transform.position);
		Assert.True(Ads.bannerShown);
	}
	
	[Fact]
	public void RotateButtonsTurnTheViewTwoDegreesAFrameUntilReleased(){
		AnimalController c = Play();
		Func<float> heading = () => c.cam.transform.eulerAngles.y;
		float before = heading();
		Do(c, "rotateCharacterLeft", "wait 0.1");
		Assert.Equal(before - 10, heading(), 2);
		Do(c, "rotateCharacterRight");
		before = heading();
		Do(c, "wait 0.1");
		Assert.Equal(before, heading(), 2);
		Do(c, "endRotateLeft");
		before = heading();
		Do(c, "wait 0.1");
		Assert.Equal(before + 10, heading(), 2);
		Do(c, "endRotateRight");
		before = heading();
		Do(c, "wait 0.1");
		Assert.Equal(before, heading(), 2);
	}
	
	[Fact]
	public void ATapWalksToTheFloorPointASkyTapKeepsItAndATapEndsEating(){
		AnimalController c = Play();
		RaycastHit floor;
		Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(400, 300, 0)), out floor, Mathf.Infinity, LayerMask.GetMask("Floor")));
		Do(c, "tap 400 300");
		Assert.True(Is(c, "walk"));
		Assert.Equal(Animal(c).getSpeed("walk"), c.speed);
		Do(c, "wait 0.5", "tap 400 599", "wait 8");
		Assert.False(Is(c, "walk"));
		Assert.Equal(0f, c.speed);
		Assert.True(Vector3.Distance(c.currentAnimal.position, floor.point) < 1.5f);
		
		Do(c, "setEat true", "tap 400 300");
		Assert.False(Is(c, "eat"));
		Assert.Null(c.food);
		Assert.Null(GameObject.Find("meat(Clone)"));
		Assert.True(Is(c, "walk"));
		
		// The elephant's food is part of its model, and a tap ends its eating too.
		Do(c, "chageAnimal elephant", "setEat true", "tap 400 200");
		Assert.False(Is(c, "eat"));
		Assert.True(Is(c, "walk"));
	}
	
	[Fact]
	public void TheAutomaticWalkTakesEachWaypointWithinTwoUnitsAndLoops(){
		AnimalController c = Play(true);
		int reached = 0;
		for(int frame = 0; frame < 10000 && (reached == 0 || c.currentPath != 0); frame++){
			int path = c.currentPath;
			Engine.Frame();
			if(c.currentPath != path){
				Assert.True(Vector3.Distance(c.currentAnimal.position, c.Paths[path].position) <= 2f);
				Assert.Equal((path + 1) % 20, c.currentPath);
				reached++;
			}
		}
		Assert.Equal(20, reached);
	}
	
	[Fact]
	public void RunIsToggledAndCarriedOverToTheNextAnimal(){
		AnimalController c = Play();
		Do(c, "setRun", "tap 400 300");
		Assert.Equal(Animal(c).getSpeed("run"), c.speed);
		Do(c, "chageAnimal rhino", "tap 400 300");
		Assert.True(Is(c, "run"));
		Assert.Equal(Animal(c).getSpeed("run"), c.speed);
		Do(c, "setRun", "tap 400 300");
		Assert.Equal(Animal(c).getSpeed("walk"), c.speed);
	}
	
	[Fact]
	public void FeedingEatsForTheEatingTimeThenRemovesTheFoodAndStopsTheSound(){
		AnimalController c = Play();
		Do(c, "setEat true");
		Assert.True(Is(c, "eat"));
		Assert.Equal("meat(Clone)", c.food.name);
		Near(c.currentAnimal.GetChild(2).position, c.food.position);
		Near(new Vector3(0.07f, 0.1f, 0.07f), c.food.localScale);
		Assert.Equal("cheetah_eat", Sound(c).clip.name);
		Assert.True(Sound(c).isPlaying);
		Do(c, "wait " + (Animal(c).getEatingTime() + 0.1f).ToString(CultureInfo.InvariantCulture));
		Assert.False(Is(c, "eat"));
		Assert.Null(c.food);
		Assert.Null(GameObject.Find("meat(Clone)"));
		Assert.False(Sound(c).isPlaying);
		
		Do(c, "chageAnimal rhino", "setEat true");
		Assert.Equal("grass(Clone)", c.food.name);
		Near(c.currentAnimal.GetChild(2).position, c.food.position);
		Near(new Vector3(0.4f, 0.4f, 0.4f), c.food.localScale);
	}
	
	[Fact]
	public void EachKindOfFoodGoesToItsPlaceAndGoesAway(){
		AnimalController c = Play();
		Do(c, "chageAnimal", "setEat true");
		Near(GameScene.Bone(c.currentAnimal, "1/0/1/0/0/0/0/0").position, c.food.position);
		Do(c, "wait 5", "chageAnimal", "setEat true");
		Assert.Equal("dromader(Clone)", c.currentAnimal.name);
		Near(c.currentAnimal.GetChild(4).position, c.food.position);
		
		Do(c, "wait 5", "chageAnimal", "setEat true");
		Transform trunkFood = GameScene.Bone(c.currentAnimal, GameScene.ElephantFood);
		Assert.True(trunkFood.gameObject.activeSelf);
		Do(c, "wait 3.1");
		Assert.False(trunkFood.gameObject.activeSelf);
		Do(c, "wait 2");
		Assert.False(Is(c, "eat"));
		
		Do(c, "chageAnimal", "chageAnimal", "setEat true");
		Assert.Equal("tree(Clone)", c.food.name);
		Near(c.currentAnimal.GetChild(2).position, c.food.position);
		
		Do(c, "wait 5", "chageAnimal", "setEat true");
		GameObject hand1 = GameScene.Bone(c.currentAnimal, GameScene.GorillaBanana1).gameObject;
		GameObject hand2 = GameScene.Bone(c.currentAnimal, GameScene.GorillaBanana2).gameObject;
		Assert.True(hand1.activeSelf && !hand2.activeSelf);
		Do(c, "wait 2.1");
		Assert.True(!hand1.activeSelf && hand2.activeSelf);
		Do(c, "wait 2");
		Assert.False(hand2.activeSelf);
		Do(c, "wait 2");
		Assert.False(Is(c, "eat"));
	}
	
	[Fact]
	public void InAutomaticModeTheCrocodilesFoodFollowsItsJaw(){
		AnimalController c = Play(true);
		Do(c, "chageAnimal", "setEat true");
		Transform jaw = GameScene.Bone(c.currentAnimal, "1/0/1/0/0/0/0");
		jaw.localRotation = Quaternion.Euler(30, 0, 0);
		Do(c, "wait 0.1");
		Near(jaw.GetChild(0).position, c.food.position);
		Assert.Equal(jaw.rotation, c.food.rotation);
		Assert.Equal(0f, c.speed);
	}
	
	[Fact]
	public void RoaringStopsTheAnimalForItsRoarTimeWithItsSound(){
		AnimalController c = Play();
		Do(c, "setRoar true");
		Assert.True(Is(c, "roar"));
		Assert.Equal("cheetah_roar", Sound(c).clip.name);
		Assert.True(Sound(c).isPlaying);
		Do(c, "wait " + (Animal(c).getRoarTime() + 0.1f).ToString(CultureInfo.InvariantCulture));
		Assert.False(Is(c, "roar"));
		Assert.False(Sound(c).isPlaying);
	}
	
	[Fact]
	public void InAutomaticModeGrazersKeepRunningSpeedWhileRoaringAndOthersStand(){
		AnimalController c = Play(true);
		Do(c, "setRoar true", "wait 0.1");
		Assert.Equal(0f, c.speed);
		Do(c, "wait 5", "chageAnimal rhino", "setRoar true", "wait 0.1");
		Assert.True(Is(c, "roar"));
		Assert.Equal(Animal(c).getSpeed("run"), c.speed);
	}
	
	[Fact]
	public void TheNameSoundsShowsFadesAndHides(){
		AnimalController c = Play();
		Do(c, "setAniswer");
		Assert.Equal("cheetah_name", Sound(c).clip.name);
		Assert.Equal("Cheetah", c.nameText.text);
		Do(c, "wait 1");
		Assert.True(c.nameText.gameObject.activeSelf);
		Assert.Equal(0.5f, c.nameText.color.a, 1);
		Do(c, "wait 1.1");
		Assert.False(c.nameText.gameObject.activeSelf);
	}
	
	[Fact]
	public void ChangingAnimalPutsTheNewOneInTheOldOnesPlaceWithItsSettings(){
		AnimalController c = Play();
		Do(c, "tap 400 300", "wait 8");
		Vector3 position = c.currentAnimal.position;
		float heading = c.currentAnimal.eulerAngles.y;
		Assert.Contains("[sound] click plays once", Output(c, "chageAnimal rhino"));
		Assert.Null(GameObject.Find("cheetah(Clone)"));
		Assert.Equal("rhino(Clone)", c.currentAnimal.name);
		Near(position, c.currentAnimal.position);
		Assert.Equal(heading, c.currentAnimal.eulerAngles.y, 2);
		Assert.Equal(new[]{false, false, true, false, false}, Selected(c));
		Assert.Equal("btnGrass", Feed(c));
		Near(CameraSpot(c), c.cam.transform.position, 0.05f);
		
		Transform rhino = c.currentAnimal;
		Do(c, "chageAnimal rhino");
		Assert.Same(rhino, c.currentAnimal);
		Assert.NotNull(GameObject.Find("rhino(Clone)"));
		
		// The elephant's food timer goes with the elephant.
		Do(c, "chageAnimal elephant", "setEat true", "chageAnimal rhino");
		Assert.DoesNotContain("Exception", Output(c, "wait 3.2"));
	}
	
	[Fact]
	public void AnEmptyNameBringsTheNextAnimalAndWrapsAfterTheLast(){
		AnimalController c = Play();
		string[] next = {"crocodile", "dromader", "elephant", "gazelle", "giraffe", "gorilla", "hippo", "hyena", "leopard", "lion", "lioness", "rhino", "warthog", "wildass", "zebra", "wildebeest", "buffalo", "cheetah"};
		string[] meatEaters = {"cheetah", "crocodile", "hyena", "leopard", "lion", "lioness"};
		Vector3 position = c.currentAnimal.position;
		foreach(string animal in next){
			Do(c, "chageAnimal");
			Assert.Equal(animal + "(Clone)", c.currentAnimal.name);
			Near(position, c.currentAnimal.position);
			Assert.Equal(meatEaters.Contains(animal) ? "btnMeat" : "btnGrass", Feed(c));
		}
	}
	
	[Fact]
	public void TheMenuShowsAndHides(){
		AnimalController c = Play();
		Do(c, "setMenu");
		Assert.True(c.menu.activeSelf);
		Do(c, "setMenu");
		Assert.False(c.menu.activeSelf);
	}
	
	[Fact]
	public void GoingToTheMainMenuHidesTheBannerAndLoadsMain(){
		AnimalController c = Play();
		Do(c, "goMain");
		Assert.False(Ads.bannerShown);
		Assert.Equal("Main", SceneManager.lastLoaded);
	}
	
	[Fact]
	public void VideoAdsComeAfterTheirCountdowns(){
		AnimalController c = Play();
		int shown = Ads.videosShown;
		Do(c, "wait 53.9");
		Assert.Equal(string.Empty, c.text.text);
		Do(c, "wait 1.6");
		Assert.Equal("Video Ads in 4 seconds...", c.text.text);
		Do(c, "wait 3.6");
		Assert.Equal(shown + 1, Ads.videosShown);
		Do(c, "wait 200");
		Assert.Equal(string.Empty, c.text.text);
		Do(c, "wait 5.5");
		Assert.Equal("Video Ads in 4 seconds...", c.text.text);
		Do(c, "wait 3.6");
		Assert.Equal(shown + 2, Ads.videosShown);
	}
	
	[Fact]
	public void WithSoundOffNothingSounds(){
		AnimalController c = Play();
		GameObject.Find("AudioManager").GetComponent<AudioManager>().soundEnabled = false;
		Assert.DoesNotContain("[sound]", Output(c, "setEat true", "setAniswer", "wait 5", "setRoar true", "chageAnimal rhino"));
	}
}
