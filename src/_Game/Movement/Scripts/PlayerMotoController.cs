/*
 * Controls the motorbike, with the same speed and forward-movement rules as the car controller.
 * Steering runs in FixedUpdate and leans the body, the front wheel and the camera together. The
 * lean angle moves 0.6 degrees per step toward ±6 while steering, and back toward 0 when no steer
 * input is held.
 */
using UnityEngine;

public class PlayerMotoController : MonoBehaviour {

	public Transform driving_wheel;

	private Transform ThisTransform;

	[Header("Кузов")]
	public Transform body;

	public float speed = 1;
	
    [Header("Ускорение")]
    public int acceleration;
    
    [Header("Управляемость")]
    public int handling;
    
    [Header("Максимальная скорость")]
    public int maxSpeed;
    
    [Header("Престиж машины")]
    public int prestige;

    [Header("Руки")]
    public GameObject[] arm; 
    
	private float minSpeed = 0.1f;

	private GameManager gm;

	private bool crash;

	/// <summary>
	/// Set to 0.1 while steering to either side and to 0 with no steer input.
	/// </summary>
	public float addSpeed;

	private Rigidbody rb;

	/// <summary>
	/// Lean in degrees, roughly between -6 and 6; steering right makes it negative.
	/// </summary>
	private float angle;

	private Transform cam;

	private SoundManager sm;

	void Start(){
		ThisTransform = transform;
		rb = GetComponent<Rigidbody>();
		
		gm = FindObjectOfType<GameManager>();
		cam = GameObject.FindGameObjectWithTag("MainCamera").transform;
		sm = FindObjectOfType<SoundManager>();
	}

	void Update(){
		
		if(!crash){Accelerate();}
	}

	void FixedUpdate(){
		if(!crash){	Moving();Turning();}

	}

	void Turning(){
		if(Input.GetKey(KeyCode.D) || gm.r){
			if(ThisTransform.position.x < 7.5f){
				
				// Reaching the limit from 0 takes 10 physics steps of 0.6.
				if(angle > -6){angle -= 0.6f;}

				addSpeed = 0.1f;

				ThisTransform.Translate(Vector3.right * Time.deltaTime * handling);				
			}
		}
		
		if(Input.GetKey(KeyCode.A) || gm.l){
			if(ThisTransform.position.x > -7.5f){

				if(angle < 6){angle += 0.6f;}

				addSpeed = 0.1f;

				ThisTransform.Translate(-Vector3.right * Time.deltaTime * (handling));

			}
		}

		if(!Input.GetKey(KeyCode.A) && !Input.GetKey(KeyCode.D) && !gm.r && !gm.l){

			if(angle > 0){angle-= 0.6f;}

			if(angle < 0){angle+= 0.6f;}

			addSpeed = 0;
		}

		body.rotation = Quaternion.Euler(body.rotation.x, 0, angle);
		// The front wheel turns by twice the lean, with the opposite sign.
		driving_wheel.localRotation = Quaternion.Euler(0, -angle*2,0);


		// The camera slides sideways against the lean and rolls with it; at angle 6 it sits 0.4 to
		// the left of the bike.
		cam.position = new Vector3(transform.position.x-angle/15, cam.position.y, cam.position.z);
		cam.localEulerAngles = new Vector3(10, 0, angle);

	}

	void Accelerate(){

		if(speed > 1 && !gm.f){
			speed -= Time.deltaTime * 10;
		}

		if(Input.GetKey(KeyCode.W) || gm.f){
			if(speed < maxSpeed){
				speed += Time.deltaTime * 10 * acceleration;
			}
		}

		if(Input.GetKey(KeyCode.S) || gm.s){
			if(speed > 1){
				speed -= Time.deltaTime * 10 * acceleration;
			}
		}
	}

	void Moving(){

		// Keeps y at 0 and the rotation level on every physics step; unlike the car controller, it
		// leaves velocity unchanged.
		ThisTransform.position = new Vector3(ThisTransform.position.x, 0, ThisTransform.position.z);
		ThisTransform.Translate(Vector3.forward * (Time.deltaTime * speed + minSpeed));
        ThisTransform.rotation = Quaternion.Euler(0, 0, 0);
	}

	void OnCollisionEnter(Collision coll){

		// Same crash rule as the car controller: the botcar tag and speed above maxSpeed / 2 in
		// integer division.
		if(coll.transform.tag == "botcar" && speed > maxSpeed/2){

			FindObjectOfType<CameraController>().Speed(speed, transform.position.z);

			rb.velocity = new Vector3(0, 0, 10);
			rb.AddForce(-Vector3.forward* 25, ForceMode.Impulse);
			crash = true;
			FindObjectOfType<GameManager>().Loose();
			FindObjectOfType<SoundManager>().Sound(2);

		}
	}
}
