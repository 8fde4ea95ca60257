using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Spawns the ships of the level at their times on their paths.
/// </summary>
public class LevelScript : MonoBehaviour {
	public ArrayList[] paths;	// the waypoints (Vector3) of each path, indexed by pathID
	public List<ShipSpawnContainer> ships = new List<ShipSpawnContainer> ();	// the ships still to spawn

	// Update is called once per frame
	void Update () {
		StatisticsScript.timePlayed += Time.deltaTime;
		foreach (ShipSpawnContainer s in ships.FindAll (s => s.time <= StatisticsScript.timePlayed)) {
			// the root stays unrotated, only the model (child 0) is turned
			GameObject ship = (GameObject)Instantiate (s.ship, s.position, Quaternion.identity);
			ship.transform.GetChild (0).transform.rotation = Quaternion.AngleAxis (s.angle, Vector3.forward);
			ship.GetComponent<ShipScript> ().waypointList = new ArrayList (paths [s.pathID]);
			StatisticsScript.shipsSpawned++;
			ships.Remove (s);
		}
	}
}
