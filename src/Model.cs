/*
 * Model is a lazily created singleton that holds the player's saved progress (scores, money,
 * settings, shop skins, gift timer, total play time) alongside per-round state that is never
 * saved. init must run first: it applies the development overrides, sets the starting money,
 * builds the shop catalogue, then loads any save so that saved values overwrite those defaults.
 * Almost every mutator ends with saveData, which writes the singleton as JSON to PlayerPrefs and
 * also stores the Tutorial data under a second key. Tutorial step completion drives which shop
 * tier is offered, how long the free gift waits, and whether notifications are allowed.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System;

[Serializable]
public class Model
{
	/// <summary>
	/// Prefix shared by both PlayerPrefs keys, so "model" and "tutorial" are stored as SAVE_KEY +
	/// id.
	/// </summary>
	private const string SAVE_KEY = "save5";
	private const string SAVE_ID = "model";
	private const string TUTORIAL_SAVE_ID = "tutorial";

	/// <summary>
	/// Created on first access to inst; init is not called here and must be called separately.
	/// </summary>
	private static Model instance;

	public static Model inst
	{
		get
		{
			if (instance == null)
			{
				instance = new Model();
			}

			return instance;
		}
	}

	/// <summary>
	/// Epoch used by getCurrentTimestamp; as a private field without SerializeField it is not
	/// written by JsonUtility.
	/// </summary>
	private DateTime UNIX_START_TIME = new DateTime(1970, 1, 1, 0, 0, 0);

	public SystemLanguage selectedLanguage = SystemLanguage.Unknown;
	public int bestScore;
	public int oldBestScore;
	public List<ShopItemData> shopItems;
	public int money;
	public bool soundOn = true;
	public bool musicOn = true;
	public bool adsEnabled = true;
	public bool bannerAdsEnabled;
	public bool interstitialAdsEnabled = true;
	public bool forcedAdsEnabled = true;
	public int sessions;
	public int gamesPlayed;
	public bool gameServicesOn = true;
	public int platformGains;

	/// <summary>
	/// Both in milliseconds since the Unix epoch; 0 means the gift timer has never been started.
	/// </summary>
	public long freeGiftStartTimestamp;
	/// <summary>
	/// Wait length in seconds; getFreeGiftTimeLeft multiplies it by 1000.
	/// </summary>
	public long freeGiftTimeForWait;

	public ShopItemType lastUnlockedSkinType;
	public long gameTime;

	/// <summary>
	/// NonSerialized fields below are per-session or per-round state that JsonUtility skips, so
	/// they restart at defaults on every launch.
	/// </summary>
	[NonSerialized]
	public bool isInitialized;

	[NonSerialized]
	public int score;

	[NonSerialized]
	public int perfectMatches;

	[NonSerialized]
	public int perfectMatchesInARow;

	[NonSerialized]
	public int stepsInDerictionLeft;

	[NonSerialized]
	public int platformGainsOnRound;

	[NonSerialized]
	public float duration;

	[NonSerialized]
	public string currentPattern;

	[NonSerialized]
	public bool roundIsOver;

	[NonSerialized]
	public int gamesPlayedOnSession;

	[NonSerialized]
	public int adsWasNotShownCounter;

	[NonSerialized]
	public Dictionary<string, ShopItemData> shopItemsById;

	[NonSerialized]
	public bool reviveShown;

	[NonSerialized]
	public bool reviveUsed;

	/// <summary>
	/// Private fields are not written by JsonUtility either, so these also reset each launch.
	/// </summary>
	private float roundStartTimestamp;

	private long sessionGameTimeLastSaveTimestamp;

	/// <summary>
	/// Once set by resetGame, saveData writes nothing for the rest of the session, so the deleted
	/// keys stay deleted.
	/// </summary>
	private bool gameWasReseted;

	public void init()
	{
        // Overrides are written into Config before money is read from it, so START_MONEY = 0 takes
        // effect for a fresh save.
        if (Config.inst.DEV_MODE)
        {
            Config.inst.START_MONEY = 0;
            Config.inst.CRYSTAL_SPAWN_FREQUENCY = 5;
            Config.inst.SPAWN_CRYSTALS_AMOUNT = 1000;
            Config.inst.PERFECT_MOVE_SIZE = 0.5f;
        }

		// Default only; loadData replaces it with the saved amount when a save exists.
		money = Config.inst.START_MONEY;

		// The catalogue and its id lookup must exist before loading, because mergeShopItemsData
		// merges saved items into shopItemsById.
		generateShopData();
		loadData();

		// Captured after loading so the first round of a session compares against the saved best.
		oldBestScore = bestScore;
		sessions++;

		// Starts the play-time measurement used by updateSaveAndReturnGameTime at the moment of
		// launch.
		sessionGameTimeLastSaveTimestamp = getCurrentTimestamp();

		isInitialized = true;
	}

	public void switchSound()
	{
		soundOn = !soundOn;
		saveData();
	}
	public void switchMusic()
	{
		musicOn = !musicOn;
		saveData();
	}

	public void resetRound()
	{
		score = 0;
		perfectMatches = 0;
		perfectMatchesInARow = 0;
		stepsInDerictionLeft = 0;
		platformGainsOnRound = 0;
		roundStartTimestamp = Time.time;
		roundIsOver = false;
		reviveShown = false;
		reviveUsed = false;
	}

	/// <summary>
	/// Marks the round finished, records its length in seconds of Time.time, updates best and
	/// counters, then saves.
	/// </summary>
	public void roundOver()
	{
		roundIsOver = true;
		duration = Time.time - roundStartTimestamp;
		// Taken before bestScore is raised, so callers can detect a new record by comparing score
		// with oldBestScore.
		oldBestScore = bestScore;

		if (score > bestScore)
		{
			bestScore = score;
		}

		gamesPlayedOnSession++;
		gamesPlayed++;
		adsWasNotShownCounter++;

		// Starts the gift timer the first time the gift feature becomes active, for example when
		// gamesPlayed reaches the rounds restriction.
		if (isFreeGiftActive()
			&& freeGiftStartTimestamp == 0
			)
		{
			resetFreeGiftTimer();
		}

		saveData();
	}

	public void saveData()
	{
		if (gameWasReseted)
		{
			return;
		}

		// Serializes the static instance, not this, so the saved data always comes from the
		// singleton.
		string data = UnityEngine.JsonUtility.ToJson(instance);
		PlayerPrefs.SetString(SAVE_KEY + SAVE_ID, data);

        data = Tutorial.inst.getDataForSave();
        PlayerPrefs.SetString(SAVE_KEY + TUTORIAL_SAVE_ID, data);
    }

	private void loadData()
	{
		string loadedData = PlayerPrefs.GetString(SAVE_KEY + SAVE_ID);

		// PlayerPrefs.GetString returns an empty string for a missing key, so a first launch skips
		// merging and keeps the defaults.
		if (loadedData != null
			&& loadedData != string.Empty)
		{
			Model md = JsonUtility.FromJson<Model>(loadedData);
			mergeLoadedData(md);
		}

        loadedData = PlayerPrefs.GetString(SAVE_KEY + TUTORIAL_SAVE_ID);

        if (loadedData != null
            && loadedData != string.Empty)
        {
            Tutorial.inst.setDataFromSave(loadedData);
        }
    }

	/// <summary>
	/// Copies saved fields field by field instead of replacing the instance, so NonSerialized state
	/// and the generated catalogue remain in place.
	/// </summary>
	private void mergeLoadedData(Model data)
	{
		bestScore = data.bestScore;
		soundOn = data.soundOn;
		musicOn = data.musicOn;
		money = data.money;
		adsEnabled = data.adsEnabled;
		// A saved banner setting only survives while the config still allows banners.
		bannerAdsEnabled = data.bannerAdsEnabled && Config.inst.BANNER_ADS_ENABLED;
		forcedAdsEnabled = data.forcedAdsEnabled;
		interstitialAdsEnabled = data.interstitialAdsEnabled;
		sessions = data.sessions;
		gamesPlayed = data.gamesPlayed;
		gameServicesOn = data.gameServicesOn;

		platformGains = data.platformGains;
		selectedLanguage = data.selectedLanguage;
		freeGiftStartTimestamp = data.freeGiftStartTimestamp;
		freeGiftTimeForWait = data.freeGiftTimeForWait;
		lastUnlockedSkinType = data.lastUnlockedSkinType;
		gameTime = data.gameTime;

		// Runs last because it rebuilds shopItems from the catalogue built in generateShopData.
		mergeShopItemsData(data.shopItems);
	}

	/// <summary>
	/// Removes both saved keys and then blocks every later save, so in-memory values are not
	/// written back.
	/// </summary>
	public void resetGame()
	{
		PlayerPrefs.DeleteKey(SAVE_KEY + SAVE_ID);
        PlayerPrefs.DeleteKey(SAVE_KEY + TUTORIAL_SAVE_ID);
        gameWasReseted = true;
	}

	private void generateShopData()
	{
		// Default catalogue: the first entry of each type is the one created selected, the next is
		// created unlocked, and three per type carry the tier prices from Config.
		shopItems = new List<ShopItemData>() {
				new ShopItemData("010", ShopItemType.Sphere, false, true, true, true, -1),
				new ShopItemData("000", ShopItemType.Sphere, false, true, false, false, -1),
				new ShopItemData("014", ShopItemType.Sphere, false, false, false, false,  Config.inst.SHOP_ITEM_BALL_TIER1_PRICE),
				new ShopItemData("052", ShopItemType.Sphere, false, false, false, false,  Config.inst.SHOP_ITEM_BALL_TIER2_PRICE),
				new ShopItemData("034", ShopItemType.Sphere, false, false, false, false,  Config.inst.SHOP_ITEM_BALL_TIER3_PRICE),
				new ShopItemData("012", ShopItemType.Sphere, false, false, false, false, -1),
				new ShopItemData("001", ShopItemType.Sphere, false, false, false, false, -1),
				new ShopItemData("002", ShopItemType.Sphere, false, false, false, false, -1),
				new ShopItemData("003", ShopItemType.Sphere, false, false, false, false, -1),
				new ShopItemData("008", ShopItemType.Sphere, false, false, false, false, -1),
				new ShopItemData("016", ShopItemType.Sphere, false, false, false, false, -1),
				new ShopItemData("018", ShopItemType.Sphere, false, false, false, false, -1),
				new ShopItemData("020", ShopItemType.Sphere, false, false, false, false, -1),
				new ShopItemData("022", ShopItemType.Sphere, false, false, false, false, -1),
				new ShopItemData("024", ShopItemType.Sphere, false, false, false, false, -1),
				new ShopItemData("026", ShopItemType.Sphere, false, false, false, false, -1),
				new ShopItemData("028", ShopItemType.Sphere, false, false, false, false, -1),
				new ShopItemData("030", ShopItemType.Sphere, false, false, false, false, -1),
				new ShopItemData("036", ShopItemType.Sphere, false, false, false, false, -1),
				new ShopItemData("040", ShopItemType.Sphere, false, false, false, false, -1),
				new ShopItemData("044", ShopItemType.Sphere, false, false, false, false, -1),
				new ShopItemData("046", ShopItemType.Sphere, false, false, false, false, -1),
				new ShopItemData("048", ShopItemType.Sphere, false, false, false, false, -1),
				new ShopItemData("050", ShopItemType.Sphere, false, false, false, false, -1),
				new ShopItemData("054", ShopItemType.Sphere, false, false, false, false, -1),
				new ShopItemData("056", ShopItemType.Sphere, false, false, false, false, -1),
				new ShopItemData("058", ShopItemType.Sphere, false, false, false, false, -1),
				new ShopItemData("060", ShopItemType.Sphere, false, false, false, false, -1),
                new ShopItemData("062", ShopItemType.Sphere, false, false, false, false, -1),
                new ShopItemData("011", ShopItemType.Platform, false, true, true, true, -1),
				new ShopItemData("004", ShopItemType.Platform, false, true, false, false, -1),
				new ShopItemData("019", ShopItemType.Platform, false, false, false, false, Config.inst.SHOP_ITEM_PLATFORM_TIER1_PRICE),
				new ShopItemData("009", ShopItemType.Platform, false, false, false, false, Config.inst.SHOP_ITEM_PLATFORM_TIER2_PRICE),
				new ShopItemData("035", ShopItemType.Platform, false, false, false, false, Config.inst.SHOP_ITEM_PLATFORM_TIER3_PRICE),
				new ShopItemData("013", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("005", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("006", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("007", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("015", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("017", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("021", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("023", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("025", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("029", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("031", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("033", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("037", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("039", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("041", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("043", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("045", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("047", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("049", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("051", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("053", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("055", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("057", ShopItemType.Platform, false, false, false, false, -1),
				new ShopItemData("059", ShopItemType.Platform, false, false, false, false, -1),
			};

		shopItemsById = new Dictionary<string, ShopItemData>();

		for (int i = 0; i < shopItems.Count; i++)
		{
			ShopItemData sd = shopItems[i];
			// Dictionary.Add throws on a repeated id, so each id in this list must be unique.
			shopItemsById.Add(sd.id, sd);
		}
	}

	/// <summary>
	/// Keeps only the first selected item of each type in list order and clears the selected flag
	/// on the rest; for example, two selected spheres become one.
	/// </summary>
	private void fixShopData()
	{
		bool skinSphereIsSelected = false;
		bool skinPlatformIsSelected = false;

		for (int i = 0; i < shopItems.Count; i++)
		{
			ShopItemData sd = shopItems[i];

			if (sd.selected)
			{
				if (sd.type == ShopItemType.Sphere)
				{
					if (skinSphereIsSelected)
					{
						sd.selected = false;
					}
					else
					{
						skinSphereIsSelected = true;
					}
				}

				if (sd.type == ShopItemType.Platform)
				{
					if (skinPlatformIsSelected)
					{
						sd.selected = false;
					}
					else
					{
						skinPlatformIsSelected = true;
					}
				}

			}
		}
	}

	/// <summary>
	/// A saved item replaces the generated entry with the same id entirely, including price and
	/// flags, and saved ids absent from the catalogue are added.
	/// </summary>
	private void mergeShopItemsData(List<ShopItemData> loadedShopItems)
	{
		for (int i = 0; i < loadedShopItems.Count; i++)
		{
			ShopItemData sd = loadedShopItems[i];

			if (shopItemsById.ContainsKey(sd.id))
			{
				shopItemsById[sd.id] = sd;
			}
			else
			{
				shopItemsById.Add(sd.id, sd);
			}
		}
			
		// shopItems is refilled from the dictionary, so the list and the lookup hold the same
		// objects afterwards.
		shopItems.Clear();

		foreach (KeyValuePair<string, ShopItemData> entry in shopItemsById)
		{
			shopItems.Add(entry.Value);
		}
			
		fixShopData();
	}

	/// <summary>
	/// Buys an item only when money covers its price, records its type for skin tracking, may
	/// complete a matching tutorial tier step, then saves.
	/// </summary>
	public void unlockShopItem(ShopItemData targetItem)
	{
		if (money >= targetItem.price)
		{
			targetItem.unlocked = true;
			money -= targetItem.price;
			lastUnlockedSkinType = targetItem.type;

			string tutorStep = null;
			if (targetItem.type == ShopItemType.Sphere)
			{
                // The tier is recognised by price alone: an item whose price equals a tier price
                // and whose step is still open completes that step; the first matching branch
                // wins.
                if (targetItem.price == Config.inst.SHOP_ITEM_BALL_TIER1_PRICE && !Tutorial.inst.stepCompleted(Tutorial.STEP_BALL_SKIN_TIER1))
                {
                    tutorStep = Tutorial.STEP_BALL_SKIN_TIER1;
                }
                else if (targetItem.price == Config.inst.SHOP_ITEM_BALL_TIER2_PRICE && !Tutorial.inst.stepCompleted(Tutorial.STEP_BALL_SKIN_TIER2))
                {
                    tutorStep = Tutorial.STEP_BALL_SKIN_TIER2;
                }
                else if (targetItem.price == Config.inst.SHOP_ITEM_BALL_TIER3_PRICE && !Tutorial.inst.stepCompleted(Tutorial.STEP_BALL_SKIN_TIER3))
                {
                    tutorStep = Tutorial.STEP_BALL_SKIN_TIER3;
                }
                else if (targetItem.price == Config.inst.SHOP_ITEM_BALL_DEF_PRICE && !Tutorial.inst.stepCompleted(Tutorial.STEP_BALL_SKIN_DEF))
                {
                    tutorStep = Tutorial.STEP_BALL_SKIN_DEF;
                }
            }
			else
            {
                if (targetItem.price == Config.inst.SHOP_ITEM_PLATFORM_TIER1_PRICE && !Tutorial.inst.stepCompleted(Tutorial.STEP_PLATFORM_SKIN_TIER1))
                {
                    tutorStep = Tutorial.STEP_PLATFORM_SKIN_TIER1;
                }
                else if (targetItem.price == Config.inst.SHOP_ITEM_PLATFORM_TIER2_PRICE && !Tutorial.inst.stepCompleted(Tutorial.STEP_PLATFORM_SKIN_TIER2))
                {
                    tutorStep = Tutorial.STEP_PLATFORM_SKIN_TIER2;
                }
                else if (targetItem.price == Config.inst.SHOP_ITEM_PLATFORM_TIER3_PRICE && !Tutorial.inst.stepCompleted(Tutorial.STEP_PLATFORM_SKIN_TIER3))
                {
                    tutorStep = Tutorial.STEP_PLATFORM_SKIN_TIER3;
                }
                else if (targetItem.price == Config.inst.SHOP_ITEM_PLATFORM_DEF_PRICE && !Tutorial.inst.stepCompleted(Tutorial.STEP_PLATFORM_SKIN_DEF))
                {
                    tutorStep = Tutorial.STEP_PLATFORM_SKIN_DEF;
                }
            }

			if (tutorStep != null)
			{
				Tutorial.inst.setStep(tutorStep, true);
				// An analytics event is sent only when a tutorial step was actually completed by
				// this purchase.
				Stats.inst.sendUnityCustomEvent(Stats.TUTOR_STEP, new Dictionary<string, object>(){{ Stats.STEP, tutorStep }});
			}

			saveData();
		}
	}

	/// <summary>
	/// Swaps the selection flag between two items of the same type and saves.
	/// </summary>
	public void selectShopItem(ShopItemData newSelectedItem, ShopItemData oldSelectedItem)
	{
		oldSelectedItem.selected = false;
		newSelectedItem.selected = true;

		saveData();
	}

	public void selectShopItem(ShopItemData newSelectedItem)
	{
		// The item found here becomes the old selection whose flag is cleared.
		ShopItemData oldSelectedItem = findSelectedShopItem(newSelectedItem.type);

		selectShopItem(newSelectedItem, oldSelectedItem);
	}

	/// <summary>
	/// Returns the first selected item of the type, or null when none is selected.
	/// </summary>
	public ShopItemData findSelectedShopItem(ShopItemType type)
	{
		ShopItemData selectedShopItem = null;

		for (int i = 0; i < shopItems.Count; i++)
		{
			ShopItemData sd = shopItems[i];

			if (sd != null
				&& sd.type == type
				&& sd.selected
			   )
			{
				selectedShopItem = sd;
				break;
			}
		}

		return selectedShopItem;
	}

	/// <summary>
	/// ShopItemType.None means no type filter; only active, still locked items are returned.
	/// </summary>
	public List<ShopItemData> getLockedShopItems(ShopItemType type = ShopItemType.None)
	{
		List<ShopItemData> shopItemsList = new List<ShopItemData>();

		for (int i = 0; i < shopItems.Count; i++)
		{
			ShopItemData sd = shopItems[i];

			if (sd != null)
			{
				if (type == ShopItemType.None
					|| sd.type == type
				   )
				{
					if (!sd.unlocked
						&& sd.isActive
					   )
					{
						shopItemsList.Add(sd);
					}
				}
			}
		}

		return shopItemsList;
	}

	/// <summary>
	/// Counts active items of the type whether locked or not.
	/// </summary>
	public int getShopItemsCount(ShopItemType type = ShopItemType.None)
	{
		int cnt = 0;

		for (int i = 0; i < shopItems.Count; i++)
		{
			ShopItemData sd = shopItems[i];

			if (sd != null)
			{
				if (type == ShopItemType.None
					|| sd.type == type
				   )
				{
					if (sd.isActive)
					{
						cnt++;
					}
				}
			}
		}

		return cnt;
	}

	/// <summary>
	/// While a tier step of the type is still open, returns the first locked item priced at that
	/// tier, or null if none has that price; after all three tier steps, picks uniformly at random.
	/// </summary>
	public ShopItemData getRandomLockedShopItem(ShopItemType type)
	{
		List<ShopItemData> shopItemsList = getLockedShopItems(type);
		ShopItemData randomShopData = null;

		if (shopItemsList.Count > 0)
		{
			int priceInTutorial = -1;

			if (type == ShopItemType.Sphere)
			{
                if (!Tutorial.inst.stepCompleted(Tutorial.STEP_BALL_SKIN_TIER1))
                {
                    priceInTutorial = Config.inst.SHOP_ITEM_BALL_TIER1_PRICE;
                }
                else if (!Tutorial.inst.stepCompleted(Tutorial.STEP_BALL_SKIN_TIER2))
                {
                    priceInTutorial = Config.inst.SHOP_ITEM_BALL_TIER2_PRICE;
                }
                else if (!Tutorial.inst.stepCompleted(Tutorial.STEP_BALL_SKIN_TIER3))
                {
                    priceInTutorial = Config.inst.SHOP_ITEM_BALL_TIER3_PRICE;
                }
            }
			else
            {
                if (!Tutorial.inst.stepCompleted(Tutorial.STEP_PLATFORM_SKIN_TIER1))
                {
                    priceInTutorial = Config.inst.SHOP_ITEM_PLATFORM_TIER1_PRICE;
                }
                else if (!Tutorial.inst.stepCompleted(Tutorial.STEP_PLATFORM_SKIN_TIER2))
                {
                    priceInTutorial = Config.inst.SHOP_ITEM_PLATFORM_TIER2_PRICE;
                }
                else if (!Tutorial.inst.stepCompleted(Tutorial.STEP_PLATFORM_SKIN_TIER3))
                {
                    priceInTutorial = Config.inst.SHOP_ITEM_PLATFORM_TIER3_PRICE;
                }
            }

            // priceInTutorial stays -1 once all tier steps are done, which selects the random
            // branch.
            if (priceInTutorial > 0)
            {
                foreach (ShopItemData sd in shopItemsList)
                {
                    if (sd.price == priceInTutorial)
                    {
                        randomShopData = sd;
                        break;
                    }
                }
            }
            else
            {
                // The integer overload of Random.Range excludes the upper bound, so the index
                // always falls within the list.
                randomShopData = shopItemsList[UnityEngine.Random.Range(0, shopItemsList.Count)];
            }
		}

		return randomShopData;
	}

	public void addCrystals(int amount)
	{
		money += amount;
		saveData();
	}

	public void switchInterstitialAdsEnabled()
	{
		interstitialAdsEnabled = !interstitialAdsEnabled;
		saveData();
	}

	public void switchBannerAdsEnabled()
	{
		// Banners can only be turned on when the config allows them; turning them off always
		// succeeds.
		bannerAdsEnabled = !bannerAdsEnabled && Config.inst.BANNER_ADS_ENABLED;
		saveData();
	}

	/// <summary>
	/// Flips the forced-ads flag and makes banner and interstitial follow it, with banners still
	/// gated by the config.
	/// </summary>
	public void switchForcedAdsEnabled()
	{
		forcedAdsEnabled = !forcedAdsEnabled;
		bannerAdsEnabled = forcedAdsEnabled && Config.inst.BANNER_ADS_ENABLED;
		interstitialAdsEnabled = forcedAdsEnabled;
		saveData();
	}

	public void setForcedAdsEnabled(bool value)
	{
		forcedAdsEnabled = value;
		bannerAdsEnabled = value && Config.inst.BANNER_ADS_ENABLED;
		interstitialAdsEnabled = value;
		saveData();
	}

	public void switchGameServices()
	{
		gameServicesOn = !gameServicesOn;
		saveData();
	}

	public void forceOffGameServices()
	{
		gameServicesOn = false;
		saveData();
	}

	public void selectLanguage(SystemLanguage language)
	{
		selectedLanguage = language;
		saveData();
	}

	/// <summary>
	/// True once gamesPlayed is at least the restriction, for example from the fifth game if the
	/// restriction is 5.
	/// </summary>
	public bool isReviveActive()
	{
		return Config.inst.REVIVE_ENABLED
			&& !(gamesPlayed < Config.inst.REVIVE_ROUNDS_RESTRICTION)
			;
	}

	/// <summary>
	/// Platform and sphere skins use separate round thresholds, and tracking stops once no locked
	/// item of the type remains.
	/// </summary>
	public bool isSkinTrackingActive(ShopItemType type)
	{
		int roundsResttrictionValue = type == ShopItemType.Platform
			? Config.inst.PLATFORM_SKIN_TRACKING_ROUNDS_RESTRICTION
			: Config.inst.BALL_SKIN_TRACKING_ROUNDS_RESTRICTION
			;

		return Config.inst.SKIN_TRACKING_ENABLED
			&& gamesPlayed >= roundsResttrictionValue
			&& getLockedShopItems(type).Count > 0
			;
	}

	public bool isFreeGiftActive()
	{
		return Config.inst.FREE_GIFT_ENABLED
			&& !(gamesPlayed < Config.inst.FREE_GIFTS_ROUNDS_RESTRICTION)
			;
	}

	/// <summary>
	/// Gives the reward, completes the first open gift step, then restarts the timer; that order
	/// makes the next wait use the cooldown of the following step.
	/// </summary>
	public void claimFreeGift()
	{
		addCrystals(Config.inst.GIFT_REWARD);

        if (!Tutorial.inst.stepCompleted(Tutorial.STEP_GIFT_0))
        {
            Tutorial.inst.setStep(Tutorial.STEP_GIFT_0, true);
        }
        else if (!Tutorial.inst.stepCompleted(Tutorial.STEP_GIFT_1))
        {
            Tutorial.inst.setStep(Tutorial.STEP_GIFT_1, true);
        }
        else if (!Tutorial.inst.stepCompleted(Tutorial.STEP_GIFT_2))
        {
            Tutorial.inst.setStep(Tutorial.STEP_GIFT_2, true);
        }

		resetFreeGiftTimer();
	}

	/// <summary>
	/// Cooldown grows with gift progress: 0 before the first gift is claimed, then the first
	/// cooldown, then the second, then the default.
	/// </summary>
	public void resetFreeGiftTimer()
	{
		freeGiftStartTimestamp = getCurrentTimestamp();

        if (!Tutorial.inst.stepCompleted(Tutorial.STEP_GIFT_0))
        {
            freeGiftTimeForWait = 0;
        }
        else if (!Tutorial.inst.stepCompleted(Tutorial.STEP_GIFT_1))
        {
            freeGiftTimeForWait = Config.inst.GIFT_COOLDOWN_FIRST;
        }
        else if (!Tutorial.inst.stepCompleted(Tutorial.STEP_GIFT_2))
        {
            freeGiftTimeForWait = Config.inst.GIFT_COOLDOWN_SECOND;
        }
        else
        {
            freeGiftTimeForWait = Config.inst.GIFT_COOLDOWN_DEFAULT;
        }

		saveData();
	}

	/// <summary>
	/// Milliseconds until the gift is available, never negative; with a start of 1,000,000 ms and a
	/// wait of 60 s, at 1,030,000 ms it returns 30,000.
	/// </summary>
	public long getFreeGiftTimeLeft()
	{
		long currentTimestamp = getCurrentTimestamp();

		return Math.Max(0
			, freeGiftStartTimestamp + freeGiftTimeForWait * 1000 - currentTimestamp
		);
	}

	public long getCurrentTimestamp()
	{
		// Wall-clock UTC milliseconds since the Unix epoch, independent of Time.time.
		return (long)(DateTime.UtcNow - UNIX_START_TIME).TotalMilliseconds;
	}

	/// <summary>
	/// Formats milliseconds as mm:ss, or hh:mm:ss when at least one hour remains; 3,725,000 gives
	/// 01:02:05 and 65,000 gives 01:05.
	/// </summary>
	public string formatStringForTimer(long time)
	{
		// Convert to seconds
		long t = time/1000;
		long s = t % 60;
		long m = (t / 60) % 60;
		long h = t / 3600;
		StringBuilder timeText = new StringBuilder();
		// The text is built right to left by inserting at position 0, so seconds go in first.
		timeText.Insert(0, s.ToString());

		if (s < 10)
		{
			timeText.Insert(0, "0");
		}
		timeText.Insert(0, ":");

		timeText.Insert(0, m.ToString());
		if (m < 10)
		{
			timeText.Insert(0, "0");
		}

		if (h > 0)
		{
			timeText.Insert(0, ":");

			timeText.Insert(0, h.ToString());
			if (h < 10)
			{
				timeText.Insert(0, "0");
			}
		}

		return timeText.ToString();
	}

	/// <summary>
	/// Alternates the tracked skin type between Sphere and Platform; any other stored type becomes
	/// Sphere.
	/// </summary>
	public void switchTrackingSkinType()
	{
		lastUnlockedSkinType = lastUnlockedSkinType == ShopItemType.Sphere ? ShopItemType.Platform : ShopItemType.Sphere;

		saveData();
	}
		
	public bool isNotificationsActive()
	{
		// Notifications are allowed only after the second gift tutorial step is completed.
		return Config.inst.NOTIFICATIONS_ENABLED
			&& Tutorial.inst.stepCompleted(Tutorial.STEP_GIFT_1)
			;
	}

	/// <summary>
	/// Adds the wall-clock milliseconds since the last mark to the saved total play time and moves
	/// the mark forward, so each interval is counted only once.
	/// </summary>
	public long updateSaveAndReturnGameTime()
	{
		long currentTimestamp = getCurrentTimestamp();
		long timeDiff = currentTimestamp - sessionGameTimeLastSaveTimestamp;
		gameTime += timeDiff;
		sessionGameTimeLastSaveTimestamp = currentTimestamp;
		saveData();
		return gameTime;
	}

	/// <summary>
	/// Moves the mark to now without adding, so the time since the last mark is discarded from
	/// gameTime.
	/// </summary>
	public void fastforwardSessionGameTimeLastSaveTimestamp()
	{
		sessionGameTimeLastSaveTimestamp = getCurrentTimestamp();
		saveData();
	}
}
