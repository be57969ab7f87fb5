/*
 * Drives the in-game HUD: the score and best-score texts, the start or restart prompt, the sliding
 * bottom panel of buttons and the tutorial hints. Awake records the designed positions of the
 * bottom panel and service buttons so later tweens can return them there. Start and
 * resetGameScreen then build the texts from Model and Tutorial state. onTap hides the prompts and
 * slides the panel away when play begins, and onRoundOver brings both back and advances tutorial
 * steps. Most button handlers do nothing while the shop tutorial arrow is showing, and sharing
 * hides overlay widgets for one captured frame before restoring their saved visibility.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EasyMobile;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Implements ui.ILocalizible through updateLocalizedTexts, so every visible text can be rebuilt
/// after a language change.
/// </summary>
public class GameScreen : MonoBehaviour, ui.ILocalizible
{
	public Canvas canvas;
	public RectTransform container;

	public Text scoresText;
	public Text bestScoresText;
	public Text startText;
	public Text bottomStartText;

	public GameObject bottomPanel;

	public CustomButton shopButton;
	public CustomButton settingsButton;
	public CustomButton shareButton;
	public CustomButton achievementsButton;
	public CustomButton leaderboardsButton;
	public CustomButton servicesButton;
	public CustomButton rateButton;

	public CurrencyTab currencyTab;

	public RewardedVideoPanel rewardedVideoPanel;

	public RevivePanel revivePanel;

	public GiftButton giftButton;

	public SkinButton sphereSkinButton;
	public ui.PlatfromSkinButton platformSkinButton;


	private const float BOTTOM_PANEL_ANIMATION_TIME = 0.3f;
	private const float SERVICES_ANIMATION_TIME = 0.3f;

	/// <summary>
	/// Baseline position of startText, read in Start; updateTexts moves the text to the tutorial
	/// height and later restores it from here.
	/// </summary>
	private Vector2 startTextAnchorInitial;

	/// <summary>
	/// Designed positions captured in Awake; showUI and the services expand tween move the widgets
	/// back to these values.
	/// </summary>
	private Vector2 bottomPanelInitialPosition;
	private Vector2 achievementsInitialPosition;
	private Vector2 leaderboardInitialPosition;

	private GameObject shopTutorArrow;
	private Vector3 shopTutorArrowPosition;

	/// <summary>
	/// True while the achievement and leaderboard buttons are collapsed at anchored position zero
	/// and inactive; onServicesButtonClicked flips it on every toggle.
	/// </summary>
	private bool servicesButtonsWrapped = true;

	private DateTime cheatActualDate = new DateTime(2017, 06, 30);
	/// <summary>
	/// Tap counter and first-tap time for the five-taps-in-one-second cheat in
	/// onServicesButtonClicked.
	/// </summary>
	private int cheatTouchesCount;
	private float cheatToucheTimestamp;

	private enum TextState
	{
		Start,
		Restart,
		TutorFarewell,
		TutorGain
	}
	/// <summary>
	/// Remembers which message startText holds, so updateLocalizedTexts can rebuild the same
	/// message in a new language without re-running updateTexts.
	/// </summary>
	private TextState startTextKey;

	public static Color HIGH_SCORE_BEAT_COLOR = new Color(253.0f / 256, 239.0f / 256, 76.0f / 256, 1.0f);


	private bool sharingInProgress;

	/// <summary>
	/// Visibility saved by prepareUIForScreenShot(false) and applied again by
	/// prepareUIForScreenShot(true) after the screenshot.
	/// </summary>
	private bool startTextVisibility;
	private bool bottomStartTextVisibility;
	private bool rewardedVideoPanelVisibility;
	private bool revivePanelVisibility;
	private bool sphereSkinButtonVisibility;
	private bool platformSkinButtonVisibility;
	private bool giftButtonVisibility;


	void Awake()
	{
		// These reads must come before servicesForcedWrap, which sets both service buttons to
		// zero; read afterwards, the expand tween would target zero and never move them.
		bottomPanelInitialPosition = bottomPanel.GetComponent<RectTransform>().anchoredPosition;
		achievementsInitialPosition = achievementsButton.GetComponent<RectTransform>().anchoredPosition;
		leaderboardInitialPosition = leaderboardsButton.GetComponent<RectTransform>().anchoredPosition;

		servicesForcedWrap();

		// Show buttons for approped platform
		servicesButton.transform.Find("Google").gameObject.SetActive(Application.platform == RuntimePlatform.Android);
		servicesButton.transform.Find("Default").gameObject.SetActive(Application.platform != RuntimePlatform.Android);

		achievementsButton.transform.Find("Google").gameObject.SetActive(Application.platform == RuntimePlatform.Android);
		achievementsButton.transform.Find("Default").gameObject.SetActive(Application.platform != RuntimePlatform.Android);

		leaderboardsButton.transform.Find("Google").gameObject.SetActive(Application.platform == RuntimePlatform.Android);
		leaderboardsButton.transform.Find("Default").gameObject.SetActive(Application.platform != RuntimePlatform.Android);

		shareButton.transform.Find("Android").gameObject.SetActive(Application.platform == RuntimePlatform.Android);
		shareButton.transform.Find("Ios").gameObject.SetActive(Application.platform != RuntimePlatform.Android);

		// Find shop arrow object
		shopTutorArrow = shopButton.gameObject.transform.Find("Arrow").gameObject;
		// Rest position of the arrow; hideShopTutor snaps back to it because the bobbing tween
		// leaves the arrow wherever it was cancelled.
		shopTutorArrowPosition = shopTutorArrow.transform.localPosition;
	}

	void Start()
	{
		// Captured before updateTexts ever runs, so it holds the layout position rather than the
		// tutorial position.
		startTextAnchorInitial = startText.rectTransform.anchoredPosition;
		startTextKey = TextState.Start;
		startText.text = Localization.inst.getText("tap_to_start");

		updateScores();

		rewardedVideoPanel.init();
		// Each widget is initialised and then hidden, so the screen starts with all of them off.
		rewardedVideoPanel.hide(false);

		revivePanel.init();
		revivePanel.hide(false);

		giftButton.init();
		giftButton.hide(false);

		sphereSkinButton.init();
		sphereSkinButton.hide(false);

		platformSkinButton.init();
		platformSkinButton.hide(false);
	}

	public void updateCurrencyTab(bool animated = false) {
		currencyTab.setValue (Model.inst.money, animated);

		// Only active skin buttons are refreshed, after the new money value has been passed to the
		// currency tab.
		if (UIManager.inst.gameScreen.sphereSkinButton.gameObject.activeSelf) {
			UIManager.inst.gameScreen.sphereSkinButton.updateView ();
		}
		if (UIManager.inst.gameScreen.platformSkinButton.gameObject.activeSelf) {
			UIManager.inst.gameScreen.platformSkinButton.updateView ();
		}
	}

	/// <summary>
	/// Hides every prompt and shows only the score; updateTexts then decides which prompts come
	/// back for the current round and tutorial state.
	/// </summary>
	public void resetGameScreen()
	{
		startText.gameObject.SetActive(false);

		bottomStartText.gameObject.SetActive(false);
		scoresText.gameObject.SetActive(true);
		bestScoresText.gameObject.SetActive(false);

		rewardedVideoPanel.hide(false);
		revivePanel.hide(false);

		updateTexts();
		updateScores();
		updateCurrencyTab();
	}

	/// <summary>
	/// Chooses the prompt from three cases: the very first game ever, the first game of the
	/// session, and a round in progress later in the session. A finished round always shows a
	/// restart variant, plus the best score when one exists.
	/// </summary>
	private void updateTexts()
	{
		// if round is in progress - show game texts
		if (!Model.inst.roundIsOver)
		{
			if (!Tutorial.inst.stepCompleted(Tutorial.STEP_START))
			{
				scoresText.gameObject.SetActive(false);

				// if it's the first game - show "Tap to start" text
				startTextKey = TextState.Start;
				startText.text = Localization.inst.getText("tap_to_start");
				startText.gameObject.SetActive(true);
				// Converts a screen-height fraction into an offset from the anchor in reference
				// units; for example, TUTOR_MESSAGES_POSITION 0.6, anchorMax.y 0.5 and a reference
				// height of 1920 give (0.6 - 0.5) * 1920 = 192 units.
				startText.rectTransform.anchoredPosition = new Vector2(startTextAnchorInitial.x, (Config.inst.TUTOR_MESSAGES_POSITION - startText.rectTransform.anchorMax.y) * UIManager.inst.canvasScaler.referenceResolution.y);
			}
			else if (Model.inst.gamesPlayedOnSession == 0)
			{
				// if it's not the first game, but the first game on this session - show best score
				// manually regulate start text position as we are going to show best score at the same time
				startTextKey = TextState.Start;
				startText.text = Localization.inst.getText("tap_to_start");
				startText.gameObject.SetActive(true);
				startText.rectTransform.anchoredPosition = new Vector2(startTextAnchorInitial.x, (Config.inst.TUTOR_MESSAGES_POSITION - startText.rectTransform.anchorMax.y) * UIManager.inst.canvasScaler.referenceResolution.y);

				if (Model.inst.bestScore > 0)
				{
					bestScoresText.text = Localization.inst.getText("best_score") + ": " + Model.inst.bestScore;
					bestScoresText.gameObject.SetActive(true);
				}
			}
			else
			{
				// A later game in the same session shows no prompt, and the bottom panel slides
				// away at once.
				startText.rectTransform.anchoredPosition = startTextAnchorInitial;
				hideUI();
			}
		}
		else
		{
			startText.rectTransform.anchoredPosition = startTextAnchorInitial;

			// if round is over - show retry and special game texts
			startTextKey = TextState.Restart;
			startText.text = Localization.inst.getText("tap_to_restart");

			// The farewell hint takes priority; the gain hint appears only once farewell is done
			// and neither gain step is completed.
			if (!Tutorial.inst.stepCompleted(Tutorial.STEP_FAREWELL))
			{
				startTextKey = TextState.TutorFarewell;
				startText.text = Localization.inst.getText("tutor_farewell") + "\n" + Localization.inst.getText("tap_to_restart");
			}
			else if (!Tutorial.inst.stepCompleted(Tutorial.STEP_GAIN) && !Tutorial.inst.stepCompleted(Tutorial.STEP_GAIN_2))
			{
				startTextKey = TextState.TutorGain;
				startText.text = Localization.inst.getText("tutor_gain_full").Replace("{x}", Config.inst.PERFECT_MATCHES_TO_GAIN.ToString());
			}

			// enable text
			startText.gameObject.SetActive(true);

			// show bestScoresText
			if (Model.inst.bestScore > 0)
			{
				bestScoresText.text = Localization.inst.getText("best_score") + ": " + Model.inst.bestScore;
				bestScoresText.gameObject.SetActive(true);
			}

			// enable scores
			scoresText.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Only the plain restart prompt moves to the bottom text; the tutorial variants contain more
	/// than that string and stay where they are.
	/// </summary>
	public void moveStartTextDown()
	{
		// hacking the system, but this fastest and most comfortable method for now
		// the probability that we have two language variants of "Tap to restart" is low
		if (startText.text != Localization.inst.getText("tap_to_restart")) return;

		startText.gameObject.SetActive(false);
		bottomStartText.gameObject.SetActive(true);

		bottomStartText.text = Localization.inst.getText("tap_to_restart");
	}

	public void onRoundOver()
	{
		// updateTexts runs before the tutorial step is advanced below, so the prompt it picks
		// follows the same branch that is taken here.
		updateTexts();

		if (!Tutorial.inst.stepCompleted(Tutorial.STEP_FAREWELL))
		{
			Tutorial.inst.setStep(Tutorial.STEP_FAREWELL);
		}
		else if (!Tutorial.inst.stepCompleted(Tutorial.STEP_GAIN) && !Tutorial.inst.stepCompleted(Tutorial.STEP_GAIN_2))
		{
			Tutorial.inst.setStep(Tutorial.STEP_GAIN_2);

			Stats.inst.sendUnityCustomEvent(Stats.TUTOR_STEP, new Dictionary<string, object>() { { Stats.STEP, Tutorial.STEP_GAIN_2 } });
		}

		updateScores();

		showUI();
	}

	private void showUI()
	{
		LeanTween.cancel(bottomPanel);

		// Slides in at half the panel time, 0.3 * 0.5 = 0.15 s, cancelling any slide-out still
		// running.
		LeanTween.moveY(bottomPanel.GetComponent<RectTransform>(), bottomPanelInitialPosition.y, BOTTOM_PANEL_ANIMATION_TIME * 0.5f).setEase(LeanTweenType.easeOutQuad);
	}

	private void hideUI()
	{
		LeanTween.cancel(bottomPanel);

		// When time is slowed (timeScale below 1), the slide-out takes a quarter of the time: 0.3
		// * 0.25 = 0.075 s.
		float timeFactor = Time.timeScale < 1 ? 0.25f : 1.0f;

		// Target y is one panel height below the rest position, lowered further by a shown banner.
		// For example, rest y 0, height 200, banner 50 and ratio 2 give 0 - 200 - 100 = -300.
		float yDelta = bottomPanelInitialPosition.y - bottomPanel.GetComponent<RectTransform>().rect.height;
		if (Ads.inst.bannerAdShown)
		{
			yDelta -= UIManager.inst.bannerHeight * UIManager.inst.resolutionRatio.y;
		}

		LeanTween.moveY(bottomPanel.GetComponent<RectTransform>(), yDelta, BOTTOM_PANEL_ANIMATION_TIME * timeFactor).setEase(LeanTweenType.easeInQuad);

		// Leaving the menu state also collapses the service buttons, stops the shop arrow and
		// hides the gift and skin buttons.
		servicesForcedWrap();
		hideShopTutor();

		giftButton.hide();
		sphereSkinButton.hide();
		platformSkinButton.hide();
	}

	/// <summary>
	/// Advances tutorial steps from match results. The first perfect match shows the perfect tip. A
	/// later perfect match once the streak reaches PERFECT_MATCHES_TO_GAIN shows the gain tip, if
	/// that step is not done. The first non-perfect match only records the split step, with no
	/// popup.
	/// </summary>
	public void showTutorMessage(bool wasPerfectMatch)
	{
		string text = string.Empty;

		if (wasPerfectMatch)
		{
			// showing different message for every next perfectMatch
			if (!Tutorial.inst.stepCompleted(Tutorial.STEP_PERFECT))
			{
				text = Localization.inst.getText("perfect_tip");
				Tutorial.inst.setStep(Tutorial.STEP_PERFECT);

				Stats.inst.sendUnityCustomEvent(Stats.TUTOR_STEP, new Dictionary<string, object>() { { Stats.STEP, "split_perfect" }, { Stats.EXACT_STEP, Tutorial.STEP_PERFECT } });
			} 
			else if (!Tutorial.inst.stepCompleted(Tutorial.STEP_GAIN) && (Model.inst.perfectMatchesInARow >= Config.inst.PERFECT_MATCHES_TO_GAIN))
			{
				text = Localization.inst.getText("tutor_gain").Replace("{x}", Config.inst.PERFECT_MATCHES_TO_GAIN.ToString());
				Tutorial.inst.setStep(Tutorial.STEP_GAIN);

				Stats.inst.sendUnityCustomEvent(Stats.TUTOR_STEP, new Dictionary<string, object>() { { Stats.STEP, Tutorial.STEP_GAIN } });
			}
		}
		else if (!Tutorial.inst.stepCompleted(Tutorial.STEP_SPLIT))
		{
			Tutorial.inst.setStep(Tutorial.STEP_SPLIT);

			Stats.inst.sendUnityCustomEvent(Stats.TUTOR_STEP, new Dictionary<string, object>() { { Stats.STEP, "split_perfect" }, { Stats.EXACT_STEP, Tutorial.STEP_SPLIT } });
		}

		// Branches that set no text, including the split step, show no popup.
		if (!string.IsNullOrEmpty(text))
		{
			PopupMessage.show(text);
		}
	}

	public void onTap()
	{
		// Either prompt being visible means this tap starts play from the menu state, so the
		// prompts go and the panel slides away.
		if (startText.gameObject.activeSelf || bestScoresText.gameObject.activeSelf)
		{
			startText.gameObject.SetActive(false);
			bestScoresText.gameObject.SetActive(false);

			hideUI();
		}

		if (!Tutorial.inst.stepCompleted(Tutorial.STEP_START))
		{
			Tutorial.inst.setStep(Tutorial.STEP_START);

			Stats.inst.sendUnityCustomEvent(Stats.TUTOR_STEP, new Dictionary<string, object>() { { Stats.STEP, Tutorial.STEP_START } });

			// updateTexts hides the score during the very first game until this first tap.
			scoresText.gameObject.SetActive(true);
		}

		hideShopTutor();
	}

	public void updateScores()
	{
		Color scoresTextColor = Color.white;

		GameObject scoresTextObject = scoresText.gameObject;
		Transform scoresTextTransform = scoresTextObject.transform;

		// Cancels any running pulse and resets the scale first; otherwise overlapping scale tweens
		// could leave the text enlarged.
		LeanTween.cancel(scoresTextObject);
		scoresTextTransform.localScale = Vector3.one;

		// While the score is above the stored best, the text turns the highlight colour and pulses
		// to 1.3 scale over 0.13 s and back once.
		if (Model.inst.score > Model.inst.bestScore)
		{
			scoresTextColor = HIGH_SCORE_BEAT_COLOR;

			LeanTween.scaleX(scoresTextObject, 1.3f, 0.13f).setLoopPingPong(1);
			LeanTween.scaleY(scoresTextObject, 1.3f, 0.13f).setLoopPingPong(1);
		}

		// Fires only at the single value one above the best, e.g. best 10: score 11 shows the
		// popup, 12 does not. A best of 0 never triggers it.
		if (Model.inst.score == Model.inst.bestScore + 1 && Model.inst.bestScore > 0)
		{
			PopupMessage.show(Localization.inst.getText("new_best_score"), -10.0f, HIGH_SCORE_BEAT_COLOR);
		}

		scoresText.text = Model.inst.score.ToString();
		scoresText.color = scoresTextColor;
	}

	/// <summary>
	/// Not blocked by the shop tutorial, because this button is the one the arrow points at;
	/// opening the shop also dismisses the arrow.
	/// </summary>
	public void onShopButtonClicked()
	{
		UIManager.inst.shopScreen.show();
		hideShopTutor();

		Stats.inst.sendUnityCustomEvent(Stats.BUTTON_CLICK, new Dictionary<string, object>() { { Stats.BUTTON, Stats.SHOP } });
	}

	public void onSettingsButtonClicked()
	{
		// Every other button returns early while the shop arrow is visible.
		if (isShopTutorActive()) return;

		UIManager.inst.settingsScreen.show();

		Stats.inst.sendUnityCustomEvent(Stats.BUTTON_CLICK, new Dictionary<string, object>() { { Stats.BUTTON, Stats.SETTINGS } });
	}

	public void onShareButtonClicked()
	{
		if (isShopTutorActive()) return;

		// Overlays are hidden now, and the coroutine waits for the end of the frame so the
		// captured image is rendered without them.
		prepareUIForScreenShot(false);
		StartCoroutine(CRcaptureScreenshot());

		Stats.inst.sendUnityCustomEvent(Stats.BUTTON_CLICK, new Dictionary<string, object>() { { Stats.BUTTON, Stats.SHARE } });
	}

	IEnumerator CRcaptureScreenshot()
	{
		yield return new WaitForEndOfFrame();

		Texture2D texture = MobileNativeShare.CaptureScreenshot();
		string url = Application.platform == RuntimePlatform.Android ? Config.inst.ANDROID_URL_SHORT : Config.inst.IOS_URL_SHORT;
		MobileNativeShare.ShareTexture2D(texture, "screenshot", Config.inst.HASHTAG + " " + Localization.inst.getText("share_message") + " " + url);

		// Restores what prepareUIForScreenShot(false) saved, after the share call.
		prepareUIForScreenShot(true);
	}

	/// <summary>
	/// false saves the current visibility of each overlay and hides it; true applies the saved
	/// values. Calls must come in that order, or stale flags are restored. The bottom panel and
	/// currency tab are not saved, only switched to the argument.
	/// </summary>
	void prepareUIForScreenShot(bool visible)
	{
		if (!visible)
		{
			startTextVisibility = startText.gameObject.activeSelf;
			bottomStartTextVisibility = bottomStartText.gameObject.activeSelf;
			rewardedVideoPanelVisibility = rewardedVideoPanel.gameObject.activeSelf;
			revivePanelVisibility = revivePanel.gameObject.activeSelf;
			sphereSkinButtonVisibility = sphereSkinButton.gameObject.activeSelf;
			platformSkinButtonVisibility = platformSkinButton.gameObject.activeSelf;
			giftButtonVisibility = giftButton.gameObject.activeSelf;

			startText.gameObject.SetActive(false);
			bottomStartText.gameObject.SetActive(false);
			rewardedVideoPanel.gameObject.SetActive(false);
			revivePanel.gameObject.SetActive(false);
			sphereSkinButton.gameObject.SetActive(false);
			platformSkinButton.gameObject.SetActive(false);
			giftButton.gameObject.SetActive(false);
		}
		else
		{
			startText.gameObject.SetActive(startTextVisibility);
			bottomStartText.gameObject.SetActive(bottomStartTextVisibility);
			rewardedVideoPanel.gameObject.SetActive(rewardedVideoPanelVisibility);
			revivePanel.gameObject.SetActive(revivePanelVisibility);
			sphereSkinButton.gameObject.SetActive(sphereSkinButtonVisibility);
			platformSkinButton.gameObject.SetActive(platformSkinButtonVisibility);
			giftButton.gameObject.SetActive(giftButtonVisibility);
		}

		bottomPanel.gameObject.SetActive(visible);
		currencyTab.gameObject.SetActive(visible);
	}

	public void onPurchaseFailed(string message = null)
	{
		// With no message the text is the failure line and "try later" on the next line. With a
		// message, blank lines surround it. An empty string is not null, so it takes the longer
		// form.
		string error = Localization.inst.getText("purchase_failed") + "\n";
		if (message == null)
		{
			error += Localization.inst.getText("try_later");
		}
		else
		{
			error += "\n" + message + "\n\n" + Localization.inst.getText("try_later");
		}

		UIManager.inst.simpleMessage.show(Localization.inst.getText("purchase"), error, null);
	}

	public void onPurchaseCanceled()
	{
		UIManager.inst.blockingMessage.hide();
		UIManager.inst.simpleMessage.hide();
	}

	public void onServicesButtonClicked()
	{
		if (isShopTutorActive()) return;

		// Cancelling first lets a quick second tap reverse the buttons from wherever they are
		// mid-tween.
		LeanTween.cancel(achievementsButton.gameObject);
		LeanTween.cancel(leaderboardsButton.gameObject);

		if (servicesButtonsWrapped)
		{
			// Buttons are activated before they expand, because the wrapped state leaves them
			// inactive.
			achievementsButton.gameObject.SetActive(true);
			leaderboardsButton.gameObject.SetActive(true);

			LeanTween.moveY(achievementsButton.gameObject.GetComponent<RectTransform>(), achievementsInitialPosition.y, SERVICES_ANIMATION_TIME).setEase(LeanTweenType.easeOutQuad);
			// The leaderboard button moves in half the time, 0.15 s against 0.3 s.
			LeanTween.moveY(leaderboardsButton.gameObject.GetComponent<RectTransform>(), leaderboardInitialPosition.y, SERVICES_ANIMATION_TIME * 0.5f).setEase(LeanTweenType.easeOutQuad);
		}
		else
		{
			LeanTween.moveY(achievementsButton.gameObject.GetComponent<RectTransform>(), 0f, SERVICES_ANIMATION_TIME).setEase(LeanTweenType.easeInQuad);
			// The leaderboard tween's completion calls servicesWrappingEnded, which deactivates
			// both buttons.
			LeanTween.moveY(leaderboardsButton.gameObject.GetComponent<RectTransform>(), 0f, SERVICES_ANIMATION_TIME * 0.5f).setEase(LeanTweenType.easeInQuad).setOnComplete(servicesWrappingEnded);
		}

		servicesButtonsWrapped = !servicesButtonsWrapped;

		Stats.inst.sendUnityCustomEvent(Stats.BUTTON_CLICK, new Dictionary<string, object>() { { Stats.BUTTON, Stats.TROPHY_BUTTON } });

		// The cheat counts only while the current time is not past cheatActualDate and the config
		// flag is set.
		if (DateTime.Now <= cheatActualDate && Config.inst.CHEAT_ACTIVATED)
		{
			// start counting "T-taps, 1 sec" cheat
			if (cheatTouchesCount == 0)
			{
				cheatToucheTimestamp = Time.time;
				cheatTouchesCount = 1;
			}
			else
			{
				// The window runs from the first tap of a run, not the latest. For example, taps
				// at 0, 0.2, 0.4, 0.6 and 0.8 s reach five, but a tap at 1.2 s after a first tap
				// at 0 starts a new run at one.
				if (Time.time - cheatToucheTimestamp < 1.0f)
				{
					cheatTouchesCount++;

					// five "T-taps" in 1 sec - activate cheat
					if (cheatTouchesCount >= 5)
					{
						// Random.Range with integer bounds excludes the upper one, so the grant is
						// 1000 to 4999 crystals.
						activateCheat(UnityEngine.Random.Range(1000, 5000));
						cheatTouchesCount = 0;
					}
				}
				else
				{
					// start counting new "T-taps, 1 sec" cheat anyway, we haven't "T-tapped" five times anyway
					cheatToucheTimestamp = Time.time;
					cheatTouchesCount = 1;
				}
			}
		}
	}

	private void servicesWrappingEnded()
	{
		achievementsButton.gameObject.SetActive(false);
		leaderboardsButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Collapses the service buttons at once with no animation, stopping any tween in progress;
	/// Awake and hideUI use it.
	/// </summary>
	private void servicesForcedWrap()
	{
		LeanTween.cancel(achievementsButton.gameObject);
		LeanTween.cancel(leaderboardsButton.gameObject);

		servicesButtonsWrapped = true;
		achievementsButton.gameObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		leaderboardsButton.gameObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

		achievementsButton.gameObject.SetActive(false);
		leaderboardsButton.gameObject.SetActive(false);
	}

	public void onLeaderboardsClicked()
	{
		if (isShopTutorActive()) return;

		// Removes this handler before possibly adding it again, so repeated clicks leave at most
		// one init-success listener.
		GameServices.inst.removeInitListenerSuccess(onLeaderboardsClicked);

		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			if (!GameServices.inst.isInitialized)
			{
				// On init success this handler runs again and, now initialised, opens the
				// leaderboards.
				GameServices.inst.addInitListenerSuccess(onLeaderboardsClicked);

				if (!Model.inst.gameServicesOn)
				{
					Model.inst.switchGameServices();
				}

				// On iPhone, once init has been called, init is not tried again and a failure
				// message is shown instead.
				if (Application.platform == RuntimePlatform.IPhonePlayer && GameServices.inst.initCalled)
				{
					UIManager.inst.simpleMessage.show(Localization.inst.getText("gc_fail_title"), Localization.inst.getText("gc_fail_message"), null);
				}
				else
				{
					GameServices.inst.init();
				}
			}
			else
			{
				GameServices.inst.showLeaderBoards();
			}
		}
		else
		{
			PopupMessage.show(Localization.inst.getText("no_connection"));
		}

		// Sent after the shop-tutor check on every path, including offline and pending init.
		Stats.inst.sendUnityCustomEvent(Stats.BUTTON_CLICK, new Dictionary<string, object>() { { Stats.BUTTON, Stats.LEADERBOARD } });
	}

	/// <summary>
	/// Same flow as onLeaderboardsClicked, but it opens achievements.
	/// </summary>
	public void onAchievementsClicked()
	{
		if (isShopTutorActive()) return;

		GameServices.inst.removeInitListenerSuccess(onAchievementsClicked);

		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			if (!GameServices.inst.isInitialized)
			{
				GameServices.inst.addInitListenerSuccess(onAchievementsClicked);

				if (!Model.inst.gameServicesOn)
				{
					Model.inst.switchGameServices();
				}

				if (Application.platform == RuntimePlatform.IPhonePlayer && GameServices.inst.initCalled)
				{
					UIManager.inst.simpleMessage.show(Localization.inst.getText("gc_fail_title"), Localization.inst.getText("gc_fail_message"), null);
				}
				else
				{
					GameServices.inst.init();
				}
			}
			else
			{
				GameServices.inst.showAchievements();
			}
		}
		else
		{
			PopupMessage.show(Localization.inst.getText("no_connection"));
		}

		Stats.inst.sendUnityCustomEvent(Stats.BUTTON_CLICK, new Dictionary<string, object>() { { Stats.BUTTON, Stats.ACHIEVEMENTS } });
	}

	public void onRateButtonClicked()
	{
		if (isShopTutorActive()) return;

		string url = Application.platform == RuntimePlatform.Android ? Config.inst.ANDROID_URL : Config.inst.IOS_URL;

		Application.OpenURL(url);

		Stats.inst.sendUnityCustomEvent(Stats.BUTTON_CLICK, new Dictionary<string, object>() { { Stats.BUTTON, Stats.RATE } });
	}

	public void showShopTutor()
	{
		shopTutorArrow.SetActive(true);
		// Bobs the arrow 8 units down from its current position and back, one second each way,
		// repeating until hideShopTutor cancels it.
		LeanTween.moveLocalY(shopTutorArrow, shopTutorArrow.transform.localPosition.y - 8.0f, 1.0f).setEaseInOutQuad().setRepeat(-1).setLoopPingPong();
	}

	public void hideShopTutor()
	{
		LeanTween.cancel(shopTutorArrow);
		shopTutorArrow.transform.localPosition = shopTutorArrowPosition;
		shopTutorArrow.SetActive(false);
	}

	public void updateLocalizedTexts()
	{
		// Only active texts are rebuilt, so a language change alters no visibility or tutorial
		// state.
		if (startText.gameObject.activeSelf)
		{
			switch (startTextKey)
			{
				case TextState.Start:
					startText.text = Localization.inst.getText("tap_to_start");
					break;
				case TextState.Restart:
					startText.text = Localization.inst.getText("tap_to_restart");
					break;
				case TextState.TutorFarewell:
					startText.text = Localization.inst.getText("tutor_farewell") + "\n" + Localization.inst.getText("tap_to_restart");
					break;
				case TextState.TutorGain:
					startText.text = Localization.inst.getText("tutor_gain_full").Replace("{x}", Config.inst.PERFECT_MATCHES_TO_GAIN.ToString());
					break;
			}
		}

		if (bottomStartText.gameObject.activeSelf)
		{
			bottomStartText.text = Localization.inst.getText("tap_to_restart");
		}

		if (bestScoresText.gameObject.activeSelf)
		{
			bestScoresText.text = Localization.inst.getText("best_score") + ": " + Model.inst.bestScore;
		}
	}

	public bool isShopTutorActive()
	{
		// The arrow's active state is what the other button handlers check to block themselves
		// during the shop tutorial.
		return shopTutorArrow.activeSelf;
	}

	/// <summary>
	/// Adds the crystals and shows the amount in the reward message.
	/// </summary>
	private void activateCheat(int reward = 0) {
		Model.inst.addCrystals (reward);

		UIManager.inst.rewardMessage.show (reward);
	}
}
