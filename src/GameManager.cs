/*
 * Runs the game loop for a single scene object. Awake starts the shared services, Start records
 * the sphere's starting scale and trail settings, and restart rebuilds a round from those recorded
 * values. Each Space or left-mouse press in Update asks the platforms manager to freeze the last
 * spawned platform. The round then either goes on, with the score rising and the sphere tweened
 * onto the frozen platform, or ends, sometimes after pausing on a revive offer. All motion is
 * LeanTween tweens on the sphere, its shell and its trail, and each animation method cancels the
 * tweens on those three objects before queuing new ones. Round state lives in Model.inst and in
 * the UIEnabled flag, which roundOver clears and which onSphereDead or the rewarded-video
 * callbacks set again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Shared instance used by other scripts; Awake assigns it only while it is still null.
	/// </summary>
	public static GameManager inst = null;
	/// <summary>
	/// Gates tap handling in Update. roundOver clears it so taps during the death animation do
	/// nothing; it is set again after the camera zoom-out delay in onSphereDead or by a
	/// rewarded-video callback.
	/// </summary>
	bool UIEnabled = true;

	public GameObject initialPlatform;
	public PlatformsManager platformsManager;
	public GameObject sphere;
	public GameObject sphereShell;
	public TrailRenderer sphereTrail;
	public CameraScript myCamera;
	public Light directionLight;

	/// <summary>
	/// Read once in Start, before restart changes the shell and trail; restart and the animations
	/// scale from these values, so they must be captured before the first restart.
	/// </summary>
	Vector3 sphereInitialScale;
	Quaternion sphereInitialRotation;
	float sphereTrailInitialSize;
	float sphereTrailInitialDuration;

	/// <summary>
	/// Set by onPreloaderCompleted; until then Update returns on any tap press.
	/// </summary>
	bool isPreloadingFinished = false;

	// Awake is called when the script instance is being loaded
	void Awake()
	{
		// Only the first GameManager becomes inst; a later one still runs the rest of Awake but
		// does not replace the reference.
		if (inst == null)
		{
			inst = this;
		}
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Application.targetFrameRate = 60;
		}

		// LeanTween is initialised before anything in the scene can start a tween.
		LeanTween.init ();

		initScreenLogger();

		// Model is initialised before Ads and GameServices because the next check reads
		// gameServicesOn from it.
		Model.inst.init ();
		Ads.inst.init ();

		// Game services start only when enabled in the model and the device reports some network
		// reachability; otherwise GameServices stays uninitialised, which the Android branches of
		// OnApplicationFocus and OnApplicationQuit check for.
		if (Model.inst.gameServicesOn && (Application.internetReachability != NetworkReachability.NotReachable)) {
			GameServices.inst.init ();
		}

		// With multi-touch off, Update only has to look at the first touch.
		Input.multiTouchEnabled = false;
	}

	void initScreenLogger() {
		// When the on-screen logger is enabled in config, it starts hidden and its object is
		// deactivated.
		if (Config.inst.SCREEN_LOGGER_ENABLED) {
			AClockworkBerry.ScreenLogger.Instance.ShowLog = false;
			AClockworkBerry.ScreenLogger.Instance.gameObject.SetActive(false);
		}
	}

	// Use this for initialization
	void Start () {
		// Global speed-up or slow-down of scaled time, taken from config before the first round is
		// built.
		Time.timeScale = Config.inst.GLOBAL_TIME_SCALE;

		UIManager.inst.init();

		// Captured after UIManager init and before restart, which overwrites the shell scale and
		// the trail width and time.
		sphereInitialScale = sphereShell.transform.localScale;
		sphereInitialRotation = sphereShell.transform.localRotation;
		sphereTrailInitialSize = sphereTrail.startWidth;
		sphereTrailInitialDuration = sphereTrail.time;

		doFakeTouch();

		// The enter-game tutorial step and its stats event happen once; later launches see the
		// step completed and skip both.
		if (!Tutorial.inst.stepCompleted (Tutorial.STEP_ENTER_GAME)) {
			Tutorial.inst.setStep (Tutorial.STEP_ENTER_GAME, true);
			Stats.inst.sendUnityCustomEvent (Stats.TUTOR_STEP, new Dictionary<string, object>() {
				{Stats.STEP, Tutorial.STEP_ENTER_GAME}
			});
		}

		restart ();
	}

	/// <summary>
	/// Sends a synthetic pointer-enter, submit, pointer-down and pointer-up, in that order, through
	/// the current EventSystem; only handlers on this GameObject receive them.
	/// </summary>
	void doFakeTouch() {
			PointerEventData fakeEventData = new PointerEventData(EventSystem.current);

			ExecuteEvents.Execute(gameObject, fakeEventData, ExecuteEvents.pointerEnterHandler);
			ExecuteEvents.Execute(gameObject, fakeEventData, ExecuteEvents.submitHandler);
			ExecuteEvents.Execute(gameObject, fakeEventData, ExecuteEvents.pointerDownHandler);
			ExecuteEvents.Execute(gameObject, fakeEventData, ExecuteEvents.pointerUpHandler);
	}
	
	/// <summary>
	/// Resets the model round, randomises the first platform's orientation, applies skins, picks
	/// the spawn pattern, resets the platforms, and puts the sphere and trail back on the first
	/// platform. The camera is then reset before the first new platform is spawned and the camera
	/// moved to it.
	/// </summary>
	void restart() {
		Model.inst.resetRound ();
			
		// Each choice is a coin flip: Random.value above 0.5 picks horizontal (and negative side),
		// otherwise vertical (and positive side).
		initialPlatform.GetComponent<Platform>().direction = Random.value > 0.5f ? Platform.DIRECTION_HORISONTAL : Platform.DIRECTION_VERTICAL;
		initialPlatform.GetComponent<Platform>().side = Random.value > 0.5f ? Platform.SIDE_NEGATIVE : Platform.SIDE_POSITIVE;

		// Forced on the first game of the session so the materials and sphere rotation are applied
		// even if the shared materials already match.
		updateSkins (Model.inst.gamesPlayedOnSession == 0);

		UIManager.inst.shopScreen.clearNewlyOpenedSkins ();

		platformsManager.paintPlatform (initialPlatform);

		// Patterns cycle through SpawnPattern.PATTERNS. The first entry is used when none is set
		// yet or the start tutorial step is pending; otherwise the next index wraps around. For
		// example, with 3 patterns and the current one at index 2, (2+1)%3 gives 0. A pattern not
		// found in the array gives IndexOf -1, which also leads to index 0.
		if (Model.inst.currentPattern == null || !Tutorial.inst.stepCompleted(Tutorial.STEP_START)) {
			Model.inst.currentPattern = SpawnPattern.PATTERNS [0];
		} else {
			Model.inst.currentPattern = SpawnPattern.PATTERNS [(System.Array.IndexOf(SpawnPattern.PATTERNS, Model.inst.currentPattern) + 1) % SpawnPattern.PATTERNS.Length];
		}
		Debug.Log ("pattern: " + Model.inst.currentPattern);

		platformsManager.reset ();

		sphereShell.SetActive (true);
		// Tweens left from the previous round are cancelled so they cannot move the sphere after
		// it is repositioned below.
		LeanTween.cancel (sphere);
		LeanTween.cancel (sphereShell);

		sphereShell.transform.localScale = sphereInitialScale;
		sphere.transform.localRotation = UIManager.inst.shopScreen.actualSphereItem.sampleSphere.transform.localRotation;

		// Sets the sphere on top of the first platform: the platform centre plus half the platform
		// height plus half the sphere height. A platform at y 0 with height 1 and a sphere 0.5
		// high gives y 0.75. It uses the scale just restored above.
		sphereShell.transform.localPosition = new Vector3 (initialPlatform.transform.localPosition.x, initialPlatform.transform.localPosition.y + initialPlatform.transform.localScale.y / 2 + sphereShell.transform.localScale.y / 2, initialPlatform.transform.localPosition.z);

		LeanTween.cancel (sphereTrail.gameObject);
		// The trail starts where the shell is, so it draws no streak from its old place.
		sphereTrail.gameObject.transform.localPosition = sphereShell.transform.localPosition;

		sphereTrail.startWidth = sphereTrailInitialSize;
		sphereTrail.time = sphereTrailInitialDuration;

		myCamera.reset ();

		UIManager.inst.gameScreen.resetGameScreen ();

		platformsManager.spawnPlatform (false);
		myCamera.moveCamera ();

		// Later games change the theme at restart; the first game of a session changes it at score
		// 1 in continueGame.
		if (Model.inst.gamesPlayedOnSession > 0) {
			SoundManager.inst.changeTheme (true, -1);
		}
	}

	void Update() {
		if (Input.GetKeyDown (KeyCode.Space) || Input.GetKeyDown (KeyCode.Mouse0)) {
            if (!isPreloadingFinished) {
                return;
            }

			// -1 is the pointer id passed to IsPointerOverGameObject when the press comes from the
			// mouse or Space rather than a touch.
			int fingerId = -1;
			Vector2 inputPos;
			bool inputPress = false;
			// When touches exist, the position and press state come from the first touch, and a
			// press counts only in its Began phase.
			if (Input.touches.Length > 0) {
				fingerId = Input.touches[0].fingerId;
				inputPos = Input.touches[0].position;
				inputPress = Input.touches [0].phase == TouchPhase.Began;
			} else {
				// Space acts as a tap at the screen centre, so the Android bottom-strip check
				// below never rejects it.
				if (Input.GetKeyDown(KeyCode.Space)) {
					inputPos = new Vector2 (Screen.width / 2, Screen.height / 2);
				} else {
					inputPos = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
				}
				inputPress = true;
			}

            // A press over a UI object is ignored. A touch not in its Began phase skips the UI
            // test and is handled as a tap.
            if (!inputPress || !EventSystem.current.IsPointerOverGameObject(fingerId)) {
                
                // On Android, taps in the bottom 5% of the screen are dropped; on a
                // 1920-pixel-tall screen that is y below 96.
                if(Application.platform == RuntimePlatform.Android && inputPos.y < Screen.height * 0.05f) {
                    return;
                }

				// Tap priority: an open revive panel means the offer is declined and the round
				// ends; a finished round restarts; otherwise the tap plays a move.
				if (UIEnabled && !UIManager.inst.gameScreen.isShopTutorActive()) {					
					if (UIManager.inst.gameScreen.revivePanel.gameObject.activeSelf) {
						UIManager.inst.gameScreen.revivePanel.hide (true);
						roundOver ();
					} else {
						if (Model.inst.roundIsOver) {
							restart ();
						} else {
							UIManager.inst.gameScreen.onTap ();

							bool freezePassed = false;
							// The freeze is attempted only when more than one platform exists; a
							// true result ends the round and false continues it.
							if (platformsManager.platforms.Count > 1) {
								freezePassed = platformsManager.freezeLastSpawned ();
							}

							if (freezePassed) {
								// A revive is offered only once per round, with ads enabled in
								// both config and model, revive active, the offer not already
								// showing, and a score of at least half the best. With a best of
								// 20, for example, the score must be 10 or more.
								if (!Model.inst.reviveUsed && Config.inst.ADS_ENABLED && Model.inst.adsEnabled && Model.inst.isReviveActive () && !Model.inst.reviveShown && Model.inst.score >= Model.inst.bestScore / 2) {
									roundOverButCanRevive ();
								} else {
									roundOver ();
								}

								// The match sound plays whether the round ends or a revive is
								// offered.
								SoundManager.inst.playSimpleMatch ();
							} else {
								continueGame ();
							}
						}
					}
				}
			}
		} else if (Input.GetKeyDown (KeyCode.S)) {
			ScreenShooter.inst.SaveScreenShots ();
		} else if (Input.GetKeyDown (KeyCode.Escape)) {
			UIManager.inst.onBackButtonPressed ();
		}
	}

	/// <summary>
	/// The score is increased first, so the crystal, theme and ruby checks all see the new value.
	/// With CRYSTAL_SPAWN_FREQUENCY 10, crystals are added at score 10, and at score 9 a ruby is
	/// spawned because 9+1 is a multiple of 10.
	/// </summary>
	void continueGame(bool fromRevive = false) {
		updateScores ();

		if (Model.inst.score % Config.inst.CRYSTAL_SPAWN_FREQUENCY == 0) {
			Model.inst.addCrystals (Config.inst.SPAWN_CRYSTALS_AMOUNT);
		}

		// The theme changes at score 1 in the first game of a session, and at every multiple of
		// THEME_CHANGE_FREQUENCY in any game.
		if ((Model.inst.gamesPlayedOnSession == 0 && Model.inst.score == 1) || (Model.inst.score % Config.inst.THEME_CHANGE_FREQUENCY == 0)) {
			SoundManager.inst.changeTheme (true, -1);
		}

		platformsManager.spawnPlatform (false);
        if ((Model.inst.score + 1) % Config.inst.CRYSTAL_SPAWN_FREQUENCY == 0) {
            platformsManager.spawnRuby();
        }
		myCamera.moveCamera ();

		// After a revive the sphere uses the shorter landing animation instead of the full hop.
		if (!fromRevive) {
			animateSphere ();		
		} else {			
			sphereReviveAnimation ();
		}
	}

	/// <summary>
	/// Clearing reviveShown and setting reviveUsed prevents a second offer this round (Update
	/// requires !reviveUsed). It also makes a later death take the full-jump branch of
	/// playSphereDeathAnimation.
	/// </summary>
	void reviveGame() {
		Model.inst.reviveShown = false;
		Model.inst.reviveUsed = true;

		continueGame (true);
	}

	public void updateScores() {
		Model.inst.score ++;

		UIManager.inst.gameScreen.updateScores ();
	}

	/// <summary>
	/// Moves the sphere from wherever the revive wait left it onto the last frozen platform. It has
	/// no arc and no rotation, runs at a quarter of the computed time, and ends with the landing
	/// squash.
	/// </summary>
	void sphereReviveAnimation() {
        LeanTween.cancel(sphere);
		LeanTween.cancel (sphereShell);
		LeanTween.cancel (sphereTrail.gameObject);
				
		GameObject freezedPlatform = platformsManager.getLastFreezedPlatform(0);
		GameObject lastSpawnedPlatform = platformsManager.getLastSpawnedPlatform();

		// Base hop time scaled by how the current platform animation duration compares to the
		// configured one. For example, speed 0.5, current 0.8 and configured 1.0 give 0.4.
		float sphereTime = Config.inst.SPHERE_ANIMATION_SPEED * (platformsManager.platformAnimationDuration / Config.inst.PLATFORM_ANIMATION_DURATION);
		float dist = Vector3.Distance (sphereShell.transform.localPosition, freezedPlatform.transform.localPosition);

		// The weight goes from 0.17 for a zero-height platform to 1 for one as tall as the first;
		// Mathf.Lerp clamps the ratio to 0..1. The time is then multiplied by distance over (first
		// platform width × 0.75), divided by the weight. With a height ratio of 0.5 the weight is
		// 0.585; with dist 1.5 and width 2 the factor is 1.0 / 0.585 ≈ 1.71.
		float lerpValue = Mathf.Lerp (0.17f, 1.0f, (freezedPlatform.transform.localScale.y / initialPlatform.transform.localScale.y));
		sphereTime *= (dist / initialPlatform.transform.localScale.x / 0.75f) / lerpValue;
		sphereTime *= 1.0f / 4;

		// The target size follows the height ratio of the last spawned platform, or of the frozen
		// one if nothing is spawned. A y below SPHERE_MIN_SIZE is replaced by a uniform
		// minimum-size vector.
		float finalScale = lastSpawnedPlatform != null ? (lastSpawnedPlatform.transform.localScale.y) / (initialPlatform.transform.localScale.y) : 
			(freezedPlatform.transform.localScale.y) / (initialPlatform.transform.localScale.y);
		Vector3 newSphereScale = sphereInitialScale * finalScale;
		if (newSphereScale.y < Config.inst.SPHERE_MIN_SIZE) {
			newSphereScale = Config.inst.SPHERE_MIN_SIZE * Vector3.one;
		}
		sphereShell.transform.localScale = newSphereScale;

		// Landing height: the top of the frozen platform plus half the new sphere height.
		float ySphere = freezedPlatform.transform.localPosition.y + freezedPlatform.transform.localScale.y / 2 + newSphereScale.y / 2;

		LeanTween.moveLocalX(sphereShell, freezedPlatform.transform.localPosition.x, sphereTime);
		LeanTween.moveLocalZ(sphereShell, freezedPlatform.transform.localPosition.z, sphereTime);

		// Only the vertical move eases in; X and Z use LeanTween's default easing over the same
		// time.
		LeanTween.moveLocalY(sphereShell, ySphere, sphereTime).setEase(LeanTweenType.easeInCubic);

		sphereTrail.startWidth = sphereTrailInitialSize * finalScale;
		// Trail lifetime uses the same distance and height factor as the flight time, then the
		// same quarter.
		sphereTrail.time = sphereTrailInitialDuration * (dist / initialPlatform.transform.localScale.x / 0.75f) / lerpValue;
		sphereTrail.time *= 1.0f / 4;
		LeanTween.moveLocalX(sphereTrail.gameObject, freezedPlatform.transform.localPosition.x, sphereTime);
		LeanTween.moveLocalZ(sphereTrail.gameObject, freezedPlatform.transform.localPosition.z, sphereTime);
		LeanTween.moveLocalY(sphereTrail.gameObject, ySphere, sphereTime).setEase(LeanTweenType.easeInCubic);

		float squeezePreTime = Config.inst.SPHERE_SQUEEZE_OUT_TIME;
		float squeezePreValue = Config.inst.SPHERE_SQUEEZE_OUT_POWER;

        // The landing squash starts once the flight ends. The first half flattens y by
        // SQUEEZE_OUT_POWER and lowers the centre by half that amount so the bottom stays on the
        // platform; the second half restores both. With power 0.2 and y 1, y goes to 0.8 and the
        // centre drops 0.1.
        LeanTween.scaleY(sphereShell, newSphereScale.y * (1 - squeezePreValue), squeezePreTime / 2).setDelay(sphereTime);
		LeanTween.moveLocalY(sphereShell, ySphere - sphereShell.transform.localScale.y * squeezePreValue / 2, squeezePreTime / 2).setDelay(sphereTime);

        LeanTween.scaleY(sphereShell, newSphereScale.y, squeezePreTime / 2).setDelay(sphereTime + squeezePreTime / 2);
		LeanTween.moveLocalY(sphereShell, ySphere, squeezePreTime / 2).setDelay(sphereTime + squeezePreTime / 2);
	}

	/// <summary>
	/// Normal hop after a successful freeze. The sphere snaps onto the frozen platform before last
	/// (index 1) and is sized for the landing platform. It then stretches, arcs to the newest
	/// frozen platform (index 0) while rotating randomly and growing to the next size, and squashes
	/// on landing. A ruby check is queued near the end of the flight.
	/// </summary>
	public void animateSphere() {
		GameObject freezedPlatform, lastSpawnedPlatform, freezedPlatformBeforeLast;

		float sphereTime = Config.inst.SPHERE_ANIMATION_SPEED * (platformsManager.platformAnimationDuration / Config.inst.PLATFORM_ANIMATION_DURATION);

		float squeezeInTime = Config.inst.SPHERE_SQUEEZE_IN_TIME;
		float squeezeInValue = Config.inst.SPHERE_SQUEEZE_IN_POWER;

		float squeezeOutTime = Config.inst.SPHERE_SQUEEZE_OUT_TIME;
		float squeezeOutValue = Config.inst.SPHERE_SQUEEZE_OUT_POWER;

		freezedPlatform = platformsManager.getLastFreezedPlatform(0);
		lastSpawnedPlatform = platformsManager.getLastSpawnedPlatform();

		LeanTween.cancel(sphere);
		LeanTween.cancel (sphereShell);
		LeanTween.cancel (sphereTrail.gameObject);

		// Needs at least two frozen platforms; index 1 is the start and index 0 the landing
		// target.
		freezedPlatformBeforeLast = platformsManager.getLastFreezedPlatform(1);
		Vector3 t = freezedPlatformBeforeLast.transform.localPosition;
		t.y += freezedPlatformBeforeLast.transform.localScale.y / 2 + sphereShell.transform.localScale.y / 2;		
		sphereShell.transform.localPosition = t;

		// Start size matches the landing platform's height ratio; with an initial sphere of 0.5
		// and a ratio of 0.6 this gives 0.3, raised to SPHERE_MIN_SIZE if smaller.
		Vector3 scaleToFrom = sphereInitialScale * (freezedPlatform.transform.localScale.y / initialPlatform.transform.localScale.y);
		if (scaleToFrom.y < Config.inst.SPHERE_MIN_SIZE) {
			scaleToFrom = Config.inst.SPHERE_MIN_SIZE * Vector3.one;
		}
		sphereShell.transform.localScale = scaleToFrom;

		float finalScale = lastSpawnedPlatform != null ? (lastSpawnedPlatform.transform.localScale.y) / (initialPlatform.transform.localScale.y) : 
			(freezedPlatform.transform.localScale.y) / (initialPlatform.transform.localScale.y);
		Vector3 newSphereScale = sphereInitialScale * finalScale;
		if (newSphereScale.y < Config.inst.SPHERE_MIN_SIZE) {
			newSphereScale = Config.inst.SPHERE_MIN_SIZE * Vector3.one;
		}

		float dist = Vector3.Distance (sphereShell.transform.localPosition, freezedPlatform.transform.localPosition);

		// The arc peak rises above the landing height by the full start-to-target distance, so
		// longer hops arc higher.
		float bump = dist;
		float lerpValue = Mathf.Lerp (0.17f, 1.0f, (freezedPlatform.transform.localScale.y / initialPlatform.transform.localScale.y));
		sphereTime *= (dist / initialPlatform.transform.localScale.x / 0.75f) / lerpValue;

		// Growth to the next size waits for the squeeze-in stretch to finish.
		LeanTween.scale(sphereShell, newSphereScale, sphereTime).setDelay(squeezeInTime);
		sphereTrail.startWidth = sphereTrailInitialSize * finalScale;
		sphereTrail.time = sphereTrailInitialDuration * (dist / initialPlatform.transform.localScale.x / 0.75f) / lerpValue;

		Vector3 rotateDir = new Vector3 (Random.Range (-1.0f, 1.0f), Random.Range (-1.0f, 1.0f), Random.Range (-1.0f, 1.0f));
		// Each rotation-axis component is random in -1..1, and the angle is random between the
		// configured bounds.
		LeanTween.rotateAroundLocal (sphere, rotateDir, Random.Range (Config.inst.SPHERE_ROTATION_FROM, Config.inst.SPHERE_ROTATION_TO), sphereTime).setDelay (squeezeInTime);

		float ySphere = freezedPlatform.transform.localPosition.y + freezedPlatform.transform.localScale.y / 2 + newSphereScale.y / 2;

		// The stretch starts at once, raising y by SQUEEZE_IN_POWER (0.1 turns 0.3 into 0.33),
		// while the move tweens also start at once.
		LeanTween.scaleY(sphereShell, sphereShell.transform.localScale.y * (1 + squeezeInValue), squeezeInTime);
		
		LeanTween.moveLocalX(sphereShell, freezedPlatform.transform.localPosition.x, sphereTime);
		LeanTween.moveLocalZ(sphereShell, freezedPlatform.transform.localPosition.z, sphereTime);
		
		// The vertical path has two halves: up to the peak with ease-out, then, after half the
		// time, down to the landing height with ease-in.
		LeanTween.moveLocalY(sphereShell, ySphere + bump, sphereTime / 2).setEase(LeanTweenType.easeOutCubic);
		LeanTween.moveLocalY(sphereShell, ySphere, sphereTime / 2).setDelay(sphereTime / 2).setEase(LeanTweenType.easeInCubic);

		LeanTween.moveLocalX(sphereTrail.gameObject, freezedPlatform.transform.localPosition.x, sphereTime);
		LeanTween.moveLocalZ(sphereTrail.gameObject, freezedPlatform.transform.localPosition.z, sphereTime);
		
		LeanTween.moveLocalY(sphereTrail.gameObject, ySphere + bump, sphereTime / 2).setEase(LeanTweenType.easeOutCubic);
		LeanTween.moveLocalY(sphereTrail.gameObject, ySphere, sphereTime / 2).setDelay(sphereTime / 2).setEase(LeanTweenType.easeInCubic);
		
		float squeezePreTime = squeezeOutTime;
		float squeezePreValue = squeezeOutValue;
		float delayPreAfter = sphereTime;

		// Same landing squash as in sphereReviveAnimation, timed from the end of the flight.
		LeanTween.scaleY(sphereShell, newSphereScale.y * (1 - squeezePreValue), squeezePreTime / 2).setDelay(delayPreAfter);
		LeanTween.moveLocalY(sphereShell, ySphere - sphereShell.transform.localScale.y * squeezePreValue / 2, squeezePreTime / 2).setDelay(delayPreAfter);

		LeanTween.scaleY(sphereShell, newSphereScale.y, squeezePreTime / 2).setDelay(delayPreAfter + squeezePreTime / 2);
		LeanTween.moveLocalY(sphereShell, ySphere, squeezePreTime / 2).setDelay(delayPreAfter + squeezePreTime / 2);

		// The ruby is checked at 90% of the flight, just before the sphere lands.
		LeanTween.delayedCall(0.9f * sphereTime, checkAndConsumeRubyOrNote);
	}

	/// <summary>
	/// Plays while the revive panel waits. It predicts where the missed platform would have sat
	/// next to the last frozen one, then lifts the sphere toward a point above it over the revive
	/// timer length and eases its rotation back to the shop sample's angles. It never comes down;
	/// playSphereDeathAnimation later drops it from wherever it is.
	/// </summary>
	public void playSphereReviveWaitAnimation() {		
		Platform platform = platformsManager.missedPlatform.GetComponent<Platform>();

		float sphereTime = Config.inst.SPHERE_ANIMATION_SPEED * (platformsManager.platformAnimationDuration / Config.inst.PLATFORM_ANIMATION_DURATION);

		float squeezeInTime = Config.inst.SPHERE_SQUEEZE_IN_TIME;
		float squeezeInValue = Config.inst.SPHERE_SQUEEZE_IN_POWER;

		LeanTween.cancel(sphere);
		LeanTween.cancel (sphereShell);
		LeanTween.cancel (sphereTrail.gameObject);

		GameObject freezedPlatformBeforeLast = platformsManager.getLastFreezedPlatform(0);

		Vector3 missedPlatformSize = platform.gameObject.transform.localScale;

		Vector3 nextPos = freezedPlatformBeforeLast.transform.localPosition;

		// The side value multiplies the missed platform's size on the axis of travel: z unless the
		// direction is vertical, x when it is. A side of -1 with size z 2 moves the target 2 back
		// along z.
		if (platform.direction != Platform.DIRECTION_VERTICAL) {
			nextPos.z += platform.side * missedPlatformSize.z;
		} else {
			nextPos.x += platform.side * missedPlatformSize.x;
		}

		// With FIXED_HEIGHT the rise per step is the first platform's height rather than the
		// missed platform's.
		float nextPlatformHeight = Config.inst.FIXED_HEIGHT ? initialPlatform.transform.localScale.y : missedPlatformSize.y;
		nextPos.y += nextPlatformHeight;
			
		Vector3 t = freezedPlatformBeforeLast.transform.localPosition;
		t.y += freezedPlatformBeforeLast.transform.localScale.y / 2 + sphereShell.transform.localScale.y / 2;		
		sphereShell.transform.localPosition = t;
		sphereTrail.gameObject.transform.localPosition = t;

		Vector3 scaleToFrom = sphereInitialScale * (missedPlatformSize.y / initialPlatform.transform.localScale.y);
		if (scaleToFrom.y < Config.inst.SPHERE_MIN_SIZE) {
			scaleToFrom = Config.inst.SPHERE_MIN_SIZE * Vector3.one;
		}
		sphereShell.transform.localScale = scaleToFrom;

		float finalScale = (missedPlatformSize.y) / (initialPlatform.transform.localScale.y);
		Vector3 newSphereScale = sphereInitialScale * finalScale;
		if (newSphereScale.y < Config.inst.SPHERE_MIN_SIZE) {
			newSphereScale = Config.inst.SPHERE_MIN_SIZE * Vector3.one;
		}

		float dist = Vector3.Distance (sphereShell.transform.localPosition, nextPos);

		// The duration becomes the revive timer length, replacing the hop time computed above.
		sphereTime = Config.inst.REVIVE_TIMER_SECONDS;

		LeanTween.scale(sphereShell, newSphereScale, sphereTime).setDelay (squeezeInTime);
		sphereTrail.startWidth = sphereTrailInitialSize * finalScale;
		// Trail lifetime is the initial duration times the timer seconds.
		sphereTrail.time = sphereTrailInitialDuration * Config.inst.REVIVE_TIMER_SECONDS;

		LeanTween.rotateLocal (sphere, UIManager.inst.shopScreen.actualSphereItem.sampleSphere.transform.localEulerAngles, Config.inst.REVIVE_TIMER_SECONDS).setDelay(squeezeInTime).setEaseInOutCirc();

		float ySphere = nextPos.y + missedPlatformSize.y / 2 + newSphereScale.y / 2;

		LeanTween.scaleY(sphereShell, sphereShell.transform.localScale.y * (1 + squeezeInValue), squeezeInTime);

		LeanTween.moveLocalX(sphereShell, nextPos.x, sphereTime).setEase(LeanTweenType.easeOutCubic);
		LeanTween.moveLocalZ(sphereShell, nextPos.z, sphereTime).setEase(LeanTweenType.easeOutCubic);

		// The sphere only climbs here, to the predicted landing height plus the distance.
		LeanTween.moveLocalY(sphereShell, ySphere + dist, sphereTime).setEase(LeanTweenType.easeOutCubic);

		LeanTween.moveLocalX(sphereTrail.gameObject, nextPos.x, sphereTime).setEase(LeanTweenType.easeOutCubic);
		LeanTween.moveLocalZ(sphereTrail.gameObject, nextPos.z, sphereTime).setEase(LeanTweenType.easeOutCubic);

        LeanTween.moveLocalY(sphereTrail.gameObject, ySphere + dist, sphereTime).setEase(LeanTweenType.easeOutCubic);
	}

	/// <summary>
	/// Death animation after a miss. With no pending revive offer, the sphere makes a half-length
	/// jump toward the missed spot, pauses 0.4 s, then drops. When a revive was shown and declined,
	/// it drops at once from the height the wait animation reached. A sound is queued in both
	/// cases, and onSphereDead runs when the drop ends.
	/// </summary>
	public void playSphereDeathAnimation() {		
		Platform platform = platformsManager.missedPlatform.GetComponent<Platform>();
		GameObject freezedPlatformBeforeLast;

		float sphereTime = Config.inst.SPHERE_ANIMATION_SPEED * (platformsManager.platformAnimationDuration / Config.inst.PLATFORM_ANIMATION_DURATION);

		float squeezeInTime = Config.inst.SPHERE_SQUEEZE_IN_TIME;
		float squeezeInValue = Config.inst.SPHERE_SQUEEZE_IN_POWER;

		float delayPreAfter, ySphere;
		// The full jump runs when no revive offer is pending: either it was never shown, or it was
		// used and reviveGame cleared reviveShown.
		if (!Model.inst.reviveShown || Model.inst.reviveUsed) {
			LeanTween.cancel(sphere);
			LeanTween.cancel (sphereShell);
			LeanTween.cancel (sphereTrail.gameObject);

			freezedPlatformBeforeLast = platformsManager.getLastFreezedPlatform(0);

			Vector3 missedPlatformSize = platform.gameObject.transform.localScale;

			Vector3 nextPos = freezedPlatformBeforeLast.transform.localPosition;

			if (platform.direction != Platform.DIRECTION_VERTICAL) {
				nextPos.z += platform.side * missedPlatformSize.z;
			} else {
				nextPos.x += platform.side * missedPlatformSize.x;
			}

			float nextPlatformHeight = Config.inst.FIXED_HEIGHT ? initialPlatform.transform.localScale.y : missedPlatformSize.y;
			nextPos.y += nextPlatformHeight;

			Vector3 t = freezedPlatformBeforeLast.transform.localPosition;
			t.y += freezedPlatformBeforeLast.transform.localScale.y / 2 + sphereShell.transform.localScale.y / 2;		
			sphereShell.transform.localPosition = t;

			Vector3 scaleToFrom = sphereInitialScale * (missedPlatformSize.y / initialPlatform.transform.localScale.y);
			if (scaleToFrom.y < Config.inst.SPHERE_MIN_SIZE) {
				scaleToFrom = Config.inst.SPHERE_MIN_SIZE * Vector3.one;
			}
			sphereShell.transform.localScale = scaleToFrom;

			float finalScale = (missedPlatformSize.y) / (initialPlatform.transform.localScale.y);
			Vector3 newSphereScale = sphereInitialScale * finalScale;
			if (newSphereScale.y < Config.inst.SPHERE_MIN_SIZE) {
				newSphereScale = Config.inst.SPHERE_MIN_SIZE * Vector3.one;
			}

			float dist = Vector3.Distance (sphereShell.transform.localPosition, nextPos);

			float lerpValue = Mathf.Lerp (0.17f, 1.0f, (missedPlatformSize.y / initialPlatform.transform.localScale.y));
			sphereTime *= (dist / initialPlatform.transform.localScale.x / 0.75f) / lerpValue;

			LeanTween.scale(sphereShell, newSphereScale, sphereTime).setDelay(squeezeInTime);
			sphereTrail.startWidth = sphereTrailInitialSize * finalScale;
			sphereTrail.time = sphereTrailInitialDuration * (dist / initialPlatform.transform.localScale.x / 0.75f) / lerpValue;


			Vector3 rotateDir = new Vector3 (Random.Range (-0.5f, 0.5f), Random.Range (-0.5f, 0.5f), Random.Range (-0.5f, 0.5f));

			delayPreAfter = 0.4f;
			// Rotation back to the sample sphere's angles lasts half the flight plus half the 0.4
			// s pause.
			LeanTween.rotateLocal (sphere, UIManager.inst.shopScreen.actualSphereItem.sampleSphere.transform.localEulerAngles, sphereTime / 2 + delayPreAfter / 2).setDelay(squeezeInTime).setEaseInOutCirc();

			ySphere = nextPos.y + missedPlatformSize.y / 2 + newSphereScale.y / 2;

			LeanTween.scaleY(sphereShell, sphereShell.transform.localScale.y * (1 + squeezeInValue), squeezeInTime);

			// The jump covers only the rising half of the hop; the drop below replaces the
			// descent.
			LeanTween.moveLocalX(sphereShell, nextPos.x, sphereTime / 2);
			LeanTween.moveLocalZ(sphereShell, nextPos.z, sphereTime / 2);

			LeanTween.moveLocalY(sphereShell, ySphere + dist, sphereTime / 2).setEase(LeanTweenType.easeOutCubic);

			LeanTween.moveLocalX(sphereTrail.gameObject, nextPos.x, sphereTime / 2);
			LeanTween.moveLocalZ(sphereTrail.gameObject, nextPos.z, sphereTime / 2);

			LeanTween.moveLocalY(sphereTrail.gameObject, ySphere + dist, sphereTime / 2).setEase(LeanTweenType.easeOutCubic);
		} else {
			LeanTween.cancel(sphere);
			LeanTween.cancel (sphereShell);
			LeanTween.cancel (sphereTrail.gameObject);

			sphereTrail.time = sphereTrailInitialDuration;

			ySphere = sphereShell.transform.localPosition.y;			
		
			delayPreAfter = 0.0f;
		}
		
		float outTime = 0.25f;
		
		// The drop goes half the screen height in local units (960 on a 1920-pixel screen) and
		// starts after half the flight plus the pause. In the fall-only branch, sphereTime is the
		// unscaled base value.
		LeanTween.moveLocalY(sphereShell, ySphere - Screen.height / 2f, outTime).setDelay(sphereTime / 2 + delayPreAfter).setEaseInCubic();
		LeanTween.moveLocalY(sphereTrail.gameObject, ySphere - Screen.height / 2f, outTime).setDelay(sphereTime / 2 + delayPreAfter).setEaseInCubic();

		if (Model.inst.bestScore > Model.inst.oldBestScore) {
			// The sound fires 40% of the way into the pause. The positive sound plays when
			// bestScore exceeds oldBestScore.
			LeanTween.delayedCall (sphereShell, sphereTime / 2 + 2 * delayPreAfter / 5, () => {
				SoundManager.inst.play (SoundManager.ROUND_OVER_POSITIVE);
			});
		} else {
			LeanTween.delayedCall (sphereShell, sphereTime / 2 + 2 * delayPreAfter / 5, () => {
				SoundManager.inst.play (SoundManager.ROUND_OVER);
			});
		}
		
		// These delayed calls are tied to sphereShell, so LeanTween.cancel on the shell, as in
		// restart and the animation methods, also drops them.
		LeanTween.delayedCall (sphereShell, sphereTime / 2 + delayPreAfter + outTime, onSphereDead);		
	}

	/// <summary>
	/// Hides the sphere and starts the camera's round-over motion. After twice the zoom-out time it
	/// re-enables taps and shows the gift and skin buttons that are active. After the same delay
	/// again it may show an interstitial ad.
	/// </summary>
	void onSphereDead() {
		sphereShell.SetActive(false);

		myCamera.onRoundOver ();

		LeanTween.delayedCall (Config.inst.CAMERA_OUTZOOM_TIME * 2.0f, () => {
			enableUI (true);
			if (Model.inst.isFreeGiftActive()) {
				UIManager.inst.gameScreen.giftButton.show (true);
			}

			if (Model.inst.isSkinTrackingActive(ShopItemType.Sphere)) {
				UIManager.inst.gameScreen.sphereSkinButton.show (true);
			}

			if (Model.inst.isSkinTrackingActive(ShopItemType.Platform)) {
				UIManager.inst.gameScreen.platformSkinButton.show (true);
			}

			// An interstitial needs ads and interstitials enabled in config, the skipped-ad
			// counter at or above the offer frequency, and all three model ad flags on; showing
			// one resets the counter.
			if (Config.inst.ADS_ENABLED && Config.inst.INTERSTITIAL_ADS_ENABLED && Model.inst.adsWasNotShownCounter >= Config.inst.INTERSTITIAL_AD_OFFER_FREQUENCY && Model.inst.adsEnabled && Model.inst.interstitialAdsEnabled && Model.inst.forcedAdsEnabled) {
				LeanTween.delayedCall (Config.inst.CAMERA_OUTZOOM_TIME * 2.0f, () => {
					Ads.inst.show (AdType.Interstitial);
					Model.inst.adsWasNotShownCounter = 0;
				});
			} 
		});
	}

	/// <summary>
	/// Skipped when the round ended during the flight. The currency tab is refreshed on the scores
	/// where continueGame adds crystals.
	/// </summary>
	void checkAndConsumeRubyOrNote() {
		if (!Model.inst.roundIsOver) {
			platformsManager.checkAndConsumeRuby ();

			if (Model.inst.score % Config.inst.CRYSTAL_SPAWN_FREQUENCY == 0) {
				UIManager.inst.gameScreen.updateCurrencyTab (true);
			}
		}
	}

	/// <summary>
	/// The round is not ended here and UIEnabled stays true, so the next tap hides the panel and
	/// calls roundOver. Watching the video calls reviveGame instead.
	/// </summary>
	public void roundOverButCanRevive() {
		Model.inst.reviveShown = true;
		UIManager.inst.gameScreen.revivePanel.show (true);

		playSphereReviveWaitAnimation ();
	}

	/// <summary>
	/// Taps are disabled before anything else so a tap cannot restart during the death animation.
	/// The model closes the round, then stats and game services are updated. A rewarded offer or
	/// the start-text move follows, then the theme change, then the death animation.
	/// </summary>
	public void roundOver() {
		enableUI (false);

		Model.inst.roundOver();
		UIManager.inst.gameScreen.onRoundOver ();

        Stats.inst.sendUnityCustomEvent(Stats.ROUND_COMPLETED, new Dictionary<string, object> {
            {Stats.SCORE, Model.inst.score},
            {Stats.PERFECT_MATHCES, Model.inst.perfectMatches},
            {Stats.PLATFORM_GAINS, Model.inst.platformGainsOnRound},
			{Stats.DURATION, (int)Model.inst.duration},
			{Stats.REVIVE_USED, Model.inst.reviveUsed}
        });

		// Checked after Model.inst.roundOver, comparing the round score with the stored best.
		if (Model.inst.score == Model.inst.bestScore) {
			Stats.inst.sendUnityCustomEvent (Stats.HIGH_SCORED, new Dictionary<string, object> {
				{Stats.BEST_SCORE, Model.inst.bestScore},
				{Stats.REVIVE_USED, Model.inst.reviveUsed}
			});
		}

		GameServices.inst.sendScore (Model.inst.bestScore);
		GameServices.inst.updateAchievements ();

		bool rewardedVideoIsShown = false;
		// The rewarded offer appears exactly when gamesPlayed equals the restriction, and
		// afterwards whenever the skipped-ad counter is a multiple of the offer frequency, zero
		// included. With restriction 3 and frequency 2: game 3 always offers, and a later game
		// offers with counter 4 but not with counter 3.
		if (Model.inst.gamesPlayed == Config.inst.REWARDED_VIDEO_RESTRICTION || (Model.inst.gamesPlayed > Config.inst.REWARDED_VIDEO_RESTRICTION && Model.inst.adsWasNotShownCounter % Config.inst.REWARDED_AD_OFFER_FREQUENCY == 0)) {						
			if (Config.inst.ADS_ENABLED && Model.inst.adsEnabled) {
				UIManager.inst.gameScreen.rewardedVideoPanel.show (Config.inst.VIDEO_AD_REWARD, true);
                rewardedVideoIsShown = true;
			}
		}
        
        if(!rewardedVideoIsShown) {
            UIManager.inst.gameScreen.moveStartTextDown();
		}
		
		SoundManager.inst.changeTheme (true, 0);

		playSphereDeathAnimation ();		
	}

	public void enableUI(bool value) {
		UIEnabled = value;
	}

	/// <summary>
	/// A tutorial message shows for a perfect freeze while the perfect step is pending. It also
	/// shows for a perfect freeze with a long enough streak and the scale not at maximum while the
	/// gain step is pending, or for a non-perfect freeze while the split step is pending. The
	/// perfect flag picks the message.
	/// </summary>
	public void checkTutorOnFreeze(bool perfect, bool maxScale) {
		if ((!Tutorial.inst.stepCompleted(Tutorial.STEP_PERFECT) && perfect) || 
			(!Tutorial.inst.stepCompleted(Tutorial.STEP_GAIN) && perfect && Model.inst.perfectMatchesInARow >= Config.inst.PERFECT_MATCHES_TO_GAIN && !maxScale) ||
			(!Tutorial.inst.stepCompleted(Tutorial.STEP_SPLIT) && !perfect)) {
			UIManager.inst.gameScreen.showTutorMessage (perfect);
		}
	}

	/// <summary>
	/// Refreshes the shop's current skins, then copies its sample materials onto the sphere and
	/// platforms. Shared-material references are compared, so nothing changes unless a skin differs
	/// or forced is true. The sphere also takes the sample's world rotation.
	/// </summary>
	public void updateSkins(bool forced = false) {
		UIManager.inst.shopScreen.updateActualSkins ();
		Material ballMaterial = UIManager.inst.shopScreen.sampleSphere.GetComponent<MeshRenderer> ().sharedMaterial;
		Material platformMaterial = UIManager.inst.shopScreen.samplePlatform.GetComponent<MeshRenderer> ().sharedMaterial;

		if (forced || sphere.GetComponent<MeshRenderer> ().sharedMaterial != ballMaterial) {
			sphere.GetComponent<MeshRenderer> ().sharedMaterial = ballMaterial;
			sphere.transform.rotation = UIManager.inst.shopScreen.sampleSphere.transform.rotation;
		}

		if (forced || initialPlatform.GetComponent<MeshRenderer> ().sharedMaterial != platformMaterial) {
			platformsManager.changeSkin(platformMaterial);
		}
	}

	/// <summary>
	/// Coins pay VIDEO_AD_REWARD and a double gift pays GIFT_REWARD, each with a reward message; a
	/// revive reward continues the round through reviveGame. A stats event is sent for any type
	/// other than None.
	/// </summary>
	public void onRewardedVideoWatched() {
		enableUI (true);

		Model.inst.adsWasNotShownCounter = 0;

		if (Ads.inst.lastInvokedRewardType == RewardType.Coins || Ads.inst.lastInvokedRewardType == RewardType.DoubleGift) {
			int rewardAmount;
			if (Ads.inst.lastInvokedRewardType == RewardType.Coins) {
				rewardAmount = Config.inst.VIDEO_AD_REWARD;
			} else {
				rewardAmount = Config.inst.GIFT_REWARD;
			}

			Model.inst.addCrystals (rewardAmount);

			UIManager.inst.rewardMessage.show (rewardAmount, null, null);
		} else if (Ads.inst.lastInvokedRewardType == RewardType.Revive) {
			reviveGame ();
		}

		if (Ads.inst.lastInvokedRewardType != RewardType.None) {
			Stats.inst.sendUnityCustomEvent (Stats.RV_COMPLETE, new Dictionary<string, object> {
				{Stats.TYPE, Ads.inst.lastInvokedRewardType.ToString()}
			});
		}
	}

    /// <summary>
    /// Shows the incomplete-video message. A cancelled revive ends the round; any other cancelled
    /// reward only resets the skipped-ad counter. The reward type is then cleared.
    /// </summary>
    public void onRewardedVideoCanceled() {
        enableUI(true);

		UIManager.inst.simpleMessage.show (Localization.inst.getText ("oops"), Localization.inst.getText ("video_incomplete"), null, -1);
		if (Ads.inst.lastInvokedRewardType == RewardType.Revive) {
			roundOver ();
		} else {
			Model.inst.adsWasNotShownCounter = 0;
		}
		
		Ads.inst.lastInvokedRewardType = RewardType.None;
    }

    /// <summary>
    /// Like the cancel path, but the skipped-ad counter is left as it is.
    /// </summary>
    public void onRewardedVideoFailed() {
        enableUI(true);

		UIManager.inst.simpleMessage.show (Localization.inst.getText ("oops"), Localization.inst.getText ("rewarded_ad_error"), null, -1);
		if (Ads.inst.lastInvokedRewardType == RewardType.Revive) {
			roundOver ();
		}
		
		Ads.inst.lastInvokedRewardType = RewardType.None;
	}

    /// <summary>
    /// On Android this asks the current activity to move its task to the back, and any exception
    /// falls back to Application.Quit; other platforms quit directly.
    /// </summary>
    public void minimizeApp() {
        if (Application.platform == RuntimePlatform.Android) {
            try {
                using (AndroidJavaClass unity = new AndroidJavaClass
                ("com.unity3d.player.UnityPlayer"))
                using (AndroidJavaObject activity = unity.GetStatic<AndroidJavaObject>
                ("currentActivity")) {
                    activity.Call<bool>("moveTaskToBack", true);
                }
            } catch (System.Exception) {
                Application.Quit();
            }
        } else {
			Application.Quit ();
        }
	}

	/// <summary>
	/// Unblocks taps in Update, shows the gift and skin buttons that are active, and records the
	/// preloader tutorial step and its stats event once.
	/// </summary>
	public void onPreloaderCompleted() {
		isPreloadingFinished = true;

		if (Model.inst.isFreeGiftActive ()) {
			UIManager.inst.gameScreen.giftButton.show (true);
		}

		if (Model.inst.isSkinTrackingActive (ShopItemType.Sphere)) {
			UIManager.inst.gameScreen.sphereSkinButton.show (true);
		}

		if (Model.inst.isSkinTrackingActive (ShopItemType.Platform)) {
			UIManager.inst.gameScreen.platformSkinButton.show (true);
		}

		if (!Tutorial.inst.stepCompleted (Tutorial.STEP_FINISH_PRELOADER)) {
			Tutorial.inst.setStep (Tutorial.STEP_FINISH_PRELOADER, true);
			Stats.inst.sendUnityCustomEvent (Stats.TUTOR_STEP, new Dictionary<string, object>() {
				{Stats.STEP, Tutorial.STEP_FINISH_PRELOADER}
			});
		}
	}

	/// <summary>
	/// Does nothing unless skin tracking is active for the type. A null result from the shop means
	/// nothing was unlocked; otherwise the currency tab, the matching message and the skins are
	/// refreshed.
	/// </summary>
	public void unlockRandomSkin(ShopItemType type) {
		if (!Model.inst.isSkinTrackingActive (type)) {
			return;
		}

		ShopItem skin = UIManager.inst.shopScreen.unlockRandomSkin (type);
		if (skin != null) {
			UIManager.inst.gameScreen.updateCurrencyTab (false);

			if (skin.data.type == ShopItemType.Platform) {
				UIManager.inst.newPlatformSkinMessage.show (skin);
			} else {
				UIManager.inst.newBallSkinMessage.show (skin);
			}

			updateSkins (false);
		}
	}

	#region Notifications Status
	/// <summary>
	/// Runs only after the model is initialised. Notifications are cancelled on gaining focus and
	/// scheduled on losing it, when they are active. Play-time tracking fast-forwards on focus and
	/// saves on loss. On Android, losing focus with game services requested but not initialised
	/// turns them off in the model.
	/// </summary>
	void OnApplicationFocus(bool hasFocus)
	{
		if (Model.inst.isInitialized) {
			if (Model.inst.isNotificationsActive ()) {
				if (hasFocus == true) {
					NotificationsManager.inst.cancelAll ();
				} else {
					NotificationsManager.inst.scheduleAll ();
				}
			}

			if (hasFocus == true) {
				Model.inst.fastforwardSessionGameTimeLastSaveTimestamp ();
			} else {
				Model.inst.updateSaveAndReturnGameTime();

				if (Application.platform == RuntimePlatform.Android && !GameServices.inst.isInitialized && Model.inst.gameServicesOn) {
					Model.inst.forceOffGameServices ();
				}
			}
		}
	}

	/// <summary>
	/// Repeats the lose-focus steps, but without the model-initialised check.
	/// </summary>
	void OnApplicationQuit()
    {
        if (Model.inst.isNotificationsActive())
        {
            NotificationsManager.inst.scheduleAll();
        }

		Model.inst.updateSaveAndReturnGameTime();

		if (Application.platform == RuntimePlatform.Android && !GameServices.inst.isInitialized && Model.inst.gameServicesOn) {
			Model.inst.forceOffGameServices ();
		}
	}
	#endregion
}
