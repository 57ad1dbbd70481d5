using System;
using UnityEngine;

/// <summary>
/// The buy request of the decoration menu (SelectMenuUI) for store expansions and door or floor
/// finishes, which are bought outright instead of being placed. It shows the item's name and price
/// at the clicked slot with a confirm and a cancel button; confirm runs onConfirm, which does the
/// buying, cancel runs onCancel. Either closes it. root is the request panel: Play shows it, Stop
/// hides it. While it is up the menu ignores its other buttons (isPlaying).
/// </summary>
public class ExpansionRequestHelper : UIMono
{
    public UITTFLabel TL_Name;
    public UITTFLabel TL_Price;
    /// <summary>
    /// 0 confirms, 1 cancels.
    /// </summary>
    public UISprite[] SP_Button;

    private Action mOnConfirm;
    private Action mOnCancel;

    public override void Start()
    {
        base.Start();
        if (!isPlaying)
        {
            root.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the request at worldPos, keeping root's own z. onCancel may be null.
    /// </summary>
    public void Play(Vector3 worldPos, DecorateSettingData setting, Action onConfirm, Action onCancel)
    {
        isPlaying = true;
        mOnConfirm = onConfirm;
        mOnCancel = onCancel;
        root.SetActive(true);
        Vector3 pos = worldPos;
        pos.z = root.transform.position.z;
        root.transform.position = pos;

        TL_Name.text = setting.decorateName;
        TL_Price.moneyValue = setting.price;
    }

    public override void Stop()
    {
        isPlaying = false;
        mOnConfirm = null;
        mOnCancel = null;
        root.SetActive(false);
    }

    private void OnRequestButtonClick(GameObject go)
    {
        if (!isPlaying)
        {
            return;
        }
        // The callback is taken before Stop clears it, and runs after the request is closed.
        Action action;
        if (go == SP_Button[0].gameObject)
        {
            action = mOnConfirm;
            SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
        }
        else
        {
            action = mOnCancel;
            SoundPlayer.PlaySound(SoundPlayer.SoundType.Cancle_Return);
        }
        Stop();
        if (action != null)
        {
            action();
        }
    }
}
