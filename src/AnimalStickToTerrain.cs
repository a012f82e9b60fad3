using UnityEngine;

/// <summary>
/// On every animal prefab: the animal's own settings and sounds. Speeds are a distance per frame, like
/// AnimalController.speed; times are in seconds.
/// </summary>
public class AnimalStickToTerrain : MonoBehaviour {
	
	public string animalName;
	public float walkSpeed;
	public float runSpeed;
	public float cameraAngle;
	public float cameraDistance;
	public float cameraHeight;
	public float eatingTime;
	public float roarTime;
	public AudioClip eatSound;
	public AudioClip roarSound;
	public AudioClip nameSound;
	
	public string getName(){
		return animalName;
	}
	
	public float getSpeed(string type){
		if(type == "run"){
			return runSpeed;
		}
		return walkSpeed;
	}
	
	public float getCameraAngle(){
		return cameraAngle;
	}
	
	public float getCameraDistance(){
		return cameraDistance;
	}
	
	public float getCameraHeight(){
		return cameraHeight;
	}
	
	public float getEatingTime(){
		return eatingTime;
	}
	
	public float getRoarTime(){
		return roarTime;
	}
	
	public void playSound(string sound, float volume, bool loop){
		AudioSource source = GetComponent<AudioSource>();
		switch(sound){
			case "eat":
				source.clip = eatSound;
				break;
			case "roar":
				source.clip = roarSound;
				break;
			case "name":
				source.clip = nameSound;
				break;
		}
		source.volume = volume;
		source.loop = loop;
		source.Play();
	}
	
	public void stopSound(){
		GetComponent<AudioSource>().Stop();
	}
	
	public void destroy(){
		stopSound();
		Destroy(gameObject);
	}
}
