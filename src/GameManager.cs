/*
 * Persistent singleton that turns the car table into runtime car parameters, seeds saved progress
 * on first launch, and serves level rules and random picks to the rest of the game. Awake on the
 * first instance runs initGame, which builds carParas and the cumulative weights used by
 * getRandomCarId. getBuildingsObj chooses the city from the level index and records it in
 * currentCity, which getRandomOneGridObjFab then reads, so buildings should be chosen before
 * one-grid props. Card sprites and earnings are looked up by car id, the index into carParas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    [HideInInspector]
    public GameState gameState = GameState.READY;
    public static GameManager instance = null;
    public IAPManager iapManager;
    public GameObject GDPRFab;
    public enum GameState
    {
        READY,
        RUNNING,
        PARKING,
        FAILED,
        SUCCESS,
        PAUSED,
        OPERATION_DONE
    }
    #region Prefab Objects
    public List<CarPara> carParas;
    public List<GameObject> carModelFabs;

    public List<GameObject> oneGridObjFabs;
    public List<GameObject> sideEndObjFabs;
    public List<GameObject> twoGridObjFabs;
    public List<Sprite> carCardSprites;
    public List<Sprite> carCardBgSprites;
    public Sprite greyCardBgSprite; 
    public Sprite emptyCarSprite;
    public List<GameObject> carMeshModelFabs;
    public GameObject policeCarFab;

    public GameObject wheelFab;
    public GameObject arrowSignFab;
    public GameObject maskCanvasFab;
    public GameObject drivePsFab;
    public GameObject selectCardFab;
    #endregion

    #region GameObject
    public GameScene gameScene;
    public GameBoard gameBoard;

    public CarPara currentCarPara;
    #endregion

    #region Scene buildings
    public List<GameObject> scene_0_buildings;
    public List<GameObject> scene_1_buildings;
    public List<GameObject> scene_2_buildings;
    public List<GameObject> scene_3_buildings;
    public List<GameObject> scene_4_buildings;
    #endregion

    #region UI Objects
    public List<Sprite> citySprites;
    #endregion
    public int totalWeight = 0;
    public City currentCity;
    public enum City
    {
        London,
        Tokyo,
        Cairo,
        NewYork,
        HongKong
    }
    public class CarPara {
        public int carModelIndex = 0;                
        public int speed = 1;
        public string name = "car";
        public int scale = 1;
        public int type = 1;   //0 common, 1 rare, 2 epic
        public int effectType=0;
        public int earnMoney=20;
        public int weight=1;
        public int baseWeight =1;
        public string typeString;
    }
    public List<NewAddCardInfo> newAddCarInfos;
    public class NewAddCardInfo {
        public int id;
        public int preEarnMoneyNum;
        public int earnMoneyAddNum;
        public bool isNew;
    }

    #region Awake
    private void Awake()
    {
        // The first instance initializes data before publishing itself; later copies are
        // destroyed.
        if (instance == null)
        {
            initGame();
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }
    #endregion

    private void initGame() {
        Application.targetFrameRate = 60;
        newAddCarInfos = new List<NewAddCardInfo>();
        initAllCarParas();

        // Copies each car's earning into PreManager; this indexes carParas 0 through 23, so the
        // table needs at least 24 rows.
        for (int i = 0; i < 24; i++) {
            PreManager.setCarEarn(i, carParas[i].earnMoney);
        }

        // First launch only: records the current time in seconds, unlocks car 0 outside the garage
        // and passes car 0 to setGarageTopCarId; the saved flag then blocks reruns.
        if (PlayerPrefs.GetInt("first", 0) == 0)
        {
            PreManager.setTimeSec(PreManager.ConvertDateTimeToSecInt(System.DateTime.Now));
            PlayerPrefs.SetInt("first", 1);

            PreManager.setCarUnlock(0, true);
            PreManager.setCarInGarage(0, false);

            PreManager.setGarageTopCarId(0, 0);
        }

        // Until the consent flag is saved, the GDPR prefab is shown shortly after startup.
        if (PlayerPrefs.GetInt("gdpr", 0) == 0)
        {
            Invoke("showGDPR", 0.1f);
        }
    }

    private void initAllCarParas() {
        carParas = new List<CarPara>();
        
        AllCarsInfo allCarsInfo = Resources.Load("Table/allcars") as AllCarsInfo;
        for (int i = 0; i < allCarsInfo.sheets[0].list.Count; i++) {
            CarPara p = new CarPara();
            // Table indices count from one, so model index and rarity type are shifted to
            // zero-based.
            p.carModelIndex = allCarsInfo.sheets[0].list[i].modelIndex-1;
            p.speed = allCarsInfo.sheets[0].list[i].speed;
            p.name = allCarsInfo.sheets[0].list[i].name;
            p.scale = allCarsInfo.sheets[0].list[i].scale;
            p.type = allCarsInfo.sheets[0].list[i].type-1;
			p.effectType = allCarsInfo.sheets[0].list[i].effectType;
			p.earnMoney = allCarsInfo.sheets[0].list[i].earnMoney;
            p.weight = allCarsInfo.sheets[0].list[i].weight;

            // baseWeight is the sum of all earlier weights, giving each car the range from
            // baseWeight up to but not including baseWeight + weight within totalWeight.
            p.baseWeight = totalWeight;
            // Types other than 0, 1 or 2 leave typeString null.
            if (p.type == 0) {
                p.typeString = "common";
            }else if (p.type == 1) {
                p.typeString = "rare";
            } else if (p.type == 2) {
                p.typeString = "epic";
            }
            carParas.Add(p);
            totalWeight += p.weight;
        }
    }

	public int getRandomCarId(){
		// Weighted pick: with weights 3, 1, 2 the bases are 0, 3, 4 and totalWeight is 6, so a
		// roll of 3 selects car 1 and 4 or 5 select car 2.
		int rand = Random.Range(0,totalWeight);
		for (int i = 0;i<carParas.Count;i++) {
            if (rand < carParas[i].baseWeight + carParas[i].weight) {
                return i;
            }
		}
        // Falls back to car 0 when no range contains the roll.
        return 0;
	}

    public int getEarnMoneyById(int carId)
    {
        return carParas[carId].earnMoney;
    }

	public GameObject getRandomCarFab(){
		List<int> carIds = new List<int>();
		// Garage slots 0 to 3 are read; ids of -1 are skipped before a random remaining car's
		// model prefab is returned.
		for(int i=0;i<4;i++){
			int carId = PreManager.getGarageTopCarId(i);
			if(carId != -1){
				carIds.Add(carId);
			}
		}
		int randomIndex = Random.Range(0,carIds.Count);
		if(randomIndex == carIds.Count){
			randomIndex = carIds.Count - 1 ;
		}
        print("carmodelIndex==="+carParas[carIds[randomIndex]].carModelIndex);
        return carModelFabs[carParas[carIds[randomIndex]].carModelIndex];
	}

    public GameObject getBuildingsObj()
    {
        int i = PreManager.getLevelIndex();
        // Repeated subtraction wraps the level index into 0..4, so level 7 gives 2 (Cairo); a
        // negative index matches no branch and returns null.
        while (i >= 5)
        {
            i = i - 5;
        }
        // Each branch records the city before returning a random building set for it.
        if (i == 0)
        {
            currentCity = City.London;
            int rand = Random.Range(0, scene_0_buildings.Count);
            if (rand == scene_0_buildings.Count)
            {
                rand = scene_0_buildings.Count - 1;
            }
            return scene_0_buildings[rand];
        }
        else if (i == 1)
        {
            currentCity = City.Tokyo;
            int rand = Random.Range(0, scene_1_buildings.Count);
            if (rand == scene_1_buildings.Count)
            {
                rand = scene_1_buildings.Count - 1;
            }
            return scene_1_buildings[rand];
        }
        else if(i == 2)
        {
            currentCity = City.Cairo;
			int rand = Random.Range(0, scene_2_buildings.Count);
			if (rand == scene_2_buildings.Count)
			{
				rand = scene_2_buildings.Count - 1;
			}
            return scene_2_buildings[rand];
        }
        else if (i == 3)
        {
            currentCity = City.NewYork;
			int rand = Random.Range(0, scene_3_buildings.Count);
			if (rand == scene_3_buildings.Count)
			{
				rand = scene_3_buildings.Count - 1;
			}
            return scene_3_buildings[rand];
        }
        else if (i == 4)
        {
            currentCity = City.HongKong;
			int rand = Random.Range(0, scene_4_buildings.Count);
			if (rand == scene_4_buildings.Count)
			{
				rand = scene_4_buildings.Count - 1;
			}
            return scene_4_buildings[rand];
        }
        return null;
    }

    void Start()
    {
    }

	void Update()
	{

	}

	public GameObject getRandomOneGridObjFab()
    {
		int i = Random.Range(0, oneGridObjFabs.Count);
		if (i == oneGridObjFabs.Count)
		{
			i = oneGridObjFabs.Count - 1;
		}
        // Index 22 is kept only in London and 23 only in New York; elsewhere those draws are
        // replaced by a fresh pick from 0 to 20.
        if(currentCity!=City.London&&i==22){
            i = Random.Range(0, 21);
        }else if(currentCity!=City.NewYork&&i==23){
            i = Random.Range(0, 21);
        }
        return oneGridObjFabs[i];
    }

	public GameObject getRandomSideEndObjFab()
	{
		int i = Random.Range(0, sideEndObjFabs.Count);
		if (i == sideEndObjFabs.Count)
		{
			i = sideEndObjFabs.Count - 1;
		}
        return sideEndObjFabs[i];
	}

	public GameObject getRandomTwoGridObjFab()
	{
		int i = Random.Range(0, twoGridObjFabs.Count);
		if (i == twoGridObjFabs.Count)
		{
			i = twoGridObjFabs.Count - 1;
		}
		return twoGridObjFabs[i];
	}

    public Sprite getCityPanelSprite(int LevelIndex)
    {
        // Wraps the level into the five city sprites the same way as getBuildingsObj, so level 5
        // shows sprite 0.
        while(LevelIndex>=5){
            LevelIndex = LevelIndex - 5;
        }
        return citySprites[LevelIndex];
    }

    //点数 = 等级x50 + 100
    public int getNeedEarnMoney(int levelIndex) {
        // Level 3, for example, needs 3 * 50 + 100 = 250.
        return levelIndex * 50 + 100;
    }

    //小车数量
    public int getTotalCarNum(int levelIndex)
    {
        // The first level uses 5 cars, every later one 10.
        if (levelIndex == 0)
        {
            return 5;
        }
        else
        {
            return 10;
        }
    }

    public Sprite getCarCardSprite(int carId) {
        // Card sprites are indexed by model index, not car id.
        return carCardSprites[carParas[carId].carModelIndex];
    }

    public Sprite getCarCardBgSprite(int carId)
    {
        // An id of -1 gets the grey background; other ids pick a background by rarity type.
        if(carId==-1){
            return greyCardBgSprite;
        }
        int type = carParas[carId].type;
        return carCardBgSprites[type];
    }

    public void showGDPR() {
        // Sets timeScale to 0, freezing scaled game time, and creates the GDPR prefab under this
        // object's parent.
        Time.timeScale = 0f;
        Instantiate(GDPRFab, transform.parent);
    }

    public int getCarIdByModelIndex(int modelIndex)
    {
        // Returns the first car using the model, or car 0 when none does.
        for (int i = 0; i < carParas.Count; i++)
        {
            if (carParas[i].carModelIndex == modelIndex)
            {
                return i;
            } 
        }
        return 0;
    }

    public int getModelIndexByCarId(int carId)
    {
        return carParas[carId].carModelIndex;
    }
}
