/*
 * Drives the player's car down a forward-moving road. Start replaces the inspector stats with
 * upgraded values saved under the currCar index. Update reads the keyboard or GameManager's r, l,
 * f and s flags to change speed and sideways position, and FixedUpdate moves the car forward and
 * spins the wheels. A fast hit on a botcar sets crash, which stops all of that and notifies the
 * camera, GameManager and SoundManager.
 */
using UnityEngine;

public class PlayerCarController : MonoBehaviour {

	/// <summary>
	/// Wheel spin in degrees per second; set to 0 on crash.
	/// </summary>
	public int Wheelspeed = 1000;

	private Transform ThisTransform;

	[Header("Колеса")]
	public Transform[] wheel;

	[Header("Кузов")]
	public Transform body;

	/// <summary>
	/// Current forward speed, held by Accelerate roughly between 1 and maxSpeed.
	/// </summary>
	public float speed = 1;

    [Header("Ускорение машины")]
    public int acceleration;
    
    [Header("Управляемость машины")]
    public int handling;
    
    [Header("Максимальная скорость машины")]
    public int maxSpeed;
    
    [Header("Престиж машины")]
    public int prestige; 

	/// <summary>
	/// Added to forward movement on every physics step, so the car keeps creeping even at speed 0.
	/// </summary>
	private float minSpeed = 0.1f;

	private GameManager gm;

	private bool crash;

	private Rigidbody rb;

	void Start(){
		ThisTransform = transform;
		rb = GetComponent<Rigidbody>();

		int n = PlayerPrefs.GetInt("currCar");
		if(PlayerPrefs.HasKey("MaxSpeedCar"+n)){maxSpeed = PlayerPrefs.GetInt("MaxSpeedCar"+n);}
		if(PlayerPrefs.HasKey("AccelerationCar"+n)){acceleration = PlayerPrefs.GetInt("AccelerationCar"+n);}
		if(PlayerPrefs.HasKey("HandlingCar"+n)){handling = PlayerPrefs.GetInt("HandlingCar"+n);}
		if(PlayerPrefs.HasKey("PrestigeCar"+n)){prestige = PlayerPrefs.GetInt("PrestigeCar"+n);}

		gm = FindObjectOfType<GameManager>();
	}

	void Update(){

		if(!crash){Accelerate();Turning();}
	}

	void FixedUpdate(){
		if(!crash){	Moving();}

	}

	void Turning(){
		// Sideways motion is handling units per second; the bound is checked before moving, so the
		// car can pass 7.5 by at most one frame's step.
		if(Input.GetKey(KeyCode.D) || gm.r){
			if(ThisTransform.position.x < 7.5f){
				ThisTransform.Translate(Vector3.right * Time.deltaTime * handling);
                body.rotation = Quaternion.Euler(body.rotation.x, 3, 3);                
			}
		}

		if(Input.GetKey(KeyCode.A) || gm.l){
			if(ThisTransform.position.x > -7.5f){
				ThisTransform.Translate(-Vector3.right * Time.deltaTime * handling);
                body.rotation = Quaternion.Euler(body.rotation.x, -3, -3);               
			}
		}

		// Pressing both directions at once cancels the body tilt.
		if((Input.GetKey(KeyCode.D) && Input.GetKey(KeyCode.A)) || (gm.r && gm.l)){
			body.rotation = Quaternion.Euler(body.rotation.x, 0, 0);
		}

		if(Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.A)){
			body.rotation = Quaternion.Euler(0, 0, 0);
		}
	}

	void Accelerate(){

		// Speed decays by 10 per second while above 1 unless gm.f is set. Holding only W therefore
		// still decays, so the net gain is 10 × (acceleration − 1) per second, for example 20 per
		// second for acceleration 3.
		if(speed > 1 && !gm.f){
			speed -= Time.deltaTime * 10;
		}
		
        body.rotation = Quaternion.Euler(0, body.rotation.y, body.rotation.z);


		if(Input.GetKey(KeyCode.W) || gm.f){
			if(speed < maxSpeed){
				speed += Time.deltaTime * 10 * acceleration;
			}
            
            body.rotation = Quaternion.Euler(-2, body.rotation.y, body.rotation.z);
            
        	// Called every frame while accelerating; SoundManager.Sound ignores the value 1.
        	FindObjectOfType<SoundManager>().Sound(1);
		}

		if(Input.GetKey(KeyCode.S) || gm.s){
			if(speed > 1){
				speed -= Time.deltaTime * 10 * acceleration;
			}

            body.rotation = Quaternion.Euler(2, body.rotation.y, body.rotation.z);
            
		}
	}

	void Moving(){

		// Pins y to 0 and clears rotation and velocity each step, so collisions cannot lift, spin
		// or push the car; its position comes only from Translate.
		ThisTransform.position = new Vector3(ThisTransform.position.x, 0, ThisTransform.position.z);
		ThisTransform.Translate(Vector3.forward * (Time.deltaTime * speed + minSpeed));
        ThisTransform.rotation = Quaternion.Euler(0, 0, 0);

		rb.velocity = new Vector3(0, 0, 0); 

		for (int i = 0; i < wheel.Length; i++)
		{
			wheel[i].Rotate(Vector3.right, Time.deltaTime * Wheelspeed);
		}
	}

	void OnCollisionEnter(Collision coll){

		// A crash needs both the botcar tag and speed above half of maxSpeed, using integer
		// division: maxSpeed 105 gives a threshold of 52.
		if(coll.transform.tag == "botcar" && speed > maxSpeed/2){
			FindObjectOfType<CameraController>().Speed(speed, transform.position.z);

			// Sets velocity and then adds a backward impulse of 25; once crash is set, Moving no
			// longer zeroes velocity, so physics carries the car.
			rb.velocity = new Vector3(0, 0, 10); 
			Wheelspeed = 0;
			rb.AddForce(-Vector3.forward * 25, ForceMode.Impulse);
			crash = true;
			FindObjectOfType<GameManager>().Loose();	
            FindObjectOfType<SoundManager>().Sound(2);
		}
	}
}
