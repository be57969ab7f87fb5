/*
 * Holds the game's tuning values as public fields on one MonoBehaviour, so they are edited in the
 * Unity Inspector and saved with the scene or prefab, and exposes that component through a static
 * reference set in Awake. Other code reads the values through Config.inst. This class neither
 * computes nor checks them, so ranges and units are only what the tooltips state. Header, Tooltip
 * and Space attributes only shape the Inspector layout. The one field excluded from serialization
 * holds runtime state rather than a tuned value.
 */
using UnityEngine;

public class Config : MonoBehaviour {

	/// <summary>
	/// Null until this component's Awake runs, so another script reading it in its own Awake may
	/// see null, depending on script execution order. If several Config components wake, the last
	/// one to run Awake is the one kept.
	/// </summary>
	public static Config inst;
	
	/// <summary>
	/// These flags are only stored here. Their effect lies wholly in the code that checks
	/// Config.inst.
	/// </summary>
	public bool DEV_MODE;
	public bool CHEAT_ACTIVATED;
	public bool SCREEN_LOGGER_ENABLED;

	/// <summary>
	/// Only stored here. This class does not apply it to Time.timeScale itself.
	/// </summary>
	[Tooltip("For testing in slow-mo")]
	public float GLOBAL_TIME_SCALE;


	/// <summary>
	/// Each killswitch bool in this group is paired with a rounds count that, per the tooltips,
	/// sets how many rounds must be played before the feature turns on.
	/// </summary>
	[Header("Features killswithces:")]
	[Tooltip("Revive killswitch")]
	public bool REVIVE_ENABLED;
	[Tooltip("Enable revive feature after X rounds played")]
	public int REVIVE_ROUNDS_RESTRICTION;
	
	[Tooltip("Enable rewarded videos after X rounds played")]
	public int REWARDED_VIDEO_RESTRICTION;

	
	[Tooltip("Free gift killswitch")]
	public bool FREE_GIFT_ENABLED;
	[Tooltip("Enable gifts feature after X rounds played")]
	public int FREE_GIFTS_ROUNDS_RESTRICTION;



	[Tooltip("Doubling gift for RV killswitch")]
	public bool DOUBLE_GIFT_REWARD_ENABLED;



	[Tooltip("Track if skin is ready for purchase")]
	public bool SKIN_TRACKING_ENABLED;

	[Tooltip("Enable platfroms skins availability tracking after X rounds played")]
	public int PLATFORM_SKIN_TRACKING_ROUNDS_RESTRICTION;

	[Tooltip("Enable balls skins availability tracking after X rounds played")]
	public int BALL_SKIN_TRACKING_ROUNDS_RESTRICTION;



	[Tooltip("Use notifications")]
	public bool NOTIFICATIONS_ENABLED;
	/// <summary>
	/// Declared as long rather than int, and measured in seconds per its tooltip.
	/// </summary>
	[Tooltip("Resend notification after X seconds")]
	public long NOTIFICATIONS_REPEAT_TIME;
	


	
	
	/// <summary>
	/// Prices are plain ints. Nothing here keeps tier prices in ascending order, so the Inspector
	/// values alone decide how they compare.
	/// </summary>
	[Header("Game balance:")]
	[Tooltip("Initial amount of money")]
	public int START_MONEY;

	[Tooltip("Default price for shop sphere items, crystals")]
	public int SHOP_ITEM_BALL_DEF_PRICE;
	[Tooltip("Tier1 price for shop sphere items, crystals")]
	public int SHOP_ITEM_BALL_TIER1_PRICE;
	[Tooltip("Tier2 price for shop sphere items, crystals")]
	public int SHOP_ITEM_BALL_TIER2_PRICE;
	[Tooltip("Tier3 price for shop sphere items, crystals")]
	public int SHOP_ITEM_BALL_TIER3_PRICE;
	
	[Tooltip("Default price for shop platform items,")]
	public int SHOP_ITEM_PLATFORM_DEF_PRICE;
	[Tooltip("Tier1 price for shop platform items,")]
	public int SHOP_ITEM_PLATFORM_TIER1_PRICE;
	[Tooltip("Tier2 price for shop platform items,")]
	public int SHOP_ITEM_PLATFORM_TIER2_PRICE;
	[Tooltip("Tier3 price for shop platform items,")]
	public int SHOP_ITEM_PLATFORM_TIER3_PRICE;
	
