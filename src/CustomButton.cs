/*
 * Gives a UI element hover and press scaling, a click callback and a click sound. Entering records
 * the resting scale and grows it by 5%. Pressing grows it to 110% of that resting scale. Release
 * goes back to the hover scale, or to the resting scale if the pointer has left.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CustomButton:MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler{

	private const float ON_OVER_SCALE = 1.05f;
	private const float ON_DOWN_SCALE = 1.1f;

	public bool useDefaultSound = true;

	public EventTrigger.TriggerEvent tapCallback;

	private Vector3 initialScale;
	private Vector3 scaleBeforeDown;
	private Vector3 tempScale;
	private RectTransform rectTransform;
	private bool outWasTriggered;

	private void Awake(){
		rectTransform = GetComponent<RectTransform>();
		tempScale = new Vector3();
	}

	public void OnPointerClick(PointerEventData eventData){
		if(tapCallback != null) {
			tapCallback.Invoke(eventData);
		}
		// If the callback deactivated the button, no exit event follows, so the enlarged scale is
		// reset here.
		if (!gameObject.activeInHierarchy){
			transform.localScale = initialScale;
		}
		if (useDefaultSound){
			SoundManager.inst.play(SoundManager.CLICK, 1f);
		}
		
	}

	public void OnPointerDown(PointerEventData eventData){
		scaleBeforeDown = transform.localScale;
		tempScale.x = initialScale.x * ON_DOWN_SCALE;
		tempScale.y = initialScale.y * ON_DOWN_SCALE;
		tempScale.z = initialScale.z * ON_DOWN_SCALE;
		transform.localScale = tempScale;
	}

	public void OnPointerUp(PointerEventData eventData){
		if (outWasTriggered){
			transform.localScale = initialScale;	
		} else {
			transform.localScale = scaleBeforeDown;
		}
	}

	public void OnPointerEnter(PointerEventData eventData){
		outWasTriggered = false;
		initialScale = rectTransform.localScale;
		tempScale.x = initialScale.x * ON_OVER_SCALE;
		tempScale.y = initialScale.y * ON_OVER_SCALE;
		tempScale.z = initialScale.z * ON_OVER_SCALE;
		transform.localScale = tempScale;
	}

	public void OnPointerExit(PointerEventData eventData){
		outWasTriggered = true;
		transform.localScale = initialScale;
		// A release after leaving then lands on the resting scale instead of the pressed scale.
		scaleBeforeDown = initialScale;
	}
}
