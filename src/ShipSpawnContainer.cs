/*
 * Holds a ship object with its position, angle, time and path ID; the readonly fields are set only
 * in the constructor.
 */
using UnityEngine;

public class ShipSpawnContainer {
	public readonly GameObject ship;
	public readonly Vector3 position;
	public readonly float angle;
	public readonly float time;
	public readonly int pathID;

	public ShipSpawnContainer (GameObject ship, Vector3 position, float angle, float time, int pathID)
	{
		this.ship = ship;
		this.position = position;
		this.angle = angle;
		this.time = time;
		this.pathID = pathID;
	}
}
