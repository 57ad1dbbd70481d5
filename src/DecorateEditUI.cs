/*
 * Drives the decoration picker. A panel lists one decoration group's units through a five-wide
 * window; hovering a unit shows a comment box that follows the mouse, and clicking one marks it
 * for placement. Active opens on the shelf group, class buttons switch groups, and InActive hides
 * the panel and parks it off-screen. The chosen unit, its pooled object and whether it is new are
 * kept in placement.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class DecorateEditUI : Activator
{
    private static DecorateEditUI mIn;

    public UIPanel panel;
    public DecorateUnitCommentUI commentUI;
    public bool isActive = false;

    /// <summary>
    /// Group whose units are listed. It is null while inactive, so the unit and arrow handlers rely
    /// on Active or a class button having set it.
    /// </summary>
    private DecorateStorage.DecorateGroup mEditGourp;
    public List<DecorateSlot> decorateSlot = new List<DecorateSlot>();
    public DecorateUnitPlacement placement = new DecorateUnitPlacement();
    /// <summary>
    /// Index of the first listed unit; each unit button's digit is added to it.
    /// </summary>
    private int mGroupUnitIndex = 0;

    [Serializable]
    public class DecorateSlot
    {
        public int index;
        public string name;
        public BoxCollider bcc;
        public Rect pos;
        public SelectedItem sItem;
        public UISprite SP_Block;
    }

    [Serializable]
    public class DecorateUnitCommentUI
    {
        public UIPanel root;
        public UILabel name;
        public UILabel comment;
        public UILabel money;
        public UILabel number;
    }

    [Serializable]
    public class DecorateUnitPlacement
    {
        public bool isPlacing;
        public DecorateStorage.DecorateProduct Product;
        public GameObject target;
        public bool isNewUnit;

        /// <summary>
        /// Leaves target untouched and sets isNewUnit back to true.
        /// </summary>
        public void Clear()
        {
            isPlacing = false;
            Product = null;
            isNewUnit = true;
        }
    }

    public DecorateEditUI()
    {
        mIn = this;
    }

    public static DecorateEditUI IN
    {
        get
        {
            return mIn;
        }

    }

    public override void Active()
    {
        base.Active();
        isActive = true;
        // Opens on the group stored at the shelf model type's index.
        mEditGourp = RuntimeGame.inst.player.decorateStorage.groups[(int)ModelType.SHELF];
        mGroupUnitIndex = 0;
        HideCommentUI ();
        panel.enabled = true;
        panel.cachedTransform.localPosition = new Vector3(0, 0, 0);
    }

    public override void InActive()
    {
        base.InActive();
        isActive = false;
        mEditGourp = null;
        HideCommentUI ();
        panel.enabled = false;
        panel.cachedTransform.localPosition = new Vector3(10000f, 0, 0);
    }
    void Start()
    {
        HideCommentUI ();


    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        //装饰品评论跟随
        if (commentUI.root.enabled) {
            // Keeps the comment box under the mouse while it is shown, converting through the UI
            // camera and keeping the box's own depth.
            Vector3 pos = UICamera.mainCamera.ScreenToWorldPoint (Input.mousePosition);
            pos.z = commentUI.root.cachedTransform.position.z;
            commentUI.root.cachedTransform.position = pos;
        }
    }

    void OnDecorateEdit_Class(GameObject go)
    {
        // The last digit of the button name is used directly as the group index, and the window
        // goes back to the start.
        int index = int.Parse(go.name[go.name.Length - 1] + string.Empty);
        mEditGourp = RuntimeGame.inst.player.decorateStorage.groups[index];
        mGroupUnitIndex = 0;
    }

    void OnDecorateEdit_Unit(GameObject go)
    {
        int index = int.Parse(go.name[go.name.Length - 1] + string.Empty);
        // For example, window start 3 and button 2 select unit 5; picks out of range are ignored.
        index = mGroupUnitIndex + index;
        
        if (index >= 0 && index < mEditGourp.units.Count) {
            DecorateStorage.DecorateProduct product = mEditGourp.units [index];           

            Debug.Log (product.setting.decorateName + "_" + product.setting.decorateVolume);
            placement.isPlacing = true;
            placement.isNewUnit = true;
            placement.Product = product;

            // 赋值
            string setName = mEditGourp.name + "/" + product.setting.decorateName + "_" + product.setting.decorateVolume; 
            // Fetches the unit's object from the pool by group name, decoration name and volume.
            placement.target = CachePool.Spawn<GameObject> (setName); 
        }
    }
    void OnDecorateEdit_UnitOver(GameObject go)
    {
        int index = int.Parse(go.name[go.name.Length - 1] + string.Empty);
        index = mGroupUnitIndex + index;

        if (index >= 0 && index < mEditGourp.units.Count) {
            DecorateStorage.DecorateProduct product = mEditGourp.units [index];  
            
            //显示物品的详细信息

            ShowCommentUI(product.setting.decorateName, product.setting.price + string.Empty,
                product.setting.decorateComment,product.setting.decorateEffect,product.setting.limitOfProduct + string.Empty);

        }
    }

    void OnDecorateEdit_UnitOut(GameObject go)
    {
        HideCommentUI ();
    }

    void OnDecorateEdit_UnitArrow(GameObject go) {

        if (go.name.Contains("左")) {
            mGroupUnitIndex--;

            if (mGroupUnitIndex < 0) {
                mGroupUnitIndex = 0;
            }
        } else {
            // Moves the window up by one, to at most Count-5; for example, 8 units stop at 3. With
            // 5 or fewer units it stays at 0.
            mGroupUnitIndex++;

            if (mEditGourp.units.Count > 5) {
                if (mGroupUnitIndex > mEditGourp.units.Count - 5) {
                    mGroupUnitIndex = mEditGourp.units.Count - 5;
                }
            } else {
                mGroupUnitIndex = 0;
            }
        }
    }


    //显示商品详细信息
    void ShowCommentUI(string name, string money, string comment,string effect,string number)
    {
        commentUI.root.enabled = true;
        commentUI.name.text = name;
        commentUI.money.text = money;
        // Puts the comment and the effect on two lines, each with its own bracketed color code for
        // the label.
        commentUI.comment.text = "[3f1b02]" + comment + "\n[148e9d]"+effect;
        commentUI.number.text = number;
    }
        
    /// <summary>
    /// 收回物品的详细信息
    /// </summary>
    void HideCommentUI()
    {
        commentUI.root.enabled = false;
    }
}
