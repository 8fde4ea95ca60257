using UnityEngine;

/// <summary>
/// Shows the hitpoints of a ship; it is the ship's child 1 and stays hidden until the ship's first hit.
/// </summary>
public class HealthbarScript : MonoBehaviour {
	public int hitpointsCur;
	public int hitpointsMax;

	// Update is called once per frame
	void Update () {
		// the bar is as wide as the share of hitpoints left
		transform.localScale = new Vector3 (Mathf.Max (0f, (float)hitpointsCur / hitpointsMax), transform.localScale.y, transform.localScale.z);
	}
}
