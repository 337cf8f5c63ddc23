/*
 * Holds the camera's z at the gap to the Player it had at Start, leaving x and y as they are;
 * Speed sets z to that gap from a given z, then glides on, losing 10 speed a second until stopped.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	private Transform player;

	private float distance;

	private bool crash;

	private float speed;

	void Start(){
		player = GameObject.FindGameObjectWithTag("Player").transform;
		distance = transform.position.z - player.position.z;
	}

	void Update(){
		if(!crash){
			transform.position = new Vector3(transform.position.x, transform.position.y, player.position.z + distance);
		}
		else if(speed > 0){
			transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + Time.deltaTime * speed);
			speed -= Time.deltaTime * 10;
		}
	}

	public void Speed(float speed, float z){
		crash = true;
		this.speed = speed;
		transform.position = new Vector3(transform.position.x, transform.position.y, z + distance);
	}
}
