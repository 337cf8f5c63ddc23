/*
 * Plays the engine clip from the start of the scene and replaces it with a one-shot crash clip on
 * request.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public AudioClip carSound;
	public AudioClip ccrashSound;

	private AudioSource aud;
    

    private float maxSpeed;

	void Start () {
	    aud = GetComponent<AudioSource>(); 
        
        aud.clip = carSound;
        aud.Play();

        maxSpeed = PlayerPrefs.GetInt("MaxSpeedCar" + PlayerPrefs.GetInt("currCar")); 
	}

    
    public void Sound(int i)
    {
        // Only 2 has an effect; the engine clip stops first so the crash sound plays alone.
        if (i == 2)
        {
           aud.Stop();
           aud.PlayOneShot(ccrashSound);
        }

    }
    
    public void StopSound()
    {
       aud.Stop(); 
    }

	void Update () {
	}
}