	/// <summary>
	/// Per the tooltip, this is an every-N-th-platform interval, and SPAWN_CRYSTALS_AMOUNT is how
	/// many crystals that platform gives.
	/// </summary>
	[Tooltip("On each *** platform we give some crystals to player")]
	public int CRYSTAL_SPAWN_FREQUENCY;
	[Tooltip("The amount of spawned crystals")]
	public int SPAWN_CRYSTALS_AMOUNT;
	
	
	
	
	/// <summary>
	/// All cooldowns in this group are whole seconds.
	/// </summary>
	[Header("Free gifts:")]
	[Tooltip("Time for 1 gift, seconds")]
	public int GIFT_COOLDOWN_FIRST;
	[Tooltip("Time for 2 gift, seconds")]
	public int GIFT_COOLDOWN_SECOND;
	[Tooltip("Time for 2 gift, seconds")]
	public int GIFT_COOLDOWN_DEFAULT;
	[Tooltip("Gifted rewar, crystals")]
	public int GIFT_REWARD;
	

	
	
	/// <summary>
	/// Both values are counts of rounds played, compared against progress elsewhere.
	/// </summary>
	[Header("Tutorials and promo order")]
	[Tooltip("Sing in to GP services and Game Center after such amount of rounds")]
	public int GAMES_TO_SERVICES;
	[Tooltip("Show first interstitial only after X rounds")]
	public int GAMES_TO_INTERSTITIAL;
	
	
	[Header("General gameplay params:")]

	[Tooltip("Percent of overlapping new platform over previous one")]
	public float NEW_PLATFORM_OVERLAP;

	[Tooltip("Trigger gain after this amount of perfect matches")]
	public int PERFECT_MATCHES_TO_GAIN;
	
	/// <summary>
	/// By the tooltip's rule, with PERFECT_MATCHES_TO_GAIN = 5 and this field set to 2, the sound
	/// starts once the perfect row reaches 5 - 2 = 3.
	/// </summary>
	[Tooltip("Play loose sound for perfect row >= (PERFECT_MATCHES_TO_GAIN - LOOSE_SOUND_MATCHES_TRIGGER) ")]
	public int LOOSE_SOUND_MATCHES_TRIGGER;
	
	[Tooltip("Decrease platform animation duration on gain")]
	public float DURATION_ACCELERATION_FROM_GAIN;
	
	[Tooltip("Increase platform scale on gain (not percent, exact value)")]
	public float PERFECT_MATCH_SCALE;
	
	[Tooltip("Max miss still enough to mark match as perfect")]
	public float PERFECT_MOVE_SIZE;
	
	[Tooltip("Default platfrom animation distance")]
	public float PLATFORM_ANIMATION_AREA_DEFAULT;
	
	[Tooltip("Platfrom animation distance in tutorial")]
	public float PLATFORM_ANIMATION_AREA_TUTORIAL;
	
	[Tooltip("Platform animation time for 1 iteration")]
	public float PLATFORM_ANIMATION_DURATION;
	
	/// <summary>
	/// Per the tooltips, the duration drops by the step after each platform but never below this
	/// floor. Starting at 2.0 with a step of 0.1 and a minimum of 1.0, it reaches the floor after
	/// 10 platforms.
	/// </summary>
	[Tooltip("Min duration value (represents max speed)")]
	public float PLATFORM_ANIMATION_DURATION_MIN;
	
	[Tooltip("Decrease animation duration after placing each new platform")]
	public float PLATFORM_ANIMATION_DURATION_STEP;
	
	[Tooltip("Don't let slicing platforms smaller than this size")]
	public float PLATFORM_MIN_SIZE;
	
	[Tooltip("If sphere is smaller, then it looks bad")]
	public float SPHERE_MIN_SIZE;
	
	[Tooltip("Bkg progression speed due stairs num")]
	public float BKG_LIFT_SPEED;
	
