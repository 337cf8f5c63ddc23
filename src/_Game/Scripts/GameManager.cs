/*
 * Awake clones the car saved as currCar and shows map currmap; Loose adds the car's z, cut to an
 * int, to money and shows the lose panel; Menu asks for level 0.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

	[Header("Кнопки управления")]
	public bool r;
	public bool l;
	public bool f;
	public bool s;

	[Header("Массив Машин Игрока")]
	public GameObject[] car;

	[Header("Карты")]
	public GameObject[] map;

	[Header("Панель проигрыша")]
	public GameObject LosePanel;

	private GameObject _car;

	void Awake(){
		_car = Instantiate(car[PlayerPrefs.GetInt("currCar")]) as GameObject;
		map[PlayerPrefs.GetInt("currmap")].SetActive(true);
	}

	public void Loose(){
		PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + (int)_car.transform.position.z);
		LosePanel.SetActive(true);
	}

	public void Menu(){
		Application.LoadLevel(0);
	}
}
