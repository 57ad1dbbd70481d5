/*
 * Shows stores as sprites placed on an ellipse that turns so the chosen one sits at the front,
 * then shows its enlarged picture, its figures and an enter button. Arrow clicks change mIndex and
 * the target angle. Update eases mAngle toward that target and places every sprite through
 * RotateEllipseDisc and CalEllipsePosiont. After a short pause it looks up the store whose ID
 * appears in the front sprite's name. Both sprite variants and the button state treat only the
 * first three entries of storeSettingData.allStoreSettings as enterable.
 */
using UnityEngine;
using System;

public class MapSelectUI : MonoBehaviour {

    /// <summary>
    /// One sprite per slot on the ellipse, and its length sets the spacing angle. UpdateTexture
    /// writes one element per store setting, so this array needs at least as many elements as
    /// allStoreSettings has.
    /// </summary>
    public UISprite[] SP_StoreTexture;
    /// <summary>
    /// Enlarged picture of the front store. It fades in after rotation stops and fades out when an
    /// arrow is clicked.
    /// </summary>
    public UISprite SP_StoreLookTexture;
    
    public UITTFLabel TL_StoreName;
    public UITTFLabel TL_StoreBuilding;
    public UITTFLabel TL_Population;
    public UITTFLabel TL_ConsumptivePower;
    public UITTFLabel TL_Money;
    public UITTFLabel TL_Condition;

    public StoreSettingData storeSettingData;

    public UISprite SP_StoreEnterButton;

    /*
     * 这个标记点用于设定如何计算椭圆中轨迹点的偏移量
     */
    public Vector3 ellipse_Pivot;

    public int ellipse_seg = 10;
    /// <summary>
    /// Semi-axis along x, paired with ellipse_b along y. Points satisfy x²/a² + y²/b² = 1 around
    /// the pivot.
    /// </summary>
    public float ellipse_a;
    public float ellipse_b;

    /*
     * 用来计算超市初始化旋转角度
     */
    private float mStoreSpacingAngle;
    /// <summary>
    /// Target rotation in degrees. Arrow clicks step it by mStoreSpacingAngle, and mAngle eases
    /// toward it.
    /// </summary>
    public float angle;

    /// <summary>
    /// Lerp factor per second. At 6 and a 1/60 s frame, each frame closes 10% of the remaining gap.
    /// </summary>
    public float rotateSpeed = 6.0f;

    /// <summary>
    /// Index of the sprite treated as the front store. Arrow clicks wrap it between 0 and
    /// SP_StoreTexture.Length - 1.
    /// </summary>
    private int mIndex;
    private float mAngle;


    private bool mIsRotate;
    /// <summary>
    /// Seconds left before the enlarged view appears after rotation stops; 0 means no reveal is
    /// pending.
    /// </summary>
    private float mRotateStopTime;

    private Texture2D mPreviewTexture;

    public void Active()
    {
        // Only local x and y are reset; z keeps its value.
        Vector3 pos = transform.localPosition;
        pos.x = 0;
        pos.y = 0;
        transform.localPosition = pos;

        gameObject.SetActive(true);

        //先重置场地显示
        RotateEllipseDisc(0);
        //显示第一个
        SP_StoreEnterButton.collider.enabled = false;
        SP_StoreTexture[mIndex].gameObject.SetActive(true);
        // Starting a rotation makes Update later run the stop-and-reveal steps, which enable the
        // enter button again.
        mIsRotate = true;
    }

    public void InActive()
    {
        gameObject.SetActive(false);
    }

    void UpdateTexture()
    {
        // Runs every frame. Settings at index 0 to 2 get the plain sprite, and later ones get the
        // "-无效" variant.
        for (int i = 0; i < storeSettingData.allStoreSettings.Count; i++)
        {
            if (i < 3)
            {
                SP_StoreTexture[i].spriteName = "八大区域_" + storeSettingData.allStoreSettings[i].ID;
            }
            else
            {
                SP_StoreTexture[i].spriteName = "八大区域_" + storeSettingData.allStoreSettings[i].ID + "-无效";
            }
            // Resizes the sprite to the new sprite's native pixel size.
            SP_StoreTexture[i].MakePixelPerfect();
        }
    }

