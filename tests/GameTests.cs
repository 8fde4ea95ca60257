/*
 * Runs the game's scripts on the stub player loop and checks positions, hitpoints, statistics and
 * the lines printed for sounds and escapes. Before each test, the constructor empties
 * Scene.objects and zeroes the statistics. It also sets 3 lives, 0 resources and no card,
 * redirects the console into a buffer, and creates an Effects object. Helpers build the example's
 * prefabs and spawn active copies with Instantiate, and then Scene.Frame advances time in fixed
 * steps. Each prefab a helper builds stays in the scene inactive, which matters where a test
 * counts Scene.objects.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The scripts share static state: this one class runs the tests one at a time, each from a clean scene.
public class GameTests
{
	readonly StringWriter output = new StringWriter ();
	readonly Transform effects;

	public GameTests ()
	{
		// Otherwise the objects of the last test would still run in Scene.Frame and be found by
		// tag.
		Scene.objects.Clear ();
		StatisticsScript.reset ();
		GameViewScript.lives = 3;
		GameViewScript.resources = 0;
		GameViewScript.currentCard = GameViewScript.CARD.NONE;
		// AudioSource.Play and the escape message write to the console, so the tests read them
		// from this buffer.
		Console.SetOut (output);
		effects = new GameObject ("Effects").transform;
	}

	static GameObject Spawn (GameObject prefab, float x, float y)
	{
		return (GameObject)UnityEngine.Object.Instantiate (prefab, new Vector3 (x, y), Quaternion.identity);
	}

	// the example's ship, heading up, at speed 200 with 60 hitpoints
	static ShipScript Ship (float x, float y, params Vector3[] waypoints)
	{
		ShipScript ship = Spawn (Example.Ship (Example.Explosion ("Explosion3"), 60), x, y).GetComponent<ShipScript> ();
		ship.waypointList = new ArrayList (waypoints);
		return ship;
	}

	static GameObject[] Ships () { return GameObject.FindGameObjectsWithTag ("Ship"); }

	static void Frames (int count, float deltaTime)
	{
		for (int i = 0; i < count; i++)
			Scene.Frame (deltaTime);
	}

	[Fact]
	public void ShipFliesFromWaypointToWaypoint ()
	{
		ShipScript ship = Ship (0, 0, new Vector3 (0, 1), new Vector3 (2, 1));
		Scene.Frame (0.02f);
		HealthbarScript bar = ship.transform.GetChild (1).GetComponent<HealthbarScript> ();
		Assert.Equal (new[] { 60, 60, 60 }, new[] { ship.hitpoints_cur, bar.hitpointsCur, bar.hitpointsMax });
		Assert.InRange (ship.GetComponentInChildren<TrailRenderer> ().time, 0.15f, 0.45f);
		// One 0.02 s frame moves the ship 0.04 straight up, toward its first waypoint (0, 1).
		Assert.Equal (0.04f, ship.transform.position.y, 4);
		Assert.Equal (ship.getDistanceToExit (), ship.distanceToTarget);
		// Run until the first waypoint is taken off the list.
		while (ship.waypointList.Count > 1)
			Scene.Frame (0.02f);
		// the next waypoint is to the right: the ship stands while its model turns
		Vector3 reached = ship.transform.position;
		Scene.Frame (0.02f);
		Assert.Equal (reached, ship.transform.position);
		Frames (60, 0.02f);
		Assert.True (ship.transform.position.x > reached.x + 0.1f);
	}

	[Fact]
	public void ShipAtTheLastWaypointEscapes ()
	{
		Ship (5, 5, new Vector3 (5.05f, 5));
		Scene.Frame (0.02f);
		Assert.Equal (1, StatisticsScript.shipsEscaped);
		// Three lives less the one escape leave 2.
		Assert.Equal ("Lifes remaining: 2", output.ToString ().Trim ());
		Assert.Empty (Ships ());
		// An escaping ship leaves no explosion under Effects.
		Assert.Empty (effects.children);
	}

	[Fact]
	public void DestroyedShipExplodesAndPays ()
	{
		ShipScript ship = Ship (5, 5, new Vector3 (5, 9));
		Scene.Frame (0.02f);
		ship.hitpoints_cur = 0;
		Scene.Frame (0.02f);
		Transform explosion = Assert.Single (effects.children);
		Assert.Equal (ship.transform.position, explosion.position);
		Assert.Equal (new[] { 10, 1, 100 }, new[] { GameViewScript.resources, StatisticsScript.shipsDestroyed, StatisticsScript.pointsCur });
		Assert.Empty (Ships ());
		Ship (1, 1).destroyShip (false);
		// With false the second kill adds nothing, so the 10 from the first kill remain.
		Assert.Equal (10, GameViewScript.resources);
	}

	[Fact]
	public void DistanceToExitAddsTheRemainingLegs ()
	{
		// From (0, 0) it is 3 up to (0, 3), then 4 across to (4, 3), so 7.
		Assert.Equal (7f, Ship (0, 0, new Vector3 (0, 3), new Vector3 (4, 3)).getDistanceToExit ());
		Assert.Equal (0f, Ship (0, 0).getDistanceToExit ());
	}

	[Fact]
	public void TurretShootsTheShipInRangeNearestTheExit ()
	{
		TurretScript turret = Example.Turret (Example.Explosion ("ExplosionOnHit"));
		turret.dmg_min = turret.dmg_max = 10;
		TurretScript.volumeSound = 0.5f;
		ShipScript target = Ship (-2, 0, new Vector3 (-2, 1));
		Ship (2, 0, new Vector3 (2, 5));
		// The turret stands at the origin with range 3: the first two ships are 2 away and this
		// one 3.2. Of the two in range, the one 1 from its last waypoint beats the one 5 from its
		// last waypoint.
		Ship (0, 3.2f, new Vector3 (0, 3.5f));	// nearer the exit, out of range
		foreach (GameObject ship in Ships ())
			ship.GetComponent<ShipScript> ().speed_max = 0;
		// Two frames of 0.3 s give one shot of 10, so 60 becomes 50.
		Frames (2, 0.3f);
		Assert.Same (target.gameObject, turret.target);
		Assert.Equal (-1f, (turret.transform.rotation * new Vector3 (0, 1)).x, 3);
		Assert.Equal (50, target.hitpoints_cur);
		Assert.Equal (50, target.GetComponentInChildren<HealthbarScript> ().hitpointsCur);
		Assert.True (Vector3.Distance (Assert.Single (effects.children).position, target.transform.position) <= 0.15f);
		Assert.Equal ("Turret plays Shot at volume 0.5, ignoring the listener volume", output.ToString ().Trim ());
		Assert.Equal (new[] { "Attacking" }, turret.GetComponent<Animator> ().triggers);
		Scene.Frame (0.3f);
		Assert.Equal (50, target.hitpoints_cur);
		// At (9, 9) every ship is beyond range 3, so the target is dropped.
		turret.transform.position = new Vector3 (9, 9);
		Scene.Frame (0.3f);
		Assert.Null (turret.target);
	}

	[Fact]
	public void CardsSlowAndWeakenTheTurret ()
	{
		TurretScript turret = Example.Turret (Example.Explosion ("ExplosionOnHit"));
		turret.dmg_min = turret.dmg_max = 10;
		ShipScript ship = Ship (0, 2, new Vector3 (0, 5));
		ship.speed_max = 0;
		GameViewScript.currentCard = GameViewScript.CARD.LESSTURRETFIRINGSPEED;
		// With the slowing card no hit lands in 0.55 s, more than the usual 0.5 s between shots;
		// the third frame brings it.
		Frames (2, 0.275f);
		Assert.Equal (60, ship.hitpoints_cur);
		Scene.Frame (0.275f);
		Assert.Equal (50, ship.hitpoints_cur);
		GameViewScript.currentCard = GameViewScript.CARD.LESSTURRETDAMAGE;
		Frames (2, 0.275f);
		// Two more frames take 8 more hitpoints, 50 down to 42, less than the unweakened 10.
		Assert.Equal (42, ship.hitpoints_cur);
	}

	[Fact]
	public void OnlyExplosion3SoundsAndEveryExplosionEnds ()
	{
		ExplosionScript.volumeSound = 0.8f;
		Spawn (Example.Explosion ("Explosion3"), 0, 0);
		Spawn (Example.Explosion ("ExplosionOnHit"), 0, 0);
		Frames (3, 0.4f);
		// Only Explosion3's copy prints a line, playing one of its three clips at the shared
		// volume.
		Assert.Matches (@"^Explosion3\(Clone\) plays Boom[123] at volume 0.8, ignoring the listener volume\s*$", output.ToString ());
		Assert.NotNull (GameObject.Find ("ExplosionOnHit(Clone)"));
		Scene.Frame (0.4f);
		Assert.Equal (3, Scene.objects.Count);	// the effects and the two prefabs
	}

	[Fact]
	public void CrosshairPlaysItsSound ()
	{
		CrosshairScript.volumeSound = 0.3f;
		GameObject crosshair = new GameObject ("Crosshair");
		crosshair.AddComponent<AudioSource> ().clip = new AudioClip { name = "Click" };
		crosshair.AddComponent<CrosshairScript> ().playSound ();
		Assert.Equal ("Crosshair plays Click at volume 0.3, ignoring the listener volume", output.ToString ().Trim ());
	}

	[Fact]
	public void AsteroidDriftsAndWrapsAround ()
	{
		Transform asteroid = new GameObject ("Asteroid").AddComponent<AsteroidScript> ().transform;
		asteroid.position = new Vector3 (16.995f, 5);
		Scene.Frame (0.1f);
		// Past x = 17 the asteroid wraps to -1, and in 0.1 s y drifts by between 0.01 and 0.025.
		Assert.Equal (-1f, asteroid.position.x);
		Assert.InRange (asteroid.position.y, 5.01f, 5.025f);
		asteroid.position = new Vector3 (3, 11.995f);
		Scene.Frame (0.1f);
		Assert.Equal (-1f, asteroid.position.y);
	}

	[Fact]
	public void HealthbarIsHiddenUntilTheFirstHitThenShowsTheShareLeft ()
	{
		HealthbarScript bar = Ship (0, 0, new Vector3 (0, 5)).transform.GetChild (1).GetComponent<HealthbarScript> ();
		Scene.Frame (0.02f);
		Assert.False (bar.gameObject.activeInHierarchy);
		bar.gameObject.SetActive (true);
		bar.hitpointsCur = 15;
		Scene.Frame (0.02f);
		// 15 of 60 hitpoints gives a scale of 0.25.
		Assert.Equal (0.25f, bar.transform.localScale.x);
		bar.hitpointsCur = -5;
		Scene.Frame (0.02f);
		// A negative count is clamped to 0 by Mathf.Max.
		Assert.Equal (0f, bar.transform.localScale.x);
	}

	[Fact]
	public void LevelSpawnsEachShipOnceAtItsTime ()
	{
		LevelScript level = new GameObject ("Level").AddComponent<LevelScript> ();
		level.paths = new ArrayList[] { new ArrayList (), new ArrayList { new Vector3 (5, 1), new Vector3 (9, 1) } };
		// A ship with no death explosion, due at 0.5 s on path 1, from (1, 1) at -90 degrees.
		level.ships.Add (new ShipSpawnContainer (Example.Ship (null, 60), new Vector3 (1, 1), -90f, 0.5f, 1));
		Scene.Frame (0.3f);
		Assert.Empty (Ships ());
		// At 0.6 s played, the 0.5 s entry is due.
		Scene.Frame (0.3f);
		GameObject ship = Assert.Single (Ships ());
		Assert.Equal (new Vector3 (1, 1), ship.transform.position);
		// -90 about the forward axis reads back as 270, because eulerAngles are kept in 0..360.
		Assert.Equal (270f, ship.transform.GetChild (0).rotation.eulerAngles.z, 3);
		Assert.Equal (level.paths [1], ship.GetComponent<ShipScript> ().waypointList);
		Scene.Frame (0.3f);
		// Still one ship, because the entry left the list once spawned.
		Assert.Single (Ships ());
		Assert.Equal (1, StatisticsScript.shipsSpawned);
		Assert.Equal (0.9f, StatisticsScript.timePlayed, 4);
	}

	[Fact]
	public void ResetZeroesEveryCounter ()
	{
		StatisticsScript.timePlayed = StatisticsScript.shipsSpawned = StatisticsScript.shipsDestroyed = StatisticsScript.shipsEscaped = StatisticsScript.pointsCur = StatisticsScript.pointsMax = 1;
		StatisticsScript.reset ();
		Assert.Equal (new[] { 0f, 0, 0, 0, 0, 0 }, new[] { StatisticsScript.timePlayed, StatisticsScript.shipsSpawned, StatisticsScript.shipsDestroyed, StatisticsScript.shipsEscaped, StatisticsScript.pointsCur, StatisticsScript.pointsMax });
	}

	[Fact]
	public void ExamplePlaysTheLevelToTheEnd ()
	{
		Example.Main ();
		// Main sets 10 lives, so the first escape prints 9.
		Assert.Contains ("Lifes remaining: 9", output.ToString ());
		// every ship is destroyed for 100 points or escapes at the cost of a life
		Match summary = Regex.Match (output.ToString (), @"spawned 5, destroyed (\d), escaped (\d); points (\d+)00, lives (\d+)");
		int escaped = int.Parse (summary.Groups [2].Value);
		// Each ship is either destroyed or escapes, so destroyed = 5 - escaped and lives = 10 -
		// escaped.
		Assert.Equal (new[] { 5 - escaped, 10 - escaped }, new[] { int.Parse (summary.Groups [1].Value), int.Parse (summary.Groups [4].Value) });
		// At 100 points a kill, the points are the destroyed count followed by 00.
		Assert.Equal (summary.Groups [1].Value, summary.Groups [3].Value);
	}
}
