/*
 * Drives the main-menu garage and shop and keeps all progress in PlayerPrefs: money, per-car stats
 * and upgrade counts keyed by car index, and owned cars and maps. Start fills in missing keys
 * using each car prefab's PlayerCarController values. Next and Prev then move the currCar index,
 * respawn a spinning preview, and show either the stats or a lock panel with the price. Upgrade
 * and purchase methods spend money and write results back. A coroutine refreshes the labels every
 * half second, and only an owned car is written to the currCar key that PlayerCarController reads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour {

	[Header("Массив Машин Игрока")]
	public GameObject[] car;

	/// <summary>
	/// Live preview instance of car[currCar]; replaced on each Next or Prev and removed by
	/// DestroyCar.
	/// </summary>
	private GameObject _car;

	[Header("Цилиндр")]
	public GameObject Cylinder;

	private GameObject _cylinder;

	private float time;

	/// <summary>
	/// Index shared by car, carCost, carNames and the per-car PlayerPrefs keys; Next and Prev keep
	/// it between 0 and car.Length - 1.
	/// </summary>
	private int currCar;

    /// <summary>
    /// Set by SpawnCar and cleared by DestroyCar, so Update only rotates preview objects that
    /// exist.
    /// </summary>
    private bool isCarSpawned;

	[Header("Текст стоимости улучшения скорости")]
	public Text Text_speed;

	[Header("Текст стоимости улучшения ускорения")]
	public Text Text_acceleration;
	
	[Header("Текст стоимости улучшения Маневренности")]
	public Text Text_maneuver;
	
	[Header("Текст стоимости улучшения престижа")]
	public Text Text_prestige;

	[Header("Текст денег")]
	public Text Text_money;

	[Header("Кнопка Прокачки")]
	public Button btn_UpGrade;
	
	[Header("Панель Прокачки")]
	public GameObject GradePanel;
	
	[Header("Панель Закрытой машины")]
	public GameObject LockPanel;
	
	[Header("Стоимость машины")]
	public Text CarCost;
	
	[Header("Характеристики машины")]
	public Text _speed;
	public Text _acceleration;
	public Text _handleability;
	public Text _prestige;

	public GameObject[] buyBtn;


	//Машины
	private int[] BoughtCar = new int[10];
	/// <summary>
	/// Price per car index, parallel to car; BuyACar and the lock panel read it by currCar, so it
	/// needs at least as many entries as car.
	/// </summary>
	private int[] carCost = new int[] {
		0,
		1000,
		2000,
		3000,
		4000,
		5000,
		6000,
		7000,
		8000,
		15000
	};
	

	public GameObject btn_next;

	/// <summary>
	/// One label object per car; CarNameSwitcher leaves only the one at currCar active.
	/// </summary>
	public GameObject[] carNames;

	/// <summary>
	/// Lock overlays for maps 1 to 3, stored at index map - 1; map 0 has none because it is always
	/// owned.
	/// </summary>
	public GameObject[] lockers;

	//Карты
	private int[] BoughtMap = new int[4];
	private int[] mapCost = new int[] {
		0,
		10000,
		20000,
		30000
	};

	//Музло
	public Button muslicen;
	public GameObject mustext;

    //Стрелки

    public GameObject arrowRight;
    public GameObject arrowLeft;

    void Start(){
        // Restores normal time flow so the menu runs even if timeScale was left at another value.
        Time.timeScale = 1;
		if (!PlayerPrefs.HasKey("money")) { PlayerPrefs.SetInt("money", 0); }

		// Each stat key is written only when absent, so prefab values act as first-launch defaults
		// and later upgrades survive restarts.
		for (int i = 0; i < car.Length; i++) {if (!PlayerPrefs.HasKey("MaxSpeedCar"+i)) { PlayerPrefs.SetInt("MaxSpeedCar"+i,car[i].GetComponent<PlayerCarController>().maxSpeed); }}
		
		for (int i = 0; i < car.Length; i++) {if (!PlayerPrefs.HasKey("AccelerationCar"+i)) { PlayerPrefs.SetInt("AccelerationCar"+i,car[i].GetComponent<PlayerCarController>().acceleration); }}
		
		for (int i = 0; i < car.Length; i++) {if (!PlayerPrefs.HasKey("HandlingCar"+i)) { PlayerPrefs.SetInt("HandlingCar"+i,car[i].GetComponent<PlayerCarController>().handling); }}
		
		for (int i = 0; i < car.Length; i++) {if (!PlayerPrefs.HasKey("PrestigeCar"+i)) { PlayerPrefs.SetInt("PrestigeCar"+i,car[i].GetComponent<PlayerCarController>().prestige);}}

		// Upgrade counters start at 0; every upgrade method stops once a counter reaches 5.
		for (int i = 0; i < car.Length; i++) {if (!PlayerPrefs.HasKey("GraidCountSpeed"+i)) { PlayerPrefs.SetInt("GraidCountSpeed"+i,0); }}
		
		for (int i = 0; i < car.Length; i++) {if (!PlayerPrefs.HasKey("GraidCountAcceleration"+i)) { PlayerPrefs.SetInt("GraidCountAcceleration"+i,0); }}

		for (int i = 0; i < car.Length; i++) {if (!PlayerPrefs.HasKey("GraidCountHandling"+i)) { PlayerPrefs.SetInt("GraidCountHandling"+i,0); }}

		for (int i = 0; i < car.Length; i++) {if (!PlayerPrefs.HasKey("GraidCountPrestige"+i)) { PlayerPrefs.SetInt("GraidCountPrestige"+i,0); }}


		// Loads ownership into the arrays, creating zeroed keys on first launch.
		for (int i = 0; i < BoughtMap.Length; i++) { if (!PlayerPrefs.HasKey("BoughtMap"+i)){PlayerPrefs.SetInt("BoughtMap"+i,0); BoughtMap[i]=0;} else { BoughtMap[i]=PlayerPrefs.GetInt("BoughtMap"+i);} 	}

		for(int i = 0; i < BoughtCar.Length; i++){ if (!PlayerPrefs.HasKey("BoughtCar"+i)){ PlayerPrefs.SetInt("BoughtCar"+i,0); BoughtCar[i]=0; } else { BoughtCar[i]=PlayerPrefs.GetInt("BoughtCar"+i);} } 
		// The first car counts as owned whatever the saved data says.
		BoughtCar[0]=1; PlayerPrefs.SetInt("BoughtCar"+0,1);

		// The upgrade button only toggles the grade panel while the shown car is owned.
		btn_UpGrade.onClick.AddListener(() => { if (BoughtCar[currCar] == 1) { GradePanel.SetActive(!GradePanel.active); } });
		// Hides the overlay of each map already bought; lockers is offset by one because map 0 has
		// no overlay.
		for (int i = 1; i < BoughtMap.Length; i++) 
		{if (PlayerPrefs.GetInt("BoughtMap"+i)==1) 
		{lockers[i-1].SetActive(false);}}

		// The garage starts at car 0, so there is no previous car to step back to.
		arrowLeft.SetActive(false);

		BoughtMap[0]=1; PlayerPrefs.SetInt("BoughtMap"+0,1);
		
		muslicen.onClick.AddListener(() => { mustext.SetActive(!mustext.active); });
		
		// Each menu load resets the saved selection to car 0, matching the in-memory currCar.
		PlayerPrefs.SetInt("currCar",0);
		StartCoroutine("display");
	}

	/// <summary>
	/// Spins preview car and pedestal together at 30 degrees per second, derived from total elapsed
	/// time rather than summed frame deltas.
	/// </summary>
	void Update(){

		if(isCarSpawned){
		_car.transform.rotation = Quaternion.Euler (0,Time.time*30,0);	
		_cylinder.transform.rotation = Quaternion.Euler (0,Time.time*30,0);

		}
	}


	public void Click_YoutubeButton(){
		Application.OpenURL("https://www.youtube.com/channel/CHANNEL_ID_PLACEHOLDER?sub_confirmation=1");
	}
	
	/// <summary>
	/// Cost is the current max speed times 10, with at most 5 upgrades. Example: max speed 100
	/// costs 1000 and becomes 105, so the next costs 1050; after five upgrades it is 125.
	/// Text_speed then shows the next cost.
	/// </summary>
	public void SpeedUpGrade(){
		if(PlayerPrefs.GetInt("money")>=PlayerPrefs.GetInt("MaxSpeedCar"+currCar)*10 && PlayerPrefs.GetInt("GraidCountSpeed"+currCar)<5){
			PlayerPrefs.SetInt("money",PlayerPrefs.GetInt("money")-PlayerPrefs.GetInt("MaxSpeedCar"+currCar)*10);
			PlayerPrefs.SetInt("MaxSpeedCar"+currCar,PlayerPrefs.GetInt("MaxSpeedCar"+currCar)+5);
			PlayerPrefs.SetInt("GraidCountSpeed"+currCar,PlayerPrefs.GetInt("GraidCountSpeed"+currCar)+1);
			Text_speed.text = (PlayerPrefs.GetInt("MaxSpeedCar"+currCar)*10f).ToString();
			Text_money.text = PlayerPrefs.GetInt("money").ToString();
		}
	}
	
	/// <summary>
	/// Same scheme as SpeedUpGrade, but the cost is the stat times 100 and each step adds 1:
	/// acceleration 3 costs 300 and becomes 4, so the next step costs 400.
	/// </summary>
	public void AccelerationUpGrade(){
		if(PlayerPrefs.GetInt("money")>=PlayerPrefs.GetInt("AccelerationCar"+currCar)*100 && PlayerPrefs.GetInt("GraidCountAcceleration"+currCar)<5){
			PlayerPrefs.SetInt("money",PlayerPrefs.GetInt("money")-PlayerPrefs.GetInt("AccelerationCar"+currCar)*100);
			PlayerPrefs.SetInt("AccelerationCar"+currCar,PlayerPrefs.GetInt("AccelerationCar"+currCar)+1);
			PlayerPrefs.SetInt("GraidCountAcceleration"+currCar,PlayerPrefs.GetInt("GraidCountAcceleration"+currCar)+1);
			Text_acceleration.text = (PlayerPrefs.GetInt("AccelerationCar"+currCar)*100f).ToString();
			Text_money.text = PlayerPrefs.GetInt("money").ToString();
		}
	}
	
	/// <summary>
	/// Handling upgrade, priced and capped like AccelerationUpGrade.
	/// </summary>
	public void HandlingUpGrade(){
		if(PlayerPrefs.GetInt("money")>=PlayerPrefs.GetInt("HandlingCar"+currCar)*100 && PlayerPrefs.GetInt("GraidCountHandling"+currCar)<5){
			PlayerPrefs.SetInt("money",PlayerPrefs.GetInt("money")-PlayerPrefs.GetInt("HandlingCar"+currCar)*100);
			PlayerPrefs.SetInt("HandlingCar"+currCar,PlayerPrefs.GetInt("HandlingCar"+currCar)+1);
			PlayerPrefs.SetInt("GraidCountHandling"+currCar,PlayerPrefs.GetInt("GraidCountHandling"+currCar)+1);
			Text_maneuver.text = (PlayerPrefs.GetInt("HandlingCar"+currCar)*100f).ToString();
			Text_money.text = PlayerPrefs.GetInt("money").ToString();
		}
	}
	
	/// <summary>
	/// Prestige upgrade, priced and capped like AccelerationUpGrade.
	/// </summary>
	public void PrestigeUpGrade(){
		if(PlayerPrefs.GetInt("money")>=PlayerPrefs.GetInt("PrestigeCar"+currCar)*100 && PlayerPrefs.GetInt("GraidCountPrestige"+currCar)<5){
			PlayerPrefs.SetInt("money",PlayerPrefs.GetInt("money")-PlayerPrefs.GetInt("PrestigeCar"+currCar)*100);
			PlayerPrefs.SetInt("PrestigeCar"+currCar,PlayerPrefs.GetInt("PrestigeCar"+currCar)+1);
			PlayerPrefs.SetInt("GraidCountPrestige"+currCar,PlayerPrefs.GetInt("GraidCountPrestige"+currCar)+1);
			Text_prestige.text = (PlayerPrefs.GetInt("PrestigeCar"+currCar)*100f).ToString();
			Text_money.text = PlayerPrefs.GetInt("money").ToString();
		}
	}
	
	/// <summary>
	/// The pedestal is created once and reused, while the car is recreated on every call, which is
	/// why Next and Prev destroy the old _car first. Disabling PlayerCarController keeps the
	/// preview from reading input or moving.
	/// </summary>
	public void SpawnCar(){
		if(_cylinder==null){
		_cylinder = Instantiate(Cylinder) as GameObject;}
		
		_car = Instantiate(car[currCar]) as GameObject;
		_car.GetComponent<PlayerCarController>().enabled = false;
        isCarSpawned = true;

	}

    /// <summary>
    /// Removes both preview objects; a destroyed object compares equal to null in Unity, so a later
    /// SpawnCar builds a new pedestal.
    /// </summary>
    public void DestroyCar(){
        Destroy(_cylinder);
        Destroy(_car);
        isCarSpawned = false;
    }

	/// <summary>
	/// When money covers carCost[currCar], deducts the price, marks the car owned in memory and in
	/// PlayerPrefs, hides the lock panel and makes it the saved selection; otherwise nothing
	/// changes.
	/// </summary>
	public void BuyACar(){
		if(PlayerPrefs.GetInt("money") >= carCost[currCar]){
			BoughtCar[currCar]=1;
			PlayerPrefs.SetInt("money",PlayerPrefs.GetInt("money")-carCost[currCar]);
			LockPanel.SetActive(false);
			btn_next.SetActive(true);
			PlayerPrefs.SetInt("currCar",currCar);
			PlayerPrefs.SetInt("BoughtCar"+currCar,1);
			// Sends a named event string through the scene's event component.
			FindObjectOfType<LANRIDORFlurry>().pSetEventStr("Buy a car");
		}
	}

	
	/// <summary>
	/// Advances to the next car if there is one and rebuilds the preview, name label and stats. A
	/// car not yet owned closes the upgrade panel, shows its price on the lock panel and hides
	/// btn_next; an owned car is saved as currCar. The arrows are refreshed even when already at
	/// the last car.
	/// </summary>
	public void Next(){
        
		if (currCar < car.Length-1){
			// Only the car is replaced; the pedestal stays in place.
			Destroy(_car.gameObject);
            
			currCar++;
            CarNameSwitcher(currCar);
			SpawnCar();
			Display();

			if(PlayerPrefs.GetInt("BoughtCar"+currCar)==0){
				GradePanel.SetActive(false);
				LockPanel.SetActive(true);
				CarCost.text = carCost[currCar].ToString();
				btn_next.SetActive(false);
			}
			else{
			LockPanel.SetActive(false);
			btn_next.SetActive(true);
			PlayerPrefs.SetInt("currCar",currCar);
			}


		}
        
        // Hides the right arrow on the last car, for example at index 9 with 10 cars.
        if(currCar == car.Length-1) { arrowRight.SetActive(false); }
        else { arrowRight.SetActive(true); }

        if (currCar == 0) { arrowLeft.SetActive(false); }
        else { arrowLeft.SetActive(true); }
	}

    /// <summary>
    /// Deactivates every name label, then activates the one for car n, so n must be a valid
    /// carNames index.
    /// </summary>
    private void CarNameSwitcher(int n){
        for (int i = 0; i < carNames.Length; i++) {
          carNames[i].SetActive(false);    
        }
        carNames[n].SetActive(true);
    }

	
	/// <summary>
	/// Mirror of Next going backwards, stopping at car 0.
	/// </summary>
	public void Prev(){
		
		if(currCar > 0){
			Destroy(_car.gameObject);
			currCar--;
			SpawnCar();
            CarNameSwitcher(currCar);
			Display();
			
			if(PlayerPrefs.GetInt("BoughtCar"+currCar)==0){
				GradePanel.SetActive(false);
				LockPanel.SetActive(true);
				CarCost.text = carCost[currCar].ToString();
				btn_next.SetActive(false);
			}
			else{
				LockPanel.SetActive(false);
				btn_next.SetActive(true);
				PlayerPrefs.SetInt("currCar",currCar);
			}
		}

        
        if (currCar == car.Length - 1) { arrowRight.SetActive(false); }
        else { arrowRight.SetActive(true); }

        if (currCar == 0) { arrowLeft.SetActive(false); }
        else { arrowLeft.SetActive(true); }
	}

	/// <summary>
	/// Refreshes the labels every 0.5 seconds by starting a fresh copy of itself after each run, so
	/// money or stats changed elsewhere appear within half a second.
	/// </summary>
	IEnumerator display(){
		yield return new WaitForSeconds(0.5f);
		Display ();
		StartCoroutine("display");
	}
	
	/// <summary>
	/// Cost labels show the price of the next upgrade (speed times 10, other stats times 100); stat
	/// labels show the current value, with (max) appended once the counter is exactly 5.
	/// </summary>
	void Display(){

		Text_speed.text = (PlayerPrefs.GetInt("MaxSpeedCar"+currCar)*10f).ToString();
		Text_acceleration.text = (PlayerPrefs.GetInt("AccelerationCar"+currCar)*100f).ToString();
		Text_maneuver.text = (PlayerPrefs.GetInt("HandlingCar"+currCar)*100f).ToString();
		Text_prestige.text = (PlayerPrefs.GetInt("PrestigeCar"+currCar)*100f).ToString();
		Text_money.text = PlayerPrefs.GetInt("money").ToString();

		if(PlayerPrefs.GetInt("GraidCountSpeed"+currCar)!=5){_speed.text = PlayerPrefs.GetInt("MaxSpeedCar"+currCar).ToString();}
		else{_speed.text = PlayerPrefs.GetInt("MaxSpeedCar"+currCar).ToString() + "(max)";}

		if(PlayerPrefs.GetInt("GraidCountAcceleration"+currCar)!=5){_acceleration.text = PlayerPrefs.GetInt("AccelerationCar"+currCar).ToString();}
		else{_acceleration.text = PlayerPrefs.GetInt("AccelerationCar"+currCar).ToString() + "(max)";}

		if(PlayerPrefs.GetInt("GraidCountHandling"+currCar)!=5){_handleability.text = PlayerPrefs.GetInt("HandlingCar"+currCar).ToString();}
		else{_handleability.text = PlayerPrefs.GetInt("HandlingCar"+currCar).ToString() + "(max)";}

		if(PlayerPrefs.GetInt("GraidCountPrestige"+currCar)!=5){_prestige.text = PlayerPrefs.GetInt("PrestigeCar"+currCar).ToString();}
		else{_prestige.text = PlayerPrefs.GetInt("PrestigeCar"+currCar).ToString() + "(max)";}

	}

	public void Game(){
		// Loads the scene at build index 1 and then reports an event.
		Application.LoadLevel(1);
		FindObjectOfType<LANRIDORFlurry>().pSetEventStr("Tap Play Game");
	}

	/// <summary>
	/// Stores the chosen mode for other scenes to read; any integer is accepted.
	/// </summary>
	public void GameMode(int n){
		PlayerPrefs.SetInt("GameMode",n);

	}
	
	public void Close(){
		Application.Quit();
		FindObjectOfType<LANRIDORFlurry>().pSetEventStr("Quit Game");
	}

	/// <summary>
	/// Buys map numberMap when affordable and hides its buy button at numberMap - 1, so it expects
	/// 1 to 3. Only PlayerPrefs is updated, not the BoughtMap array, and SetMap reads PlayerPrefs
	/// directly.
	/// </summary>
	public void BuyAMap(int numberMap){
		if(mapCost[numberMap] <= PlayerPrefs.GetInt("money")){
			PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money")-mapCost[numberMap]);
			PlayerPrefs.SetInt("BoughtMap"+numberMap,1);
			buyBtn[numberMap-1].SetActive(false);
			FindObjectOfType<LANRIDORFlurry>().pSetEventStr("Buy a map");

		}
	}

	/// <summary>
	/// Only owned maps can start: saves currmap, activates the Canvas child named Panel, then loads
	/// the game scene through Game.
	/// </summary>
	public void SetMap(int map){
		if (PlayerPrefs.GetInt("BoughtMap"+map)==1){
			PlayerPrefs.SetInt("currmap",map);
		GameObject.Find("Canvas").transform.Find("Panel").gameObject.SetActive(true);
		Game();
		} 
	}
}
