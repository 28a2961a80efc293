/*
 * Runs the character-select shop. It lines the playable characters up along Z, lets a mouse drag
 * cycle which one is shown, and keeps the camera framing it. It also charges coins or bills for
 * unlocks, upgrades, missions and single-use items. Awake registers the static instance and mutes
 * every character's audio, and Start optionally wipes saved data and then calls Init. Init loads
 * each character's unlock and upgrade levels from GameData and starts the cost, input and camera
 * coroutines, each of which first waits for PatternSystem to report loading complete. Purchases
 * read balances from GameData, deduct through AddCoins or AddBills, write to disk, refresh
 * GUIControllerGP and, when funds fall short, offer the first currency pack in array order that
 * covers the price.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopCharacter : MonoBehaviour
{
	/// <summary>
	/// Label written onto the no-ads and double-coins buttons once they are bought, replacing the
	/// store price text.
	/// </summary>
	public const string textPurchased = "DONE!";
	/// <summary>
	/// When ticked, Start unlocks every character, zeroes the high score, upgrade levels and full
	/// multiplys, sets impulses and shields to 5 and overwrites both balances, all before Init
	/// loads them.
	/// </summary>
	public bool reset = false;

	/// <summary>
	/// This instance is used only for analytics events; store calls go through static members of
	/// the same type.
	/// </summary>
	public AlleTro.Bridge bridge;

	//IF CHARACTERS HAVE BONES
	public bool charactersWithBones = false;
	/// <summary>
	/// charactersWithBones switches Init and AnimatorRace to the AnimatorController component
	/// instead of swapping RuntimeAnimatorControllers on child Animators.
	/// </summary>
	public bool enemyWithBones = false;

	//PLAY IDLE SOUND WHEN INTRODUCING IN STARTERPLATFORM
	public bool playIdleSoundInStarterPlatform = false;

	//PLAYERS
	public CharacterData[] players;
	/// <summary>
	/// Chaser object that Awake renames and whose ControllerEnemyFollow Awake disables;
	/// StartEnemyAnimation later places it level with the chosen character.
	/// </summary>
	public GameObject enemyFollow;

	/// <summary>
	/// Per-character shop entry; the array index is the character id used by GameData keys, the
	/// PlayerPrefs selection and the slot position.
	/// </summary>
	[System.Serializable]
	public class CharacterData
	{ 
		public GameObject player; 
		public string name;
		public int price; 
		/// <summary>
		/// price is charged in the currency given by priceType; for Euros it is not read, and
		/// BuyCar hands the purchase to the store instead.
		/// </summary>
		public PriceType priceType; 
		/// <summary>
		/// UpdateCarInfo shows this string, not price, in the cost label of a locked character.
		/// </summary>
		public string priceText;
		/// <summary>
		/// Loaded in Init by InitUnlock and set by UnlockCar, RestoreCar and RefundCar;
		/// SelectPlayer only confirms characters with this flag set.
		/// </summary>
		public bool isUnLock;

		/// <summary>
		/// Count of upgrade steps bought, loaded in Init and incremented by the Upgrade methods,
		/// which stop buying once it reaches the length of the matching level array.
		/// </summary>
		public int nitroLevel;
		public int magnetLevel;
		public int multScoreLevel;

	};

	/// <summary>
	/// Euros marks a real-money store product; the item and upgrade purchase methods only handle
	/// Coin and Bill and return false for any other type.
	/// </summary>
	public enum PriceType { Coin, Bill, Euros };
	/// <summary>
	/// Cost of each upgrade step, indexed by the level already owned; a saved level at or past the
	/// end is clamped to the last entry when a price is looked up.
	/// </summary>
	public ItemData[] nitroLevels;
	public ItemData[] magnetLevels;
	public ItemData[] multScoreLevels;

	public ItemData shield;
	/// <summary>
	/// In-memory consumable counts; the Add and Use methods mirror every change to GameData and the
	/// HUD, while the Set methods change only this field.
	/// </summary>
	int shieldsOwned = 0;
	public ItemData fullMultiply;
	int fullMultiplysOwned = 0;

	public ItemData box;
	/// <summary>
	/// Reward kinds that UseBox can roll.
	/// </summary>
	public enum BoxItem {Impulse, Shield, FullMultiply, Coin, Bill}

	/// <summary>
	/// Result returned by UseBox: the reward kind and the amount already credited.
	/// </summary>
	public class BoxItemInfo
	{
		public BoxItem item;
		public int amount;
	}

	public ItemData impulse;
	int impulsesOwned = 0;

	//MISSION PRICE
	public int[] missionPrice;

	//BUY COINS AMOUNT
	public int freeCoins;
	/// <summary>
	/// Currency granted by each store pack; index i pairs with the i-th pack id in
	/// AskForCoinsPackage and BuyPackCoins, which reads indices 0 to 2.
	/// </summary>
	public int[] buyCoinsAmount;
	public int[] buyBillsAmount;

	/// <summary>
	/// Price and currency of one purchasable step or item.
	/// </summary>
	[System.Serializable]
	public class ItemData
	{ 
		public int price;
		public PriceType priceType; 

	}

	//CAR POSITION
	public float startPosZ;
	/// <summary>
	/// Slot z is startPosZ - index*diffPosZ; with startPosZ 0 and diffPosZ 3, index 2 sits at z =
	/// -6.
	/// </summary>
	public float diffPosZ;

	//ANIMATION
	bool anim = false;
	/// <summary>
	/// enemyAnim and anim are only stored and reported through IsEnemyAnimation and IsAnimation; no
	/// movement in this class reads them.
	/// </summary>
	bool enemyAnim = false;
	float idleVolume;
	/// <summary>
	/// Volume step per yield for idle fades; fading from 0 up to an idle volume of 0.5 takes 25
	/// steps.
	/// </summary>
	float deltaIdleVolume = 0.02f;
	/// <summary>
	/// One fade coroutine per character, kept so UpdateIdleSounds can stop a running fade before
	/// starting the opposite one on the same AudioSource.
	/// </summary>
	Coroutine[] idleFades;

	//CAMERA
	bool camSpring = true;
	public float camRotX;
	public float camRotY;
	/// <summary>
	/// camDistIni seeds camDist in Init and ShowCarOnScore, and CamSpring then moves camDist
	/// between camDistMin and camDistMax.
	/// </summary>
	public float camDistIni;
	public float camDistMax;
	public float camDistMin;
	public float camHeight;
	/// <summary>
	/// Current distance of the camera behind the shown character along its forward axis, read by
	/// CamPos.
	/// </summary>
	float camDist;
	/// <summary>
	/// Direction of the spring: true while camDist shrinks toward camDistMin, false while it grows
	/// toward camDistMax.
	/// </summary>
	bool camCloser = false;
	/// <summary>
	/// Time of the last frame the spring moved, so the hold at either limit is counted from the
	/// moment the limit was reached.
	/// </summary>
	float camUpdateTime;

	//ANIMACIONES
	public RuntimeAnimatorController animacionIni;
	/// <summary>
	/// animacionIni drives the shop idle on tagged child animators; animacionRace replaces it when
	/// the race begins.
	/// </summary>
	public RuntimeAnimatorController animacionRace;

	//INPUT
	int indexSelect;
	/// <summary>
	/// indexSelect is the character being shown; selecCorrect is the last one confirmed by
	/// SelectPlayer and saved. They differ while a locked character is being browsed.
	/// </summary>
	int selecCorrect;
	/// <summary>
	/// Mouse position at the press; SelectCar measures the horizontal drag from it.
	/// </summary>
	Vector3 getMousePos;
	string getKeyDir;
	bool input = false;

	//BUYING?
	[HideInInspector]
	public bool buying = false;

	//WORLD
	public GameObject sidewalksBehind;
	public GameObject buildingsBehind;

	//INSTANCE
	public static ShopCharacter instance;

	/// <summary>
	/// Each flag resets one group of saved values. Per-character keys are written at index i, and
	/// the global writes repeat once per character with the same values. The missions flag
	/// delegates to Missions.instance. No SaveToDisk call is made here.
	/// </summary>
	void ResetData(bool resetPlayers, bool resetItems, bool coins, bool noAds, bool coinsx2, bool missions)
	{
		for(int i=0; i<players.Length; i++)
		{
			if (resetPlayers){
				GameData.SaveUnlockCar(true, i);
				GameData.SaveHighScore(0);
			}
			if (resetItems){
				GameData.SaveNitroLevel(0, i);
				GameData.SaveMagnetLevel(0, i);
				GameData.SaveMultScoreLevel(0, i);
				GameData.SaveImpulses(5);
				GameData.SaveShields(5);
				GameData.SaveFullMultiplys(0);
			}

			if (coins){
				GameData.SaveCoin(100000);
				GameData.SaveBill(200000);
			}

			if (noAds){
				GameData.SaveNoAds(false);
			}

			if (coinsx2){
				GameData.SaveCoinsx2(false);
			}

			if (missions){
				Missions.instance.ResetMissions();
			}
		}
	}

	/// <summary>
	/// Character 0 is forced unlocked and saved straight to disk, so a fresh save still has one
	/// usable character; every other index takes its saved flag.
	/// </summary>
	void InitUnlock(int nplayer)
	{
		if (nplayer == 0)
		{
			players[nplayer].isUnLock = true;
			GameData.SaveUnlockCar(true, nplayer);
			GameData.SaveToDisk();
		}
		else
		{
			players[nplayer].isUnLock = GameData.LoadUnlockCar(nplayer);
		}
	}

	void InitNitro(int nplayer){
		players[nplayer].nitroLevel = GameData.LoadNitroLevel(nplayer);
	}

	void InitMagnet(int nplayer){
		players[nplayer].magnetLevel = GameData.LoadMagnetLevel(nplayer);
	}

	void InitMultScore(int nplayer){
		players[nplayer].multScoreLevel = GameData.LoadMultScoreLevel(nplayer);
	}

	void InitShield(){
		shieldsOwned = 	GameData.LoadShields();
	}

	void InitFullMultiply(){
		fullMultiplysOwned = 	GameData.LoadFullMultiplys();
	}

	void InitImpulse(){
		impulsesOwned = 	GameData.LoadImpulses();
	}

	/// <summary>
	/// Awake runs before any Start, so instance is set before Start methods look it up. idleVolume
	/// is read once from character 0's AudioSource and reused as the fade target for every
	/// character. All sources are disabled so no idle loop plays until UpdateIdleSounds picks one.
	/// </summary>
	void Awake()
	{
		instance = this;

		InitEnemyFollow();

		foreach(CharacterData player in players)
		{
			player.player.GetComponent<AudioSource>().enabled = false;
		}

		idleVolume = players[0].player.GetComponent<AudioSource>().volume;
		idleFades = new Coroutine[players.Length];
	}

	/// <summary>
	/// The reset runs before Init so Init loads the wiped values rather than the old ones.
	/// </summary>
	void Start()
	{
		if (reset == true){
			ResetData(true, true, true, false, false, false);
		}

		//SELECT PLAYER
		Init();
	}

	/// <summary>
	/// Poses only the saved character for the score screen. It first sets the shop slot pose, then
	/// overrides it with a position raised by the character's box and a zero rotation, and places
	/// the score camera with CamPos before activating it.
	/// </summary>
	public void ShowCarOnScore()
	{
		indexSelect = selecCorrect = PlayerPrefs.GetInt("SelectPlayer");

		Controller player = players[selecCorrect].player.GetComponent<Controller>();

		//INI ANIM
		AnimatorIni(selecCorrect, 1);

		//POS DOWN
		player.transform.localPosition = GetIniPlayerPos(selecCorrect);
		player.transform.localRotation = GetIniPlayerRot();
		
		//STOP START POS
		float posX = 0;
		// Puts the character at its box top minus 1.2: a box centred at y 1 with height 2 gives
		// posY = 1 + 1 - 1.2 = 0.8.
		float posY = player.GetBoxCenter().y + player.GetBoxSize().y/2.0f - 1.2f;
		float posZ = startPosZ - selecCorrect*diffPosZ;
		player.transform.localPosition = new Vector3(posX, posY, posZ);
		player.transform.localRotation = Quaternion.Euler(0, 0, 0);

		//CAM
		camDist = camDistIni;
		GUIControllerGP.instance.cameraScore.transform.localRotation = Quaternion.Euler(camRotX, camRotY, 0);
		GUIControllerGP.instance.cameraScore.transform.position = CamPos(GUIControllerGP.instance.cameraScore.transform);	
		
		GUIControllerGP.instance.cameraScore.SetActive(true);
	}

	/// <summary>
	/// Order matters here: characters are re-enabled and posed, their saved data loaded, and only
	/// then are the camera placed and the coroutines started. WaitInput and MoveToCar are started
	/// by name so that StartEnemyAnimation can stop them by name.
	/// </summary>
	public void Init()
	{	     
		ShowSidewalksBehind();

		camSpring = true;

		// An absent PlayerPrefs key reads as 0, so a first run starts on character 0.
		indexSelect = selecCorrect = PlayerPrefs.GetInt("SelectPlayer");
		for(int i=0; i<players.Length; i++)
		{
			Controller player = players[i].player.GetComponent<Controller>();

			// The Controller is disabled so the characters stand still in the shop; only the
			// GameObject is activated.
			player.enabled = false;
			players[i].player.SetActive(true);
			
			//INI ANIM
			AnimatorIni(i, 1);

			// instance is this object, set in Awake.
			if (instance.charactersWithBones == true){
				players[i].player.GetComponent<AnimatorController>().Resume();
				players[i].player.GetComponent<AnimatorController>().SetPlayerId(i);
				players[i].player.GetComponent<AnimatorController>().PlayerIdle();
	      	}

			//POS DOWN
			players[i].player.transform.localPosition = GetIniPlayerPos(i);
			players[i].player.transform.localRotation = GetIniPlayerRot();

			//UNLOCK?
			InitUnlock(i);
			InitNitro(i);
			InitMagnet(i);
			InitMultScore(i);

			//SHIELD
			InitShield();
			// These load the global consumable counts and repeat with the same result on every
			// pass of the loop.
			InitFullMultiply();
			InitImpulse();
		}	

		//CAM
		camDist = camDistIni;
		// The rotation is set before CamPos because CamPos backs off along the camera's current
		// forward axis.
		CameraFollow.instace.transform.localRotation = Quaternion.Euler(camRotX, camRotY, 0);
		CameraFollow.instace.transform.position = CamPos(CameraFollow.instace.transform);	

		//UPDATE COST
		StartCoroutine(SetUpgradeItemsCost());

		//INIT ITEMS COST
		StartCoroutine(InitSingleUseItemsCost());

		//SELECT PLAYER
		StartCoroutine("WaitInput");

		//START CORO MOVE TO CAR
		StartCoroutine("MoveToCar");
	}

	/// <summary>
	/// Shop slot for a character: x 0, y 0.1 and z stepping back by diffPosZ per index.
	/// </summary>
	public Vector3 GetIniPlayerPos(int playerIndex){
		return new Vector3(0, 0.1f, startPosZ - playerIndex*diffPosZ);
	}

	public Quaternion GetIniPlayerRot(){
		return Quaternion.Euler(0, 0, 0);
	}

	/// <summary>
	/// Stops each character's previous fade before starting a new one, fading in only the shown
	/// character and fading out the rest.
	/// </summary>
	void UpdateIdleSounds()
	{
		for(int i=0; i<players.Length; i++)
		{
			if (idleFades[i] != null)
			{
				StopCoroutine(idleFades[i]);
			}
			if (i == indexSelect)
			{
				idleFades[i] = StartCoroutine(IdleSoundOn(i));
			}
			else
			{
				idleFades[i] = StartCoroutine(IdleSoundOff(i));
			}
		}
	}

	/// <summary>
	/// Acts only when shop idle sounds are enabled and the source is off or below target. A source
	/// that was off starts from 0; one caught mid fade-out rises from its current volume. The final
	/// assignment snaps any overshoot: a target of 0.45 reached in 0.02 steps ends at 0.46 after 23
	/// steps and is set back to 0.45.
	/// </summary>
	IEnumerator IdleSoundOn(int nplayer)
	{
		AudioSource idle = players[nplayer].player.GetComponent<AudioSource>();
		if ((idle.enabled == false || idle.volume < idleVolume) && playIdleSoundInStarterPlatform)
		{
			if (idle.enabled == false)
			{
				idle.volume = 0f;
			}
			idle.enabled = true;
			while (idle.volume < idleVolume)
			{
				idle.volume += deltaIdleVolume;

				// With timeScale 0 the loop yields on fixed updates instead of frames; the same
				// pattern repeats in every wait loop of this class.
				if (Time.timeScale == 0f){
					yield return new WaitForFixedUpdate();
				}
				else{
					yield return 0;
				}
			}
			idle.volume = idleVolume;
		}
	}

	/// <summary>
	/// Steps the volume down by deltaIdleVolume until it is no longer above 0, then disables the
	/// source; IdleSoundOn treats a disabled source as silent and restarts it from 0.
	/// </summary>
	IEnumerator IdleSoundOff(int nplayer)
	{
		AudioSource idle = players[nplayer].player.GetComponent<AudioSource>();
		if (idle.enabled == true)
		{
			while (idle.volume > 0f)
			{
				idle.volume -= deltaIdleVolume;

				if (Time.timeScale == 0f){
					yield return new WaitForFixedUpdate();
				}
				else{
					yield return 0;
				}
			}
			idle.enabled = false;
		}
	}

	void Update()
	{
		//CAM
		CamSpring();
	}

	/// <summary>
	/// Moves camDist between camDistMin and camDistMax by a fixed step each frame and holds for
	/// maxTime seconds at each limit before reversing. The step is divided by the device pixel
	/// size, so a pixelSize of 0.5 gives 0.002 per frame. StartAnimation freezes it by clearing
	/// camSpring.
	/// </summary>
	void CamSpring()
	{
		if (camSpring)
		{
			float decreSpeed = 0.001f / GUIResolution.instance.GetDevice().pixelSize; 
			float maxTime = 2;
		
			if (camCloser)
			{
				if (camDist > camDistMin)
				{
					camDist -= decreSpeed;
					camUpdateTime = Time.time;
				}
				else
				{
					if (Time.time - camUpdateTime > maxTime)
					{
						camCloser = false;
					}
				}
			}
			else
			{
				if (camDist < camDistMax)
				{
					camDist += decreSpeed;
					camUpdateTime = Time.time;
				}
				else
				{
					if (Time.time - camUpdateTime > maxTime)
					{
						camCloser = true;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Targets the shown character's x and z at height camHeight and backs off along the camera's
	/// forward axis by camDist. For example, a character at (0, 0, -6), forward (0, 0, 1), camDist
	/// 5 and camHeight 2 give (0, 2, -11).
	/// </summary>
	Vector3 CamPos(Transform cam)
	{
		return new Vector3(players[indexSelect].player.transform.position.x, camHeight, players[indexSelect].player.transform.position.z) - cam.forward*camDist;
	}

	/// <summary>
	/// Confirms the shown character only if it is unlocked, writing PlayerPrefs only when the
	/// choice changes; for a locked one it returns false and keeps the previous confirmed choice.
	/// </summary>
	public bool SelectPlayer()
	{
		if (players[indexSelect].isUnLock)
		{
			if (indexSelect != selecCorrect)
			{
				selecCorrect = indexSelect;
				PlayerPrefs.SetInt("SelectPlayer", selecCorrect);
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// Coin and Bill prices are checked, deducted and unlocked at once, or a currency pack is
	/// offered. Euros only raises buying and passes the character's product id to the store, so no
	/// unlock happens in this method.
	/// </summary>
	public void BuyCar()
	{
		if (players[indexSelect].priceType == ShopCharacter.PriceType.Coin)
		{
			if (GameData.LoadCoin() >= players[indexSelect].price)
			{
				AddCoins(-players[indexSelect].price);
				UnlockCar(indexSelect);
			}//not enough money
			else
			{
				AskForCoinsPackage(players[indexSelect].price);
			}
		}
		else if (players[indexSelect].priceType == ShopCharacter.PriceType.Bill)
		{
			if (GameData.LoadBill() >= players[indexSelect].price)
			{
				AddBills(-players[indexSelect].price);
				UnlockCar(indexSelect);
			}//not enough money
			else
			{
				AskForBillsPackage(players[indexSelect].price);
			}
		}
		else if (players[indexSelect].priceType == ShopCharacter.PriceType.Euros)
		{
			buying = true;
			AlleTro.Bridge.buyProduct(AppEventHandler.GetPlayerId(indexSelect));
		}
	}

	/// <summary>
	/// Updates memory and GameData, hides the cost label and saves to disk before logging the
	/// event.
	/// </summary>
	public void UnlockCar(int index)
	{
		players[index].isUnLock = true;
		GameData.SaveUnlockCar(true, index);
		GUIControllerGP.instance.ShowCarCost(false);

		SoundManager.instance.PlayingSound("BuyClic");

		//SAVE GAMEDATA IMMEDIATLY
		GameData.SaveToDisk();

		// The label is the one-based index after a leading zero: index 2 gives "03", and index 9
		// gives "010".
		bridge.logEventGoogleAnalytics("Player Purchased", "0" + (index + 1));
	}

	public void BuyMission(int nMission)
	{
		// nMission is an offset into the current mission group: a group starting at 6 with
		// nMission 2 charges missionPrice[8] and marks mission 8 done.
		int missionIndex = Missions.instance.GetFirstMissionInGroup() + nMission;

		//CHECK COINS
		if (GameData.LoadCoin() >= missionPrice[missionIndex])
		{
			AddCoins(-missionPrice[missionIndex]);
			GameData.SaveMissionDone(missionIndex, true);
			GUIControllerGP.instance.UpdateMissions();
			SoundManager.instance.PlayingSound("BuyClic");
			bridge.logEventGoogleAnalytics("Mission Purchased", "Mission: " + (missionIndex + 1));
			GameData.SaveToDisk();
		}//not enough money
		else
		{
			AskForCoinsPackage(missionPrice[missionIndex]);
		}
	}

	/// <summary>
	/// Walks the packs in array order and stops at the first whose coins, added to the current
	/// balance, reach the price. With a balance of 300, a price of 1000 and packs of 500, 2000 and
	/// 5000, it picks the 2000 pack because 300 + 500 &lt; 1000. If the store is ready it opens a
	/// confirm dialog; otherwise it asks the store to load and shows a message. If no pack is
	/// enough, nothing is shown.
	/// </summary>
	private void AskForCoinsPackage(int price)
	{
		// Shortfall shown to the player: 1000 - 300 = 700 in the example above.
		int lackCoins = price - GameData.LoadCoin();
		string[] packs = {AppEventHandler.StackOfCoinsId, 
			AppEventHandler.PileOfCoinsId, 
			AppEventHandler.VaultOfCoinsId
		};

		//SEE WICH PACK IS ENOUGH TO AFFORD THE ITEM
		for (int i=0; i<buyCoinsAmount.Length; i++){
			if (GameData.LoadCoin() + buyCoinsAmount[i] >= price){

				//if store is loaded, then buy the pakage
				if (AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected)
				{
					AlleTro.Dialog resultDialog = AlleTro.Dialog.Create
						(
							Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_03"),
							Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_04") + lackCoins.ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_05") +
							Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_06") + buyCoinsAmount[i].ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_07") + AlleTro.Bridge.getProductLocalizedPrice(packs[i]) + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_08"),
							Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_01"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_02")
						);
					// The pack id is saved so the shared completion handler can read back which
					// product to buy.
					GameData.SavePackageToBuy(packs[i]);
					resultDialog.OnComplete += OnBuyMoreCoinsDialogComplete;
					break;
				}
				else{
					AlleTro.Bridge.loadStore();
					AlleTro.Bridge.showMessage(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_15"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_16") + lackCoins.ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_17") + 
						Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_18"));
					break;
				}
			}
		}
	}

	/// <summary>
	/// Same selection as AskForCoinsPackage, using the bill packs, buyBillsAmount and its own text
	/// terms. The dialog reuses OnBuyMoreCoinsDialogComplete, which buys whatever pack id was last
	/// saved.
	/// </summary>
	private void AskForBillsPackage(int price)
	{
		int lackBills = price - GameData.LoadBill();
		string[] packs = {AppEventHandler.BunchOfNutsId, 
			AppEventHandler.HeapOfNutsId, 
			AppEventHandler.CrateOfNutsId
		};

		//SEE WICH PACK IS ENOUGH TO AFFORD THE ITEM
		for (int i=0; i<buyBillsAmount.Length; i++){
			if (GameData.LoadBill() + buyBillsAmount[i] >= price){

				//if store is loaded, then buy the pakage
				if (AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected)
				{
					AlleTro.Dialog resultDialog = AlleTro.Dialog.Create
						(
							Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_09"),
							Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_10") + lackBills.ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_11") +
							Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_12") + buyBillsAmount[i].ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_13") + AlleTro.Bridge.getProductLocalizedPrice(packs[i]) + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_14"),
							Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_01"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_02")
						);
					GameData.SavePackageToBuy(packs[i]);
					resultDialog.OnComplete += OnBuyMoreCoinsDialogComplete;
					break;
				}
				else{
					AlleTro.Bridge.loadStore();
					AlleTro.Bridge.showMessage(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_19"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_20") + lackBills.ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_21") + 
						Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_22"));
					break;
				}
			}
		}
	}

	/// <summary>
	/// Only a confirmed dialog starts the purchase; buying is raised before the store call, as in
	/// the Euros path of BuyCar.
	/// </summary>
	private void OnBuyMoreCoinsDialogComplete(bool result)
	{
		if (result)
		{
			instance.buying = true;
			AlleTro.Bridge.buyProduct(GameData.LoadPackageToBuy());
		}
	}

	/// <summary>
	/// The price comes from the saved level, clamped to the last entry so that a maxed character
	/// still indexes a valid price. The purchase also needs the in-memory level to be below the
	/// array length. At the top level with enough currency it returns false without a prompt; with
	/// too little currency it still offers a pack.
	/// </summary>
	public bool UpgradeNitro(){

		int level = GameData.LoadNitroLevel(indexSelect);
		if (level >= nitroLevels.Length){
			level = nitroLevels.Length-1;
		}

		if(nitroLevels[level].priceType == PriceType.Coin){
			if (GameData.LoadCoin() >= nitroLevels[level].price
			    && players[indexSelect].nitroLevel < nitroLevels.Length){
				AddCoins(-nitroLevels[level].price);
				players[indexSelect].nitroLevel++;
				GameData.SaveNitroLevel(players[indexSelect].nitroLevel, indexSelect);
				
				//SET NEW UPGRADE SPRITES
				StartCoroutine(SetUpgradeItemsCost());
				
				//SAVE GAMEDATA IMMEDIATLY
				GameData.SaveToDisk();

				//ANALYTICS
				if (indexSelect == 0){
					// Only character indices 0 to 3 are logged; higher indices buy the upgrade
					// without an event.
					bridge.logEventGoogleAnalytics("Item Upgraded", "Nitro", "Player: 01 - Level: " + players[indexSelect].nitroLevel);
				}
				else if (indexSelect == 1){
					bridge.logEventGoogleAnalytics("Item Upgraded", "Nitro", "Player: 02 - Level: " + players[indexSelect].nitroLevel);
				}
				else if (indexSelect == 2){
					bridge.logEventGoogleAnalytics("Item Upgraded", "Nitro", "Player: 03 - Level: " + players[indexSelect].nitroLevel);
				}
				else if (indexSelect == 3){
					bridge.logEventGoogleAnalytics("Item Upgraded", "Nitro", "Player: 04 - Level: " + players[indexSelect].nitroLevel);
				}
				
				return true;
			}
			//not enough money
			else if (GameData.LoadCoin() < nitroLevels[level].price)
			{
				AskForCoinsPackage(nitroLevels[level].price);
			}
		}
		else if (nitroLevels[level].priceType == PriceType.Bill)
		{
			if (GameData.LoadBill() >= nitroLevels[level].price
			    && players[indexSelect].nitroLevel < nitroLevels.Length){
				AddBills(-nitroLevels[level].price);
				players[indexSelect].nitroLevel++;
				GameData.SaveNitroLevel(players[indexSelect].nitroLevel, indexSelect);
				
				//SET NEW UPGRADE SPRITES
				StartCoroutine(SetUpgradeItemsCost());
				
				//SAVE GAMEDATA IMMEDIATLY
				GameData.SaveToDisk();

				//ANALYTICS
				if (indexSelect == 0){
					bridge.logEventGoogleAnalytics("Item Upgraded", "Nitro", "Player: 01 - Level: " + players[indexSelect].nitroLevel);
				}
				else if (indexSelect == 1){
					bridge.logEventGoogleAnalytics("Item Upgraded", "Nitro", "Player: 02 - Level: " + players[indexSelect].nitroLevel);
				}
				else if (indexSelect == 2){
					bridge.logEventGoogleAnalytics("Item Upgraded", "Nitro", "Player: 03 - Level: " + players[indexSelect].nitroLevel);
				}
				else if (indexSelect == 3){
					bridge.logEventGoogleAnalytics("Item Upgraded", "Nitro", "Player: 04 - Level: " + players[indexSelect].nitroLevel);
				}
				
				return true;
			}
			//not enough money
			else if (GameData.LoadBill() < nitroLevels[level].price)
			{
				AskForBillsPackage(nitroLevels[level].price);
			}
		}
		return false;
	}

	/// <summary>
	/// Same flow and limits as UpgradeNitro, applied to magnetLevels and each character's magnet
	/// level.
	/// </summary>
	public bool UpgradeMagnet(){

		int level = GameData.LoadMagnetLevel(indexSelect);
		if (level >= magnetLevels.Length){
			level = magnetLevels.Length-1;
		}

		if(magnetLevels[level].priceType == PriceType.Coin){

			if (GameData.LoadCoin() >= magnetLevels[level].price
				&& players[indexSelect].magnetLevel < magnetLevels.Length){
				AddCoins(-magnetLevels[level].price);
				players[indexSelect].magnetLevel++;
				GameData.SaveMagnetLevel(players[indexSelect].magnetLevel, indexSelect);
				
				//SET NEW UPGRADE SPRITES
				StartCoroutine(SetUpgradeItemsCost());
				
				//SAVE GAMEDATA IMMEDIATLY
				GameData.SaveToDisk();

				//ANALYTICS
				if (indexSelect == 0){
					bridge.logEventGoogleAnalytics("Item Upgraded", "Magnet", "Player: 01 - Level: " + players[indexSelect].magnetLevel);
				}
				else if (indexSelect == 1){
					bridge.logEventGoogleAnalytics("Item Upgraded", "Magnet", "Player: 02 - Level: " + players[indexSelect].magnetLevel);
				}
				else if (indexSelect == 2){
					bridge.logEventGoogleAnalytics("Item Upgraded", "Magnet", "Player: 03 - Level: " + players[indexSelect].magnetLevel);
				}
				else if (indexSelect == 3){
					bridge.logEventGoogleAnalytics("Item Upgraded", "Magnet", "Player: 04 - Level: " + players[indexSelect].magnetLevel);
				}

				return true;

			}
			//not enough money
			else if (GameData.LoadCoin() < magnetLevels[level].price)
			{
				AskForCoinsPackage(magnetLevels[level].price);
			}
		}
		else if (magnetLevels[level].priceType == PriceType.Bill)
		{
			if (GameData.LoadBill() >= magnetLevels[level].price
			    && players[indexSelect].magnetLevel < magnetLevels.Length){
				AddBills(-magnetLevels[level].price);
				players[indexSelect].magnetLevel++;
				GameData.SaveMagnetLevel(players[indexSelect].magnetLevel, indexSelect);
				
				//SET NEW UPGRADE SPRITES
				StartCoroutine(SetUpgradeItemsCost());
				
				//SAVE GAMEDATA IMMEDIATLY
				GameData.SaveToDisk();

				//ANALYTICS
				if (indexSelect == 0){
					bridge.logEventGoogleAnalytics("Item Upgraded", "Magnet", "Player: 01 - Level: " + players[indexSelect].magnetLevel);
				}
				else if (indexSelect == 1){
					bridge.logEventGoogleAnalytics("Item Upgraded", "Magnet", "Player: 02 - Level: " + players[indexSelect].magnetLevel);
				}
				else if (indexSelect == 2){
					bridge.logEventGoogleAnalytics("Item Upgraded", "Magnet", "Player: 03 - Level: " + players[indexSelect].magnetLevel);
				}
				else if (indexSelect == 3){
					bridge.logEventGoogleAnalytics("Item Upgraded", "Magnet", "Player: 04 - Level: " + players[indexSelect].magnetLevel);
				}
				
				return true;
			}
			//not enough money
			else if (GameData.LoadBill() < magnetLevels[level].price)
			{
				AskForBillsPackage(magnetLevels[level].price);
			}
		}
		return false;
	}

	/// <summary>
	/// Same flow and limits as UpgradeNitro, applied to multScoreLevels and each character's
	/// score-multiplier level; the analytics label is ScoreX2.
	/// </summary>
	public bool UpgradeMultScore(){
		
		int level = GameData.LoadMultScoreLevel(indexSelect);
		if (level >= multScoreLevels.Length){
			level = multScoreLevels.Length-1;
		}

		if(multScoreLevels[level].priceType == PriceType.Coin){
			if (GameData.LoadCoin() >= multScoreLevels[level].price
			    && players[indexSelect].multScoreLevel < multScoreLevels.Length){
				AddCoins(-multScoreLevels[level].price);
				players[indexSelect].multScoreLevel++;
				GameData.SaveMultScoreLevel(players[indexSelect].multScoreLevel, indexSelect);
				
				//SET NEW UPGRADE SPRITES
				StartCoroutine(SetUpgradeItemsCost());
				
				//SAVE GAMEDATA IMMEDIATLY
				GameData.SaveToDisk();

				//ANALYTICS
				if (indexSelect == 0){
					bridge.logEventGoogleAnalytics("Item Upgraded", "ScoreX2", "Player: 01 - Level: " + players[indexSelect].multScoreLevel);
				}
				else if (indexSelect == 1){
					bridge.logEventGoogleAnalytics("Item Upgraded", "ScoreX2", "Player: 02 - Level: " + players[indexSelect].multScoreLevel);
				}
				else if (indexSelect == 2){
					bridge.logEventGoogleAnalytics("Item Upgraded", "ScoreX2", "Player: 03 - Level: " + players[indexSelect].multScoreLevel);
				}
				else if (indexSelect == 3){
					bridge.logEventGoogleAnalytics("Item Upgraded", "ScoreX2", "Player: 04 - Level: " + players[indexSelect].multScoreLevel);
				}

				return true;
				
			}
			//not enough money
			else if (GameData.LoadCoin() < multScoreLevels[level].price)
			{
				AskForCoinsPackage(multScoreLevels[level].price);
			}
		}
		else if (multScoreLevels[level].priceType == PriceType.Bill)
		{
			if (GameData.LoadBill() >= multScoreLevels[level].price
			    && players[indexSelect].multScoreLevel < multScoreLevels.Length){
				AddBills(-multScoreLevels[level].price);
				players[indexSelect].multScoreLevel++;
				GameData.SaveMultScoreLevel(players[indexSelect].multScoreLevel, indexSelect);
				
				//SET NEW UPGRADE SPRITES
				StartCoroutine(SetUpgradeItemsCost());
				
				//SAVE GAMEDATA IMMEDIATLY
				GameData.SaveToDisk();

				//ANALYTICS
				if (indexSelect == 0){
					bridge.logEventGoogleAnalytics("Item Upgraded", "ScoreX2", "Player: 01 - Level: " + players[indexSelect].multScoreLevel);
				}
				else if (indexSelect == 1){
					bridge.logEventGoogleAnalytics("Item Upgraded", "ScoreX2", "Player: 02 - Level: " + players[indexSelect].multScoreLevel);
				}
				else if (indexSelect == 2){
					bridge.logEventGoogleAnalytics("Item Upgraded", "ScoreX2", "Player: 03 - Level: " + players[indexSelect].multScoreLevel);
				}
				else if (indexSelect == 3){
					bridge.logEventGoogleAnalytics("Item Upgraded", "ScoreX2", "Player: 04 - Level: " + players[indexSelect].multScoreLevel);
				}
				
				return true;
			}
			//not enough money
			else if (GameData.LoadBill() < multScoreLevels[level].price)
			{
				AskForBillsPackage(multScoreLevels[level].price);
			}
		}
		return false;
	}

	//MAGIC BOX
	//BOX
	public bool BuyBox(){
		
		// Only charges and logs; the reward itself comes from UseBox.
		if (box.priceType == PriceType.Coin){
			if (GameData.LoadCoin() >= box.price){
				AddCoins(-box.price);
				bridge.logEventGoogleAnalytics("Item Bought", "Box");
				return true;
			}//not enough money
			else if (GameData.LoadCoin() < box.price){
				AskForCoinsPackage(box.price);
			}
		}
		else if (box.priceType == PriceType.Bill)
		{
			if (GameData.LoadBill() >= box.price){
				AddBills(-box.price);
				bridge.logEventGoogleAnalytics("Item Bought", "Box");
				return true;
			}//not enough money
			else if (GameData.LoadBill() < box.price){
				AskForBillsPackage(box.price);
			}
		}

		return false;
	}

	/// <summary>
	/// dice1 in 0..99 is checked against thresholds in order: below 25 shield, below 40 impulse,
	/// below 55 full multiply, below 90 coins, and bills otherwise. A consumable already at
	/// consumibleItemsMax fails its check, and the same dice1 falls through. For example, 10 with
	/// shields full and impulses below max yields impulses. The cap only gates the choice; the
	/// granted amount is added in full.
	/// </summary>
	public ShopCharacter.BoxItemInfo UseBox(){

		// The box count is saved and written to disk here, unlike the impulse, shield and
		// full-multiply mission counters.
		if (Missions.instance.IsMissionKeyActive("USE_MAGIC_BOX")){
			Missions.instance.totalMagicBoxes++;
			GameData.SaveTotalMagicBoxes(Missions.instance.totalMagicBoxes);
			GameData.SaveToDisk();
		} 

		ShopCharacter.BoxItemInfo info = new ShopCharacter.BoxItemInfo();
		
		// The int overload of Random.Range excludes the maximum, so dice values run 0 to 99.
		int dice1 = Random.Range(0, 100);

		//IMPORTANT, SINGLE USE ITEM LIMIT SHOWN
		if(dice1 < 25 && shieldsOwned < GameController.instace.consumibleItemsMax){
			info.item = BoxItem.Shield;
			// dice2 picks a tier: 0–34 gives 1, 35–69 gives 2, 70–84 gives 3, 85–94 gives 4 and
			// 95–99 gives 5.
			int dice2 = Random.Range(0, 100);
			if (dice2 < 35){
				info.amount = 1;
			}
			else if (dice2 < 70){
				info.amount = 2;
			}
			else if (dice2 < 85){
				info.amount = 3;
			}
			else if (dice2 < 95){
				info.amount = 4;
			}
			else{
				info.amount = 5;
			}
			AddShields(info.amount);
		}
		//IMPORTANT, SINGLE USE ITEM LIMIT SHOWN
		else if(dice1 < 40 && impulsesOwned < GameController.instace.consumibleItemsMax){
			info.item = BoxItem.Impulse;
			int dice2 = Random.Range(0, 100);
			if (dice2 < 35){
				info.amount = 1;
			}
			else if (dice2 < 70){
				info.amount = 2;
			}
			else if (dice2 < 85){
				info.amount = 3;
			}
			else if (dice2 < 95){
				info.amount = 4;
			}
			else{
				info.amount = 5;
			}
			AddImpulses(info.amount);
		}
		//IMPORTANT, SINGLE USE ITEM LIMIT SHOWN
		else if(dice1 < 55 && fullMultiplysOwned < GameController.instace.consumibleItemsMax){
			info.item = BoxItem.FullMultiply;
			int dice2 = Random.Range(0, 100);
			if (dice2 < 35){
				info.amount = 1;
			}
			else if (dice2 < 70){
				info.amount = 2;
			}
			else if (dice2 < 85){
				info.amount = 3;
			}
			else if (dice2 < 95){
				info.amount = 4;
			}
			else{
				info.amount = 5;
			}
			AddFullMultiplys(info.amount);
		}
		else if(dice1 < 90){
			info.item = BoxItem.Coin;
			// Coin tiers use the same dice2 bands, granting 50, 200, 600, 1500 or 3000 coins.
			int dice2 = Random.Range(0, 100);
			if (dice2 < 35){
				info.amount = 50;
			}
			else if (dice2 < 70){
				info.amount = 200;
			}
			else if (dice2 < 85){
				info.amount = 600;
			}
			else if (dice2 < 95){
				info.amount = 1500;
			}
			else{
				info.amount = 3000;
			}
			AddCoins(info.amount);
		}
		else{
			info.item = BoxItem.Bill;
			// Bill tiers use the same dice2 bands, granting 1, 3, 5, 7 or 10 bills.
			int dice2 = Random.Range(0, 100);
			if (dice2 < 35){
				info.amount = 1;
			}
			else if (dice2 < 70){
				info.amount = 3;
			}
			else if (dice2 < 85){
				info.amount = 5;
			}
			else if (dice2 < 95){
				info.amount = 7;
			}
			else{
				info.amount = 10;
			}
			AddBills(info.amount);
		}

		return info;
	}
	//BOX

	//IMPULSE
	public void AddImpulses(int amount)
	{
		// Updates memory, GameData, the disk and the HUD in that order; amount is not capped here,
		// and BuyImpulse checks the limit before calling.
		impulsesOwned += amount;
		GameData.SaveImpulses(impulsesOwned);
		//SAVE GAMEDATA IMMEDIATLY
		GameData.SaveToDisk();
		GUIControllerGP.instance.SetImpulseAmount(impulsesOwned);
	}

	/// <summary>
	/// The cap is checked before money, so a full stack returns false without offering a pack.
	/// </summary>
	public bool BuyImpulse()
	{
		//IMPORTANT, SINGLE USE ITEM LIMIT SHOWN
		if (impulsesOwned >= GameController.instace.consumibleItemsMax){
			return false;
		}

		if (impulse.priceType == PriceType.Coin){
			if (GameData.LoadCoin() >= impulse.price){
				AddCoins(-impulse.price);
				AddImpulses(1);
				bridge.logEventGoogleAnalytics("Item Bought", "Impulse", "Owned: " + impulsesOwned);
				return true;
			}//not enough money
			else if (GameData.LoadCoin() < impulse.price){
				AskForCoinsPackage(impulse.price);
			}
		}
		else if (impulse.priceType == PriceType.Bill)
		{
			if (GameData.LoadBill() >= impulse.price){
				AddBills(-impulse.price);
				AddImpulses(1);
				bridge.logEventGoogleAnalytics("Item Bought", "Impulse", "Owned: " + impulsesOwned);
				return true;
			}//not enough money
			else if (GameData.LoadBill() < impulse.price){
				AskForBillsPackage(impulse.price);
			}
		}
		return false;
	}
	
	/// <summary>
	/// The analytics count is logged before the decrement. The mission counter is raised in memory
	/// only, without a save call here.
	/// </summary>
	public bool UseImpulse()
	{
		if (instance.GetImpulsesOwned() >= 1)
		{
			bridge.logEventGoogleAnalytics("Item Used", "Impulse", "Owned: " + impulsesOwned);
			impulsesOwned --;
			GameData.SaveImpulses(impulsesOwned);
			GUIControllerGP.instance.SetImpulseAmount(impulsesOwned);
			//SAVE GAMEDATA IMMEDIATLY
			GameData.SaveToDisk();
			if (Missions.instance.IsMissionKeyActive("USE_IMPULSE")){
				Missions.instance.totalImpulses ++;
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Changes only the in-memory count; GameData and the HUD are not updated.
	/// </summary>
	public void SetImpulsesOwned(int num)
	{
		impulsesOwned = num;
	}
	
	public int GetImpulsesOwned()
	{
		return impulsesOwned;
	}
	//IMPULSE


	//SHIELD
	public void AddShields(int amount)
	{
		// Same order as AddImpulses: memory, GameData, disk, then the HUD.
		shieldsOwned += amount;
		GameData.SaveShields(shieldsOwned);
		//SAVE GAMEDATA IMMEDIATLY
		GameData.SaveToDisk();
		GUIControllerGP.instance.SetShieldAmount(shieldsOwned);
	}

	/// <summary>
	/// Same cap-then-price flow as BuyImpulse, applied to shields.
	/// </summary>
	public bool BuyShield()
	{
		//IMPORTANT, SINGLE USE ITEM LIMIT SHOWN
		if (shieldsOwned >= GameController.instace.consumibleItemsMax){
			return false;
		}

		if (shield.priceType == PriceType.Coin){
			if (GameData.LoadCoin() >= shield.price){
				AddCoins(-shield.price);
				AddShields(1);
				bridge.logEventGoogleAnalytics("Item Bought", "Shield", "Owned: " + shieldsOwned);
				return true;
			}//not enough money
			else if (GameData.LoadCoin() < shield.price){
				AskForCoinsPackage(shield.price);
			}
		}
		else if (shield.priceType == PriceType.Bill)
		{
			if (GameData.LoadBill() >= shield.price){
				AddBills(-shield.price);
				AddShields(1);
				bridge.logEventGoogleAnalytics("Item Bought", "Shield", "Owned: " + shieldsOwned);
				return true;
			}//not enough money
			else if (GameData.LoadBill() < shield.price){
				AskForBillsPackage(shield.price);
			}
		}
		return false;
	}
	
	/// <summary>
	/// During the tutorial it reports success and refreshes the HUD without spending a shield.
	/// </summary>
	public bool UseShield()
	{
		//DON'T REMOVE ITEM IN TUTORIAL STAGE
		if (GameController.instace.IsDoingTutorial()){
			GUIControllerGP.instance.SetShieldAmount(shieldsOwned);
			return true;
		}

		//NORMAL
		if (instance.GetShieldsOwned() >= 1)
		{
			bridge.logEventGoogleAnalytics("Item Used", "Shield", "Owned: " + shieldsOwned);
			shieldsOwned --;
			GameData.SaveShields(shieldsOwned);
			GUIControllerGP.instance.SetShieldAmount(shieldsOwned);
			//SAVE GAMEDATA IMMEDIATLY
			GameData.SaveToDisk();
			if (Missions.instance.IsMissionKeyActive("USE_SHIELD")){
				Missions.instance.totalShields ++;
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Changes only the in-memory count; GameData and the HUD are not updated.
	/// </summary>
	public void SetShieldsOwned(int num)
	{
		shieldsOwned = num;
	}
	
	public int GetShieldsOwned()
	{
		return shieldsOwned;
	}
	//SHIELD

	//FULLMULTIPLY
	public void AddFullMultiplys(int amount)
	{
		// Same order as AddImpulses: memory, GameData, disk, then the HUD.
		fullMultiplysOwned += amount;
		GameData.SaveFullMultiplys(fullMultiplysOwned);
		//SAVE GAMEDATA IMMEDIATLY
		GameData.SaveToDisk();
		GUIControllerGP.instance.SetFullMultiplyAmount(fullMultiplysOwned);
	}
	
	/// <summary>
	/// Same cap-then-price flow as BuyImpulse, applied to full multiplys.
	/// </summary>
	public bool BuyFullMultiply()
	{
		//IMPORTANT, SINGLE USE ITEM LIMIT SHOWN
		if (fullMultiplysOwned >= GameController.instace.consumibleItemsMax){
			return false;
		}

		if (fullMultiply.priceType == PriceType.Coin){
			if (GameData.LoadCoin() >= fullMultiply.price){
				AddCoins(-fullMultiply.price);
				AddFullMultiplys(1);
				bridge.logEventGoogleAnalytics("Item Bought", "Full Multiply", "Owned: " + fullMultiplysOwned);
				return true;
			}//not enough money
			else if (GameData.LoadCoin() < fullMultiply.price){
				AskForCoinsPackage(fullMultiply.price);
			}
		}
		else if (fullMultiply.priceType == PriceType.Bill)
		{
			if (GameData.LoadBill() >= fullMultiply.price){
				AddBills(-fullMultiply.price);
				AddFullMultiplys(1);
				bridge.logEventGoogleAnalytics("Item Bought", "Full Multiply", "Owned: " + fullMultiplysOwned);
				return true;
			}//not enough money
			else if (GameData.LoadBill() < fullMultiply.price){
				AskForBillsPackage(fullMultiply.price);
			}
		}
		return false;
	}
	
	/// <summary>
	/// Mirrors UseImpulse: it logs before the decrement and raises its mission counter in memory
	/// only.
	/// </summary>
	public bool UseFullMultiply()
	{
		if (instance.GetFullMultiplysOwned() >= 1)
		{
			bridge.logEventGoogleAnalytics("Item Used", "Full Multiply", "Owned: " + fullMultiplysOwned);
			fullMultiplysOwned --;
			GameData.SaveFullMultiplys(fullMultiplysOwned);
			GUIControllerGP.instance.SetFullMultiplyAmount(fullMultiplysOwned);
			//SAVE GAMEDATA IMMEDIATLY
			GameData.SaveToDisk();
			if (Missions.instance.IsMissionKeyActive("USE_FULLMULTIPLY")){
				Missions.instance.totalFullMultiplys ++;
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Changes only the in-memory count; GameData and the HUD are not updated.
	/// </summary>
	public void SetFullMultiplysOwned(int num)
	{
		fullMultiplysOwned = num;
	}
	
	public int GetFullMultiplysOwned()
	{
		return fullMultiplysOwned;
	}
	//FULLMULTIPLY

	//SET COST
	public IEnumerator SetUpgradeItemsCost()
	{
		// Polls until the GUI controller exists and PatternSystem reports loading complete,
		// because the cost labels live in that GUI.
		while (GUIControllerGP.instance == null ||
			PatternSystem.instance == null || PatternSystem.instance.GetLoadingComplete() == false)
		{
			if (Time.timeScale == 0f){
				yield return new WaitForFixedUpdate();
			}
			else{
				yield return 0;
			}
		}
		
		// Each label shows the price of the next step for the shown character, or the last step's
		// price once maxed: with 3 levels and a saved level of 1, entry 1's price is shown.
		int ind = GameData.LoadNitroLevel(indexSelect);
		if (ind >= nitroLevels.Length){
			ind = nitroLevels.Length-1;
		}

		GUIControllerGP.instance.SetNitroCost(nitroLevels[ind].price, nitroLevels[ind].priceType);
		
		ind = GameData.LoadMagnetLevel(indexSelect);
		if (ind >= magnetLevels.Length){
			ind = magnetLevels.Length-1;
		}

		GUIControllerGP.instance.SetMagnetCost(magnetLevels[ind].price, magnetLevels[ind].priceType);

		ind = GameData.LoadMultScoreLevel(indexSelect);
		if (ind >= multScoreLevels.Length){
			ind = multScoreLevels.Length-1;
		}

		GUIControllerGP.instance.SetMultScoreCost(multScoreLevels[ind].price, multScoreLevels[ind].priceType);
	}

	/// <summary>
	/// After the same wait as SetUpgradeItemsCost, it fills the fixed prices of the box and the
	/// three consumables and the owned counts, reading the counts from GameData rather than from
	/// the in-memory fields.
	/// </summary>
	public IEnumerator InitSingleUseItemsCost()
	{
		while (GUIControllerGP.instance == null ||
		       PatternSystem.instance == null || PatternSystem.instance.GetLoadingComplete() == false)
		{
			if (Time.timeScale == 0f){
				yield return new WaitForFixedUpdate();
			}
			else{
				yield return 0;
			}
		}
		
		GUIControllerGP.instance.SetBoxCost(box.price, box.priceType);
		GUIControllerGP.instance.SetImpulseCost(impulse.price, impulse.priceType);
		GUIControllerGP.instance.SetShieldCost(shield.price, shield.priceType);
		GUIControllerGP.instance.SetFullMultiplyCost(fullMultiply.price, fullMultiply.priceType);

		GUIControllerGP.instance.SetImpulseAmount(GameData.LoadImpulses());
		GUIControllerGP.instance.SetShieldAmount(GameData.LoadShields());
		GUIControllerGP.instance.SetFullMultiplyAmount(GameData.LoadFullMultiplys());
	}

	//INPUT
	IEnumerator WaitInput()
	{
		// After loading, it refreshes idle sound and the cost panel for the restored selection. It
		// then checks every frame for a press on the initial screen with no missions,
		// daily-mission or daily-reward panel open.
		while (PatternSystem.instance == null || PatternSystem.instance.GetLoadingComplete() == false)
		{
			if (Time.timeScale == 0f){
				yield return new WaitForFixedUpdate();
			}
			else{
				yield return 0;
			}
		}
		
		//UPDATE IDLE SOUNDS
		UpdateIdleSounds();
		
		//TURN ON BUY ENABLE
		UpdateCarInfo();
		
		//NOW WAIT FOR PLAYER INPUT
		while(true)
		{
			//MOUSE
			if (GUIControllerGP.instance.IsInitialScreen() && 
			    !GUIControllerGP.instance.IsMissionsOpen() && 
			    !GUIControllerGP.instance.IsDailyMissionOpen() &&
			    !GUIControllerGP.instance.IsDailyRewardOpen() &&
			    Input.GetMouseButtonDown(0))
			{
				// The press point is stored before SelectCar starts, since SelectCar measures the
				// drag from it.
				getMousePos = Input.mousePosition;
				StartCoroutine(SelectCar());
			}
			
			if (Time.timeScale == 0f){
				yield return new WaitForFixedUpdate();
			}
			else{
				yield return 0;
			}
		}
	}
	
	/// <summary>
	/// Ends on the first frame the pointer is more than 40 pixels left or right of the press point,
	/// or on release. Left steps back and right steps forward, wrapping at both ends: with 4
	/// characters, dragging left from 0 gives 3. Only one step is taken per press, however far the
	/// drag goes.
	/// </summary>
	IEnumerator SelectCar()
	{
		bool done = false;
		while (done == false)
		{
			//MOUSE
			//LEFT
			if (Input.mousePosition.x - getMousePos.x < -40) 
			{
				indexSelect--;
				if (indexSelect < 0) indexSelect = players.Length-1;

				SoundManager.instance.PlayingSound("Swap", false, Camera.main.transform.position);
				done = true;
			}
			//RIGHT
			else if (Input.mousePosition.x - getMousePos.x > 40)
			{
				indexSelect++;
				if (indexSelect > players.Length-1) indexSelect = 0;

				SoundManager.instance.PlayingSound("Swap", false, Camera.main.transform.position);
				done = true;
			}
			
			if (Input.GetMouseButtonUp(0))
			{
				done = true;
			}
			
			if (Time.timeScale == 0f){
				yield return new WaitForFixedUpdate();
			}
			else{
				yield return 0;
			}
		}
		
		// Runs on release too, so a tap without a drag still refreshes the panel.
		UpdateCarInfo();
	}

	/// <summary>
	/// Refreshes everything that depends on indexSelect: idle sounds, the cost label (hidden for an
	/// unlocked character, set from priceText otherwise) and the upgrade bars.
	/// </summary>
	void UpdateCarInfo()
	{
		//UPDATE IDLE SOUNDS
		UpdateIdleSounds();
		
		//TURN ON BUY ENABLE
		if (players[indexSelect].isUnLock)
		{
			GUIControllerGP.instance.ShowCarCost(false);
		}
		else
		{
			GUIControllerGP.instance.ShowCarCost(true);
			GUIControllerGP.instance.SetCarCost(players[indexSelect].priceText, players[indexSelect].priceType);
		}	

		//UPDATE UPGRADE BARS
		GUIControllerGP.instance.UpdateUpgradeBars();
	}

	/// <summary>
	/// Runs until stopped. Each frame the camera moves 15% of the remaining way toward CamPos, and
	/// the target is recomputed after every yield so it follows both selection changes and the
	/// spring in camDist. Once within 0.01 it snaps to the target: 10 units away leaves 8.5 after
	/// one step.
	/// </summary>
	IEnumerator MoveToCar()
	{
		//WAIT FOR LOADING
		while (PatternSystem.instance == null || PatternSystem.instance.GetLoadingComplete() == false)
		{
			if (Time.timeScale == 0f){
				yield return new WaitForFixedUpdate();
			}
			else{
				yield return 0;
			}
		}
		
		while(true)
		{
			Vector3 newPos = CamPos(CameraFollow.instace.transform);

			while(CamAtCar() == false)
			{
				CameraFollow.instace.transform.position = Vector3.Lerp(CameraFollow.instace.transform.position, newPos, 0.15f);
				if (Time.timeScale == 0f){
					yield return new WaitForFixedUpdate();
				}
				else{
					yield return new WaitForEndOfFrame();
				}
				newPos = CamPos(CameraFollow.instace.transform);
			}
			CameraFollow.instace.transform.position = newPos;
			if (Time.timeScale == 0f){
				yield return new WaitForFixedUpdate();
			}
			else{
				yield return new WaitForEndOfFrame();
			}
		}
	}
	
	/// <summary>
	/// Tolerance used by MoveToCar to switch from easing to snapping.
	/// </summary>
	bool CamAtCar()
	{
		return (Vector3.Distance(CameraFollow.instace.transform.position, CamPos(CameraFollow.instace.transform)) <= 0.01f);
	}

	/// <summary>
	/// Returns the confirmed character, not the one being browsed.
	/// </summary>
	public int GetSelectedPlayer()
	{
		return selecCorrect;
	}

	//ANIMATION
	public void AnimatorIni(int playerIndex, float speed)
	{
		//ANIM
		if (!charactersWithBones)
		{
			// Only child animators tagged IdleAnimIni get the shop controller and the given speed;
			// every other child animator is frozen at speed 0. With boned characters this method
			// does nothing.
			Animator[] anims = players[playerIndex].player.GetComponentsInChildren<Animator>();
			foreach(Animator an in anims)
			{
				if (an.gameObject.tag == "IdleAnimIni")
				{
					an.runtimeAnimatorController = animacionIni;
					an.speed = speed;
				}
				else
				{
					an.speed = 0;
				}
			}
		}
	}

	public void AnimatorRace(int playerIndex, float speed)
	{
		//ANIM
		if (!charactersWithBones)
		{
			// Unlike AnimatorIni, untagged animators resume at the given speed as well.
			Animator[] anims = players[playerIndex].player.GetComponentsInChildren<Animator>();
			foreach(Animator an in anims)
			{
				if (an.gameObject.tag == "IdleAnimIni")
				{
					an.runtimeAnimatorController = animacionRace;
					an.speed = speed;
				}
				else
				{
					an.speed = speed;
				}
			}
		}
		else
		{
			// The boned branch ignores playerIndex and runs the confirmed character.
			players[GetSelectedPlayer()].player.GetComponent<AnimatorController>().CharacterRun();
		}
	}
	//ANIMATION

	//ANIMATION
	void InitEnemyFollow()
	{
		// The ControllerEnemyFollow component is disabled so the chaser stays idle until it is
		// used.
		enemyFollow.name = "EnemyFollow";
		enemyFollow.GetComponent<ControllerEnemyFollow>().enabled = false;
	}
	
	/// <summary>
	/// Stops browsing and camera easing by name, which works because Init started those coroutines
	/// by name. The chaser is placed at z = -selecCorrect*diffPosZ, the slot offset without
	/// startPosZ.
	/// </summary>
	public void StartEnemyAnimation()
	{
		enemyAnim = true;
		enemyFollow.SetActive(true);

		StopCoroutine("WaitInput");
		StopCoroutine("MoveToCar");

		enemyFollow.transform.localPosition = new Vector3(0, 0, -(selecCorrect*diffPosZ));
		enemyFollow.transform.localRotation = Quaternion.Euler(0, 0, 0);
	}
	
	/// <summary>
	/// Stops every coroutine on this component, including idle fades and pending cost refreshes,
	/// and freezes camDist; Init turns the spring back on.
	/// </summary>
	public void StartAnimation()
	{
		anim = true;
		camSpring = false;
		StopAllCoroutines();
	}
	
	public void EndEnemyAnimation()
	{
		enemyAnim = false;
	}
	
	public void EndAnimation()
	{
		anim = false;
	}
	
	public bool IsEnemyAnimation()
	{
		return enemyAnim;
	}
	
	public bool IsAnimation()
	{
		return anim;
	}
	//ANIMATION

	public void BuyNoAds(){
		
		// Sets the runtime and saved flags, then disables both no-ads buttons, labels them with
		// textPurchased, greys them out and writes to disk.
		GameController.instace.noAds = true;
		GameData.SaveNoAds(true);

		//BUTTON OFF
		GUIControllerGP.instance.noAdsBttShop.isEnabled = false;
		GUIControllerGP.instance.noAdsBttBuyCoins.isEnabled = false;
		
		//BUTTON TEXT
		GUIControllerGP.instance.noAdsShop.text = textPurchased;
		GUIControllerGP.instance.noAdsBuyCoins.text = textPurchased;
		
		GUIControllerGP.instance.noAdsShop.color = Color.gray;
		GUIControllerGP.instance.noAdsBuyCoins.color = Color.gray;
		GameData.SaveToDisk();
	}

	/// <summary>
	/// Re-enables the buttons and restores white text. On Android it shows the store price if the
	/// store is ready, or requests a store load and leaves the label unchanged; other platforms
	/// also keep the current label.
	/// </summary>
	public void RefundNoAds(){
		
		GameController.instace.noAds = false;
		GameData.SaveNoAds(false);
		
		//BUTTON OFF
		GUIControllerGP.instance.noAdsBttShop.isEnabled = true;
		GUIControllerGP.instance.noAdsBttBuyCoins.isEnabled = true;
		
		//BUTTON TEXT
		if (Application.platform == RuntimePlatform.Android)
		{
			if (AlleTro.Bridge.IsConnected && AlleTro.Bridge.IsStoreLoaded){			
				GUIControllerGP.instance.noAdsShop.text = AlleTro.Bridge.getProductLocalizedPrice(AppEventHandler.NoAdsId);
				GUIControllerGP.instance.noAdsBuyCoins.text = AlleTro.Bridge.getProductLocalizedPrice(AppEventHandler.NoAdsId);	
			}
			else{	
				AlleTro.Bridge.loadStore();
			}
		}
		
		GUIControllerGP.instance.noAdsShop.color = Color.white;
		GUIControllerGP.instance.noAdsBuyCoins.color = Color.white;
		GameData.SaveToDisk();
	}

	/// <summary>
	/// Same steps as BuyNoAds for the double-coins flag, preceded by the purchase sound.
	/// </summary>
	public void BuyCoinsx2(){
		SoundManager.instance.PlayingSound("BuyClic");

		GameController.instace.coinsx2 = true;
		GameData.SaveCoinsx2(true);

		//BUTTON OFF
		GUIControllerGP.instance.coinsx2BttShop.isEnabled = false;
		GUIControllerGP.instance.coinsx2BttBuyCoins.isEnabled = false;
		
		//BUTTON TEXT
		GUIControllerGP.instance.coinsx2Shop.text = textPurchased;
		GUIControllerGP.instance.coinsx2BuyCoins.text = textPurchased;
		
		GUIControllerGP.instance.coinsx2Shop.color = Color.gray;
		GUIControllerGP.instance.coinsx2BuyCoins.color = Color.gray;
		GameData.SaveToDisk();
	}

	/// <summary>
	/// Same steps as RefundNoAds for the double-coins flag and buttons.
	/// </summary>
	public void RefundCoinsx2(){
		
		GameController.instace.coinsx2 = false;
		GameData.SaveCoinsx2(false);
		
		//BUTTON OFF
		GUIControllerGP.instance.coinsx2BttShop.isEnabled = true;
		GUIControllerGP.instance.coinsx2BttBuyCoins.isEnabled = true;
		
		//BUTTON TEXT
		if (Application.platform == RuntimePlatform.Android)
		{
			if (AlleTro.Bridge.IsConnected && AlleTro.Bridge.IsStoreLoaded){			
				GUIControllerGP.instance.coinsx2Shop.text = AlleTro.Bridge.getProductLocalizedPrice(AppEventHandler.DoubleCoinsId);
				GUIControllerGP.instance.coinsx2BuyCoins.text = AlleTro.Bridge.getProductLocalizedPrice(AppEventHandler.DoubleCoinsId);	
			}
			else{	
				AlleTro.Bridge.loadStore();
			}
		}
		
		GUIControllerGP.instance.coinsx2Shop.color = Color.white;
		GUIControllerGP.instance.coinsx2BuyCoins.color = Color.white;
		GameData.SaveToDisk();
	}
	
	/// <summary>
	/// Maps a store pack id to its coin amount; an unknown id grants 0 but still plays the sound
	/// and writes to disk through AddCoins.
	/// </summary>
	public void BuyPackCoins(string packId)
	{
		SoundManager.instance.PlayingSound("BuyClic");
		int coins = 0;
		if (packId == AppEventHandler.StackOfCoinsId){
			coins = buyCoinsAmount[0];
		}
		else if (packId == AppEventHandler.PileOfCoinsId){
			coins = buyCoinsAmount[1];
		}
		else if (packId == AppEventHandler.VaultOfCoinsId){
			coins = buyCoinsAmount[2];
		}

		AddCoins(coins);
	}

	/// <summary>
	/// Maps a store pack id to its bill amount the same way BuyPackCoins does for coins.
	/// </summary>
	public void BuyPackBills(string packId)
	{
		SoundManager.instance.PlayingSound("BuyClic");
		int bills = 0;
		if (packId == AppEventHandler.BunchOfNutsId){
			bills = buyBillsAmount[0];
		}
		else if (packId == AppEventHandler.HeapOfNutsId){
			bills = buyBillsAmount[1];
		}
		else if (packId == AppEventHandler.CrateOfNutsId){
			bills = buyBillsAmount[2];
		}
		
		AddBills(bills);

		//was it bought from SAVEME?
		if (GameData.LoadBuyingNutsFromSaveMe())
		{
			GameData.SaveBuyingNutsFromSaveMe(false);

			//DO SAVEME
			if (GameController.instace.IsPlaying() && GameAttribute.gameAttribute.life <= 0){
				Invoke("DoSaveMe", 0.1f);
			}
		}
	}

	/// <summary>
	/// Maps store product ids to fixed character indices 2 to 7, and the last id writes players[7].
	/// An unknown id only hides the cost label and writes to disk.
	/// </summary>
	public void RestoreCar(string packId)
	{
		SoundManager.instance.PlayingSound("BuyClic");

		GUIControllerGP.instance.ShowCarCost(false);
		
		if (packId == AppEventHandler.ThirdPlayerId)
		{
			players[2].isUnLock = true;
			GameData.SaveUnlockCar(true, 2);
		}
		else if (packId == AppEventHandler.FourthPlayerId)
		{
			players[3].isUnLock = true;
			GameData.SaveUnlockCar(true, 3);
		}
		else if (packId == AppEventHandler.FivePlayerId)
		{
			players[4].isUnLock = true;
			GameData.SaveUnlockCar(true, 4);
		}
		else if (packId == AppEventHandler.SixPlayerId)
		{
			players[5].isUnLock = true;
			GameData.SaveUnlockCar(true, 5);
		}
		else if (packId == AppEventHandler.SevenPlayerId)
		{
			players[6].isUnLock = true;
			GameData.SaveUnlockCar(true, 6);
		}
		else if (packId == AppEventHandler.EightPlayerId)
		{
			players[7].isUnLock = true;
			GameData.SaveUnlockCar(true, 7);
		}

		GameData.SaveToDisk();
	}

	//REFUND CAR
	public void RefundCar(int index)
	{
		//UNLOCK CAR
		players[index].isUnLock = false;		
		// Only the unlock flag changes; selecCorrect and the saved selection are left as they are.
		GameData.SaveUnlockCar(false, index);

		//SAVE GAMEDATA IMMEDIATLY
		GameData.SaveToDisk();
	}

	//SAVEME
	void DoSaveMe()
	{
		// Resumes the countdown that FreeSaveMe paused, then continues through the save-me click
		// handler.
		GameController.instace.ResumeSaveMeCountDown();
		GUICallbacks.instance.OnClickGPSaveMe();
	}

	//FREE COINS
	public void FreeCoins()
	{
		//VIDEO AD IS HERE
		if (Application.platform == RuntimePlatform.Android ||
		    Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// On Android and iOS no coins are added here. An ad is shown if one is ready;
			// otherwise one is requested and a message is shown. On other platforms freeCoins are
			// granted directly.
			if (AlleTro.Bridge.isAvailableHZIncentivizedAd("free-coins")){
				AlleTro.Bridge.showHZIncentivizedAd("free-coins");
			}
			else{
				AlleTro.Bridge.fetchHZIncentivizedAd("free-coins");
				AlleTro.Bridge.showMessage(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_27"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_28"));
			}
		}
		//GIVE THE COINS
		else
		{
			SoundManager.instance.PlayingSound("BuyClic");
			AddCoins(freeCoins);
		}
	}

	//FREE SAVEME
	public void FreeSaveMe()
	{
		//VIDEO AD IS HERE
		if (Application.platform == RuntimePlatform.Android ||
		    Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// The completion flag is cleared before any ad starts, and the countdown is paused
			// only when an ad is actually shown.
			AppEventHandler.ResetSaveMeVideoComplete();

			if (AlleTro.Bridge.isAvailableHZIncentivizedAd("save-me")){
				GameController.instace.PauseSaveMeCountDown();
				AlleTro.Bridge.showHZIncentivizedAd("save-me");
			}
			else{
				AlleTro.Bridge.fetchHZIncentivizedAd("save-me");
				AlleTro.Bridge.showMessage(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_27"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_28"));
			}
		}
		else
		{
			//SAVEME
			GUICallbacks.instance.OnGPSaveMeVideoComplete();
		}
	}

	//COINS
	public void AddCoins(int amount){
		// Negative amounts spend and no floor is applied, so the purchase methods check the
		// balance first: AddCoins(-500) on 1200 leaves 700.
		GameData.SaveCoin(GameData.LoadCoin()+amount);
		//SAVE GAMEDATA IMMEDIATLY
		GameData.SaveToDisk();
		GUIControllerGP.instance.SetTotalCoins(GameData.LoadCoin());
	}

	//BILL
	public void AddBills(int amount){
		// Same as AddCoins for the bill balance and its HUD label.
		GameData.SaveBill(GameData.LoadBill()+amount);
		//SAVE GAMEDATA IMMEDIATLY
		GameData.SaveToDisk();
		GUIControllerGP.instance.SetTotalBills(GameData.LoadBill());
	}

	public GameObject GetPlayer()
	{
		// Returns the confirmed character's object, not the browsed one.
		return players[selecCorrect].player;
	}

	public int GetIndexSelect()
	{
		return indexSelect;
	}

	public GameObject GetEnemy()
	{
		return enemyFollow;
	}

	public void ShowSidewalksBehind()
	{
		// Exactly one of the two backdrops is active at a time; Init starts on the sidewalks.
		sidewalksBehind.SetActive(true);
		buildingsBehind.SetActive(false);
	}

	public void ShowBuildingsBehind()
	{
		sidewalksBehind.SetActive(false);
		buildingsBehind.SetActive(true);
	}
}