	[Tooltip("Seconds for revive button timer")]
	public int REVIVE_TIMER_SECONDS;

	/// <summary>
	/// Per the tooltip, with a highscore of 50 and this set to 5, the revive is offered once the
	/// score reaches 45.
	/// </summary>
	[Tooltip("Trigger revive if we reached score = Highscore - X")]
	public int REVIVE_TRIGGER_SCORE;
	
	
	
	
	[Header("Camera:")]
	[Tooltip("Zooming camera due platform scale, but not as 1:1")]
	public float CAMERA_ZOOM_RATE;
	
	[Tooltip("Time in seconds for camera following animation")]
	public float CAMERA_MOVE_TIME;
	
	[Tooltip("Camera rotation speed modificator")]
	public float CAMERA_ROTATION_SPEED;
	
	[Tooltip("Zoom out animation duration time on round over")]
	public float CAMERA_OUTZOOM_TIME;

	
	/// <summary>
	/// Fractions of the screen from 0 to 1, not pixels.
	/// </summary>
	[Header("Centering the final figure due screen size (0..1):")]
	public float VIEWPORT_TOP_MARGIN;
	public float VIEWPORT_BOTTOM_MARGIN;
	public float VIEWPORT_WIDTH_MARGIN;



	
	
	[Header("Parameters for cutting platform pieces")]
	public Vector3 PLATFORM_PIECE_Y_FORCE;

	/// <summary>
	/// Each min/max pair is read as a range. Nothing here makes min less than or equal to max.
	/// </summary>
	public float PLATFORM_PIECE_MIN_ROTATTION;
	public float PLATFORM_PIECE_MAX_ROTATTION;

	public float PLATFORM_PIECE_MIN_FORCE;
	public float PLATFORM_PIECE_MAX_FORCE;


	
	
	
	/// <summary>
	/// These are only starting sizes for the pools. How a pool grows past them is up to the code
	/// that uses these values.
	/// </summary>
	[Header("Pooling initial sizes")]
	public int PLATFORMS_POOL_SIZE;
	public int PLATFORM_PIECES_POOL_SIZE;
	public int PERFECT_EFFECT_POOL_SIZE;
	public int GAIN_EFFECT_POOL_SIZE;
	public int QUAD_EFFECT_POOL_SIZE;
	public int RUBY_POOL_SIZE;
	public int POPUPS_POOL_SIZE;

	
	[Header("Effects")]
	public float PERFECT_MATCH_EFFECT_DURATION;
	public float DIALOG_ANIMATION_TIME;
	
	
	
	[Header("Advertising")]

	public string HEYZAP_PUBLISHER_ID;

	/// <summary>
	/// ADS_ENABLED sits beside the banner and interstitial flags. How they combine is up to the
	/// code that reads them.
	/// </summary>
	public bool ADS_ENABLED;
	public bool BANNER_ADS_ENABLED;
	public bool INTERSTITIAL_ADS_ENABLED;
	/// <summary>
	/// A percent value, unlike the 0..1 fractions used for the viewport and message positions.
	/// </summary>
	public float BANNERS_HEIGHT; //in percent
	
	[Tooltip("Offer a rewarded video btn after each N-th round")]
	public int REWARDED_AD_OFFER_FREQUENCY;
	
	/// <summary>
	/// Both frequencies are round intervals. Per the tooltips, a value of 3 means every third
	/// round.
	/// </summary>
	[Tooltip("Show forced video ad after each N-th round")]
	public int INTERSTITIAL_AD_OFFER_FREQUENCY;
	
	public int VIDEO_AD_REWARD;
	
	
	
	
	[Header("Sounds")]
	[Tooltip("Main theme volume")]
	public float MAIN_THEME_VOLUME;
	[Tooltip("Crossfade effect duration on theme change")]
	public float CROSSFADE_DURATION;
	/// <summary>
	/// Counted in stairs, the same progress measure BKG_LIFT_SPEED is tied to.
	/// </summary>
	[Tooltip("Each X stairs theme will change to the next one")]
	public int THEME_CHANGE_FREQUENCY;
	
	
	[Header("URLs")]
	[Tooltip("Store URL")]
	public string ANDROID_URL;
	public string IOS_URL;
	[Tooltip("Short Store URL")]
	public string ANDROID_URL_SHORT;
	public string IOS_URL_SHORT;
	