    protected void Update()
    {
        UpdateTexture();

        //旋转
        if (mIsRotate)
        {
            // Lerp closes a fraction of the gap each frame and never lands exactly on the target,
            // so the next check snaps it once close enough.
            mAngle = Mathf.Lerp(mAngle, angle, rotateSpeed * Timer.appDeltaTime);
            // With a target of 45, any mAngle in 44.9 to 45.1 snaps to 45 and ends the rotation.
            if (Mathf.Abs(mAngle - angle) <= 0.1f)
            {
                //停止在这个角度上,显示新的这个门店放大背景
                mIsRotate = false;
                // Starts a 0.1 s delay before the reveal below.
                mRotateStopTime = 0.1f;
                mAngle = angle;
            }
            // Also runs on the snapping frame, so the disc ends exactly at the target.
            RotateEllipseDisc(mAngle);

        }

        //停止后等待一定时间再显示放大版门店背景，使之更自然
        if (mRotateStopTime > 0)
        {
            mRotateStopTime -= Timer.appDeltaTime;
            if (mRotateStopTime <= 0)
            {
                mRotateStopTime = 0;

                //显示当前门店
                string name = SP_StoreTexture[mIndex].spriteName;

                // The first store whose ID is a substring of the sprite name wins, so list order
                // decides when one ID contains another.
                StoreSettingData.StoreData store = null;
                int index = -1;
                for (int i = 0; i < storeSettingData.allStoreSettings.Count; i++)
                {
                    var thisStore = storeSettingData.allStoreSettings[i];
                    if (name.Contains(thisStore.ID))
                    {
                        store = thisStore;
                        index = i;
                        break;
                    }
                }


                SP_StoreLookTexture.gameObject.SetActive(true);
                // Same index-below-3 rule as UpdateTexture; the enlarged view uses the "-白边"
                // variant. A sprite with no store setting keeps the enlarged view as it was.
                if (index >= 0 && index < 3)
                {
                    SP_StoreLookTexture.spriteName = "八大区域_" + store.ID + "-白边";
                }
                else if (store != null)
                {
                    SP_StoreLookTexture.spriteName = "八大区域_" + store.ID + "-无效";
                }
                
                // This is provisional; UpdateButton at the end of this block sets the final colour
                // and collider state.
                SP_StoreEnterButton.color = Color.white;
                SP_StoreEnterButton.collider.enabled = true;

                SP_StoreLookTexture.MakePixelPerfect();
                //渐变显示，使切换更自然
                MotionLibrary.EaseMotion.Stop(SP_StoreLookTexture);
                // Fades the enlarged view to full alpha over 0.5 s. Any running motion on it is
                // stopped first.
                MotionLibrary.EaseMotion.Start<MotionLibrary.UISpriteMotion>(0.5f).
                    colorTo(SP_StoreLookTexture, new Color(1, 1, 1, 1));
                //小的背景渐变隐藏
                MotionLibrary.EaseMotion.Stop(SP_StoreTexture[mIndex]);
                MotionLibrary.EaseMotion.Start<MotionLibrary.UISpriteMotion>(0.5f,onComplete: (o) =>
                {
                    // mIndex is read when the fade completes, not when it starts.
                    SP_StoreTexture[mIndex].gameObject.SetActive(false);
                }).
                        colorTo(SP_StoreTexture[mIndex], new Color(1, 1, 1, 0));

                //显示数值信息
                if (store != null)
                {
                    // The labels are filled only for a matched store; otherwise they keep their
                    // previous text.
                    TL_StoreName.text = store.displayName;
                    TL_StoreBuilding.text = string.Format("地區建築：<size=22><color=#002073>{0}</color></size>",store.building);
                    // "#,0" groups thousands. For example, 1234567 → "1,234,567" and 0 → "0".
                    TL_Population.text = String.Format("附近人口：<size=22><color=#284180>{0:#,0}</color></size>", store.population);
                    TL_ConsumptivePower.text = String.Format("消費能力：<size=22><color=#284180>{0:#,0}</color></size>", store.consumptivePower);
                    TL_Money.text = String.Format("費用：<size=22><color=#284180>${0:#,0}</color></size>", store.money);
                    TL_Condition.text = string.Format("開發條件：\n<size=22><color=#284180>{0}</color></size>", store.condition);
                }
                else
                {
                    Debug.Log("无法找到对应的场地的设定->" + name);
                }

                //更新按钮的显示状态
                UpdateButton();
            }
        }
 
    }

    /// <summary>
    /// 根据当前的门店的显示位置，状态，分别设置一个按钮状态
    /// </summary>
    private void UpdateButton()
    {
        string _name = SP_StoreTexture[mIndex].spriteName;
        //判断当前门店是否可以解锁，
        int index = storeSettingData.allStoreSettings.FindIndex(o =>
        {
            if (_name.Contains(o.ID))
                return true;
            return false;
        });

        // FindIndex returns -1 when no ID matches; such a sprite has no store to enter.
        if (index >= 0 && index < 3)
        {
            SP_StoreEnterButton.color = Color.white;
            SP_StoreEnterButton.collider.enabled = true;
        }
        else
        {
            SP_StoreEnterButton.color = Color.gray;
            SP_StoreEnterButton.collider.enabled = false;
        }
    }

