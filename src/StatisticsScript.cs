/*
 * Game counters held in static fields, so all code shares one set; reset() returns each counter
 * and the play time to zero.
 */
using UnityEngine;

public class StatisticsScript
{
  public static int shipsSpawned = 0;
  public static int shipsDestroyed = 0;
  public static int shipsEscaped = 0;
  public static int pointsCur = 0;
  public static int pointsMax = 0;
	public static float timePlayed = 0.0f;

public static void reset() {
	shipsSpawned = 0;
	shipsDestroyed = 0;
	shipsEscaped = 0;
	pointsCur = 0;
	pointsMax = 0;
	timePlayed = 0.0f;
}
}
