/*
 * Shows an integer count through a pattern, either at once or counted up with a pulse of the
 * crystal icon. Awake finds the children by name when they are not assigned and records the
 * crystal's scale, which later pulses start from.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class CurrencyTab:MonoBehaviour{

	public const string DEFAULT_PATTERN = "{x}";
	private const float TEXT_ANIMATION_DURATION = 0.5f;

	public Text countText;
	public GameObject crystal;

	private LTDescr tween;

	private int currentValue;
	private string currentPattern;
	private Vector3 crystalInitialSize;

	private void Awake() {
		if(countText == null) {
			countText = transform.Find("Text").GetComponent<Text>();
		}
		if(crystal == null) {
			crystal = transform.Find("Crystal").gameObject;
		}
		crystalInitialSize = crystal.transform.localScale;
		countText.text = currentValue.ToString();
	}

	public void setValue(int value, bool animated = false, string pattern = DEFAULT_PATTERN){
		currentPattern = pattern;
		crystal.transform.localScale = Vector3.one;
		if (!animated){
			currentValue = value;
			updateView(value);
		} else {
			currentValue = 0;
			LeanTween.cancel(crystal, true);
			crystal.transform.localScale = crystalInitialSize;
			LeanTween.scaleX(crystal, crystal.transform.localScale.x * 1.5f, TEXT_ANIMATION_DURATION/3f).setLoopPingPong(2);
			LeanTween.scaleY(crystal, crystal.transform.localScale.y * 1.5f, TEXT_ANIMATION_DURATION/3f).setLoopPingPong(2);
			// The count starts from the number currently shown. If the text holds more than
			// digits, for example because of a pattern, parsing fails and the count runs up from
			// 0.
			int.TryParse(countText.text, out currentValue);
			LeanTween.value(crystal, updateView, currentValue, value, TEXT_ANIMATION_DURATION);
		}
	}

	private void updateView(float val, float ratio = 0f){
           	// Truncates the tweened float, so 12.7 with the pattern "x{x}" shows "x12". ratio is
           	// there to fit the two-argument callback given to LeanTween.value.
           	countText.text = currentPattern.Replace(DEFAULT_PATTERN, ((int)val).ToString());
	}
}
