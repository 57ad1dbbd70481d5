using UnityEngine;

/// <summary>
/// Tooltip of a shelf in the decoration menu (SelectMenuUI): name, price, how many kinds and how
/// many of each it displays, the goods it suits and its comment. root is the tooltip: Play shows
/// it at the hovered slot, Stop hides it.
/// </summary>
public class ShelfCommentHelper : UIMono
{
    public UITTFLabel TL_Name;
    public UITTFLabel TL_Price;
    public UITTFLabel TL_ProductTypeLimit;
    public UITTFLabel TL_LimitOfProduct;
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

        TL_Name.text = setting.decorateName;
        TL_Price.moneyValue = setting.price;
        TL_ProductTypeLimit.text = setting.productTypeLimit + string.Empty;
        TL_LimitOfProduct.text = setting.limitOfProduct + string.Empty;
        TL_Comment.text = string.Format("<color=#676DBA>{0}</color>\n<color=#FE6766>{1}</color>", setting.suitableProduct, setting.decorateComment);
    }

    public override void Stop()
    {
        isPlaying = false;
        root.SetActive(false);
    }
}
