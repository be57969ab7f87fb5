//adstatus for anylitics
public enum AdStatus {
    Failed,
    Uncomplited,
    Complited,
    Clicked
}

 public enum RewardType {
    None,
    Coins,
    Revive,
    DoubleGift
 }

/// <summary>
/// Global AdType; unlike EasyMobile.AdType, it adds None and All.
/// </summary>
public enum AdType {
    None,
    Banner,
    Interstitial,
    Rewarded,
    All
}
