using UnityEngine;

/// <summary>
/// Holds the state of the running game that the other scripts share.
/// </summary>
public class GameViewScript : MonoBehaviour {
	public enum CARD { NONE, LESSTURRETFIRINGSPEED, LESSTURRETDAMAGE };

	public static int lives;
	public static int resources;
	public static CARD currentCard = CARD.NONE;	// the card that handicaps the turrets
}
