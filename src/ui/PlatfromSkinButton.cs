/*
 * Skin button that buys a random locked platform skin with in-game money. It shows money against
 * the price, or a ready label with a pulsing exclamation that rechecks itself. On click it either
 * warns that money is short or unlocks a skin and hides. Timing, tutorial keys and the shared
 * fields come from SkinButton.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ui
{
    public class PlatfromSkinButton : SkinButton
    {
        public GameObject currencyIcon;

        /// <summary>
        /// Declared with new, so it runs only when called through this type; after the base setup
        /// it sets a 0.3 s animation time and the platform tutorial keys.
        /// </summary>
        new public void init()
        {
            base.init();
            animationTime = 0.3f;
            tutorTextKey = "new_skin_title_platform";
            tutorKey = Tutorial.STEP_PLATFORM_SKIN_TUTOR;
        }

        public override void updateView()
        {
            if (!isInteractable)
                return;

            // When the model stops tracking platform skins, the button hides itself instead of
            // updating.
            if (!Model.inst.isSkinTrackingActive(ShopItemType.Platform))
            {
                hide(true);
                return;
            }

            int money = Model.inst.money;
            ShopItemData item = Model.inst.getRandomLockedShopItem(ShopItemType.Platform);

            if (money < item.price)
            {
                // For example, 40 money against a price of 100 reads 40/100.
                counterText.text = money + "/" + item.price;
                if (exclamation.activeSelf)
                    exclamation.SetActive(false);
            }
            else
            {
                counterText.text = Localization.inst.getText("ready", SystemLanguage.Unknown);
                if (!exclamation.activeSelf)
                    exclamation.SetActive(true);

                //animation
                LeanTween.cancel(exclamation);
                exclamation.transform.localScale = exclamationInitialSize;
                LeanTween.scaleX(exclamation, exclamation.transform.localScale.x * 1.35f, EXCLAMATION_ANIMATION_DURATION).setLoopPingPong(2);
                LeanTween.scaleY(exclamation, exclamation.transform.localScale.y * 1.35f, EXCLAMATION_ANIMATION_DURATION).setLoopPingPong(2);
                // Reruns updateView after 2.2 s while the skin is affordable. The call is tied to
                // the exclamation, so the cancel on the next pass also drops any pending rerun.
                LeanTween.delayedCall(exclamation, 2.2f, updateView);
            }
        }

        public override void onClicked()
        {
            if (isInteractable)
            {
                Stats.inst.sendUnityCustomEvent(Stats.BUTTON_CLICK, new Dictionary<string, object>()
                {
                    { Stats.BUTTON, Stats.PLATFORM_SKIN_BUTTON },
                });

                int money = Model.inst.money;
                ShopItemData item = Model.inst.getRandomLockedShopItem(ShopItemType.Platform);

                // Short of money: a popup 75 units below the default height, a sound and a
                // highlighted currency tab; nothing is spent.
                if (money < item.price)
                {
                    string message = Localization.inst.getText("not_enough", SystemLanguage.Unknown);
                    PopupMessage.show(message, -75);
                    SoundManager.inst.play(SoundManager.RUBY_NOT_ENOUGH);
                    UIManager.inst.gameScreen.updateCurrencyTab(true);
                }
                else
                {
                    GameManager.inst.unlockRandomSkin(ShopItemType.Platform);
                    hide(true);
                }
            }
        }
    }
}
