using UnityEngine;

public class attachTrailer : MonoBehaviour {

	
	/// <summary>
	/// Overwritten in Start by the object found with the Player tag, and cleared once it is swapped.
	/// </summary>
	public GameObject PlayerTruck;
	public GameObject player_truck; 
	public GameObject cube_pos;

	// Use this for initialization
	void Start () {
	
		//Fetch the Player Truck
		PlayerTruck = GameObject.FindWithTag("Player");

	}
	// Update is called once per frame
	void Update () {
	
	}

	// If the player truck collides with this trigger collider
	void OnTriggerEnter(Collider other) {
		// Only colliders tagged Player trigger the swap, and only once; anything else entering the
		// zone is ignored.
		if (other.gameObject.tag == "Player" && PlayerTruck != null) {
			print ("object collided");

			// Spawn the new prefab at the marker position
			Instantiate (player_truck, cube_pos.transform.position, cube_pos.transform.rotation);

			// Remove previous object after a delay
			Destroy(PlayerTruck, 1f);
			PlayerTruck = null;
		}
	}
}
