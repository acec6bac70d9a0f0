/*
 * Turns its object into an invisible trigger that hits the object named MainCharacter through
 * MainCharacter.Shoot, with a random integer from 1 to 9.
 */
using UnityEngine;

namespace CRPC
{
	public class CharacterKiller : MonoBehaviour {
	
		private float counterBetweenHits;
		// Use this for initialization
		void Start () {
			if(this.GetComponent<Renderer>()){this.GetComponent<Renderer>().enabled = false;}
				BoxCollider col = this.gameObject.AddComponent<BoxCollider>();
				col.isTrigger = true;
		}
		void OnTriggerEnter(Collider col){
			if((col.name == "MainCharacter") && (MainCharacter.MAIN_CHARACTER) && (counterBetweenHits < 0)){
				// One-second cooldown that Update counts down; a hit lands only after the counter
				// drops below zero.
				counterBetweenHits = 1;
				MainCharacter.MAIN_CHARACTER.Shoot(MainCharacter.MAIN_CHARACTER.transform.position, UnityEngine.Random.Range(1,10), false);
			}
		}
		// Update is called once per frame
		void Update () {
			counterBetweenHits -= Time.deltaTime;
		}
	}
}
