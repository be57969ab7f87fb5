// Stand-in for the LeanTween tween library: the ease curves the game's scripts pick.

/// <summary>Ease curves; each maps linear progress 0..1 to eased progress.</summary>
public enum LeanTweenType
{
    linear,
    easeInQuad,
    easeOutQuad,
    easeInOutQuad,
    easeInCubic,
    easeOutCubic,
    easeOutQuart,
    easeInCirc,
    easeInOutCirc,
    easeOutBack
}
