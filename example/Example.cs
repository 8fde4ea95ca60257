// The start: it does the host's part, building what the scene would hold, and plays the level.
using System;
using System.Collections;
using UnityEngine;

public static class Example
{
	// prefabs are kept inactive, so that only their copies run
	public static GameObject Prefab (string name)
	{
		GameObject prefab = new GameObject (name);
		// An inactive prefab is skipped both by Scene.Frame and by the tag search that ends Main's
		// loop; Instantiate turns each copy on.
		prefab.SetActive (false);
		return prefab;
	}

	public static GameObject Explosion (string name)
	{
		GameObject explosion = Prefab (name);
		explosion.AddComponent<Animator> ();
		explosion.AddComponent<AudioSource> ();
		ExplosionScript script = explosion.AddComponent<ExplosionScript> ();
		script.deathExplosionAudioClip1 = new AudioClip { name = "Boom1" };
		script.deathExplosionAudioClip2 = new AudioClip { name = "Boom2" };
		script.deathExplosionAudioClip3 = new AudioClip { name = "Boom3" };
		return explosion;
	}

	// child 0 is the model with its thruster trail, child 1 the healthbar, hidden until the first hit
	public static GameObject Ship (GameObject deathExplosion, int hitpoints)
	{
		GameObject ship = Prefab ("Ship");
		ship.tag = "Ship";
		// Parented first, the model is child 0, the index LevelScript rotates, so the healthbar
		// below has to come second.
		new GameObject ("Model").AddComponent<TrailRenderer> ().transform.parent = ship.transform;
		GameObject healthbar = new GameObject ("Healthbar");
		healthbar.AddComponent<HealthbarScript> ();
		healthbar.SetActive (false);
		healthbar.transform.parent = ship.transform;
		ShipScript script = ship.AddComponent<ShipScript> ();
		script.deathExplosion = deathExplosion;
		script.speed_max = 200;
		script.hitpoints_max = hitpoints;
		script.resourcesOnDestroy = 10;
		script.pointsOnDestroy = 100;
		return ship;
	}

	public static TurretScript Turret (GameObject explosionOnHit)
	{
		GameObject turret = new GameObject ("Turret");
		// The turret is no prefab: it is built active and runs as it is rather than as a copy.
		turret.AddComponent<AudioSource> ().clip = new AudioClip { name = "Shot" };
		turret.AddComponent<Animator> ();
		TurretScript script = turret.AddComponent<TurretScript> ();
		script.ExplosionOnHit = explosionOnHit;
		script.dmg_min = 10;
		script.dmg_max = 20;
		script.timeBetweenShots = 0.5f;
		script.range = 3;
		return script;
	}

	public static void Main ()
	{
		// Explosions end up as children of this object, which the tests inspect through its
		// transform's children.
		new GameObject ("Effects");
		// One ship prefab with 40 hitpoints serves all five spawns, and its death explosion is a
		// separate inactive prefab.
		GameObject ship = Ship (Explosion ("Explosion3"), 40);
		Turret (Explosion ("ExplosionOnHit")).transform.position = new Vector3 (8, 5);
		new GameObject ("Asteroid").AddComponent<AsteroidScript> ().transform.position = new Vector3 (3, 8);
		GameObject crosshair = new GameObject ("Crosshair");
		crosshair.AddComponent<AudioSource> ().clip = new AudioClip { name = "Click" };
		LevelScript level = new GameObject ("Level").AddComponent<LevelScript> ();
		// path 0 passes the turret, path 1 keeps out of its range
		level.paths = new ArrayList[] {
			new ArrayList { new Vector3 (6, 3), new Vector3 (6, 9), new Vector3 (17, 9) },
			new ArrayList { new Vector3 (17, 11) } };
		// Three ships start at (-1, 3) at 0, 1.5 and 3 s on path 0, whose first waypoint (6, 3)
		// lies straight ahead along y = 3.
		foreach (float time in new float[] { 0f, 1.5f, 3f })
			level.ships.Add (new ShipSpawnContainer (ship, new Vector3 (-1, 3), -90f, time, 0));
		// Two more start at (-1, 11) on path 1, heading for its single waypoint (17, 11).
		foreach (float time in new float[] { 0.5f, 2f })
			level.ships.Add (new ShipSpawnContainer (ship, new Vector3 (-1, 11), -90f, time, 1));

		// Reset first: LevelScript compares each spawn time with StatisticsScript.timePlayed, so
		// time left from an earlier run would spawn ships at once.
		StatisticsScript.reset ();
		GameViewScript.lives = 10;
		GameViewScript.resources = 100;
		TurretScript.volumeSound = 0.5f;
		ExplosionScript.volumeSound = 0.8f;
		CrosshairScript.volumeSound = 0.3f;
		crosshair.AddComponent<CrosshairScript> ().playSound ();
		// Frames of 0.02 s run until nothing is left to spawn and no active ship remains; the
		// inactive prefab carries the tag too but is not counted.
		while (level.ships.Count > 0 || GameObject.FindGameObjectsWithTag ("Ship").Length > 0)
			Scene.Frame (0.02f);
		Console.WriteLine ("Ships spawned {0}, destroyed {1}, escaped {2}; points {3}, lives {4}, resources {5}; {6:F2} s played",
			StatisticsScript.shipsSpawned, StatisticsScript.shipsDestroyed, StatisticsScript.shipsEscaped, StatisticsScript.pointsCur,
			GameViewScript.lives, GameViewScript.resources, StatisticsScript.timePlayed);
	}
}
