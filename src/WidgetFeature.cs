/*
 * Serializable snapshot of one placed store widget. CreateFeature copies identity and payment
 * state from a StoreWidgetManager.Widget, and name, placement and colours from its DecorateObject.
 * Shelf fields are filled only for a ShelfDecorate and placement only for a WallDecorate, so for
 * other objects they keep their defaults of zero, false or null.
 */
using UnityEngine;

[System.Serializable]
public class WidgetFeature
{
    public bool isPay;//控制家具 是初始物件 还是玩家已付款物件

    //===工程功能定義=========================================
    public int UID;//家具目前的工程唯一ID

	// (NOTE) 此ID 非原产品编号  例如 橡木栅栏 产品编号648053  塑钢琴墍  产品编号979363  但U3D中 store.widget 的 uID 你只要写从0开始到n都可以  这只是Unity 用来当物件索引的

    public int decorateProductIdentifier;//家具目前的分类ID(为了替换) 可做为GC_COMMODITYTABLE 产品ID
    //=======================================================

	public string name;//家具名称
	public bool isRunInBackground; 
	public DecorateType type;
	public DecorateDirection direction; 

	public int x;           // (NOTE) 放置的X坐标
	public int y;           // (NOTE) 放置的Y坐标

	public float[] mainColor;
	public float[] lineColor;
	
	public DecorateState state;
	
	public bool isCalControl;
	public DecorateDirection controlUIDiretion;

	public int controlUIMinXIndex;
    public int controlUIMinYIndex;
	public float[] calControlUIPos;//计算后的触控点位置
	public float[] placement;//计算壁纸内缩放量

    /// <summary>
    /// CreateFeature replaces this default with the widget's own WidgetShelf.
    /// </summary>
    public WidgetShelf WidgetShelf = new WidgetShelf();

    /// <summary>
    /// Reads widget.decorateObject without a null check, so the widget must have one.
    /// </summary>
    public static WidgetFeature CreateFeature(StoreWidgetManager.Widget widget)
    {
        WidgetFeature feature = new WidgetFeature();
        feature.isPay = widget.isPay;
        feature.UID = widget.UID;

	    feature.decorateProductIdentifier = widget.decorateUID;	

        feature.WidgetShelf = widget.WidgetShelf;

        DecorateObject decorateObject = widget.decorateObject;
        feature.name = decorateObject.name;
        feature.isRunInBackground = decorateObject.isRunInBackground;
        feature.type = decorateObject.type;
        feature.direction = decorateObject.direction;
        feature.x = decorateObject.x;
        feature.y = decorateObject.y;
        feature.mainColor = decorateObject.mainColor;
        feature.lineColor = decorateObject.lineColor;
        if (decorateObject is ShelfDecorate)
        {
            feature.state = ((ShelfDecorate)decorateObject).state;
            feature.isCalControl = ((ShelfDecorate)decorateObject).isCalControl;
            feature.controlUIDiretion = ((ShelfDecorate)decorateObject).controlUIDiretion;
            feature.controlUIMinXIndex = ((ShelfDecorate)decorateObject).controlUIMinXIndex;
            feature.controlUIMinYIndex = ((ShelfDecorate)decorateObject).controlUIMinYIndex;
            feature.calControlUIPos = ((ShelfDecorate)decorateObject).calControlUIPos;
        }
        if (decorateObject is WallDecorate)
        {
            feature.placement = ((WallDecorate)decorateObject).placement;
        }
        return feature;
    }
}
