/*
 * NotificationsManager is a lazily created singleton that schedules local notifications announcing
 * that the free gift is ready. scheduleAll cancels the four fixed ids, then, if the gift feature
 * is active, builds two to four localized texts (adding skin hints when gift money would afford a
 * default-priced locked skin), reorders them with Shuffle and schedules the first for the gift
 * time and the rest at multiples of the repeat interval.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class NotificationsManager
{
	private const int GIFT_ID = 1;
	private const int GIFT_ID_24 = 2;
	private const int GIFT_ID_48 = 3;
	private const int GIFT_ID_72 = 4;

	private static NotificationsManager instance;

	public static NotificationsManager inst
	{
		get
		{
			if (instance == null)
			{
				instance = new NotificationsManager();
			}

			return instance;
		}
	}

	public void register()
	{
	}

	public void scheduleAll()
	{
		cancelAll();

		if (Model.inst.isFreeGiftActive())
		{
			// Always holds at least two texts, so texts[1] below always exists.
			List<string> texts = new List<string>()
			{
				Localization.inst.getText("notification_gift_0")
				, string.Format(Localization.inst.getText("notification_gift_1"), Config.inst.GIFT_REWARD)
			};

			if (Model.inst.getLockedShopItems(ShopItemType.Sphere).Count > 0
				&& Model.inst.money + Config.inst.GIFT_REWARD >= Config.inst.SHOP_ITEM_BALL_DEF_PRICE
				)
			{
				texts.Add(Localization.inst.getText("notification_gift_ball"));
			}

            if (Model.inst.getLockedShopItems(ShopItemType.Platform).Count > 0
				&& Model.inst.money + Config.inst.GIFT_REWARD >= Config.inst.SHOP_ITEM_PLATFORM_DEF_PRICE
				)
			{
				texts.Add(Localization.inst.getText("notification_gift_platform"));
			}

			texts.Shuffle();

			long milliseconds = Model.inst.getFreeGiftTimeLeft();
			DateTime date = DateTime.Now.AddMilliseconds(milliseconds);

			// When the delivery hour falls between the night and morning hours inclusive, delivery
			// is delayed by their difference; for example, with hours 1 and 8, a 3 o'clock time
			// moves seven hours later to 10.
			if (date.Hour >= Config.inst.NOTIFICATION_NIGHT_HOUR
				&& date.Hour <= Config.inst.NOTIFICATION_MORNING_HOUR
			)
			{
				milliseconds += (Config.inst.NOTIFICATION_MORNING_HOUR - Config.inst.NOTIFICATION_NIGHT_HOUR) * 60 * 60 * 1000;
			}

			// A gift that is already available gives 0 here, and then nothing is scheduled.
			if (milliseconds > 0)
			{
				schedule(GIFT_ID, texts[0], milliseconds);
				// Follow-ups are timed from now, not from the gift time, at one, two and three
				// repeat intervals given in seconds.
				schedule(GIFT_ID_24, texts[1], Config.inst.NOTIFICATIONS_REPEAT_TIME * 1000);

				if (texts.Count > 2)
				{
					schedule(GIFT_ID_48, texts[2], Config.inst.NOTIFICATIONS_REPEAT_TIME * 1000*2);

					if (texts.Count > 3)
					{
						schedule(GIFT_ID_72, texts[3], Config.inst.NOTIFICATIONS_REPEAT_TIME * 1000*3);
					}
				}
			}
		}

	}

	public void schedule(int id, string text, long milliseconds)
	{
		LocalNotification.SendNotification(id
			, TimeSpan.FromMilliseconds(milliseconds)
			, Application.productName
			, text
			, Color.gray
			, true
			, true
			, true
			, "app_icon"
		);
	}

	/// <summary>
	/// Cancels every id this class uses and clears delivered notifications, so rescheduling does
	/// not stack duplicates.
	/// </summary>
	public void cancelAll()
    {
        LocalNotification.CancelNotification(GIFT_ID);
        LocalNotification.CancelNotification(GIFT_ID_24);
        LocalNotification.CancelNotification(GIFT_ID_48);
        LocalNotification.CancelNotification(GIFT_ID_72);
        LocalNotification.ClearNotifications();
	}
}
