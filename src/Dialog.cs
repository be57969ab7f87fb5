/*
 * Base for modal dialogs that slide a panel in from the left and out to the right. init must run
 * before the first show so the panel's resting position is recorded; otherwise that position stays
 * at zero. show activates the canvas and the dialog at once. hide deactivates them and clears the
 * banner fade only when its tween completes. isAnimationActive blocks closing by back or click
 * while a slide runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Dialog:MonoBehaviour, IPointerClickHandler{
	
	[System.NonSerialized]
	public bool isAnimationActive;

	public Canvas canvas;
	public RectTransform container;
	public GameObject panel;

	private Vector3 initialPanelPosition;

	public virtual void init() {
        initialPanelPosition = panel.transform.localPosition;
	}

	public virtual void show(){
		canvas.gameObject.SetActive(true);
		gameObject.SetActive(true);
		SoundManager.inst.play(SoundManager.DIALOG_OPEN, 1f);
        UIManager.inst.showBannerFade();
		playAnimation(true);
	}

    public virtual void hide() {
        if (UIManager.inst.isInitialized) {
			SoundManager.inst.play(SoundManager.DIALOG_CLOSE, 1f);
        }
		playAnimation(false);
    }

    protected virtual void playAnimation(bool appearance) {

        isAnimationActive = true;

        // Stops any running slide, so a quick show after hide, or hide after show, leaves only one
        // tween moving the panel.
        LeanTween.cancel(panel);
        if (appearance) {
            // animation params
            panel.transform.localPosition = new Vector3(initialPanelPosition.x - Screen.width, initialPanelPosition.y, initialPanelPosition.z);
            LeanTween.moveLocalX(panel, initialPanelPosition.x, Config.inst.DIALOG_ANIMATION_TIME).setEaseOutCubic().setOnComplete(onShowAnimationConplete);
        } else {
            // animation params
            panel.transform.localPosition = initialPanelPosition;
            LeanTween.moveLocalX(panel, initialPanelPosition.x + Screen.width, Config.inst.DIALOG_ANIMATION_TIME).setEaseInCubic().setOnComplete(onHideAnimationComplete);
        }
    }
    
    protected void onShowAnimationConplete() {
        isAnimationActive = false;
    }

    protected virtual void onHideAnimationComplete() {
        isAnimationActive = false;
		gameObject.SetActive(false);
		canvas.gameObject.SetActive(false);
        UIManager.inst.hideBannerFade();
    }

	public virtual void onBackButtonPressed() {
		if (isAnimationActive) return;
		hide();
	}

	public virtual void OnPointerClick (PointerEventData eventData){
		// rawPointerPress equals the dialog object only when the press hit the dialog's own
		// graphic rather than a child such as the panel.
		if (eventData.rawPointerPress == gameObject){
			onBackButtonPressed();
		}
	}
}
