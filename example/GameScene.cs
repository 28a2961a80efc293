// The host's part of the game: builds in code the scene that the engine would load (objects, components and the
// values a scene holds), wires the buttons to their GUICallbacks handlers, and reads back what the screen shows.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using AlleTro;

/// <summary>
/// Holds the lookup tables that Build and BuildGUI fill and that Click, Label, IsOpen and Screen
/// read back, so every query goes through objects made by this instance.
/// </summary>
public class GameScene
{
	/// <summary>
	/// Buttons by object name. It is a list because one name can be made on more than one screen
	/// (OpenCoinsAndBills is on initialPanel and on shopPanel), and Click picks whichever copy is
	/// live.
	/// </summary>
	readonly Dictionary<string, List<UIButton>> buttons = new Dictionary<string, List<UIButton>>();
	/// <summary>
	/// The GUICallbacks method each button calls, looked up once when the button is wired.
	/// </summary>
	readonly Dictionary<UIButton, MethodInfo> handlers = new Dictionary<UIButton, MethodInfo>();
	/// <summary>
	/// Screens in the order BuildGUI met their *Panel fields. A list keeps that order, so Screen
	/// prints in it and panels[0] is the first screen found.
	/// </summary>
	readonly List<KeyValuePair<string, GameObject>> panels = new List<KeyValuePair<string, GameObject>>();
	/// <summary>
	/// Each screen's labels, paired with their object names, for Label and Screen.
	/// </summary>
	readonly Dictionary<GameObject, List<KeyValuePair<string, UILabel>>> labels = new Dictionary<GameObject, List<KeyValuePair<string, UILabel>>>();
	/// <summary>
	/// uiRoot is the parent of every screen, and font is given to every label; Build sets both
	/// before BuildGUI reads them.
	/// </summary>
	GameObject uiRoot;
	UIFont font;

	// Field buttons and the handler each one is wired to.
	static readonly Dictionary<string, string> wiring = new Dictionary<string, string> {
		{"buyCarButton", "OnClickMMBuyCar"}, {"noAdsBttShop", "OnClickMMNoAds"}, {"noAdsBttBuyCoins", "OnClickMMNoAds"},
		{"coinsx2BttShop", "OnClickGPCoinsx2"}, {"coinsx2BttBuyCoins", "OnClickGPCoinsx2"},
		{"buyCoinsButtons", "OnClickPackCoins"}, {"buyBillsButtons", "OnClickPackBills"}, {"buyMissionButtons", "OnClickMMBuyMission"},
		{"facebookButton", "OnClickFacebookButton"}, {"twitterButton", "OnClickTwitterButton"},
		{"googlePlusButton", "OnClickGoogleButton"}, {"doDailyMissionButton", "OnClickDoDailyMission"},
	};

	// The other buttons, named after their GUICallbacks.OnClickX handler, on the screens that hold them.
	static readonly Dictionary<string, string> screens = new Dictionary<string, string> {
		{"initialPanel", "MMNext MMTestButtonSound MMTestButtonGUI MMCrossPromotionUp MMCrossPromotionDown OpenMissions OpenDailyMission OpenOptions OpenCoinsAndBills"},
		{"shopPanel", "MMBack MMPlay MMShowUpgradeItems MMShowSingleUseItems MMUpgradeNitro MMUpgradeMagnet MMUpgradeMultScore MMBuyBox MMBuyImpulse MMBuyShield MMBuyFullMultiply MMFreeCoins OpenCoinsAndBills"},
		{"coinsAndBillsPanel", "CloseCoinsAndBills"},
		{"optionsPanel", "CloseOptions MMSound MMChangeLanguage OMLeaderboard OMRateUs OMSendFeedback OMRestore"},
		{"missionsPanel", "CloseMissions"}, {"dailyRewardPanel", "DoDailyReward"}, {"dailyMissionPanel", "CloseDailyMission"},
		{"newsPanel", "CloseNews"}, {"playPanel", "GPUseImpulse GPUseShield GPUseFullMultiply GPPause"},
		{"pausePanel", "GPResume GPHome"}, {"saveMePanel", "GPSaveMe GPSaveMeVideo"}, {"scorePanel", "GPNext GPReplay ScoreShare GPCoinsx2"},
	};

