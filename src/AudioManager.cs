using UnityEngine;

/// <summary>
/// The scene's sound setting and the click of the buttons. Found by AnimalController as the object
/// "AudioManager", which also holds the AudioSource for the click.
/// </summary>
public class AudioManager : MonoBehaviour {
	
	public bool soundEnabled = true;
	public AudioClip clickSound;
	
	public bool isSoundEnabled(){
		return soundEnabled;
	}
	
	public void playClickedSound(float volume){
		if(soundEnabled){
			GetComponent<AudioSource>().PlayOneShot(clickSound, volume);
		}
	}
}
