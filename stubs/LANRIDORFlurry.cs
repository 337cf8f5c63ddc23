// Stand-in for LANRIDORFlurry, the game's wrapper of the Flurry analytics service: it logs each event and sends nothing.
using UnityEngine;

public class LANRIDORFlurry : MonoBehaviour {

	public void pSetEventStr(string eventName){
		Debug.Log("Flurry event: " + eventName);
	}
}
