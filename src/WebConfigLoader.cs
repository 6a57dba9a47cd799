/*
 * Loads the game's tuning values, shop products, texts, rewards and map list from published
 * spreadsheet CSV links when the object wakes, and writes them into the SettingsManager singleton.
 * Awake calls one Init method per sheet, and each picks a URL (by serverType for the
 * server-specific sheets), builds a callback that copies parsed rows into settings, and starts a
 * download coroutine. LoadConfig turns "key,value" rows into a flat dictionary, LoadAbilityConfig
 * groups rows into named sections, and LoadMapNames returns one name per line. On a request error
 * each loader logs, waits a frame and starts itself again, so a callback runs only after an
 * error-free download.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;

public class WebConfigLoader : MonoBehaviour
{
	/// <summary>
	/// Picks between the dev and prod URLs in the Init methods; it is read during Awake, so it must
	/// be set in the inspector, and a value other than Dev or Prod leaves those URLs empty.
	/// </summary>
	public ServerType serverType;

	[Header("Dev server")]
	public string devCharacterConfig = "https://docs.google.com/spreadsheets/d/DEV_CHARACTER_SHEET_ID/pub?output=csv";
	public string devAbilityConfig = "https://docs.google.com/spreadsheets/d/DEV_ABILITY_SHEET_ID/pub?output=csv";
	public string devRoomConfig = "https://docs.google.com/spreadsheets/d/DEV_ROOM_SHEET_ID/pub?output=csv";
	public string devEnergyConfig = "https://docs.google.com/spreadsheets/d/DEV_ENERGY_SHEET_ID/pub?output=csv";
	public string devAvailableMaps = "https://docs.google.com/spreadsheets/d/DEV_MAPS_SHEET_ID/pub?output=csv";

	[Header("Prod server")]
	public string prodCharacterConfig = "https://docs.google.com/spreadsheets/d/PROD_CHARACTER_SHEET_ID/pub?output=csv";
	public string prodAbilityConfig = "https://docs.google.com/spreadsheets/d/PROD_ABILITY_SHEET_ID/pub?output=csv";
	public string prodRoomConfig = "https://docs.google.com/spreadsheets/d/PROD_ROOM_SHEET_ID/pub?output=csv";
	public string prodEnergyConfig = "https://docs.google.com/spreadsheets/d/PROD_ENERGY_SHEET_ID/pub?output=csv";
	public string prodAvailableMaps = "https://docs.google.com/spreadsheets/d/PROD_MAPS_SHEET_ID/pub?output=csv";

	[Header("Products")]
	public string refills = "https://docs.google.com/spreadsheets/d/REFILLS_SHEET_ID/pub?output=csv";
	public string avatars = "https://docs.google.com/spreadsheets/d/AVATARS_SHEET_ID/pub?output=csv";
	public string boosts = "https://docs.google.com/spreadsheets/d/BOOSTS_SHEET_ID/pub?output=csv";

	[Header("Languages")]
	public string english = "https://docs.google.com/spreadsheets/d/ENGLISH_SHEET_ID/pub?output=csv";
	public string russian = "https://docs.google.com/spreadsheets/d/RUSSIAN_SHEET_ID/pub?output=csv";

	[Header("Rewards")]
	public string coinsRewards = "https://docs.google.com/spreadsheets/d/COINS_REWARDS_SHEET_ID/pub?output=csv";
	public string scoresRewards = "https://docs.google.com/spreadsheets/d/SCORES_REWARDS_SHEET_ID/pub?output=csv";

	[Header("AI")]
	public string AISetings = "https://docs.google.com/spreadsheets/d/AI_SETTINGS_SHEET_ID/pub?output=csv";

	/// <summary>
	/// Every Init assigns one of these fields and then passes the delegate to StartCoroutine in the
	/// same call, so each coroutine keeps the callback it was started with, even though the next
	/// Init overwrites the field.
	/// </summary>
	static Action<Dictionary<string, string>> _configLoadedCallback;
	static Action<Dictionary<string, string>> _energyConfigLoadedCallback;
	static Action<Dictionary<string, string>> _abilityCOnfigLoadedCallback;
	static Action<List<string>> _mapsConfigLoadedCallback;

	/// <summary>
	/// Each Init starts its own download and none waits for another, so callbacks fire in the order
	/// responses arrive, not in this call order. DontDestroyOnLoad keeps the object, and with it
	/// the running coroutines, alive across scene loads.
	/// </summary>
	void Awake ()
	{
		DontDestroyOnLoad(gameObject);
		InitCharacterConfig();
		InitAbilityConfig();
		InitRoomConfig();
		InitEnergyConfig();
		InitAvailableMaps();
		InitRefills();
		InitAvarars();
		InitBoosts();
		InitEnglishLanguage();
		InitRussianLanguage();
		InitCoinsRewards();
		InitScoresRewards();
		InitAISettings();
	}

	void InitAISettings()
	{
		// The casts must match what ParseValue boxes: a float field needs a cell with a '.', as in
		// "0.5", and sprintProbability needs a whole number. A missing key throws
		// KeyNotFoundException inside the callback.
		_configLoadedCallback = (result) => { 

			var settings = Singleton<SettingsManager>.Instance.AISettings;
			settings.fireRate = (float)ParseValue(result["fireRate"]);
			settings.distanceToChangePoint = (float)ParseValue(result["distanceToChangePoint"]);
			settings.checkPointChangeTimeout = (float)ParseValue(result["checkPointChangeTimeout"]);
			settings.minJumpDelay = (float)ParseValue(result["minJumpDelay"]);
			settings.maxJumpDelay = (float)ParseValue (result["maxJumpDelay"]);
			settings.minSprintDelay = (float)ParseValue(result["minSprintDelay"]);
			settings.maxSprintDelay = (float)ParseValue (result["maxSprintDelay"]);
			settings.sprintProbability = (int)ParseValue(result["sprintProbability"]);
		};

		StartCoroutine(LoadConfig(AISetings, _configLoadedCallback));
	}

	void InitBoosts()
	{
		// A fresh dictionary replaces the previous boost list, so every reload holds exactly the
		// rows of the sheet, each mapped from product key to an integer.
		_configLoadedCallback = (result) => { 

			Singleton<SettingsManager>.Instance.products.boosts = new Dictionary<string, int>();

			foreach (var item in result)
			{
				Singleton<SettingsManager>.Instance.products.boosts.Add(item.Key, (int)ParseValue(item.Value));
			}
		};

		StartCoroutine (LoadConfig (boosts, _configLoadedCallback));
	}

	void InitCoinsRewards ()
	{
		// Builds a ten-entry list where index 0 holds the reward for place 1 and index 9 the
		// reward for place 10. Each key rewardPerPlace_1 to rewardPerPlace_10 must be present and
		// hold a whole number.
		_configLoadedCallback = (result) => { 

			var coinsRewards = new List<int>();
			coinsRewards.Add((int)ParseValue(result["rewardPerPlace_1"]));
			coinsRewards.Add((int)ParseValue(result["rewardPerPlace_2"]));
			coinsRewards.Add((int)ParseValue(result["rewardPerPlace_3"]));
			coinsRewards.Add((int)ParseValue(result["rewardPerPlace_4"]));
			coinsRewards.Add((int)ParseValue(result["rewardPerPlace_5"]));
			coinsRewards.Add((int)ParseValue(result["rewardPerPlace_6"]));
			coinsRewards.Add((int)ParseValue(result["rewardPerPlace_7"]));
			coinsRewards.Add((int)ParseValue(result["rewardPerPlace_8"]));
			coinsRewards.Add((int)ParseValue(result["rewardPerPlace_9"]));
			coinsRewards.Add((int)ParseValue(result["rewardPerPlace_10"]));

			Singleton<SettingsManager>.Instance.roomSettings.coinsRewards = coinsRewards;
		};

		StartCoroutine (LoadConfig (coinsRewards, _configLoadedCallback));
	}

	void InitScoresRewards ()
	{
		_configLoadedCallback = (result) => { 

			// Same layout as the coins list: index 0 holds the score reward for place 1 and index
			// 9 holds it for place 10.
			var scoreRewards = new List<int> ();
			scoreRewards.Add ((int)ParseValue (result ["rewardPerPlace_1"]));
			scoreRewards.Add ((int)ParseValue (result ["rewardPerPlace_2"]));
			scoreRewards.Add ((int)ParseValue (result ["rewardPerPlace_3"]));
			scoreRewards.Add ((int)ParseValue (result ["rewardPerPlace_4"]));
			scoreRewards.Add ((int)ParseValue (result ["rewardPerPlace_5"]));
			scoreRewards.Add ((int)ParseValue (result ["rewardPerPlace_6"]));
			scoreRewards.Add ((int)ParseValue (result ["rewardPerPlace_7"]));
			scoreRewards.Add ((int)ParseValue (result ["rewardPerPlace_8"]));
			scoreRewards.Add ((int)ParseValue (result ["rewardPerPlace_9"]));
			scoreRewards.Add ((int)ParseValue (result ["rewardPerPlace_10"]));

			Singleton<SettingsManager>.Instance.roomSettings.scoreRewards = scoreRewards;
		};

		StartCoroutine (LoadConfig (scoresRewards, _configLoadedCallback));
	}

	void InitEnglishLanguage ()
	{
		// LoadConfig keeps only the text before a row's second comma, so texts cannot hold real
		// commas or line breaks. The sheet writes '|' for a new line and "(')" for a comma, and
		// both are restored here: "Hi|there(') friend" becomes "Hi\nthere, friend".
		_configLoadedCallback = (result) => {

			var language = new Dictionary<string, string>();

			foreach (var item in result)
			{
				var value = item.Value;
				value = value.Replace('|', '\n');
				value = value.Replace("(')", ",");
				language.Add(item.Key, value);
			}

			Singleton<SettingsManager>.Instance.language.InitLanguage("english", language);
		};

		StartCoroutine (LoadConfig (english, _configLoadedCallback));
	}

	void InitRussianLanguage ()
	{
		// Decodes '|' and "(')" exactly as the English loader does, then registers the result
		// under "russian".
		_configLoadedCallback = (result) => {

			var language = new Dictionary<string, string>();

			foreach (var item in result)
			{
				var value = item.Value;
				value = value.Replace('|', '\n');
				value = value.Replace("(')", ",");
				language.Add(item.Key, value);
			}

			Singleton<SettingsManager>.Instance.language.InitLanguage("russian", language);
		};

		StartCoroutine (LoadConfig (russian, _configLoadedCallback));
	}

	void InitAvarars ()
	{
		_configLoadedCallback = (result) => { 

			// Replaces the avatar price table with a new dictionary of key to integer, one entry
			// per row.
			Singleton<SettingsManager>.Instance.products.avatars = new Dictionary<string, int>();

			foreach (var item in result)
			{
				Singleton<SettingsManager>.Instance.products.avatars.Add(item.Key, (int)ParseValue(item.Value));
			}

		};

		StartCoroutine (LoadConfig (avatars, _configLoadedCallback));
	}

	void InitRefills ()
	{
		_configLoadedCallback = (result) => { 

			Singleton<SettingsManager>.Instance.products.refills = new Dictionary<string, RefillProduct>();

			foreach (var item in result)
			{
				// Reads the value with Convert.ToInt32 directly rather than ParseValue, so every
				// refill cell must be integer text; "1.5" or "TRUE" would throw FormatException.
				Singleton<SettingsManager>.Instance.products.refills.Add(item.Key, new RefillProduct { coins = Convert.ToInt32(item.Value) });
			}

		};

		StartCoroutine (LoadConfig (refills, _configLoadedCallback));
	}

	void InitAvailableMaps()
	{
		string config = string.Empty;
		// The switch fills only Dev and Prod; any other server type leaves config empty, so the
		// request goes to "&n=1" alone.
		switch (serverType)
		{
		case ServerType.Dev:
			config = devAvailableMaps;
			break;
		case ServerType.Prod:
			config = prodAvailableMaps;
			break;
		}

		_mapsConfigLoadedCallback = (result) => {

			// Merges into the existing mapsPool rather than replacing it: names already in the
			// pool are skipped, and entries that are absent from the sheet are kept.
			foreach (var item in result)
			{
				if (!Singleton<SettingsManager>.Instance.roomSettings.mapsPool.Contains(item))
				{
					Singleton<SettingsManager>.Instance.roomSettings.mapsPool.Add(item);
				}
			}
		};

		StartCoroutine(LoadMapNames(config, _mapsConfigLoadedCallback));
	}

	void InitEnergyConfig()
	{
		string config = string.Empty;
		switch (serverType)
		{
		case ServerType.Dev:
			config = devEnergyConfig;
			break;
		case ServerType.Prod:
			config = prodEnergyConfig;
			break;
		}

		_energyConfigLoadedCallback = (result) => {

			// All six values are whole numbers, so each cell must be integer text, as in "5"; a
			// cell such as "5.0" boxes a float and the int cast throws.
			var settings = Singleton<SettingsManager>.Instance.energySettings;

			settings.runCost = (int)ParseValue(result["runCost"]);
			settings.restoreEnergyTime = (int)ParseValue(result["restoreEnergyTime"]);
			settings.maxEnergy = (int)ParseValue(result["maxEnergy"]);
			settings.restoryEnergyPerAdShow = (int)ParseValue(result["restoreEnergyPerAdShow"]);
			settings.refreshWatchAdsTimeInMin = (int)ParseValue(result["refreshWatchAdsTimeInMin"]);
			settings.adsAmountPerPeriod = (int)ParseValue(result["adsAmountPerPeriod"]);

			// GameEnergyManager.Init runs only after all six settings are written, and isInited is
			// set only after Init has returned.
			GameEnergyManager.Init();
			GameEnergyManager.isInited = true;
		};

		StartCoroutine(LoadConfig(config, _energyConfigLoadedCallback));
	}

	void InitRoomConfig()
	{
		string config = string.Empty;
		switch (serverType)
		{
		case ServerType.Dev:
			config = devRoomConfig;
			break;
		case ServerType.Prod:
			config = prodRoomConfig;
			break;
		}

		_configLoadedCallback = (result) => {

			var settings = Singleton<SettingsManager>.Instance.roomSettings;

			settings.rushTimeSeconds = (int)ParseValue(result["rushTimeSeconds"]);
			// The bool casts need the cell to read TRUE or FALSE in any letter case; "1" or "yes"
			// would not pass.
			settings.isAllwaysActive = (bool)ParseValue(result["isAllwaysActive"]);
			settings.preGameTimeoutSeconds = (int)ParseValue(result["preGameTimeoutSeconds"]);
			settings.preSegmentStartTimeoutSeconds = (int)ParseValue(result["preSegmentStartTimeoutSeconds"]);
			settings.finalCountdownSeconds = (int)ParseValue(result["finalCountdownSeconds"]);
			settings.isStartGameTimeoutEnabled = (bool)ParseValue(result["isStartGameTimeoutEnabled"]);
			settings.playDebugMode= (bool)ParseValue(result["playDebugMode"]);
			settings.maxPlayers = (int)ParseValue(result["maxPlayers"]);
		};

		StartCoroutine(LoadConfig(config, _configLoadedCallback));
	}

	void InitAbilityConfig()
	{
		string config = string.Empty;
		switch (serverType)
		{
		case ServerType.Dev:
			config = devAbilityConfig;
			break;
		case ServerType.Prod:
			config = prodAbilityConfig;
			break;
		}

		// Receives section name to (key to value) dictionaries from LoadAbilityConfig. The
		// sections "Rocket", "BlinkOrb", "Bomb", "Tornado", "HookConfig", "Teleport", "Shield" and
		// "Lightning" must each exist, and each must hold every key read below. Each ability gets
		// a new config object that is stored only once it is filled.
		Action<Dictionary<string, Dictionary<string, string>>> abilityConfigLoadedCallback = (result) => {

			//rocket
			var rocket = result["Rocket"];
			var rocketConfig = new RocketConfig();
			rocketConfig.speed = (float)ParseValue(rocket["speed"]);
			rocketConfig.timer = (float)ParseValue(rocket["timer"]);
			rocketConfig.fireRate = (float)ParseValue(rocket["fireRate"]);
			rocketConfig.ammo = (int)ParseValue(rocket["ammo"]);
			rocketConfig.explosionForce = (float)ParseValue(rocket["explosionForce"]);

			Singleton<SettingsManager>.Instance.abilitySettings.rocket = rocketConfig;

			//blinkOrb
			var blink = result["BlinkOrb"];
			var blinkConfig = new BlinkOrbConfig();
			blinkConfig.speed = (float)ParseValue(blink["speed"]);
			blinkConfig.timer = (float)ParseValue(blink["timer"]);
			blinkConfig.teleportationTimer = (float)ParseValue(blink["teleportationTimer"]);
			blinkConfig.ammo = (int)ParseValue(blink["ammo"]);
			blinkConfig.fireRate = (float)ParseValue(blink["fireRate"]);
			blinkConfig.explosionForce = (float)ParseValue(blink["explosionForce"]);
			blinkConfig.autoTeleportOnPlayer = (bool)ParseValue(blink["autoTeleportOnPlayer"]);
			blinkConfig.autoTeleportOnEnvironment = (bool)ParseValue(blink["autoTeleportOnEnvironment"]);

			Singleton<SettingsManager>.Instance.abilitySettings.blinkOrb = blinkConfig;

			//bomb
			var bomb = result["Bomb"];
			var bombConfig = new BombConfig();
			bombConfig.activationTimeDelay = (float)ParseValue(bomb["activationTimeDelay"]);
			bombConfig.timer = (float)ParseValue(bomb["timer"]);
			bombConfig.fireRate = (float)ParseValue(bomb["fireRate"]);
			bombConfig.ammo = (int)ParseValue(bomb["ammo"]);
			bombConfig.explosionForce = (float)ParseValue(bomb["explosionForce"]);
			bombConfig.ignoreCharacterVelocity = (bool)ParseValue(bomb["ignoreCharacterVelocity"]);
			bombConfig.enablePhysics = (bool)ParseValue(bomb["enablePhysics"]);

			bombConfig.sticky = (bool)ParseValue(bomb["sticky"]);
			// Builds the launch direction from two separate cells, so directionX "1.0" and
			// directionY "0.5" become Vector2(1, 0.5); both cells need a '.' to parse as floats.
			bombConfig.direction = new Vector2((float)ParseValue(bomb["directionX"]),(float)ParseValue(bomb["directionY"]));
			bombConfig.bounciness = (float)ParseValue(bomb["bounciness"]);
			bombConfig.friction = (float)ParseValue(bomb["friction"]);
			bombConfig.drag = (float)ParseValue(bomb["drag"]);
			bombConfig.angularDrag = (float)ParseValue(bomb["angularDrag"]);
			bombConfig.gravity = (float)ParseValue(bomb["gravity"]);

			Singleton<SettingsManager>.Instance.abilitySettings.bomb = bombConfig;

			//tornado
			var tornado = result["Tornado"];
			var tornadoConfig = new TornadoConfig();
			tornadoConfig.timer = (float)ParseValue(tornado["timer"]);
			tornadoConfig.fireRate = (float)ParseValue(tornado["fireRate"]);
			tornadoConfig.force = (float)ParseValue(tornado["force"]);
			tornadoConfig.speed = (float)ParseValue(tornado["speed"]);

			Singleton<SettingsManager>.Instance.abilitySettings.tornado = tornadoConfig;

			//hook
			var hook = result["HookConfig"];
			var hookConfig = new HookConfig();
			hookConfig.ammo = (int)ParseValue(hook["ammo"]);
			hookConfig.fireRate = (float)ParseValue(hook["fireRate"]);
			hookConfig.hookSpeed = (float)ParseValue(hook["hookSpeed"]);
			hookConfig.movementSpeed = (float)ParseValue(hook["movementSpeed"]);
			hookConfig.shootDistance = (float)ParseValue(hook["shootDistance"]);
			hookConfig.stopDistance = (float)ParseValue(hook["stopDistance"]);
			hookConfig.timer = (float)ParseValue(hook["timer"]);

			Singleton<SettingsManager>.Instance.abilitySettings.hook = hookConfig;

			//teleport
			var teleport = result["Teleport"];
			var teleportConfig = new TeleportConfig();
			// The sheet keys OffsetX and OffsetY map onto the XOffset and YOffset fields.
			teleportConfig.XOffset = (float)ParseValue(teleport["OffsetX"]);
			teleportConfig.YOffset = (float)ParseValue(teleport["OffsetY"]);

			Singleton<SettingsManager>.Instance.abilitySettings.teleport = teleportConfig;

			//shield
			var shield = result["Shield"];
			var shieldConfig = new ShieldConfig();
			shieldConfig.manaCost = (int)ParseValue(shield["manaCost"]);
			shieldConfig.timer = (float)ParseValue(shield["timer"]);
			shieldConfig.fireRate = (float)ParseValue(shield["fireRate"]);

			Singleton<SettingsManager>.Instance.abilitySettings.shield = shieldConfig;

			//lighinig
			var lightning = result["Lightning"];
			var lightningConfig = new LightningConfig();
			lightningConfig.timer = (float)ParseValue(lightning["timer"]);
			lightningConfig.speed = (float)ParseValue(lightning["speed"]);
			lightningConfig.attackDelay = (float)ParseValue(lightning["attackDelay"]);
			// The only whole-number field in the Lightning section, so this cell must not contain
			// a '.'.
			lightningConfig.lightningBotRefreshTimeout = (int)ParseValue(lightning["lightningBotRefreshTimeout"]);

			Singleton<SettingsManager>.Instance.abilitySettings.lightning = lightningConfig;


		};

		StartCoroutine(LoadAbilityConfig(config, abilityConfigLoadedCallback));
	}

	void InitCharacterConfig()
	{
		string config = string.Empty;
		switch(serverType)
		{
		case ServerType.Dev:
			config = devCharacterConfig;
			break;
		case ServerType.Prod:
			config = prodCharacterConfig;
			break;
		}

		_configLoadedCallback = (result) => { 

			Singleton<SettingsManager>.Instance.characterSettings.speed = (float)ParseValue(result["speed"]);

			Singleton<SettingsManager>.Instance.characterSettings.jumpForce = (float)ParseValue(result["jumpForce"]);
			Singleton<SettingsManager>.Instance.characterSettings.secondJumpForce = (float)ParseValue(result["secondJumpForce"]);
			Singleton<SettingsManager>.Instance.characterSettings.gravity = (float)ParseValue(result["gravity"]);
			Singleton<SettingsManager>.Instance.characterSettings.flipSpeed = (float)ParseValue(result["flipSpeed"]);

			Singleton<SettingsManager>.Instance.characterSettings.lifeCount = (int)ParseValue(result["lifeCount"]);
			Singleton<SettingsManager>.Instance.characterSettings.immortalityTime = (float)ParseValue(result["immortalityTime"]);

			Singleton<SettingsManager>.Instance.characterSettings.ManaCharges = (int)ParseValue(result["ManaCharges"]);
			Singleton<SettingsManager>.Instance.characterSettings.maxAbilities = (int)ParseValue(result["maxAbilities"]);

			Singleton<SettingsManager>.Instance.characterSettings.stamina = (float)ParseValue(result["stamina"]);
			Singleton<SettingsManager>.Instance.characterSettings.restoreStaminaPerSecond = (float)ParseValue(result["restoreStaminaPerSecond"]);
			Singleton<SettingsManager>.Instance.characterSettings.sprintAcceleration = (float)ParseValue(result["sprintAcceleration"]);
			Singleton<SettingsManager>.Instance.characterSettings.sprintStaminaCost = (float)ParseValue(result["sprintStaminaCost"]);
			Singleton<SettingsManager>.Instance.characterSettings.minStaminaToStartSprint = (float)ParseValue(result["minStaminaToStartSprint"]);
			Singleton<SettingsManager>.Instance.characterSettings.sprintSpeedLimit = (float)ParseValue(result["sprintSpeedLimit"]);
			Singleton<SettingsManager>.Instance.characterSettings.sprintInJump = (bool)ParseValue(result["sprintInJump"]);
			Singleton<SettingsManager>.Instance.characterSettings.isAlwaysSprint = (bool)ParseValue(result["isAlwaysSprint"]);

			Singleton<SettingsManager>.Instance.characterSettings.knockedOutTimeInSeconds = (float)ParseValue(result["knockedOutTimeInSeconds"]);
			Singleton<SettingsManager>.Instance.characterSettings.explosionFadeSpeed = (float)ParseValue(result["explosionFadeSpeed"]);

			Singleton<SettingsManager>.Instance.characterSettings.delayBeforeRun = (float)ParseValue(result["delayBeforeRun"]);

			Singleton<SettingsManager>.Instance.characterSettings.tackleJumpForce = (float)ParseValue(result["tackleJumpForce"]);
			Singleton<SettingsManager>.Instance.characterSettings.tacklingTimeInSeconds = (float)ParseValue(result["tacklingTimeInSeconds"]);
			Singleton<SettingsManager>.Instance.characterSettings.tackleSlidingDownAccelerationPerFrame = (float)ParseValue(result["tackleSlidingDownAccelerationPerFrame"]);

			Singleton<SettingsManager>.Instance.characterSettings.grabbingTheWallTime = (float)ParseValue(result["grabbingTheWallTime"]);
			Singleton<SettingsManager>.Instance.characterSettings.slidingDownAccelerationPerFrame = (float)ParseValue(result["slidingDownAccelerationPerFrame"]);

			Singleton<SettingsManager>.Instance.characterSettings.slopeSpeedAccelerationPerFrame = (float)ParseValue(result["slopeSpeedAccelerationPerFrame"]);
			Singleton<SettingsManager>.Instance.characterSettings.slopeSpeedAccelerationLimit = (float)ParseValue(result["slopeSpeedAccelerationLimit"]);

			Singleton<SettingsManager>.Instance.characterSettings.inertiaIncreaseSpeed = (float)ParseValue(result["inertiaIncreaseSpeed"]);
			Singleton<SettingsManager>.Instance.characterSettings.inertiaDecreaseSpeed = (float)ParseValue(result["inertiaDecreaseSpeed"]);
			Singleton<SettingsManager>.Instance.characterSettings.inertiaLimit = (float)ParseValue(result["inertiaLimit"]);

			Singleton<SettingsManager>.Instance.characterSettings.boostAcceleration = (float)ParseValue(result["boostAcceleration"]);
			Singleton<SettingsManager>.Instance.characterSettings.boostSpeedLimit = (float)ParseValue(result["boostSpeedLimit"]);
			Singleton<SettingsManager>.Instance.characterSettings.boostTime = (float)ParseValue(result["boostTime"]);

			// The bot flag is applied after the sheet values, so for a bot the three inertia
			// values are forced to zero whatever the sheet says, and sound and music are switched
			// off.
			Singleton<SettingsManager>.Instance.characterSettings.isAI = StartArgumentsHolder.isBot;

			if (StartArgumentsHolder.isBot)
			{
				Singleton<SettingsManager>.Instance.characterSettings.inertiaDecreaseSpeed = 0;
				Singleton<SettingsManager>.Instance.characterSettings.inertiaIncreaseSpeed = 0;
				Singleton<SettingsManager>.Instance.characterSettings.inertiaLimit = 0;

				PlayerInfoKeeper.sound = false;
				PlayerInfoKeeper.music = false;
			}
		
		};

		StartCoroutine(LoadConfig(config, _configLoadedCallback));
	}

	/// <summary>
	/// Downloads one sheet and keeps each row as a "key,value" pair. Rows with no comma, an empty
	/// key or an empty value are skipped, and columns after the second are ignored. A key that
	/// appears twice makes Dictionary.Add throw, so keys must be unique within a sheet.
	/// </summary>
	IEnumerator LoadConfig(string url, Action<Dictionary<string, string>> callback)
	{
		// Yielding the WWW object suspends the coroutine until the request finishes, so text and
		// error are ready on the next line.
		WWW www = new WWW(url + "&n=1");
		yield return www;


		// The rows are parsed even when the request failed; that dictionary is dropped below, and
		// the retry builds its own.
		var configLines = www.text.Split('\n');
		var config = new Dictionary<string, string>();

		for (int i = 0; i < configLines.Length; i++)
		{
			if (configLines[i].Length > 0)
			{
				// Splitting on every comma means a value holding a comma is cut at it:
				// "title,Hello, world" keeps "Hello" only.
				var arr = configLines[i].Split(',');
				if (arr.Length > 1)
				{
					//cut end char
					var key = arr[0];
					if (key.Length > 0)
					{
						var val = arr[1];
						if (val.Length > 0)
						{
							// Drops the line end left by splitting on '\n' alone. For example,
							// "speed,5.0\r" gives key "speed" and value "5.0". A value cell that
							// holds only the line end ends up empty and the row is skipped.
							val = val.TrimEnd('\r');
							if (val.Length > 0)
							{
								config.Add(key, val);
							}
						}
					}
				}
			}
		}

		// On error the loader logs, waits one frame and starts a fresh coroutine with the same url
		// and callback, then this one ends. There is no retry limit, so a failing URL is requested
		// once per frame until it succeeds, and the callback never runs before that.
		if (!string.IsNullOrEmpty(www.error))
		{
			GameLogger.WriteLog(www.error); 
			yield return null; 
			StartCoroutine(LoadConfig(url, callback));
		}
		else
		{
			callback(config);
		}
	}

	/// <summary>
	/// Reads a sheet made of sections. A row whose value cell holds only the line end, as in
	/// "Rocket,\r", opens the section named by its key, and the "key,value" rows after it go into
	/// that section until the next header.
	/// </summary>
	IEnumerator LoadAbilityConfig(string url, Action<Dictionary<string, Dictionary<string, string>>> callback)
	{
		WWW www = new WWW(url + "&n=1");
		yield return www;

		var configLines = www.text.Split('\n');
		var config = new Dictionary<string, Dictionary<string, string>>();
		// Starts empty, so the sheet's first usable row must be a section header; a plain value
		// row before any header finds no "" section and throws.
		string currentkey = string.Empty;

		for (int i = 0; i < configLines.Length; i++)
		{
			if (configLines[i].Length > 0)
			{
				//<key, val>
				var arr = configLines[i].Split(',');
				if (arr.Length > 1)
				{
					//cut end char
					var key = arr[0];
					if (key.Length > 0)
					{
						var val = arr[1];
						if (val.Length > 0)
						{
							// A header is told apart only after the trailing '\r' is cut. A header
							// row without that character has an empty value cell from the start
							// and is skipped, and its rows then fall into the previous section.
							val = val.TrimEnd('\r');
							if (val.Length > 0)
							{
								config[currentkey].Add(key, val);
							}
							// new section
							else
							{
								// Add throws if a section name repeats, so each ability name may
								// head only one section.
								currentkey = key;
								config.Add(currentkey, new Dictionary<string, string>());
							}
						}
					}
				}
			}
		}

		if (!string.IsNullOrEmpty(www.error))
		{
			GameLogger.WriteLog(www.error); 
			yield return null; 
			StartCoroutine(LoadAbilityConfig(url, callback));
		}
		else
		{
			callback(config);
		}
	}

	/// <summary>
	/// Downloads a single-column sheet and returns its lines as map names, in sheet order.
	/// </summary>
	IEnumerator LoadMapNames(string url, Action<List<string>> callback)
	{
		WWW www = new WWW(url + "&n=1");
		yield return www;
	
		var configLines = www.text.Split('\n');
		var mapNames = new List<string>();
	
		for (int i = 0; i < configLines.Length; i++)
		{
			// Keeps lines of two or more characters and skips a line that is exactly
			// "DocumentEnd". That test runs before the last character is cut, so a line that still
			// ends in '\r' does not match it.
			if (configLines[i].Length > 0 && configLines[i].Length > 1 && configLines[i] != "DocumentEnd")
			{
				// Drops each line's last character, taken to be the '\r' left by splitting on
				// '\n': "Forest\r" becomes "Forest". A final line without '\r' loses a real letter
				// instead.
				configLines[i] = configLines[i].Remove(configLines[i].Length - 1, 1);
				mapNames.Add(configLines[i]);
			}
		}

		if (!string.IsNullOrEmpty(www.error))
		{
			GameLogger.WriteLog(www.error); 
			yield return null; 
			StartCoroutine(LoadMapNames(url, callback));
		}
		else
		{
			callback(mapNames);
		}
	}

	/// <summary>
	/// Returns a boxed float, bool or int, and the caller's cast must name the same type. Casting a
	/// boxed int to float throws InvalidCastException. The type is chosen only by the text's shape,
	/// not by the field being filled.
	/// </summary>
	object ParseValue(string value)
	{
		// Any '.' marks a float, parsed as a double with the invariant culture, so "0.25" reads
		// the same on every device and becomes 0.25f.
		if (value.Contains("."))
		{
			return Convert.ToSingle(Convert.ToDouble(value, CultureInfo.InvariantCulture));
		}
		else if (value.Equals("TRUE", StringComparison.OrdinalIgnoreCase) || value.Equals("FALSE", StringComparison.OrdinalIgnoreCase))
		{
			// Reached only for TRUE or FALSE in any letter case, and Convert.ToBoolean ignores
			// case too, so "true" gives true.
			return Convert.ToBoolean(value);
		}
		else
		{
			// Everything else must be integer text; this call uses the current culture, and text
			// such as "abc" throws FormatException.
			return Convert.ToInt32(value);
		}
	}
}
