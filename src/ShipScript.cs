using UnityEngine;
using System.Collections;

/// <summary>
/// This script defines the attributes of the ship
/// </summary>
public class ShipScript : MonoBehaviour
{

	// VARIABLES
	public GameObject deathExplosion;	// gameobject that holds the death-explosion, which is instantiated as soon as the ship is destroyed
	public float speed_cur, speed_max;	// the current and the maximum speed of the ship
	public int hitpoints_cur, hitpoints_max;	// the current and the maximum hitpoints of the ship
	public ArrayList waypointList;	// holds the waypoints that are set by the level and must be followed by the ship
	public float distanceToTarget;	// distance to the exit of the level, is used by the turret to decide which ship to shoot at
	public int resourcesOnDestroy;	// how many resources the player gets when destroying this ship
	public int pointsOnDestroy;	// how many points the player gets when destroying this ship


	// Use this for initialization
	void Start ()
	{
		// set attributes that cannot be set in the editor
		speed_cur = speed_max;
		hitpoints_cur = hitpoints_max;
		// A ship that has not moved yet reports the largest possible distance.
		distanceToTarget = float.MaxValue;
		// Child 1 holds the healthbar, and child 0 is the rotating model.
		transform.GetChild (1).GetComponent<HealthbarScript> ().hitpointsCur = hitpoints_cur;	// the healthbar must have the same max hitpoints value as the ship
		transform.GetChild (1).GetComponent<HealthbarScript> ().hitpointsMax = hitpoints_max;

		transform.Rotate(new Vector3(0,0,0));	// just to be save
	}
	
	// Update is called once per frame
	void Update ()
	{
		// add a little twinkle effect to the thrusters for a better looking
		GetComponentInChildren<TrailRenderer> ().time = Mathf.Max(0.15f,Mathf.Min(0.45f, GetComponentInChildren<TrailRenderer> ().time + Random.Range (-0.025f, 0.025f)));

		if (checkIfWaypointHasBeenReached ()) {	// move the ship to the next waypoint (if there is still one)
			// Reaching the last waypoint empties the list, which counts as an escape.
			waypointList.RemoveAt (0);
			if (waypointList.Count <= 0){	// ship has reached the exit, so its escaped.
				StatisticsScript.shipsEscaped++;	// increase the statistics variable
				GameViewScript.lives--;	// one life price is the result of the enemy escapion
				Debug.Log("Lifes remaining: " + GameViewScript.lives);
				Destroy(this.gameObject);	// simply destroy the ship GAmeobject (no explosion needed)
				return;
			}
		}
		if (checkIfShipIsDestroyed ()) {	// destroy the ship
			destroyShip(true);
			// Destroy takes effect after the frame, so these updates still run.
			StatisticsScript.shipsDestroyed++;	// increase the statistics variable
			StatisticsScript.pointsCur += pointsOnDestroy;
		}else{
			// rotate the ship model in the direction the Ship is flying at
			Vector3 dir = (Vector3)waypointList[0] - this.transform.position;
			dir = dir.normalized;
			
			// get the angle between the vector and the UP vector
			float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90f;
			if (waypointList != null && waypointList.Count > 0){
				// rotate the rotating part
				Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
				transform.GetChild(0).transform.rotation = Quaternion.Slerp(transform.GetChild(0).transform.rotation,q, Time.deltaTime * 5f);
			}

			// make the ship turn and slow down in curves
			if(Mathf.Abs(Mathf.DeltaAngle(angle,transform.GetChild(0).transform.rotation.eulerAngles.z)) < 1f)
			{
				accelerate();	// ship should accelerate when flying on a straight line
			}else{
				// Speed drops to zero, so the ship turns in place until child 0 is within 1 degree
				// of the waypoint direction.
				decelerate();	// ship should decelerate when in a turn
			}

			// move the ship forward and calculate the distance to the target
			float dist = speed_cur * Time.deltaTime / 100;
			float angl = transform.GetChild(0).transform.rotation.eulerAngles.z*Mathf.Deg2Rad;
			// The root is moved along the heading of child 0: a z angle of 0 moves along +y, and
			// 90 moves along -x.
			transform.Translate(new Vector3(dist * Mathf.Sin(-angl), dist * Mathf.Cos(-angl), 0f));

			// calculate distance to the target (needed for the turret script)
			distanceToTarget = getDistanceToExit();
		}
	}//Update()

	/// <summary>
	/// Determines the distance to exit.
	/// </summary>
	/// <returns>The distance to exit.</returns>
	public float getDistanceToExit(){
		if (waypointList != null && waypointList.Count > 0) {
			// This is the leg to the next waypoint plus all remaining legs; 3 units to the next
			// waypoint plus one 4-unit leg gives 7.
			float dist = Vector3.Distance (this.gameObject.transform.position, (Vector3)waypointList [0]);
			for (int i = 0; i < waypointList.Count-1; i++) {
				dist += Vector3.Distance ((Vector3)waypointList [i], (Vector3)waypointList [i + 1]);	// calc distance between the waypoints
			}
			return dist;
		}else
			return 0;
	}

	/// <summary>
	/// Check whether the ship has to be destroyed or not
	/// </summary>
	/// <returns><c>true</c>, if ship is destroyed, <c>false</c> otherwise.</returns>
	private bool checkIfShipIsDestroyed(){
		if (hitpoints_cur <= 0)
			return true;
		else
			return false;
	}

	/// <summary>
	/// Checks if waypoint has been reached.
	/// </summary>
	/// <returns><c>true</c>, if waypoint has been reached, <c>false</c> otherwise.</returns>
	private bool checkIfWaypointHasBeenReached(){
		if (waypointList != null && waypointList.Count > 0) {
			// Only x and y are compared, each within 0.1; the per-frame step must stay under this
			// window for a waypoint to register.
			if (Mathf.Abs(this.transform.position.x - ((Vector3)waypointList[0]).x) < 0.1f){
				if (Mathf.Abs(this.transform.position.y - ((Vector3)waypointList[0]).y) < 0.1f){
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Sets the ship to its maximum speed
	/// </summary>
	private void accelerate(){
		speed_cur = speed_max;
	}

	/// <summary>
	/// Stops the ship
	/// </summary>
	private void decelerate(){
		speed_cur = 0f;
	}

	/// <summary>
	/// Destroies the ship.
	/// </summary>
	/// <param name="addRessources">If set to <c>true</c> add ressources.</param>
	public void destroyShip(bool addRessources){
		if (addRessources) {			// add the ressources to the money
			GameViewScript.resources += resourcesOnDestroy;		// CAUTION: this trick only works when there is exactly ONE game instance
		}

		// instantiate the explosion particle system
		GameObject go_deathExplosion = (GameObject)Instantiate (deathExplosion, this.transform.position, Quaternion.identity);
		go_deathExplosion.transform.Rotate (0, 0, Random.Range (0f, 360f));
		// A scene object named "Effects" must exist.
		go_deathExplosion.transform.parent = GameObject.Find ("Effects").transform;		

		// destroy the ship GameObject
		Destroy (this.gameObject);
	}
}
