/*
 * Handles product-class clicks in the product arrangement menu. It reads a class number from the
 * clicked object's name and highlights the matching class button among the eight.
 */
using UnityEngine;

/// <summary>
/// 描述，货物摆放的菜单， 用于编辑货物的摆放
/// </summary>
public class ProductArrangeUI : UIMono
{
    

    private StoreWidgetManager.Widget _placed;
    
    public void Init(StoreWidgetManager.Widget _placed)
    {
        this._placed = _placed;
    }



    private void OnProductArrangeUI_ProductClassClick(GameObject go)
    {
        string name = go.name;
        // The last character of the name must be a digit; int.Parse throws on anything else. A
        // name ending in "3" gives type 3.
        int type = int.Parse( name[name.Length - 1] + string.Empty);
        string productClass;
        if(type == 8)
        {
            productClass = "飲品";
        }
        else if(type == 7)
        {
            productClass = "酒類";
        }
        else if(type == 6)
        {
            productClass = "冷藏";
        }
        else if(type == 5)
        {
            productClass  = "冷凍";
        }
        else if(type == 4)
        {
            productClass = "雜誌";
        }
        else if(type == 3)
        {
            productClass = "用品";
        }
        else if(type == 2)
        {
            productClass = "熟食";
        }
        else
        {
            // Type 1, and any digit outside 2 to 8, maps to "幹貨".
            productClass = "幹貨";
        }

        // Sets the "_Over" sprite on the selected class and "_Normal" on the other seven, found by
        // object name.
        for(int i = 1; i <= 8; i++)
        {
            if(type == i)
            {
                GameObject.Find("货物类别_" + i).GetComponent<UISprite>().spriteName = "货物类别_" + i + "_Over";
            }
            else
            {
                GameObject.Find("货物类别_" + i).GetComponent<UISprite>().spriteName = "货物类别_" + i + "_Normal";
            }
        }
    }



}
