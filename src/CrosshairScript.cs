using UnityEngine;

public class CrosshairScript : MonoBehaviour {
	public static float volumeSound;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void playSound() {
		// Ignoring the listener volume means volumeSound alone sets the shot loudness.
		audio.ignoreListenerVolume = true;
		audio.volume = volumeSound;
		audio.Play(); 	
	}
}