	[Tooltip("Hashtags")]
	public string HASHTAG;
	

	/// <summary>
	/// Space(20) only adds a gap above this field in the Inspector.
	/// </summary>
	[Tooltip("Not a real animation, but a speed modifier")]
	[Space(20)]
	public float SPHERE_ANIMATION_SPEED;
	

	[Tooltip("Time for squeeze before jump")]
	public float SPHERE_SQUEEZE_IN_TIME;

	[Tooltip("Squeeze scale.y power 0..1")]
	public float SPHERE_SQUEEZE_IN_POWER;

	[Tooltip("Time for squeeze after jump")]
	public float SPHERE_SQUEEZE_OUT_TIME;

	[Tooltip("Squeeze scale.y power 0..1")]
	public float SPHERE_SQUEEZE_OUT_POWER;

	
	[Tooltip("[disabled] Squeeze reactin on platfrom position")]
	public float SPHERE_SQUEEZE_ON_IDLE;

	[Tooltip("[disabled] When start to squeezing on idle")]
	public float SPHERE_SQUEEZE_PRECISE;
	//************ Sphere rotation paras
	[Tooltip("Sphere rotation (degrees) range on jumps")]
	public float SPHERE_ROTATION_FROM;
	[Tooltip("Sphere rotation (degrees) range on jumps")]
	public float SPHERE_ROTATION_TO;
	

	
	//************ Tutorial
	[Tooltip("Keep in mind - this will be affected with timeScale")]
	public float TUTOR_SLOMO_DURATION;
	
	[Tooltip("0..1 percent on screen to put tutorial messages")]
	public float TUTOR_MESSAGES_POSITION;

	
	
	//***********************************FOR COLORING
	[Tooltip("Change platforms height while slicing or not")]
	public bool FIXED_HEIGHT;
	
	/// <summary>
	/// Per the tooltips, COLOR_PERIOD sets the gradient span between two colors. COLORS_COUNT and
	/// COLUMNS_IN_COLORS_TEX describe the layout of the color texture.
	/// </summary>
	[Tooltip("Platforms gradient between 2 colors")]
	public int COLOR_PERIOD;
	
	[Tooltip("Total platform's colors count")]
	public int COLORS_COUNT;
	[Tooltip("Number of columns in color texture")]
	public int COLUMNS_IN_COLORS_TEX;
	
	
	[Tooltip("Modifier affecting spawned ruby size")]
	public float RUBY_SIZE_COEFF;
	
	//*************************************SHOP
	[Tooltip("Each X seconds change random skin on shop sample")]
	public float SHOP_RANDOM_ROTATION_TIME; //second for random displaying of skins in shop
	

	[Tooltip("0..1 percent on screen to put 'restart' Text on bottom")]
	public float BOTTOM_MESSAGES_POSITION;
	

	//**********************************Notifications

	[Tooltip("Don't fire notifications after this hour")]
	public int NOTIFICATION_NIGHT_HOUR;
	/// <summary>
	/// Hours of the day. Per the tooltips, the two values bound a quiet window from the night hour
	/// to the morning hour.
	/// </summary>
	[Tooltip("Don't fire notifications before this hour")]
	public int NOTIFICATION_MORNING_HOUR;
	
	

	[Tooltip("[Obsolete] Min price for skin")]
	public int SHOP_ITEM_FIRST_PRICE;

	[Tooltip("[Obsolete] Middle price for skin")]
	public int SHOP_ITEM_SECOND_PRICE;


	
	
	/// <summary>
	/// Excluded from Unity serialization, so it never appears in the Inspector and starts at 0 on
	/// every load. It holds state that other code sets at run time.
	/// </summary>
	[System.NonSerialized]
	public float currentAnimationArea;

	
	
	/// <summary>
	/// Awake runs once when the component loads, before any Start, so scripts that read Config.inst
	/// from their Start find it already set.
	/// </summary>
	void Awake () {
		inst = this;
	}


}
