/*
 * Sizes a UI strip to the banner height and fills it with localized placeholder text or an ad
 * status. show re-runs init each time, so the size, the text and the hidden fade are reset on
 * every display.
 */
using UnityEngine;
using UnityEngine.UI;

public class BannerAdSimulation:MonoBehaviour{

	public GameObject fade;
	public Text textField;

	public void init(){
		var height = UIManager.inst.bannerHeight * UIManager.inst.resolutionRatio.y;
		RectTransform rt = GetComponent<RectTransform>();
		// The top offset becomes the scaled height and the bottom offset 0; for example, a
		// bannerHeight of 50 with a y ratio of 2 gives 100.
		rt.offsetMax = new Vector2(rt.offsetMax.x, height);
		rt.offsetMin = new Vector2(rt.offsetMin.x, 0);
		textField.text = Localization.inst.getText("ad_placeholder");
		fade.SetActive(false);
	} 

	public void show(){
		Debug.Log("BannerAdSimulation::show");
		init();
		gameObject.SetActive(true);
	}

	public void hide(){
		Debug.Log("BannerAdSimulation::hide");
		gameObject.SetActive(false);
		textField.text = Localization.inst.getText("ad_placeholder");
	}

	public void onStatusChanged(string adState){
		textField.text = "Ad satus: " + adState;
	}

	public void showFade(){
		fade.SetActive(true);
	}

	public void hideFade(){
		fade.SetActive(false);
	}
}
