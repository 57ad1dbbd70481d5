using UnityEngine;

/// <summary>
/// The popularity bar of the toolbar. The bar sprite's x scale in the scene is the full bar; a
/// fraction of 0 to 1 (happy / 10000) shrinks it to that part of the full width.
/// </summary>
public class HappyBarUIHelper : MonoBehaviour
{
    public UISprite SP_Bar;

    /// <summary>
    /// Seconds the bar takes to ease to a new value.
    /// </summary>
    public float duration = 0.5f;

    private Vector3 mFullScale;
    private bool mIsInit;

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        if (!mIsInit)
        {
            mFullScale = SP_Bar.cachedTransform.localScale;
            mIsInit = true;
        }
    }

    /// <summary>
    /// Eases the bar from where it stands to the fraction.
    /// </summary>
    public void UpdateHappyBar(float percent)
    {
        Init();
        Transform bar = SP_Bar.cachedTransform;
        MotionLibrary.EaseMotion.Stop(bar);
        MotionLibrary.EaseMotion.Start<MotionLibrary.TransformMotion>(duration)
            .localScaleTo(bar, GetScale(percent));
    }

    /// <summary>
    /// Sets the bar to the fraction at once, stopping any easing still running.
    /// </summary>
    public void UpdateHappyBarNow(float percent)
    {
        Init();
        Transform bar = SP_Bar.cachedTransform;
        MotionLibrary.EaseMotion.Stop(bar);
        bar.localScale = GetScale(percent);
    }

    private Vector3 GetScale(float percent)
    {
        Vector3 scale = mFullScale;
        scale.x = mFullScale.x * Mathf.Clamp01(percent);
        return scale;
    }
}