    private void RotateEllipseDisc(float angle)
    {
        if (this.SP_StoreTexture == null || this.SP_StoreTexture.Length <= 0)
        {
            mStoreSpacingAngle = 0;
        }
        else
        {
            // This is integer division: 8 sprites give 45°, and 7 give 51°.
            mStoreSpacingAngle = 360 / this.SP_StoreTexture.Length;
        }

        Vector3 center = transform.TransformPoint(this.ellipse_Pivot);
        for (int i = 0; i < this.SP_StoreTexture.Length; i++)
        {
            //每次给的角度可以控制超市在什么角度，靠左靠右
            float posAngle = 180 + angle + i * mStoreSpacingAngle;
            // Slot i sits at 180 + angle + i × spacing. With angle 0, sprite 0 is at 180°, the
            // bottom of the ellipse.
            Vector3 pos = CalEllipsePosiont(posAngle);
            this.SP_StoreTexture[i].MoveTo(pos);

            // Turns each sprite so its up axis points at the centre. At the bottom the offset to
            // the centre is (0, b), so 90° − 90° gives 0 and the sprite stays upright.
            this.SP_StoreTexture[i].cachedTransform.localEulerAngles = new Vector3(0, 0,
                (Mathf.Atan2(center.y - pos.y, center.x - pos.x) - Mathf.Atan2(1, 0)) * Mathf.Rad2Deg);

        }



    }

    private Vector3 CalEllipsePosiont(float angle)
    {
        Vector3 center = transform.TransformPoint(this.ellipse_Pivot);
        //先把角度变到0-360区间里
        angle = angle % 360;
        // % keeps the sign of the input, so −30 becomes −30 and then 330.
        if (angle < 0)
        {
            angle += 360;
        }
        //角度不能为0和360
        angle = Mathf.Clamp(angle, 0.001f, 359.999f);

        // The direction is measured clockwise from up: 90 gives (1,0), and 180 gives down.
        Vector3 rotateDir = Quaternion.Euler(0, 0, -angle) * Vector3.up;
        // Slope of that ray. The clamp above keeps rotateDir.x from being 0 at the top, where this
        // would divide by zero.
        float k1 = rotateDir.y / rotateDir.x;

        float ea2 = ellipse_a * ellipse_a;
        float eb2 = ellipse_b * ellipse_b;
        float k2 = k1 * k1;

        // Intersects the line y = k1·x with the ellipse. For example, k1 = 0 gives x² = a², so the
        // point is (a, 0) for angle 90.
        float x2 = (ea2 * eb2) / (eb2 + ea2 * k2);
        float x = Mathf.Sqrt(x2);
        //计算y值
        float y = CalEllipseY(x);
        // Quadrant signs are chosen so that the returned point lies in the direction of rotateDir.
        if (rotateDir.x >= 0)
        {
            if (k1 >= 0)
            {
                return center + new Vector3(x, y);
            }
            else
            {
                return center + new Vector3(x, -y);
            }
        }
        else
        {
            if (k1 >= 0)
            {
                return center + new Vector3(-x, -y);
            }
            else
            {
                return center + new Vector3(-x, y);
            }
        }
    }



    /// <summary>
    /// 用于编辑时做标志
    /// </summary>
    public void OnDrawGizmos()
    {

        //计算排布顺序，使之层次正确
        for (int i = 0; i < this.SP_StoreTexture.Length; i++)
        {
            // Index 0 gets depth −1, and each later sprite is one lower.
            this.SP_StoreTexture[i].depth = -1 - i;
        }

        if (this.SP_StoreTexture == null || this.SP_StoreTexture.Length <= 0)
        {
            mStoreSpacingAngle = 0;
        }
        else
        {
            mStoreSpacingAngle = 360 / this.SP_StoreTexture.Length;
        }

        // Keeps the gizmo outline at no fewer than 4 segments.
        if (ellipse_seg < 4)
        {
            ellipse_seg = 4;
        }
        Gizmos.color = Color.cyan;

        Vector3 center = transform.TransformPoint(this.ellipse_Pivot);
        Gizmos.DrawWireSphere(center, 0.1f);

        Vector3 topPoint = Vector3.zero;
        Vector3 bottomPoint = Vector3.zero;
        // Samples x from −a to a. With a = 2 and 10 segments, the step is 0.4.
        float step = ellipse_a * 2.0f / ellipse_seg;
        for (int i = 0; i <= ellipse_seg; i++)
        {
            float cx = -ellipse_a + step * i;
            float cy = CalEllipseY(cx);
            Vector3 tp = new Vector3(cx, cy, 0);
            Vector3 bp = new Vector3(cx, -cy, 0);
            // Vector3.zero marks "no previous point", so no line is drawn on the first pass.
            if (topPoint != Vector3.zero)
            {
                Gizmos.DrawLine(center + tp, center + topPoint);
            }
            if (bottomPoint != Vector3.zero)
            {
                Gizmos.DrawLine(center + bp, center + bottomPoint);
            }
            topPoint = tp;
            bottomPoint = bp;
        }
    }

