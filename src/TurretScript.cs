/*
 * Each frame, aims at the in-range ship with the smallest distanceToTarget and fires once aligned
 * and reloaded. A shot lowers the ship's hitpoints, refreshes and shows its health bar, spawns an
 * explosion under the Effects object, plays a sound and triggers the attack animation.
 * GameViewScript's current card can lengthen the reload or cut damage by 20%.
 */
using UnityEngine;

public class TurretScript : MonoBehaviour {
	public float dmg_min;
	public float dmg_max;
	public float timeBetweenShots;
	public float range;
	public int cost;
	/// <summary>
	/// Seconds since the last shot; compared against timeBetweenShots and zeroed on firing.
	/// </summary>
	private float timePassed;
	public GameObject upgradesTo;
	public static float volumeSound;

	public GameObject target;
	public GameObject ExplosionOnHit;
	
	// Use this for initialization
	void Start ()
	{
		timePassed = 0.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		timePassed = timePassed + Time.deltaTime;

		target = null;
		GameObject[] gos;
		gos = GameObject.FindGameObjectsWithTag("Ship");
		
		float closest = Mathf.Infinity;
		if(gos.Length > 0) {
			for (int i = 0; i < gos.Length; i++) {
				// The range check adds 0.1 so ships right at the edge still count; among those,
				// the lowest distanceToTarget wins.
				if(gos[i].GetComponent<ShipScript>().distanceToTarget < closest && Vector3.Distance(gos[i].transform.position, transform.position) < range + 0.1f) {
					closest = gos[i].GetComponent<ShipScript>().distanceToTarget;
					target = gos[i];
				}
			}
		}
		else target = null;
		
		if (target != null) {
			Vector3 direction = (target.transform.position - this.transform.position).normalized;
			// Taking 90 degrees off aims the turret's local up axis at the target rather than its
			// right axis.
			float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90f;
			Quaternion newrot = Quaternion.AngleAxis(angle, Vector3.forward);
			this.transform.rotation = Quaternion.Slerp(transform.rotation, newrot, Time.deltaTime * 5f);
			// Fires only within 15 degrees of the aim angle, since Slerp turns the turret
			// gradually.
			if(Mathf.Abs(Mathf.DeltaAngle(angle, transform.rotation.eulerAngles.z)) < 15f) {
				// Under the firing card a 1 s reload becomes 1.2 s; under the damage card 5 to 10
				// damage becomes 4 to 8, truncated to int.
				if(timePassed > timeBetweenShots * (GameViewScript.currentCard == GameViewScript.CARD.LESSTURRETFIRINGSPEED ? 1.2f : 1f)) {
					//shoot
					target.GetComponent<ShipScript>().hitpoints_cur = target.GetComponent<ShipScript>().hitpoints_cur - (int)Random.Range(dmg_min * (GameViewScript.currentCard == GameViewScript.CARD.LESSTURRETDAMAGE ? 0.8f : 1f), dmg_max * (GameViewScript.currentCard == GameViewScript.CARD.LESSTURRETDAMAGE ? 0.8f : 1f));
					// Child index 1 must carry a HealthbarScript.
					target.transform.GetChild(1).GetComponent<HealthbarScript>().hitpointsCur = target.GetComponent<ShipScript>().hitpoints_cur;
					target.transform.GetChild(1).gameObject.SetActive(true);
					Vector2 positionExplosion = new Vector2(target.transform.position.x, target.transform.position.y);
					positionExplosion = positionExplosion + Random.insideUnitCircle * 0.15f;
					
					GameObject NewExplosion;
					NewExplosion = Instantiate(ExplosionOnHit, new Vector3(positionExplosion.x, positionExplosion.y), Quaternion.identity) as GameObject;
					NewExplosion.transform.parent = GameObject.Find("Effects").transform;

					audio.ignoreListenerVolume = true;
					audio.volume = volumeSound;
					audio.Play ();

					Animator animator = GetComponent<Animator>();
					
					animator.SetTrigger("Attacking");
					
					timePassed = 0.0f;
				}
			}
		}
		
	}
}
