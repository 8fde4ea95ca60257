/*
 * Drifts and spins an object with speeds picked once at Start, moving it equally along x and y.
 */
using UnityEngine;

public class AsteroidScript : MonoBehaviour {	
	private float rotationSpeed;
	private float movementSpeed;
	
	void Start () {
		rotationSpeed = Random.Range (-0.5f, 0.5f);
		movementSpeed = Random.Range (0.1f, 0.25f);
	}
	
	// Update is called once per frame
	void Update () {
		// Spin of -0.5 to 0.5 times 50 gives -25 to 25 degrees per second.
		transform.Rotate (0, 0, rotationSpeed * Time.deltaTime * 50);
		transform.position = new Vector3 (transform.position.x + movementSpeed * Time.deltaTime, transform.position.y + movementSpeed * Time.deltaTime, transform.position.z);
		// Each axis wraps separately back to -1.
		if (transform.position.x > 17) {
			transform.position = new Vector3 (-1, transform.position.y, transform.position.z);
		}
		if (transform.position.y > 12) {
			transform.position = new Vector3 (transform.position.x, -1, transform.position.z);
		}
	}
}