	/// <summary>
	/// Reuses a UIButton already on the object or adds one. It then files the button under its name
	/// and binds it to the public GUICallbacks method of the given name, found by reflection.
	/// </summary>
	void Wire(GameObject go, string name, string handler)
	{
		UIButton button = go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>();
		if (!buttons.ContainsKey(name)) buttons[name] = new List<UIButton>();
		buttons[name].Add(button);
		handlers[button] = typeof(GUICallbacks).GetMethod(handler);
	}

	/// <summary>
	/// Sets Host up in a fixed order: a new scene from dataFolder, then platform and screen size,
	/// then Build fills the scene before StartScene. Run(0.5f) advances it before the constructor
	/// returns.
	/// </summary>
	public GameScene(string dataFolder, RuntimePlatform platform = RuntimePlatform.WindowsPlayer, int width = 1024, int height = 768)
	{
		Host.NewScene(dataFolder);
		Host.platform = platform;
		Host.screenWidth = width;
		Host.screenHeight = height;
		Build();
		Host.StartScene();
		Host.Run(0.5f);
	}

	/// <summary>
	/// Creates a named GameObject, under parent when one is given, and returns the single component
	/// T added to it.
	/// </summary>
	static T Add<T>(string name, Transform parent = null) where T : Component, new()
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Like Add but leaves the object bare, for containers and for objects that get several
	/// components afterwards.
	/// </summary>
	static GameObject Make(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent);
		return go;
	}

	/// <summary>
	/// Shorthand for one shop price; Price(5, ShopCharacter.PriceType.Bill) is 5 bills.
	/// </summary>
	static ShopCharacter.ItemData Price(int price, ShopCharacter.PriceType type)
	{
		return new ShopCharacter.ItemData { price = price, priceType = type };
	}

	/// <summary>
	/// A police car with a 2x2x4 collider, audio, a wheel animator and a PoliceSiren whose blue and
	/// red lights are LensFlare children. It is used for the chasing car at the root and for the
	/// patrol obstacle inside a pattern.
	/// </summary>
	static GameObject PoliceCar(string name, Transform parent)
	{
		GameObject car = Make(name, parent);
		car.AddComponent<BoxCollider>().size = new Vector3(2, 2, 4);
		car.AddComponent<AudioSource>();
		Add<Animator>("Wheels", car.transform);
		PoliceSiren siren = car.AddComponent<PoliceSiren>();
		siren.blueLight = Add<LensFlare>("BlueLight", car.transform).gameObject;
		siren.redLight = Add<LensFlare>("RedLight", car.transform).gameObject;
		return car;
	}

	/// <summary>
	/// Places one pickup or obstacle at local (x, 1, z) in a pattern, named after its type. It gets
	/// a BoxCollider so that Controller.OnTriggerEnter, which finds the Item from the touched
	/// collider, can reach it.
	/// </summary>
	static void Put(Transform pattern, global::Item.TypeItem type, float x, float z)
	{
		global::Item item = Add<global::Item>(type.ToString(), pattern);
		item.typeItem = type;
		item.transform.localPosition = new Vector3(x, 1, z);
		item.gameObject.AddComponent<BoxCollider>();
	}

	/// <summary>
	/// Objects are made before the fields that point to them are filled. BuildGUI comes last
	/// because it needs uiRoot and font from this method.
	/// </summary>
	void Build()
	{
		// Bridge and UniRate share one object, and AppEventHandler, GUICallbacks and ShopCharacter
		// all get this same bridge.
		Bridge bridge = Add<Bridge>("Bridge");
		UniRate uniRate = bridge.gameObject.AddComponent<UniRate>();
		AppEventHandler app = Add<AppEventHandler>("AppEventHandler");
		app.bridge = bridge;
		app.uniRate = uniRate;
		Add<GUICallbacks>("GUICallbacks").bridge = bridge;

		Camera camera = Add<Camera>("Main Camera");
		camera.gameObject.AddComponent<CameraFollow>();

		GUIResolution resolution = Add<GUIResolution>("GUIResolution");
		// Only iPad2x sets pixelSize (0.5); the other devices keep the field's default.
		resolution.deviceList = new GUIResolution.Device[] {
			new GUIResolution.Device { name = "iPad2x", width = 2048, height = 1536, pixelSize = 0.5f },
			new GUIResolution.Device { name = "iPad", width = 1024, height = 768 },
			new GUIResolution.Device { name = "iPhone4", width = 960, height = 640 },
			new GUIResolution.Device { name = "iPhone5", width = 1136, height = 640 },
			new GUIResolution.Device { name = "Nexus7", width = 1280, height = 800 },
		};
		uiRoot = Add<UIRoot>("UI Root").gameObject;
		font = Add<UIFont>("Font", uiRoot.transform);

		// World
		GameObject[] world = { Make("Sidewalks"), Make("Buildings"), Make("Rain"), Make("Lightning"), Make("Clouds") };
		// The world indices are fixed: 0 (sidewalks) and 1 (buildings) go to the shop, and 2
		// (rain), 3 (lightning) and 4 (clouds) go to the GameController. Only the clouds object
		// gets a ParticleSystem.
		world[4].AddComponent<ParticleSystem>();
		GameAttribute attributes = Add<GameAttribute>("GameAttribute");
		// Controller moves the horse forward by speed * deltaTime each frame, so it starts at 8
		// units a second.
		attributes.starterSpeed = attributes.speed = 8f;
		GameController controller = Add<GameController>("GameController");
		controller.rainParticles = world[2];
		controller.lightningParticles = world[3];
		controller.cloudParticles = world[4];

		// Horses and the police car
		string[] names = { "Pony", "Thunder", "Storm", "Royal" };
		// names, prices and types are parallel arrays read with the same index, and names.Length
		// sets the loop count, so all three must stay the same length.
		int[] prices = { 0, 500, 20, 0 };
		ShopCharacter.PriceType[] types = { ShopCharacter.PriceType.Coin, ShopCharacter.PriceType.Coin, ShopCharacter.PriceType.Bill, ShopCharacter.PriceType.Euros };
		ShopCharacter.CharacterData[] players = new ShopCharacter.CharacterData[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			GameObject horse = Make(names[i]);
			horse.AddComponent<AudioSource>();
			horse.AddComponent<BoxCollider>().center = new Vector3(0, 1, 0);
			Add<Animator>("Body", horse.transform).gameObject.tag = "IdleAnimIni";
			Add<Animator>("Legs", horse.transform);
			NitroParticles nitro = Add<NitroParticles>("Nitro", horse.transform);
			nitro.nitro = new ParticleSystem[] { nitro.gameObject.AddComponent<ParticleSystem>() };
			// The nitro particles are handed to Controller, which plays them on an impulse and
			// disables them when it ends.
			horse.AddComponent<Controller>().particles = nitro;
			horse.AddComponent<AnimatorController>();
			// priceText is the number itself for coin and bill prices (Thunder shows 500) and a
			// fixed euro string for the Euros price.
			players[i] = new ShopCharacter.CharacterData { player = horse, name = names[i], price = prices[i], priceType = types[i],
				priceText = types[i] == ShopCharacter.PriceType.Euros ? "0,99 €" : prices[i].ToString() };
		}
		// The chasing car sits at the root, outside any pattern, and the shop gets it as
		// enemyFollow.
		GameObject police = PoliceCar("PoliceCar", null);
		police.AddComponent<ControllerEnemyFollow>();

		ShopCharacter shop = Add<ShopCharacter>("ShopCharacter");
		shop.bridge = bridge;
		shop.players = players;
		shop.enemyFollow = police;
		// Upgrade price tables: nitro lists three prices, magnet and score multiplier two each.
		shop.nitroLevels = new[] { Price(100, ShopCharacter.PriceType.Coin), Price(300, ShopCharacter.PriceType.Coin), Price(5, ShopCharacter.PriceType.Bill) };
		shop.magnetLevels = new[] { Price(150, ShopCharacter.PriceType.Coin), Price(400, ShopCharacter.PriceType.Coin) };
		shop.multScoreLevels = new[] { Price(200, ShopCharacter.PriceType.Coin), Price(10, ShopCharacter.PriceType.Bill) };
		shop.shield = Price(50, ShopCharacter.PriceType.Coin);
		shop.impulse = Price(40, ShopCharacter.PriceType.Coin);
		shop.fullMultiply = Price(5, ShopCharacter.PriceType.Bill);
		shop.box = Price(250, ShopCharacter.PriceType.Coin);
		shop.missionPrice = new[] { 100, 150, 200, 300, 400, 500 };
		shop.freeCoins = 50;
		shop.buyCoinsAmount = new[] { 1000, 5000, 20000 };
		shop.buyBillsAmount = new[] { 10, 50, 200 };
		shop.startPosZ = 0;
		shop.diffPosZ = 10;
		shop.camRotX = 15; shop.camDistIni = 6; shop.camDistMin = 5; shop.camDistMax = 7; shop.camHeight = 3;
		shop.animacionIni = new RuntimeAnimatorController();
		shop.animacionRace = new RuntimeAnimatorController();
		shop.sidewalksBehind = world[0];
		shop.buildingsBehind = world[1];

		// The track: three patterns in three lanes (x -2, 0, 2), each obstacle in the middle lane. Coins, a horseshoe and a
		// ramp over an obstacle; a magnet, coins in the left lane, a score multiplier and a barricade; coins in the right
		// lane, a horseshoe and a police car.
		PatternSystem patternSystem = Add<PatternSystem>("PatternSystem");
		// The pattern root sits 30 units ahead, and every pattern child is placed with local
		// positions from there.
		patternSystem.transform.position = new Vector3(0, 0, 30);
		patternSystem.patterns = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			Transform pattern = Make("Pattern" + i, patternSystem.transform).transform;
			patternSystem.patterns[i] = pattern.gameObject;
			// Five coins at local z 5, 9, 13, 17 and 21, in lane x 0 for pattern 0, -2 for pattern
			// 1 and 2 for pattern 2. Then at z 28 in the middle lane comes a Multiply in pattern 1
			// and a Bill in the others.
			for (int c = 0; c < 5; c++) Put(pattern, global::Item.TypeItem.Coin, i == 0 ? 0 : i == 1 ? -2 : 2, 5 + c * 4);
			Put(pattern, i == 1 ? global::Item.TypeItem.Multiply : global::Item.TypeItem.Bill, 0, 28);
		}
		// The ramp group sits 30 units into pattern 0. It holds a ground ramp tilted -20 degrees
		// about x and a platform at height 2, 10 units further on, both with 4x1x8 colliders.
		Transform ramps = Make("Ramps", patternSystem.patterns[0].transform).transform;
		ramps.localPosition = new Vector3(0, 0, 30);
		Ramp ground = Add<Ramp>("GroundRamp", ramps);
		ground.groundRamp = true;
		ground.transform.localRotation = Quaternion.Euler(-20, 0, 0);
		Ramp platform = Add<Ramp>("Platform", ramps);
		platform.groundPlatform = true;
		platform.transform.localPosition = new Vector3(0, 2, 10);
		foreach (Ramp part in new[] { ground, platform }) part.gameObject.AddComponent<BoxCollider>().size = new Vector3(4, 1, 8);
		// RampStart (ini) and RampEnd (fin) are the markers Controller reacts to: ini starts the
		// climb, and fin, reached at or above platform height, starts the jump down.
		Ramp start = Add<Ramp>("RampStart", ramps);
		start.ini = true;
		start.transform.localPosition = new Vector3(0, 1, 0);
		Ramp end = Add<Ramp>("RampEnd", ramps);
		end.fin = true;
		end.transform.localPosition = new Vector3(0, 3.5f, 14);
		foreach (Ramp marker in new[] { start, end }) marker.gameObject.AddComponent<BoxCollider>();
		// The obstacle is at the platform's local z, one unit lower than it, in the middle lane.
		Put(ramps, global::Item.TypeItem.Obstacle, 0, 10);
		Put(patternSystem.patterns[1].transform, global::Item.TypeItem.Magnet, 0, 2);
		Put(patternSystem.patterns[1].transform, global::Item.TypeItem.Obstacle_Barricade, 0, 40);
		// The patrol car is an Obstacle item, so touching it goes through Controller.Hit like any
		// other obstacle.
		GameObject patrol = PoliceCar("PatrolCar", patternSystem.patterns[2].transform);
		patrol.transform.localPosition = new Vector3(0, 0, 45);
		patrol.AddComponent<Item>().typeItem = global::Item.TypeItem.Obstacle;
		patrol.AddComponent<ControllerEnemyRandom>();

		SoundManager sound = Add<SoundManager>("SoundManager");
		sound.musicSound = Add<AudioSource>("Music", sound.transform);
		sound.musicNitro = Add<AudioSource>("MusicNitro", sound.transform);
		sound.rainSound = Add<AudioSource>("Rain", sound.transform);
		// Controller plays "Coin", "Bill" and "Crash", which are among these names.
		string[] sounds = { "BuyClic", "Swap", "UseItem", "Thunder", "Coin", "Bill", "Crash" };
		sound.sounds = new AudioSource[sounds.Length];
		for (int i = 0; i < sounds.Length; i++) sound.sounds[i] = Add<AudioSource>(sounds[i], sound.transform);

		Missions missions = Add<Missions>("Missions");
		missions.missions = new[] {
			new MissionData { key = "USE_SHIELD", goal = 1, description = "Use a shield" },
			new MissionData { key = "DISTANCE", goal = 300, description = "Score 300 points in one race" },
			new MissionData { key = "USE_MAGIC_BOX", goal = 1, description = "Open a magic box" },
			new MissionData { key = "USE_IMPULSE", goal = 2, description = "Use 2 impulses" },
			new MissionData { key = "TOTAL_DISTANCE", goal = 3000, description = "Score 3000 points in all" },
			new MissionData { key = "USE_FULLMULTIPLY", goal = 1, description = "Use a full multiply" },
		};
		Add<DailyReward>("DailyReward").rewards = new[] { 100, 200, 300, 400, 500 };
		DailyMission daily = Add<DailyMission>("DailyMission");
		daily.description = "Score 1000 points today";
		daily.goal = 1000;
		daily.reward = 300;

		SettingMaterial setting = Add<SettingMaterial>("SettingMaterial");
		setting.materials = new[] { new Material(), new Material() };
		setting.nightDuration = 10;
		setting.dayDuration = 20;

		// Decorations
		Add<Animator>("JumpingBuilding").gameObject.AddComponent<RandomJumpingBuilding>();
		ParticleSystem smoke = Add<ParticleSystem>("SmokeBuilding");
		// The smoke starts with emission off and the lights emitter starts disabled; a Random*
		// component sits beside each.
		smoke.enableEmission = false;
		smoke.gameObject.AddComponent<RandomParticleSystemBuilding>();
		ParticleEmitter lights = Add<ParticleEmitter>("LightsBuilding");
		lights.enabled = false;
		lights.gameObject.AddComponent<RandomParticlesBuilding>();
		Add<Animator>("Radar").gameObject.AddComponent<RadarAnimation>();
		Add<SetFPS>("SetFPS").fpsTarget = 30;
		Add<PointSelection>("Point").color = Color.white;

		BuildGUI();
	}

	// Fills GUIControllerGP's fields as the scene would: each *Panel is a screen under the UI root, the fields that
	// follow it are its children. Labels get their font sizes per device.
	void BuildGUI()
	{
		// GUIControllerGP's fields are filled by reflection. The loop walks its public instance
		// fields in the order GetFields returns them and keeps the current screen in panel.
		GUIControllerGP gui = Add<GUIControllerGP>("GUIControllerGP");
		// Until the first *Panel field, objects go directly under the UI root.
		Transform panel = uiRoot.transform;
		foreach (FieldInfo field in typeof(GUIControllerGP).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
			// Fields that are neither a GameObject nor a Component, or arrays of these, are left
			// unset.
			if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) continue;
			// A *Panel field opens a new screen: a UIPanel object under the root, recorded in
			// panels with an empty label list, and made the parent for the fields that follow.
			if (field.Name.EndsWith("Panel"))
			{
				GameObject screen = Make(field.Name, uiRoot.transform);
				screen.AddComponent<UIPanel>();
				field.SetValue(gui, screen);
				panels.Add(new KeyValuePair<string, GameObject>(field.Name, screen));
				labels[screen] = new List<KeyValuePair<string, UILabel>>();
				panel = screen.transform;
				continue;
			}
			// Array fields get three elements with a 1-based suffix, for example buyCoinsButtons1
			// to buyCoinsButtons3; other fields get one object named after the field.
			int count = field.FieldType.IsArray ? 3 : 1;
			// Both cases build an array of the element type, so one loop serves both; a plain
			// field takes element 0 at the end.
			Array array = Array.CreateInstance(type, count);
			for (int i = 0; i < count; i++)
			{
				string name = field.FieldType.IsArray ? field.Name + (i + 1) : field.Name;
				GameObject go = Make(name, panel);
				// The stored value stays the GameObject unless a label or a wired button replaces
				// it with its component.
				object value = go;
				if (type == typeof(UILabel))
				{
					// Each label gets the shared font, per-device sizes (40, 28 and 32) and an
					// entry in the current screen's label list.
					UILabel label = go.AddComponent<UILabel>();
					label.bitmapFont = font;
					GUIFont sizes = go.AddComponent<GUIFont>();
					sizes.sizeIpad2x = 40; sizes.sizeIphone960 = 28; sizes.sizeIphone1136 = 32;
					labels[panel.gameObject].Add(new KeyValuePair<string, UILabel>(name, label));
					value = label;
				}
				string handler;
				// Fields listed in wiring become buttons. Every element of an array field goes to
				// the same handler, each under its own suffixed name.
				if (wiring.TryGetValue(field.Name, out handler))
				{
					Wire(go, name, handler);
					if (type == typeof(UIButton)) value = go.GetComponent<UIButton>();
				}
				array.SetValue(value, i);
			}
			field.SetValue(gui, field.FieldType.IsArray ? array : array.GetValue(0));
		}
		// The screen buttons come next. Each name in a screen's list becomes a child object wired
		// to "OnClick" plus that name, so MMNext on initialPanel calls OnClickMMNext.
		foreach (var screen in panels)
			if (screens.ContainsKey(screen.Key))
				foreach (string name in screens[screen.Key].Split(' '))
					Wire(Make(name, screen.Value.transform), name, "OnClick" + name);

		// The background that follows the device, a stretched bar and a refreshed panel
		GameObject background = panels[0].Value;
		// The first screen found, panels[0], gets the GUIRefresh, a background texture with one
		// Texture2D per listed size, and the top bar.
		background.GetComponent<UIPanel>().gameObject.AddComponent<GUIRefresh>();
		GUITextureResolution texture = Add<UITexture>("Background", background.transform).gameObject.AddComponent<GUITextureResolution>();
		texture.texIpad = new Texture2D(1024, 768);
		texture.texIpadX2 = new Texture2D(2048, 1536);
		texture.texIphone960X2 = new Texture2D(960, 640);
		texture.texIphone1136X2 = new Texture2D(1136, 640);
		// The bar's stretch factors are (1, 0.1) for iPad2x, (1, 0.15) for iPhone960 and (1, 0.12)
		// for iPhone1136.
		GUIStretch bar = Add<UIWidget>("TopBar", background.transform).gameObject.AddComponent<GUIStretch>();
		bar.stretchIpad2x = new Vector2(1f, 0.1f);
		bar.stretchIphone960 = new Vector2(1f, 0.15f);
		bar.stretchIphone1136 = new Vector2(1f, 0.12f);
	}

	// A click as the UI kit gives it: only on a live, enabled button, with UIButton.current set.
	public bool Click(string name)
	{
		List<UIButton> named;
		// The OnClick prefix is stripped, so MMNext and OnClickMMNext name the same button. An
		// unknown name returns false.
		if (!buttons.TryGetValue(name.Replace("OnClick", ""), out named)) return false;
		// Among buttons that share the name, the first one active in the hierarchy and enabled is
		// used, so a copy on a hidden screen is passed over. If there is none, the method returns
		// false.
		UIButton button = named.Find(b => b.gameObject.activeInHierarchy && b.isEnabled);
		if (button == null) return false;
		// UIButton.current is set only while the handler runs and is cleared afterwards; one Host
		// frame then runs before returning true.
		UIButton.current = button;
		handlers[button].Invoke(GUICallbacks.instance, null);
		UIButton.current = null;
		Host.Frame();
		return true;
	}

	/// <summary>
	/// Presses at the screen centre, moves by dx and releases, running one frame after each step. A
	/// drag of ±100 is well past the 40 pixel threshold in Controller.Swipe.
	/// </summary>
	public void Drag(float dx)
	{
		Vector3 from = new Vector3(Host.screenWidth / 2, Host.screenHeight / 2, 0);
		Host.MouseDown(from);
		Host.Frame();
		Host.MouseMove(from + new Vector3(dx, 0, 0));
		Host.Frame();
		Host.MouseUp();
		Host.Frame();
	}

	/// <summary>
	/// Searches the labels of every screen, open or not, and returns the first one with that object
	/// name, or null.
	/// </summary>
	public UILabel Label(string name)
	{
		foreach (var list in labels.Values)
			foreach (var label in list)
				if (label.Key == name) return label.Value;
		return null;
	}

	/// <summary>
	/// A screen counts as open when its object is active in the hierarchy.
	/// </summary>
	public bool IsOpen(string panel)
	{
		return panels.Find(p => p.Key == panel).Value.activeInHierarchy;
	}

	// What the screen shows: the open panels with their visible labels, and an open dialog or message.
	public string Screen()
	{
		// Each open screen prints as one line: [name] followed by "label: text |" for every active
		// label with non-empty text. An open Dialog or Message adds a line showing the inputs that
		// answer it.
		StringBuilder text = new StringBuilder();
		foreach (var panel in panels)
		{
			if (!panel.Value.activeInHierarchy) continue;
			text.Append("[").Append(panel.Key).Append("]");
			foreach (var label in labels[panel.Value])
				if (label.Value.gameObject.activeInHierarchy && !string.IsNullOrEmpty(label.Value.text))
					text.Append(" ").Append(label.Key).Append(": ").Append(label.Value.text).Append(" |");
			text.AppendLine();
		}
		if (Dialog.current != null) text.AppendLine("(dialog) " + Dialog.current.title + " - " + Dialog.current.message + " [yes/no]");
		if (Message.current != null) text.AppendLine("(message) " + Message.current.title + " - " + Message.current.message + " [ok]");
		return text.ToString();
	}
}
