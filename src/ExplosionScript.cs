/*
 * Plays a random explosion clip for objects whose name starts with Explosion3, then destroys each
 * explosion once its animation ends.
 */
using UnityEngine;

public class ExplosionScript : MonoBehaviour {
	public AudioClip deathExplosionAudioClip1;
	public AudioClip deathExplosionAudioClip2;
	public AudioClip deathExplosionAudioClip3;
	public static float volumeSound;
	
	// Use this for initialization
	void Start () {
		if (name.StartsWith ("Explosion3")) {
			// Integer Range excludes 3, giving 0, 1 or 2, one per clip.
			int clipIndex = Random.Range(0,3);
			switch(clipIndex){
			case 0:
				audio.clip = deathExplosionAudioClip1;
				break;
			case 1:
				audio.clip = deathExplosionAudioClip2;
				break;
			case 2:
				audio.clip = deathExplosionAudioClip3;
				break;
			}
			audio.ignoreListenerVolume = true; 
			audio.volume = volumeSound;
			audio.Play();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Above 1 means layer 0's current state has played through once.
		if (GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).normalizedTime > 1) {
			Destroy(gameObject);
		}
	}
}