    private float CalEllipseY(float x)
    {
        // Returns the non-negative half. x must lie in [−a, a] for a real root, and ±a gives 0.
        return Mathf.Sqrt((1 - x * x / (ellipse_a * ellipse_a)) * ellipse_b * ellipse_b);
    }

    private void OnMapArrowClick(GameObject go)
    {
        SoundPlayer.PlaySound(SoundPlayer.SoundType.StoreMenuRotate);
        SP_StoreEnterButton.collider.enabled = false;
        //显示新的门店背景
        SP_StoreTexture[mIndex].gameObject.SetActive(true);
        MotionLibrary.EaseMotion.Stop(SP_StoreTexture[mIndex]);
        MotionLibrary.EaseMotion.Start<MotionLibrary.UISpriteMotion>(0.5f).
            colorTo(SP_StoreTexture[mIndex], new Color(1, 1, 1, 1));
        SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
        // Left arrow adds spacing and moves the index back. With 8 sprites, going left from index
        // 0 gives index 7 at angle 45, and that sprite's slot lands at 540 = 180, the front.
        if (go.name == "大地图_左右旋转箭头_0")
        {
            angle += mStoreSpacingAngle;
            mIndex--;
            if (mIndex < 0)
            {
                mIndex = SP_StoreTexture.Length - 1;
            }
        }
        else
        {
            angle -= mStoreSpacingAngle;
            mIndex++;
            if (mIndex > SP_StoreTexture.Length - 1)
            {
                mIndex = 0;
            }
        }

        //将显示中的门店背景隐藏
        MotionLibrary.EaseMotion.Stop(SP_StoreLookTexture);
        // Fades out the enlarged view and deactivates it when the fade completes.
        MotionLibrary.EaseMotion.Start<MotionLibrary.UISpriteMotion>(0.5f,onComplete: (o) =>
        {
            SP_StoreLookTexture.gameObject.SetActive(false);
        }).
            colorTo(SP_StoreLookTexture, new Color(1, 1, 1, 0));


        // Restarts rotation, so the reveal and button update run again for the new front store.
        mIsRotate = true;
    }

    private void OnEnterMapButtonClick(GameObject go)
    {
        string name = SP_StoreTexture[mIndex].spriteName;
        StoreSettingData.StoreData _store = null;
        int index = -1;
        for (int i = 0; i < storeSettingData.allStoreSettings.Count; i++)
        {
            var thisStore = storeSettingData.allStoreSettings[i];
            if (name.Contains(thisStore.ID))
            {
                _store = thisStore;
                index = i;
                break;
            }
        }
        // Nothing happens when no store ID matches the sprite name.
        if (index != -1)
        {
            SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
            // The screen switch, the new start parameters and the chosen store name are all inside
            // the callback given to MaskOn.
            Singleton<Com.Core.GameRootManager>.IN.MaskOn(() =>
            {
                this.InActive();
                Singleton<Com.Core.GameRootManager>.IN.mainMenuUI.inputNameUI.Active();
                RuntimeGame.gameStartParam = new Com.UI.GameStartParam();
                Singleton<Com.Core.GameRootManager>.IN.user.firstStoreName = _store.name;
            });

        }
    }

    private void OnSellButtonClick(GameObject go)
    {
        string _name = SP_StoreTexture[mIndex].spriteName;
        // Matches the player's stores by the same substring rule, using each store's data.ID.
        var store = RuntimeGame.inst.player.playerStoreData.storeList.Find(o =>
        {
            if (_name.Contains(o.data.ID))
                return true;
            return false;
        });
        // Only an owned store is sold, and the button state is then refreshed.
        if (store != null && store.data.isOwn)
        {
            SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
            store.Sell();
            UpdateButton();
        }
    }
}
