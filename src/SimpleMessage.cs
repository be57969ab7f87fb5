/*
 * Shows a titled message with one button, labelled with the localized ok_btn text unless a label
 * is given. Any closeDealy other than -1 keeps the button hidden until a timed reveal fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleMessage : Dialog {
    public CustomButton okBtn;
    public Text titleText;
    public Text messageText;

    public void show(string title, string message, string btn = null, float closeDealy = -1) {
        base.show();
        if (btn == null) {
            btn = Localization.inst.getText("ok_btn");
        }

        okBtn.transform.Find("Text").GetComponent<Text>().text = btn;
        titleText.text = title;
        messageText.text = message;

        // Drops a reveal still pending from an earlier show, so it cannot uncover the button
        // early.
        CancelInvoke("showOkBtn");
        if (closeDealy == -1) {
            okBtn.gameObject.SetActive(true);
        } else {
            okBtn.gameObject.SetActive(false);
            Invoke("showOkBtn", closeDealy);
        }
    }

    private void showOkBtn() {
        okBtn.gameObject.SetActive(true);
    }

    public override void hide() {
        base.hide();

        CancelInvoke("showOkBtn");
    }

    /// <summary>
    /// Back is ignored while the button is still hidden or a dialog animation is running.
    /// </summary>
    public override void onBackButtonPressed() {
        if (okBtn.gameObject.activeSelf) {
            if (isAnimationActive) {
                return;
            } else {
                hide();
            }
        }
    }
}
