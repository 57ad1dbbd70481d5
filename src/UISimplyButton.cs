/*
 * Button press feedback for a UISprite. Awake records the rest positions of the sprite and its
 * lock targets. On hover the sprite switches to its hover name. On press it switches to its click
 * name, and every recorded transform dips by offsetY and springs back. The return tween's callback
 * restores the normal sprite and re-enables hover. In the editor, Init derives the hover name from
 * the current sprite.
 */
using UnityEngine;
using MotionLibrary;
using static MotionLibrary.Ease;

public class UISimplyButton : MonoBehaviour
{
    public UISprite SP_Sprite;

    public string normalName;
    public string hoverName;
    public string clickName;

    /// <summary>
    /// The dip distance in local units. For example, a rest position of (0,50,0) with 10 dips to
    /// (0,40,0) and returns.
    /// </summary>
    public float offsetY = 10;

    public Vector2 defaultOffset;
    /// <summary>
    /// Captured once in Awake, so the layout at Awake is where every press starts and ends.
    /// </summary>
    public Vector3 defaultPosition;

    public LockTarget[] lockTarget;

    /// <summary>
    /// Set on press and cleared by the return tween's callback; while it is set, OnHover ignores
    /// enter and leave.
    /// </summary>
    bool mIsClick;

    [CallFunction("Init", "Auto Find Sprite Name")]
    public bool isAutoFindSpriteName = true;
    public void Default()
    {
        EaseMotion.Stop(SP_Sprite);
        SP_Sprite.spriteName = normalName;
        SP_Sprite.MakePixelPerfect();
    }

    void OnEnable()
    {
    }

    void Awake()
    {
        // Lock targets move together with the sprite on each press, starting from the positions
        // recorded here.
        defaultPosition = SP_Sprite.cachedTransform.localPosition;
        if (lockTarget != null && lockTarget.Length > 0)
        {
            for (int i = 0; i < lockTarget.Length; i++)
            {
                lockTarget[i].defaultPosition = lockTarget[i].transform.localPosition;
            }
        }
    }

    [System.Serializable]
    public class LockTarget
    {
        public Transform transform;
        public Vector3 defaultPosition;
    }

    void OnHover(bool isOver)
    {
        if (enabled && !mIsClick)
        {
            if (isOver)
            {
                // With no hover sprite, for example after Init cleared the name, the sprite is
                // unchanged but the sound still plays.
                if (!string.IsNullOrEmpty(hoverName))
                {
                    SP_Sprite.spriteName = hoverName;
                }
                SP_Sprite.MakePixelPerfect();
                SoundPlayer.PlaySound(SoundPlayer.SoundType.MouseOver);
            }
            else
            {
                SP_Sprite.spriteName = normalName;
                SP_Sprite.MakePixelPerfect();
            }
        }
    }

    void OnPress(bool isPressed)
    {
        if (enabled)
        {
            if (isPressed)
            {
                // Hover leaves the sprite alone until the dip animation ends.
                mIsClick = true;
                if (!string.IsNullOrEmpty(clickName))
                {
                    SP_Sprite.spriteName = clickName;
                    SP_Sprite.MakePixelPerfect();
                }

                Move(SP_Sprite.cachedTransform, defaultPosition);
                if (lockTarget != null && lockTarget.Length > 0)
                {
                    for (int i = 0; i < lockTarget.Length; i++)
                    {
                        Move(lockTarget[i].transform, lockTarget[i].defaultPosition);
                    }
                }
            }
        }
    }

    void Move(Transform target, Vector3 defaultPosition)
    {
        EaseMotion.Stop(target);
        // The press runs two 0.2 s OutBack tweens: down to clickPosition, then, with 0.2 passed as
        // the third argument, back to rest. Each Move assigns its own callback, so with lock
        // targets the reset runs once per moved transform.
        Vector3 clickPosition = defaultPosition + new Vector3(0, -offsetY, 0);

        EaseMotion.Start<TransformMotion>(0.2f, new Easing(Ease.OutBack))
            .localPositionMove(target, defaultPosition, clickPosition);
        EaseMotion.Start<TransformMotion>(0.2f, new Easing(Ease.OutBack), 0.2f)
            .localPositionMove(target, clickPosition, defaultPosition).OnComplete = (m) =>
            {
                mIsClick = false;
                SP_Sprite.spriteName = normalName;
                SP_Sprite.MakePixelPerfect();
            };
    }

    void OnDrawGizmos()
    {
        // The editor gizmo pass fills a missing sprite reference from the same object.
        if (SP_Sprite == null)
        {
            SP_Sprite = GetComponent<UISprite>();
        }
        if (isAutoFindSpriteName)
        {
            // The flag is cleared first, so Init runs once each time the box is ticked.
            isAutoFindSpriteName = false;
            Init();
        }
    }

    public void Init()
    {
        normalName = SP_Sprite.spriteName;
        defaultOffset = SP_Sprite.offset;
        // A hover sprite is used only if the atlas holds one named like the normal sprite plus
        // this suffix; otherwise the hover name is left empty.
        hoverName = normalName + "（鼠标经过）";
        if (SP_Sprite.atlas.GetSprite(hoverName) == null)
        {
            hoverName = string.Empty;
        }
    }
}
