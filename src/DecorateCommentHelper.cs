using UnityEngine;

/// <summary>
/// Tooltip of an ornament (飾品 group) in the decoration menu (SelectMenuUI): name, price, comment
/// and effect. root is the tooltip: Play shows it at the hovered slot, Stop hides it.
/// </summary>
public class DecorateCommentHelper : UIMono
{
    public UITTFLabel TL_Name;
    public UITTFLabel TL_Price;
    public UITTFLabel TL_Comment;

    public override void Start()
    {
        base.Start();
        if (!isPlaying)
        {
            root.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the tooltip at worldPos, keeping root's own z.
    /// </summary>
    public void Play(Vector3 worldPos, DecorateSettingData setting)
    {
        isPlaying = true;
        root.SetActive(true);
        Vector3 pos = worldPos;
        pos.z = root.transform.position.z;
        root.transform.position = pos;
        Fill(setting);
    }

    protected virtual void Fill(DecorateSettingData setting)
    {
        TL_Name.text = setting.decorateName;
        TL_Price.moneyValue = setting.price;
        TL_Comment.text = string.Format("<color=#3f1b02>{0}</color>\n<color=#148e9d>{1}</color>", setting.decorateComment, setting.decorateEffect);
    }

    public override void Stop()
    {
        isPlaying = false;
        root.SetActive(false);
    }
}
