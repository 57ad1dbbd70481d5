/*
 * Drives a legacy Animation for one character, keeping its state in public fields that
 * XmlSerializer can write, while the Transform and Animation references are excluded. Initialize
 * attaches those references and replays any saved clip. While currentAnimation names a clip,
 * Update does nothing. Once it is empty, Update picks the run or idle clip by whether the
 * transform moved since its previous call.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
public class AnimationHelper
{
	/// <summary>
	/// Clip names passed straight to Play and CrossFade, so each must equal a clip name on the
	/// Animation component.
	/// </summary>
	public const string IDLE = "待机";
	public const string RUN = "走路";
	public const string SHELF = "货架";
	public const string COLLECT_MONEY = "收银";
	public const string SCAN = "扫视";
	public const string TAKE = "拿货";
	public const string PAY = "给钱";

    /** 保存对象 */
    [XmlIgnore]
    public Transform cacheTransform;
    [XmlIgnore]
    public Animation cacheAnimation;

    /** 动画参数 */
    public string currentAnimation;
    public WrapMode currentWrap;

    /** 上一帧坐标 */
    public float x;
    public float y;
    public float z;

    #region Attribute
    /// <summary>
    /// Reads and writes the x, y, z floats that hold the position seen on the previous Update.
    /// </summary>
    public Vector3 lastPosition
    {
        get { return new Vector3(x, y, z); }
        set { x = value.x; y = value.y; z = value.z; }
    }
	#endregion
	
    /** 缓存 */
	public void Initialize(Transform transform, Animation animation)
    {
        cacheTransform = transform;
        cacheAnimation = animation;
        lastPosition = transform.position;

        if (cacheAnimation)
        {
            // A clip restored from saved state is stopped and replayed from its start with its
            // saved wrap mode.
            if (!string.IsNullOrEmpty(currentAnimation))
            {
                cacheAnimation.Stop();
                cacheAnimation.Play(currentAnimation);
                cacheAnimation.wrapMode = currentWrap;
            }
            lastPosition = cacheTransform.position;
        }
    }
    public void ClearTransform()
    {
        cacheTransform = null;
        cacheAnimation = null;
    }

    public bool IsPlayingAnimation()
    {
        return !string.IsNullOrEmpty(currentAnimation);
        
    }
    public bool IsComplete()
    {
        // ClampForever holds the last frame and still counts as playing, so completion is judged
        // by time reaching length. Call only after Initialize while a clip is set.
        if (cacheAnimation[currentAnimation].wrapMode == WrapMode.ClampForever)
            return cacheAnimation[currentAnimation].time >= cacheAnimation[currentAnimation].length;
        return !cacheAnimation.IsPlaying(currentAnimation);
    }
    public void PlayAnimation(string name, WrapMode wrap)
    {
        // Asking for the clip already set neither restarts it nor changes its wrap mode.
        if(currentAnimation != name)
        {
            currentAnimation = name;
            currentWrap = wrap;

            // When detached after ClearTransform, only the state is recorded, and Initialize
            // applies it later.
            if (cacheTransform != null)
            {
                cacheAnimation.CrossFade(name, 0.1f, PlayMode.StopAll);
                cacheAnimation.wrapMode = currentWrap;
            }
        }
    }

	public void StopAnimation()
    {
        if (string.IsNullOrEmpty(currentAnimation))
            return;

        currentAnimation = string.Empty;

        if (cacheTransform != null)
        {
            cacheAnimation.CrossFade(IDLE, 0.1f, PlayMode.StopAll);
            cacheAnimation.wrapMode = WrapMode.Loop;
        }
    }

	public void Update()
    {
        if (!string.IsNullOrEmpty(currentAnimation))
            return;

        if (cacheAnimation)
        {
            Vector3 currentPosition = cacheTransform.position;
            
            // Any movement counts: a shift of 0.01 on x gives sqrMagnitude 0.0001, which is above
            // 0, so the run clip plays.
            if ((currentPosition - lastPosition).sqrMagnitude > 0)
            {
                cacheAnimation.CrossFade(RUN, 0.1f, PlayMode.StopAll);
                cacheAnimation.wrapMode = WrapMode.Loop;
            }
            else
            {
                cacheAnimation.CrossFade(IDLE, 0.1f, PlayMode.StopAll);
                cacheAnimation.wrapMode = WrapMode.Loop;
            }
            lastPosition = currentPosition;
        }
    }
}
