/// <summary>
/// Tooltip of a shelf in the decoration menu (SelectMenuUI): name, price, how many kinds and how
/// many of each it displays, the goods it suits and its comment. root is the tooltip: Play shows
/// it at the hovered slot, Stop hides it.
/// </summary>
public class ShelfCommentHelper : DecorateCommentHelper
{
    public UITTFLabel TL_ProductTypeLimit;
    public UITTFLabel TL_LimitOfProduct;

    protected override void Fill(DecorateSettingData setting)
    {
        TL_Name.text = setting.decorateName;
        TL_Price.moneyValue = setting.price;
        TL_ProductTypeLimit.text = setting.productTypeLimit + string.Empty;
        TL_LimitOfProduct.text = setting.limitOfProduct + string.Empty;
        TL_Comment.text = string.Format("<color=#676DBA>{0}</color>\n<color=#FE6766>{1}</color>", setting.suitableProduct, setting.decorateComment);
    }
}
