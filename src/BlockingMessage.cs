/*
 * A Dialog with title and message text whose empty click override keeps clicks on its background
 * from closing it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BlockingMessage : Dialog {

	public Text titleText;
	public Text messageText;

	public void show(string title, string message, float unlockDelay = -1){
		base.show();
		titleText.text = title;
		messageText.text = message;
	}

	public override void OnPointerClick (PointerEventData eventData){

	}
}
