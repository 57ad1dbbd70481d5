/*
 * Runs the in-store decoration menu. Activating it pauses the game and lists the products of one
 * decoration group, five slots per page. Picking a product creates a drag widget that follows the
 * cursor in Place mode. A click drops it on the floor or a wall and switches to Edit, where the
 * floating edit panel offers rotate, sell, move and confirm. mMode, mDragWidget and mBlockTime are
 * shared by Update and every click handler. Clear must settle any held item before a new one is
 * chosen. Validity comes from IsCanNotPlaceOnFloor, and confirming an unpaid item charges for it
 * and spawns another copy to place.
 */
using UnityEngine;
using System.Collections.Generic;
using SettlersEngine;
using System;

public class SelectMenuUI : Activator
{
   
    /// <summary>
    /// Wait means nothing is held. Place means a new or unpaid item follows the cursor. Replace
    /// means a paid item has been lifted to move it. Edit means the item sits on the floor with the
    /// panel open but is not confirmed. ReEdit means an already placed item was clicked, and
    /// mDirection keeps its direction so a cancel can restore it.
    /// </summary>
    public enum DecoratePlaceMode
    {
        Wait,
        Place,
        Replace,
        Edit,
        ReEdit
    }

    /// <summary>
    /// Shared instance, set by the constructor and, if still null, looked up lazily by IN.
    /// </summary>
    private static SelectMenuUI mIn;

    public UIPanel panel;
    public ShelfCommentHelper shelfCommentHelper;
    public ExpansionCommentHelper expansionCommentHelper;
    public DecorateCommentHelper decorateCommentHelper;
    public ExpansionRequestHelper expansionRequestHelper;
    
    /// <summary>
    /// Both nested helpers are serializable plain classes created by field initializers, so their
    /// sprite and panel references come from the inspector.
    /// </summary>
    public DecorateEditUI decorateEditUI = new DecorateEditUI();
  
    public DecorateUnitSlotUI decorateSlotUI = new DecorateUnitSlotUI();

    /// <summary>
    /// The group whose products fill the slots; a slot's product is at mGroupViewStartIndex plus
    /// the slot number.
    /// </summary>
    private DecorateStorage.DecorateGroup mEditGroup;
   
    /// <summary>
    /// Seconds since the last state change, counted up in Update. Mouse input is only read once it
    /// passes 0.2, so a click that has just changed state is not read again in the next frames.
    /// </summary>
    public float mBlockTime = 0;
    /// <summary>
    /// The widget being dragged or edited. It is null after Clear, after a sell, and after
    /// confirming a paid or ReEdit item.
    /// </summary>
    public StoreWidgetManager.Widget mDragWidget;
    public DecoratePlaceMode mMode = DecoratePlaceMode.Wait;

    /// <summary>
    /// Direction given to newly created widgets and, in ReEdit, the direction Clear restores. It is
    /// overwritten when OK confirms a valid placement.
    /// </summary>
    public DecorateDirection mDirection;

    private float mCameraSize = 0.91f;

    /// <summary>
    /// Four page-number digit sprites: [0] and [1] show the current page, [2] and [3] the page
    /// count.
    /// </summary>
    public UISprite[] SP_page;
    public UISprite[] SP_DecorateSize;
    public UISprite SP_Quit;
   
    /// <summary>
    /// Cell the item stood on when ReplaceDragItem lifted it; a right click or Clear in Replace
    /// drops it back there.
    /// </summary>
    private SettlersEngine.Point mDragDecoratePosition;
    private Vector3 mLastPosition;
    private Vector3 mLastEuler;
    /// <summary>
    /// Index into decorateStorage.groups for the open category tab.
    /// </summary>
    private int mGroupTypeIndex = 0;
    /// <summary>
    /// First product shown on the page; after ScrollTo it is always a multiple of 5.
    /// </summary>
    private int mGroupViewStartIndex = 0;
    /// <summary>
    /// Registers this component as the shared instance that IN returns and that DecorateUnitSlotUI
    /// reads through IN.
    /// </summary>
    public SelectMenuUI()
    {
        mIn = this;
    }

    /// <summary>
    /// Returns the registered instance and falls back to a scene search only while none is set.
    /// </summary>
    public static SelectMenuUI IN
    {
        get
        {
            if (mIn == null)
                mIn = GameObject.FindObjectOfType(typeof(SelectMenuUI)) as SelectMenuUI;
            return mIn;
        }
    }

    /// <summary>
    /// Hides the edit panel and blanks the five slot textures before InActive runs. The menu
    /// therefore starts closed, with the game resumed and the menu logo hidden.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        decorateEditUI.Hide();
        decorateSlotUI.InitOnStart();

        InActive();
    }

    /// <summary>
    /// Pauses the game, opens the shelf group on page one and drops any held item. It also resets
    /// the panel's vertical anchor offset so Update's slide starts from 0.
    /// </summary>
    public override void Active()
    {
        base.Active();

        RuntimeGame.inst.gameSpeedUI.PauseGame();
        RuntimeGame.inst.menuUI.ShowMenuLogo(this);

        mEditGroup = RuntimeGame.inst.player.decorateStorage.groups[(int)ModelType.SHELF];
        panel.gameObject.SetActive(true);
        panel.GetComponent<UIAnchor>().enabled = true;

        mEditGroup = RuntimeGame.inst.player.decorateStorage.groups[(int)ModelType.SHELF];
       
        mGroupTypeIndex = (int)ModelType.SHELF;

        // Each of the four category tabs is found by its scene object name and gets its Over
        // sprite when its enum value matches mGroupTypeIndex, else its Normal sprite. The object
        // names must match exactly or GameObject.Find returns null.
        if (mGroupTypeIndex == (int)DecorateClass.GROUND)
        {
            GameObject.Find("货架类别_地板_0").GetComponent<UISprite>().spriteName = "货架类别_地板_Over";
        }
        else
        {
            GameObject.Find("货架类别_地板_0").GetComponent<UISprite>().spriteName = "货架类别_地板_Normal";
        }

        if (mGroupTypeIndex == (int)DecorateClass.FRAGEMENT)
        {
            GameObject.Find("货架类别_门窗_1").GetComponent<UISprite>().spriteName = "货架类别_门窗_Over";
        }
        else
        {
            GameObject.Find("货架类别_门窗_1").GetComponent<UISprite>().spriteName = "货架类别_门窗_Normal";
        }

        if (mGroupTypeIndex == (int)DecorateClass.DECORATE)
        {
            GameObject.Find("货架类别_饰品_2").GetComponent<UISprite>().spriteName = "货架类别_饰品_Over";
        }
        else
        {
            GameObject.Find("货架类别_饰品_2").GetComponent<UISprite>().spriteName = "货架类别_饰品_Normal";
        }

        if (mGroupTypeIndex == (int)DecorateClass.SHELF)
        {
            GameObject.Find("货架类别_货架_3").GetComponent<UISprite>().spriteName = "货架类别_货架_Over";
        }
        else
        {
            GameObject.Find("货架类别_货架_3").GetComponent<UISprite>().spriteName = "货架类别_货架_Normal";
        }

        mGroupViewStartIndex = 0;
        // ScrollTo refreshes which products are visible, clamps the page and redraws the page
        // digits and slot sprites.
        ScrollTo(0);

        mCameraSize = 0.91f;

        // Clear runs after the group is chosen; in Place or Replace it reads mDragWidget and
        // mDragDecoratePosition from the previous session.
        Clear();

        UIAnchor uiAnchor = panel.GetComponent<UIAnchor>();
        Vector2 offset = uiAnchor.relativeOffset;
        offset.y = 0;
        uiAnchor.relativeOffset = offset;
    }

    /// <summary>
    /// Closing hides the panel and disables its anchor, then settles any held item through Clear.
    /// It also resumes the game and resets the tint of every placed widget when mStore exists, so
    /// no red or green highlight stays after the menu closes.
    /// </summary>
    public override void InActive()
    {
        base.InActive();

        panel.gameObject.SetActive(false);
        panel.GetComponent<UIAnchor>().enabled = false;

        Clear();
        RuntimeGame.inst.gameSpeedUI.ResumeGame();

        RuntimeGame.inst.menuUI.HideMenuLogo();

        if(mStore)
        {
            for (int i = 0; i < mStore.widgetsManager.widgets.Count; i++)
            {
                mStore.widgetsManager.widgets[i].decorateObject.SetColor(1, 1, 1, 0, 0, 0);
            }
        }
    }
    /// <summary>
    /// Settles whatever the current mode holds. It then always ends in Wait with no drag widget and
    /// the edit panel hidden, so callers can rely on a clean state afterwards.
    /// </summary>
    public void Clear()
    {
        // In Edit the item is on the floor but not confirmed, so it is taken off the floor, its
        // cargo is cleared and it is destroyed; a paid one is refunded first, as a sale.
        if (mMode == DecoratePlaceMode.Edit)
        {
            if (mDragWidget != null)
            {
                SellDragWidget();
                RemoveDecorateFromFloor(mDragWidget);
                CargoPlacementUI.ClearShelf(mDragWidget.WidgetShelf, true);
                mDragWidget.decorateObject.Dispose();
            }
        }

        if (mMode == DecoratePlaceMode.ReEdit)
        {
            if (mDragWidget != null)
            {
                // Rotations made in ReEdit but not confirmed with OK are undone, because
                // mDirection still holds the direction captured when the item was clicked.
                mDragWidget.decorateObject.direction = mDirection;
                mDragWidget.decorateObject.UpdateItemPlacement();
                mDragWidget.decorateObject.SetColor(1, 1, 1, 0, 0, 0);
            }
        }

        if (mMode == DecoratePlaceMode.Place)
        {
            // Place needs mDragWidget set; every path that enters Place either creates a widget or
            // keeps the lifted one.
            mDragWidget.decorateObject.Dispose();
            mDragWidget = null;

            mBlockTime = 0;
            decorateSlotUI.ActiveDecorateUnit();
        }

        // In Replace the paid item held up goes back to the cell it came from, as a right click
        // returns it.
        if (mMode == DecoratePlaceMode.Replace)
        {
            SetDragDecorateOnFloor(mDragDecoratePosition, true);
        }
        
        // Whatever branch ran, the state is forced back to Wait. In Replace this overrides the
        // Edit mode SetDragDecorateOnFloor has just set, so the returned item stays placed without
        // the panel.
        mMode = DecoratePlaceMode.Wait;
        mDragWidget = null;

        decorateEditUI.Hide();
    }

    /// <summary>
    /// The order matters. The UI click test can end the frame first. The quit button and the panel
    /// slide react to the mode. The block timer advances. Only then is mouse input turned into
    /// state changes.
    /// </summary>
    protected override void Update()
    {
        // True only on a frame where the left button goes down over a UI collider other than the
        // five edit buttons. Such a frame is skipped entirely, including the block timer, so menu
        // clicks never raycast into the store.
        if (decorateEditUI.HitTestUI())
        {
            return;
        }

        // The quit button is greyed and unclickable while an item is held in Place or Replace;
        // OnQuitButtonClick applies the same guard.
        if (mMode == DecoratePlaceMode.Replace || mMode == DecoratePlaceMode.Place)
        {
            SP_Quit.color = Color.gray;
            SP_Quit.collider.enabled = false;
        }
        else
        {
            SP_Quit.color = Color.white;
            SP_Quit.collider.enabled = true;
        }

        if (isActive)
        {
            if (mMode == DecoratePlaceMode.Edit || mMode == DecoratePlaceMode.ReEdit || mMode == DecoratePlaceMode.Place || mMode == DecoratePlaceMode.Replace)
            {
                UIAnchor uiAnchor = panel.GetComponent<UIAnchor>();
                Vector2 offset = uiAnchor.relativeOffset;
                // Lerp with factor 3 × delta time eases the panel toward -0.3046. At 60 frames per
                // second the factor is 0.05, so each frame covers 5% of the remaining distance.
                offset.y = Mathf.Lerp(offset.y, -0.3046f, 3 * Timer.appDeltaTime);
                uiAnchor.relativeOffset = offset;
            }
            else
            {
                UIAnchor uiAnchor = panel.GetComponent<UIAnchor>();
                Vector2 offset = uiAnchor.relativeOffset;
                offset.y = Mathf.Lerp(offset.y, 0, 3 * Timer.appDeltaTime);
                uiAnchor.relativeOffset = offset;
            }
        }

        // The timer only grows while below 0.5, so it settles just above 0.5 and never overflows;
        // Clear and the handlers reset it to 0.
        if (mBlockTime < 0.5f)
        {
            mBlockTime += Timer.appDeltaTime;
        }

        if (mBlockTime > 0.2f)
        {
            if (mMode == DecoratePlaceMode.Wait)
            {
                // In Wait a left click raycasts through the trade object camera's culling mask.
                // DecorateObject.FindWidget maps the hit object to a widget in mStore.
                Ray ray = RuntimeGame.inst.tradeObjectCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Input.GetMouseButtonDown(0) && Physics.Raycast(ray, out hit, float.MaxValue, RuntimeGame.inst.tradeObjectCamera.cullingMask))
                {
                    StoreWidgetManager.Widget _widget = DecorateObject.FindWidget(mStore, hit.transform.gameObject);
                    if (_widget != null)
                    {
                        // The widget in the floor list that shares the hit widget's decorateObject
                        // becomes mDragWidget, so edits act on the listed entry.
                        mDragWidget = mStore.widgetsManager.widgets.Find(o => o.decorateObject == _widget.decorateObject);
                        // Placed items can also be picked up while this menu is inactive, as long
                        // as some menu is set in activeMenuUI.
                        if (isActive || RuntimeGame.inst.activeMenuUI != null)
                        {
                            mDirection = mDragWidget.decorateObject.direction;
                            decorateEditUI.Show(mDragWidget.decorateObject);
                            mMode = DecoratePlaceMode.ReEdit;
                        }
                    }
                }
            }

            if (decorateEditUI.isShow)
            {
                if (mMode == DecoratePlaceMode.Edit || mMode == DecoratePlaceMode.ReEdit)
                {
                    // Releasing the right button during Edit or ReEdit lifts the item exactly as
                    // the replace button does.
                    if (Input.GetMouseButtonUp(1))
                    {
                        ReplaceDragItem();
                    }
                }
            }
           
            // Placement runs every frame by object type. In Edit and ReEdit both handlers call
            // Show again each frame, so the panel keeps tracking the object's screen position.
            if (mDragWidget != null)
            {
                if (mDragWidget.decorateObject is ShelfDecorate)
                {
                    OnPlaceShelfDecorate();
                }
                if (mDragWidget.decorateObject is WallDecorate)
                {
                    OnPlaceWallDecorate();
                }
            }

            if (mMode == DecoratePlaceMode.Place)
            {
                if (mDragWidget.decorateObject != null)
                {
                    // A right click in Place cancels the new item. It refunds it if paid, clears
                    // the red tint from items it overlapped, disposes it, returns to Wait and
                    // redraws the slots.
                    if (Input.GetMouseButtonDown(1))
                    {
                        SellDragWidget();
                        // Runs while the preview still exists, because SetBlockDecorateColor finds
                        // the overlapped items through mDragWidget.
                        SetBlockDecorateColor(mDirection, 1, 1, 1, 0, 0, 0);
                        mDragWidget.decorateObject.Dispose();
                        mDragWidget = null;
                        mBlockTime = 0;

                        mMode = DecoratePlaceMode.Wait;

                        decorateSlotUI.ActiveDecorateUnit();
                    }
                }
            }

            if (mMode == DecoratePlaceMode.Replace)
            {
                if (mDragWidget.decorateObject != null)
                {
                    if (Input.GetMouseButtonDown(1))
                    {
                        // A right click in Replace drops the lifted item back on its original
                        // cell. skipMouseTest commits it at once and switches the mode to Edit.
                        SetDragDecorateOnFloor(mDragDecoratePosition, true);
                        mBlockTime = 0;
                    }
                }
            }
        }
    }

    #region 装潢界面
    /// <summary>
    /// Wall items snap to the left wall first, then to the front wall. Otherwise they float at the
    /// cursor tinted red. A click commits only a snapped, unblocked item, which then enters Edit
    /// with the panel shown.
    /// </summary>
    private void OnPlaceWallDecorate()
    {
        if (mMode == DecoratePlaceMode.Edit || mMode == DecoratePlaceMode.ReEdit)
        {
            decorateEditUI.Show(mDragWidget.decorateObject);
        }
        if (mMode == DecoratePlaceMode.Place || mMode == DecoratePlaceMode.Replace)
        {
            Vector3 _invaildPosition;
            WallDecorate _wallDecorate = mDragWidget.wallDec;
            _wallDecorate.SetActive(true);
            bool _bOnWall = false;
            // Wall length in cells depends on store level: level 0 uses 8, level 1 uses 10, level
            // 2 uses 12. Other levels keep 8.
            int wallCells = 8;
            if (mStore.data.level == 1)
            {
                wallCells = 10;
            }if (mStore.data.level == 2)
            {
                wallCells = 12;
            }
            // Both wall hit tests return -1 when the cursor is not over that wall. The left-wall
            // index goes in SetPosition's first cell argument and the front-wall index in its
            // second.
            int _wallLeftIndex = _wallDecorate.HitTestLeftWall(mStore, wallCells, out _invaildPosition, false);
            if (_wallLeftIndex != -1)
            {
                _wallDecorate.SetColor(0, 1, 0, 0, 1, 0);
                _wallDecorate.SetPosition(mStore, _wallLeftIndex, wallCells, DecorateDirection.Left);
                _bOnWall = true;
            }
            else
            {
                int _wallFrontIndex = _wallDecorate.HitTestFrontWall(mStore, wallCells, out _invaildPosition, false);
                // On the front wall, indexes 8 and 9 are treated like a miss and the item floats
                // red.
                if(_wallFrontIndex != -1 && _wallFrontIndex != 8 && _wallFrontIndex!=9)
                {
                    _wallDecorate.SetColor(0, 1, 0, 0, 1, 0);
                    _wallDecorate.SetPosition(mStore, 0, _wallFrontIndex, DecorateDirection.Front);
                    _bOnWall = true;
                }
                else
                {
                    // HitPanel gives the cursor's position on the store panel, so an unsnapped
                    // item still follows the mouse.
                    _wallDecorate.cacheGameObject.transform.position = _wallDecorate.HitPanel(mStore);
                    _wallDecorate.SetColor(1, 0, 0, 1, 0, 0);
                }
            }

           
            DecorateObject[] overlaps;
            // The overlap and bounds test runs after snapping. A blocked item is pulled back to
            // the cursor and tinted red, and the return skips the click test so it cannot be
            // committed.
            bool _bBlocked = IsCanNotPlaceOnFloor(mDragWidget.decorateObject, out overlaps);
            if (_bBlocked)
            {
                _wallDecorate.cacheGameObject.transform.position = _wallDecorate.HitPanel(mStore);
                _wallDecorate.SetColor(1, 0, 0, 1, 0, 0);
                return;
            }

            // _bOnWall is true only when a wall slot was found, so a click commits only onto a
            // wall.
            if (_bOnWall && Input.GetMouseButtonDown(0))
            {
                mMode = DecoratePlaceMode.Edit;

                // The wall item joins the floor list; AddDecorateToFloor rebuilds the A* map only
                // for shelves, so walls leave it untouched.
                AddDecorateToFloor(mDragWidget);
                decorateEditUI.Show(mDragWidget.decorateObject);

                // A committed wall item is shown grey while its edit panel is open.
                _wallDecorate.SetColor(0.5f, 0.5f, 0.5f, 0, 0, 0);
            }
        }
    }

    /// <summary>
    /// Shelf-type items are moved by cell. The store's inside A* plane converts the mouse ray into
    /// a grid point, which must fall inside the area allowed for the current store level.
    /// </summary>
    private void OnPlaceShelfDecorate()
    {
        if (mMode == DecoratePlaceMode.Place || mMode == DecoratePlaceMode.Replace)
        {
            Vector3 _linePosition;
            SettlersEngine.Point _astarPoint;
            if (mStore.insideAstar.HitPlane(RuntimeGame.inst.mainCamera, out _astarPoint, out _linePosition))
            {
                // Level 0 rejects x ≤ 3 or y ≥ 8 and level 1 rejects x ≤ 1 or y ≥ 10; other levels
                // have no limit here. At level 0, cell (3,5) is rejected and (4,7) accepted.
                bool inFrontBound = true;
                if (mStore.data.level == 0)
                {
                    if (_astarPoint.x <= 3 || _astarPoint.y >= 8)//扩建3X3
                    {
                        inFrontBound = false;
                    }
                }
                else if (mStore.data.level == 1)
                {
                    if (_astarPoint.x <= 1 || _astarPoint.y >= 10)//扩建二
                    {
                        inFrontBound = false;
                    }
                }
               
                if (inFrontBound)
                {
                    SetDragDecorateOnFloor(_astarPoint, false);
                }
                else
                {
                    // Outside the allowed area, or when the plane is missed, the item is hidden
                    // rather than moved.
                    mDragWidget.decorateObject.SetActive(false);
                }
            }
            else
            {
                mDragWidget.decorateObject.SetActive(false);
            }
        }

        if (mMode == DecoratePlaceMode.Edit || mMode == DecoratePlaceMode.ReEdit)
        {
            decorateEditUI.Show(mDragWidget.decorateObject);
        }
    }

    /// <summary>
    /// Moves the drag item to a cell and recolours. It first resets every placed widget to white,
    /// so items no longer overlapped lose their red. Then it tints the overlapped items and the
    /// item red with OK disabled, or the item green with OK enabled. A left click or skipMouseTest
    /// commits the item.
    /// </summary>
    private void SetDragDecorateOnFloor(SettlersEngine.Point _point, bool skipMouseTest)
    {
        mDragWidget.decorateObject.SetActive(true);
        mDragWidget.decorateObject.x = _point.x;
        mDragWidget.decorateObject.y = _point.y;
        mDragWidget.decorateObject.UpdateItemPlacement();

        for (int i = 0; i < mStore.widgetsManager.widgets.Count; i++)
        {
            mStore.widgetsManager.widgets[i].decorateObject.SetColor(1, 1, 1, 0, 0, 0);
        }

        DecorateObject[] overlaps;
        bool isHit = IsCanNotPlaceOnFloor(mDragWidget.decorateObject, out overlaps);
        if (isHit)
        {
            for (int i = 0; i < overlaps.Length; i++)
            {
                overlaps[i].SetColor(1, 0, 0, 1, 0, 0);
            }
            mDragWidget.decorateObject.SetColor(1, 0, 0, 1, 0, 0);
            decorateEditUI.OK.color = Color.gray;
            decorateEditUI.OK.GetComponent<UISimplyButton>().enabled = false;
        }
        else
        {
            mDragWidget.decorateObject.SetColor(0, 1, 0, 0, 1, 0);
            decorateEditUI.OK.color = Color.white;
            decorateEditUI.OK.GetComponent<UISimplyButton>().enabled = true;
        }


        // The item enters the floor list even when blocked. OK stays disabled until a rotation or
        // a move makes it valid, and sell or Clear take it back out.
        if (Input.GetMouseButtonDown(0) || skipMouseTest)
        {
            mMode = DecoratePlaceMode.Edit;

            AddDecorateToFloor(mDragWidget);
            decorateEditUI.Show(mDragWidget.decorateObject);
           
            DecorateObject[] _overlaps;
            // Rechecked after the add; IsCanNotPlaceOnFloor skips the object itself, so being in
            // the list does not count as an overlap.
            bool _bBlocked = IsCanNotPlaceOnFloor(mDragWidget.decorateObject, out _overlaps);
            if (_bBlocked)
            {
                for (int i = 0; i < _overlaps.Length; i++)
                {
                    _overlaps[i].SetColor(1, 0, 0, 1, 0, 0);
                }
                mDragWidget.decorateObject.SetColor(1, 0, 0, 1, 0, 0);
                decorateEditUI.OK.color = Color.gray;
                SoundPlayer.PlaySound(SoundPlayer.SoundType.Wrong);
                decorateEditUI.OK.GetComponent<UISimplyButton>().enabled = false;
            }
            else
            {
                mDragWidget.decorateObject.SetColor(1, 1, 1, 0, 0, 0);
                decorateEditUI.OK.color = Color.white;
                decorateEditUI.OK.GetComponent<UISimplyButton>().enabled = true;
            }
            // Refreshes the A* data for this one object after the commit, whether or not the spot
            // was valid.
            mStore.UpdateAstar(mDragWidget.decorateObject);
        }
    }
    #endregion

    /// <summary>
    /// Sets each product's isViewInMenu flag before the menu is drawn. In class "地板", "10x10" is
    /// hidden from level 1 and "12x12" from level 2. In class "饰品", floor and door-wall skins are
    /// hidden while they are the store's current ones.
    /// </summary>
    public void UpdateDecorateTools()
    {
        for (int i = 0; i < mEditGroup.units.Count; i++)
        {
            DecorateStorage.DecorateProduct _decorateProduct = mEditGroup.units[i];
            if (_decorateProduct.setting.decorateClass == "地板")
            {
                if(_decorateProduct.setting.decorateName == "10x10")
                {
                    if(mStore.data.level>=1)
                    {
                        _decorateProduct.isViewInMenu = false;
                    }else
                    {
                        _decorateProduct.isViewInMenu = true;
                    }
                }
                if(_decorateProduct.setting.decorateName == "12x12")
                {
                    if (mStore.data.level >= 2)
                    {
                        _decorateProduct.isViewInMenu = false;
                    }
                    else
                    {
                        _decorateProduct.isViewInMenu = true;
                    }
                }
            }
            else if (_decorateProduct.setting.decorateClass == "饰品" && _decorateProduct.setting.decorateType == "地板")
            {
                if (mStore.data.floorDecorateName == _decorateProduct.setting.decorateName)
                {
                    _decorateProduct.isViewInMenu = false;
                }
                else
                {
                    _decorateProduct.isViewInMenu = true;
                }
            }
            else if (_decorateProduct.setting.decorateClass == "饰品" && _decorateProduct.setting.decorateType == "门墙")
            {
                if (mStore.data.doorDecorateName == _decorateProduct.setting.decorateName)
                {
                    _decorateProduct.isViewInMenu = false;
                }
                else
                {
                    _decorateProduct.isViewInMenu = true;
                }
            }

        }
        // Called after all flags are set; ActiveDecorateUnit then reads mEditGroup.active for the
        // slots.
        mEditGroup.GetActiveObject();
    }

    /// <summary>
    /// Rebuilds the store's A* map from every shelf-type widget in the floor list; wall and other
    /// items are not passed in. The temporary list is cleared after use.
    /// </summary>
    public void UpdateAllDecorateToAstarMap()
    {
        List<StoreWidgetManager.Widget> widgets = mStore.widgetsManager.widgets;
        List<ShelfDecorate> shelfDecorates = new List<ShelfDecorate>();
        for (int i = 0; i < widgets.Count; i++)
        {
            if (widgets[i].decorateObject is ShelfDecorate)
            {
                shelfDecorates.Add(widgets[i].shelfDec);
            }
        }
        mStore.UpdateAstarMap(shelfDecorates.ToArray());
        shelfDecorates.Clear();
    }

    /// <summary>
    /// Adding is idempotent: a widget already in the list is ignored. The A* map is rebuilt only
    /// when a shelf was actually added.
    /// </summary>
    public void AddDecorateToFloor(StoreWidgetManager.Widget widget)
    {
        if (!mStore.widgetsManager.widgets.Contains(widget))
        {
            mStore.widgetsManager.widgets.Add(widget);

            if (widget.decorateObject is ShelfDecorate)
            {
                UpdateAllDecorateToAstarMap();
            }
        }
    }

    /// <summary>
    /// Mirror of AddDecorateToFloor: removing an absent widget does nothing, and only a removed
    /// shelf rebuilds the A* map.
    /// </summary>
    public void RemoveDecorateFromFloor(StoreWidgetManager.Widget widget)
    {
        if (mStore.widgetsManager.widgets.Contains(widget))
        {
            mStore.widgetsManager.widgets.Remove(widget);

            if (widget.decorateObject is ShelfDecorate)
            {
                UpdateAllDecorateToAstarMap();
            }
           
        }
    }

    /// <summary>
    /// Clamps a requested start index to a valid page and redraws the page digits and slots.
    /// Visibility flags are refreshed first, before the count is read.
    /// </summary>
    void ScrollTo(int index)
    {

        UpdateDecorateTools();

        mGroupViewStartIndex = index;
        if (mGroupViewStartIndex < 0)
            mGroupViewStartIndex = 0;

        // Pages are count/5 rounded up and the current page is start/5 + 1 with integer division.
        // With 12 products there are 3 pages, and a request for index 15 gives page 4, which is
        // clamped to start 10 on page 3.
        int maxCount = Mathf.CeilToInt(mEditGroup.count / 5f);
        int currentCount = Mathf.FloorToInt(mGroupViewStartIndex / 5)+1;
        if (currentCount >= maxCount)
        {
            mGroupViewStartIndex = (maxCount-1)* 5;
            currentCount = maxCount;
        }
        // With 0 products maxCount is 0. The first clamp sets start to -5 and page to 0. This
        // branch then restores start 0 and page 1, and the next line shows a total of 1.
        if (currentCount <= 0)
        {
            mGroupViewStartIndex = 0;
            currentCount = 1;
        }
        maxCount = Mathf.Max(1, maxCount);
        string currentCountString = currentCount + string.Empty;
        string maxCountString = maxCount + string.Empty;
        // Only up to two digits are drawn. A one-digit current page uses only SP_page[1], and a
        // one-digit total uses only SP_page[2]; each sprite name ends with the digit character.
        if (currentCountString.Length == 1)
        {
            SP_page[0].enabled = false;
            SP_page[1].enabled = true;

            SP_page[0].spriteName = "勾边数字_" + currentCountString[0];
            SP_page[1].spriteName = "勾边数字_" + currentCountString[0];
        }
        else
        {
            SP_page[0].enabled = true;
            SP_page[1].enabled = true;

            SP_page[0].spriteName = "勾边数字_" + currentCountString[0];
            SP_page[1].spriteName = "勾边数字_" + currentCountString[1];
        }
        if (maxCountString.Length == 1)
        {
            SP_page[2].enabled = true;
            SP_page[3].enabled = false;

            SP_page[2].spriteName = "勾边数字_" + maxCountString[0];
            SP_page[3].spriteName = "勾边数字_" + maxCountString[0];
        }
        else
        {
            SP_page[2].enabled = true;
            SP_page[3].enabled = true;

            SP_page[2].spriteName = "勾边数字_" + maxCountString[0];
            SP_page[3].spriteName = "勾边数字_" + maxCountString[1];
        }
        SP_page[0].MakePixelPerfect();
        SP_page[1].MakePixelPerfect();
        SP_page[2].MakePixelPerfect();
        SP_page[3].MakePixelPerfect();

        decorateSlotUI.ActiveDecorateUnit();
    }

    #region Event CallBack

    /// <summary>
    /// Dispatches the edit panel buttons by comparing the clicked object with each button's
    /// GameObject.
    /// </summary>
    void OnDecorateEdit_EditTool(GameObject go)
    {
        DecorateObject[] overlaps;
        if (go == decorateEditUI.leftRotate.gameObject)
        {
            decorateEditUI.Show(mDragWidget.decorateObject);
            for (int i = 0; i < mStore.widgetsManager.widgets.Count; i++)
            {
                mStore.widgetsManager.widgets[i].decorateObject.SetColor(1, 1, 1, 0, 0, 0);
            }
            // Directions are treated as 0 to 3. Left rotation decrements and wraps 0 to 3, so 0
            // becomes 3; right rotation increments and wraps 3 to 0.
            int direction = (int)mDragWidget.decorateObject.direction;
            direction--;
            if (direction < 0)
            {
                direction = 3;
            }
            mDragWidget.decorateObject.direction = (DecorateDirection)direction;
            mDragWidget.decorateObject.UpdateItemPlacement();

            // Tints are reset before the check so only the current overlaps turn red; OK is
            // enabled only when the rotated placement is valid.
            bool isHit = IsCanNotPlaceOnFloor(mDragWidget.decorateObject, out overlaps);
            if (isHit)
            {
                for (int i = 0; i < overlaps.Length; i++)
                {
                    overlaps[i].SetColor(1, 0, 0, 1, 0, 0);
                }
                mDragWidget.decorateObject.SetColor(1, 0, 0, 1, 0, 0);
                decorateEditUI.OK.color = Color.gray;
                decorateEditUI.OK.GetComponent<UISimplyButton>().enabled = false;
            }
            else
            {
                mDragWidget.decorateObject.SetColor(1, 1, 1, 0, 0, 0);
                decorateEditUI.OK.color = Color.white;
                decorateEditUI.OK.GetComponent<UISimplyButton>().enabled = true;
            }
            // Rotating changes a shelf's footprint, so the whole A* map is rebuilt from the floor
            // list.
            UpdateAllDecorateToAstarMap();

            decorateEditUI.Show(mDragWidget.decorateObject);

            SoundPlayer.PlaySound(SoundPlayer.SoundType.StoreMenuRotate);
        }
        else if (go == decorateEditUI.rightRotate.gameObject)
        {
            decorateEditUI.Show(mDragWidget.decorateObject);
            for (int i = 0; i < mStore.widgetsManager.widgets.Count; i++)
            {
                mStore.widgetsManager.widgets[i].decorateObject.SetColor(1, 1, 1, 0, 0, 0);
            }
            int direction = (int)mDragWidget.decorateObject.direction;
            direction++;
            if (direction >= 4)
            {
                direction = 0;
            }
            mDragWidget.decorateObject.direction = (DecorateDirection)direction;
            mDragWidget.decorateObject.UpdateItemPlacement();

            bool isHit = IsCanNotPlaceOnFloor(mDragWidget.decorateObject, out overlaps);
            if (isHit)
            {
                for (int i = 0; i < overlaps.Length; i++)
                {
                    overlaps[i].SetColor(1, 0, 0, 1, 0, 0);
                }
                mDragWidget.decorateObject.SetColor(1, 0, 0, 1, 0, 0);
                decorateEditUI.OK.color = Color.gray;
                decorateEditUI.OK.GetComponent<UISimplyButton>().enabled = false;
            }
            else
            {
                mDragWidget.decorateObject.SetColor(1, 1, 1, 0, 0, 0);
                decorateEditUI.OK.color = Color.white;
                decorateEditUI.OK.GetComponent<UISimplyButton>().enabled = true;
            }
            UpdateAllDecorateToAstarMap();

            SoundPlayer.PlaySound(SoundPlayer.SoundType.StoreMenuRotate);
        }
        else if (go == decorateEditUI.sell.gameObject)
        {
            // Refunds before anything else while mDragWidget is still set. It then resets tints,
            // clears the shelf's cargo, removes the widget from the floor list and disposes it.
            SellDragWidget();
            for (int i = 0; i < mStore.widgetsManager.widgets.Count; i++)
            {
                mStore.widgetsManager.widgets[i].decorateObject.SetColor(1, 1, 1, 0, 0, 0);
            }
            CargoPlacementUI.ClearShelf(mDragWidget.WidgetShelf, true);
            RemoveDecorateFromFloor(mDragWidget);
            mDragWidget.decorateObject.Dispose();
            mDragWidget = null;

            mMode = DecoratePlaceMode.Wait;

            mBlockTime = 0;

            decorateEditUI.Hide();
            SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
        }
        else if (go == decorateEditUI.replace.gameObject)
        {
            ReplaceDragItem();
            SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
        }
        else if (go == decorateEditUI.OK.gameObject)
        {
            // OK does nothing while the placement is blocked. A valid confirm stores the direction
            // for later new items and refreshes this object's A* data.
            bool isOverlap = IsCanNotPlaceOnFloor(mDragWidget.decorateObject, out overlaps);
            if (!isOverlap)
            {
                mDirection = mDragWidget.decorateObject.direction;
                mStore.UpdateAstar(mDragWidget.decorateObject);
               
                // Confirming a ReEdit item or an already paid one only releases it. A new unpaid
                // item is charged and reported to GameMission. A fresh widget of the same product
                // is then created in Place mode at the same cell and direction so another copy can
                // be placed at once.
                if (mMode == DecoratePlaceMode.ReEdit || mDragWidget.isPay)
                {
                    mDragWidget = null;
                    mMode = DecoratePlaceMode.Wait;                    
                }
                else
                {
                    BuyDragWidget();
                    GameMission.OnPlaceDragItme(mDragWidget.decorateProduct.setting);
                    //保存快照
                    int _x = mDragWidget.decorateObject.x;
                    int _y = mDragWidget.decorateObject.y;
                    DecorateDirection _direction = mDragWidget.decorateObject.direction;
                    mDragWidget.decorateObject.UpdateItemPlacement();

                    int _tmpUID = mDragWidget.decorateProduct.setting.UID;

                    mDragWidget = new StoreWidgetManager.Widget();                   
                    mDragWidget.InitOnCreate(mStore, _tmpUID, mDirection, 0, 1, 0, 0, 1, 0);

                    mDragWidget.decorateObject.x = _x;
                    mDragWidget.decorateObject.y = _y;
                    mDragWidget.decorateObject.direction = _direction;
                    mDragWidget.decorateObject.UpdateItemPlacement();

                    mMode = DecoratePlaceMode.Place;
                }

                mBlockTime = 0;

                decorateEditUI.Hide();
                SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
            }
        }
    }

    /// <summary>
    /// Undoes BuyDragWidget for a paid item. It refunds the full price and, for classes "装饰" and
    /// "饰品", removes the happiness effect. isPay is cleared, so a second call does nothing.
    /// </summary>
    void SellDragWidget()
    {
        if (mDragWidget.isPay)
        {
            if (mDragWidget.decorateProduct.setting.decorateClass == "装饰"
                || mDragWidget.decorateProduct.setting.decorateClass == "饰品")
            {
                RuntimeGame.inst.player.happy -= mDragWidget.decorateProduct.setting.effectParseData_1;
            }
            RuntimeGame.inst.player.money += mDragWidget.decorateProduct.setting.price;

            mDragWidget.isPay = false;
        }
    }

    /// <summary>
    /// Charges the price and, for classes "装饰" and "饰品", adds the happiness effect. For a price of
    /// 200, Buy takes 200 and a later Sell returns 200, so the net is zero.
    /// </summary>
    void BuyDragWidget()
    {
        if (!mDragWidget.isPay)
        {//已付钱就不用重复付了 
            if (mDragWidget.decorateProduct.setting.decorateClass == "装饰"
                || mDragWidget.decorateProduct.setting.decorateClass == "饰品")
            {
                RuntimeGame.inst.player.happy += mDragWidget.decorateProduct.setting.effectParseData_1;
            }
            RuntimeGame.inst.player.money -= mDragWidget.decorateProduct.setting.price;

            mDragWidget.isPay = true;
        }
    }

    /// <summary>
    /// Lifts the current item off the floor. It records its cell, resets tints, clears its shelf
    /// cargo, removes it from the floor list and tints it green. A paid item enters Replace, where
    /// a right click returns it; an unpaid one enters Place, where a right click disposes it.
    /// </summary>
    private void ReplaceDragItem()
    {
        mDragDecoratePosition = new SettlersEngine.Point(mDragWidget.decorateObject.x, mDragWidget.decorateObject.y);

        for (int i = 0; i < mStore.widgetsManager.widgets.Count; i++)
        {
            mStore.widgetsManager.widgets[i].decorateObject.SetColor(1, 1, 1, 0, 0, 0);
        }
        CargoPlacementUI.ClearShelf(mDragWidget.WidgetShelf, false);
        RemoveDecorateFromFloor(mDragWidget);
        mDragWidget.decorateObject.SetColor(0, 1, 0, 0, 1, 0);        

        mBlockTime = 0;
        decorateEditUI.Hide();

        if (mDragWidget.isPay)
        {
            mMode = DecoratePlaceMode.Replace;
        }
        else
        {
            mMode = DecoratePlaceMode.Place;
        }
    }

    /// <summary>
    /// Ignored while the cargo placement UI is open or an expansion request animation plays.
    /// Otherwise Clear settles the held item before the group changes.
    /// </summary>
    void OnDecorateEdit_Class(GameObject go)
    {
        if (CargoPlacementUI.IN.isActive)
        {
            return;
        }
        if (expansionRequestHelper.isPlaying)
        {
            return;
        }
        Clear();

        // The group index is the last character of the tab's name, so "货架类别_货架_3" selects group 3;
        // int.Parse throws if that character is not a digit.
        mGroupTypeIndex = int.Parse(go.name[go.name.Length - 1] + string.Empty);

        if (mGroupTypeIndex == (int)DecorateClass.GROUND)
        {
            GameObject.Find("货架类别_地板_0").GetComponent<UISprite>().spriteName = "货架类别_地板_Over";
        }
        else
        {
            GameObject.Find("货架类别_地板_0").GetComponent<UISprite>().spriteName = "货架类别_地板_Normal";
        }

        if (mGroupTypeIndex == (int)DecorateClass.FRAGEMENT)
        {
            GameObject.Find("货架类别_门窗_1").GetComponent<UISprite>().spriteName = "货架类别_门窗_Over";
        }
        else
        {
            GameObject.Find("货架类别_门窗_1").GetComponent<UISprite>().spriteName = "货架类别_门窗_Normal";
        }

        if (mGroupTypeIndex == (int)DecorateClass.DECORATE)
        {
            GameObject.Find("货架类别_饰品_2").GetComponent<UISprite>().spriteName = "货架类别_饰品_Over";
        }
        else
        {
            GameObject.Find("货架类别_饰品_2").GetComponent<UISprite>().spriteName = "货架类别_饰品_Normal";
        }

        if (mGroupTypeIndex == (int)DecorateClass.SHELF)
        {
            GameObject.Find("货架类别_货架_3").GetComponent<UISprite>().spriteName = "货架类别_货架_Over";
        }
        else
        {
            GameObject.Find("货架类别_货架_3").GetComponent<UISprite>().spriteName = "货架类别_货架_Normal";
        }
        mEditGroup = RuntimeGame.inst.player.decorateStorage.groups[mGroupTypeIndex];
        mGroupViewStartIndex = 0;
        ScrollTo(0);
        SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
    }

    /// <summary>
    /// Page arrows are ignored while the menu is inactive, during an expansion request, with the
    /// cargo UI open, or when fewer than 5 products exist.
    /// </summary>
    void OnDecorateEdit_UnitArrow(GameObject go)
    {
        if (!isActive)
        {
            return;
        }
        if (expansionRequestHelper.isPlaying)
        {
            return;
        }
        if (mEditGroup.count < 5 || CargoPlacementUI.IN.isActive)
        {
            return;
        }

        string _name = go.name;
        // A name containing "左" pages back and anything else pages forward. ScrollTo clamps
        // overshoot: with 12 products, start 10 plus 5 becomes 15 and is clamped back to 10.
        if (_name.Contains("左"))
        {
            mGroupViewStartIndex -= 5;
            ScrollTo(mGroupViewStartIndex);
        }
        else
        {
            mGroupViewStartIndex += 5;
            ScrollTo(mGroupViewStartIndex);
        }
        SoundPlayer.PlaySound(SoundPlayer.SoundType.ProductCountChange_PageChange);
    }

    void OnDecorateEdit_Unit(GameObject go)
    {
        if (!isActive || CargoPlacementUI.IN.isActive)
        {
            return;
        }
        if (expansionRequestHelper.isPlaying)
        {
            return;
        }
        // The slot number is the last character of the slot object's name; Clear then settles any
        // previous item before the new one is made.
        int slot = int.Parse(go.name[go.name.Length - 1] + string.Empty);
        Clear();
        if (mDragWidget != null)
        {
            if (mDragWidget.decorateObject != null)
            {
                mDragWidget.decorateObject.Dispose();
            }
        }
        mDragWidget = null;
        // index is checked against mEditGroup.count and then used in mEditGroup.active.
        int index = mGroupViewStartIndex + slot;
        if (index < mEditGroup.count)
        {
            DecorateStorage.DecorateProduct _product = mEditGroup.active[index];

            SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
            // Classes "貨架" and "装饰" create a draggable widget facing mDirection and enter Place;
            // payment waits until OK.
            if (_product.setting.decorateClass == "貨架")
            {
                mDragWidget = new StoreWidgetManager.Widget();
                mDragWidget.InitOnCreate(mStore, _product.setting.UID, mDirection, 0, 1, 0, 0, 1, 0);
                mMode = DecoratePlaceMode.Place;

            }
            else if (_product.setting.decorateClass == "地板")
            {
                // Store-size products run the expansion request. Its callback fades the mask,
                // raises the store to level 1 for "10x10" or level 2 for "12x12", and redraws page
                // one so the bought size disappears.
                expansionRequestHelper.Play(go.transform.position, _product.setting, delegate()
                {
                    if (_product.setting.decorateName == "10x10")
                    {
                        RuntimeGame.inst.MaskFadeIn(delegate()
                        {
                            mStore.UpgradeStoreLevel(1);
                            ScrollTo(0);
                        });
                    }
                    else if (_product.setting.decorateName == "12x12")
                    {
                        RuntimeGame.inst.MaskFadeIn(delegate()
                        {
                            mStore.UpgradeStoreLevel(2);
                            ScrollTo(0);
                        });
                    }
                }, null);

                // Any open shelf or expansion hover tooltip is stopped when the request popup
                // starts.
                if (shelfCommentHelper.isPlaying)
                {
                    shelfCommentHelper.Stop();
                }
                if (expansionCommentHelper.isPlaying)
                {
                    expansionCommentHelper.Stop();
                }
            }
            else if (_product.setting.decorateClass == "装饰")
            {
                mDragWidget = new StoreWidgetManager.Widget();
                mDragWidget.InitOnCreate(mStore, _product.setting.UID, mDirection, 0, 1, 0, 0, 1, 0);
                mMode = DecoratePlaceMode.Place; 
            }
            else if (_product.setting.decorateClass == "饰品")
            {
                expansionRequestHelper.Play(go.transform.position, _product.setting, delegate()
                {
                    // Skins are paid directly in the callback, without Buy or isPay, and no widget
                    // is created.
                    RuntimeGame.inst.player.money -= _product.setting.price;

                    if (_product.setting.decorateType == "门墙")
                    {
                        mStore.data.doorDecorateName = _product.setting.decorateName;
                        mStore.decorateManager.Update(mStore);
                        // Happiness is swapped rather than stacked. The old skin's stored value is
                        // subtracted, the new one stored and added. Going from a door worth 5 to
                        // one worth 8 gives a net +3.
                        RuntimeGame.inst.player.happy -= mStore.data.doorHappyValue;
                        mStore.data.doorHappyValue = _product.setting.effectParseData_1;
                        RuntimeGame.inst.player.happy += mStore.data.doorHappyValue;
                    }
                    else if (_product.setting.decorateType == "地板")
                    {
                        mStore.data.floorDecorateName = _product.setting.decorateName;
                        mStore.decorateManager.Update(mStore);
                        RuntimeGame.inst.player.happy -= mStore.data.floorHappyValue;
                        mStore.data.floorHappyValue = _product.setting.effectParseData_1;
                        RuntimeGame.inst.player.happy += mStore.data.floorHappyValue;
                    }
                    ScrollTo(mGroupViewStartIndex);
                }, null);
               
                if (shelfCommentHelper.isPlaying)
                {
                    shelfCommentHelper.Stop();
                }
                if (expansionCommentHelper.isPlaying)
                {
                    expansionCommentHelper.Stop();
                }
            }
        }
    }

    void OnDecorateEdit_UnitOver(GameObject go)
    {
        if (!isActive || CargoPlacementUI.IN.isActive)
        {
            return;
        }
        if (expansionRequestHelper.isPlaying)
        {
            return;
        }
        // Hover uses the same name-based slot number and page offset as a click, with the same
        // guards.
        int slot = int.Parse(go.name[go.name.Length - 1] + string.Empty);

        int index = mGroupViewStartIndex + slot;
        if (index < mEditGroup.count)
        {
            DecorateStorage.DecorateProduct _product = mEditGroup.active[index];
            // The tooltip helper is chosen by the group's name; the hover sound plays only when
            // that helper was not already playing.
            switch (mEditGroup.name)
            {
                case "貨架":
                    {
                        if (!shelfCommentHelper.isPlaying)
                        {
                            SoundPlayer.PlaySound(SoundPlayer.SoundType.OverTips);
                        }
                        shelfCommentHelper.Play(go.transform.position, _product.setting);
                    }
                    break;
                case "地板":
                    {
                        if (!expansionCommentHelper.isPlaying)
                        {
                            SoundPlayer.PlaySound(SoundPlayer.SoundType.OverTips);
                        }
                        expansionCommentHelper.Play(go.transform.position, _product.setting);
                    }
                    break;
                case "飾品":
                    {
                        if (!decorateCommentHelper.isPlaying)
                        {
                            SoundPlayer.PlaySound(SoundPlayer.SoundType.OverTips);
                        }
                        decorateCommentHelper.Play(go.transform.position, _product.setting);
                    }
                    break;
                case "門窗":
                    {
                        if (!expansionCommentHelper.isPlaying)
                        {
                            SoundPlayer.PlaySound(SoundPlayer.SoundType.OverTips);
                        }
                        expansionCommentHelper.Play(go.transform.position, _product.setting);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Returns true when obj cannot be placed. Three tests run in order, each only if the previous
    /// passed: overlap with any other listed widget, lying outside the store, and, for shelves, a
    /// bad Block point. overlaps lists only the overlapped items, so it is empty when a later test
    /// failed.
    /// </summary>
    bool IsCanNotPlaceOnFloor(DecorateObject obj, out DecorateObject[] overlaps)
    {
        // obj.Update runs first, before any of the three tests.
        obj.Update();
        List<DecorateObject> overlapsStore = new List<DecorateObject>();
        bool canPlace = true;
        if (canPlace)
        {
            //装饰物品堆叠在一起
            for (int a = 0; a < mStore.widgetsManager.widgets.Count; a++)
            {
                StoreWidgetManager.Widget widget = mStore.widgetsManager.widgets[a];
                if (obj != widget.decorateObject)
                {
                    if (widget.decorateObject.IsOverlap(obj))
                    {
                        overlapsStore.Add(widget.decorateObject);
                        canPlace = false;
                    }
                }
            }
        }

        if (canPlace)
        {
            //装饰物品超出装潢界限
            if (obj.IsOutsideStore(mStore))
            {
                canPlace = false;
            }
        }

        if (canPlace)
        {
            if (obj is ShelfDecorate)
            {
                ShelfDecorate item = obj as ShelfDecorate;

                // The shelf test reads the A* grid of the player's current store for its width and
                // height.
                AStarManager aStarManager = RuntimeGame.inst.player.playerStoreData.curStore.insideAstar;
                List<DecorateModelPoint> _globalPoint = item.globalPoint;
                for (int j = 0; j < _globalPoint.Count; j++)
                {
                    DecorateModelPoint _point = _globalPoint[j];
                    // Only Block points must lie inside the A* grid and off the door. Other
                    // point types are not tested.
                    if (_point.type == DecorateModelPointType.Block)
                    {
                        if (!_point.IsAvailable(aStarManager.width, aStarManager.height) || _point.IsOnDoor())
                        {
                            canPlace = false;
                        }
                    }
                }
            }
        }

        overlaps = overlapsStore.ToArray();
        return !canPlace;
    }

    /// <summary>
    /// Tints every listed widget that overlaps the drag object with the given colours; the drag
    /// object itself is skipped.
    /// </summary>
    void SetBlockDecorateColor(DecorateDirection dir, float r, float g, float b, float r1, float g1, float b1)
    {
        List<StoreWidgetManager.Widget> widgets = mStore.widgetsManager.widgets;
        for (int i = 0; i < widgets.Count; i++)
        {
            if (mDragWidget.decorateObject != widgets[i].decorateObject)
            {
                if (mDragWidget.decorateObject.IsOverlap(widgets[i].decorateObject))
                {
                    widgets[i].decorateObject.SetColor(r, g, b, r1, g1, b1);
                }
            }
        }
    }

    /// <summary>
    /// Leaving a slot stops whichever of the three tooltips is playing.
    /// </summary>
    void OnDecorateEdit_UnitOut(GameObject go)
    {
        if (shelfCommentHelper.isPlaying)
        {
            shelfCommentHelper.Stop();
        }
        if (expansionCommentHelper.isPlaying)
        {
            expansionCommentHelper.Stop();
        }
        if (decorateCommentHelper.isPlaying)
        {
            decorateCommentHelper.Stop();
        }
    }

    /// <summary>
    /// Quitting is refused while an item is held in Place or Replace. Otherwise InActive closes the
    /// menu and settles Edit or ReEdit items through Clear.
    /// </summary>
    void OnQuitButtonClick(GameObject go)
    {
        if (mMode == DecoratePlaceMode.Replace || mMode == DecoratePlaceMode.Place)
        { 
            return;
        }
        InActive();
        SoundPlayer.PlaySound(SoundPlayer.SoundType.Cancle_Return);
    }

    #endregion

    /// <summary>
    /// Floating edit panel shown above the selected object; isShow lets Update know when a
    /// right-button release should lift the item.
    /// </summary>
    [System.Serializable]
    public class DecorateEditUI
    {
        public bool isShow;
        public UIPanel panel;
        public UISprite background;

        public UISprite leftRotate;
        public UISprite rightRotate;
        public UISprite OK;
        public UISprite sell;
        public UISprite replace;

        public UIPanel loadPanel;

        /// <summary>
        /// Returns true only on the frame the left button goes down over a UI collider that is none
        /// of the five edit buttons. Clicks on those buttons return false, so they still reach the
        /// handlers.
        /// </summary>
        public bool HitTestUI()
        {
            Ray ray = RuntimeGame.inst.UICamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Input.GetMouseButtonDown(0) && Physics.Raycast(ray, out hit, float.MaxValue, RuntimeGame.inst.UICamera.cullingMask))
            {
                if (hit.transform != leftRotate.transform && hit.transform != rightRotate.transform && hit.transform != OK.transform && hit.transform != sell.transform && hit.transform != replace.transform)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Shelves get all five buttons in a row at x = -400, -200, 0, 200, 400. Wall items hide
        /// both rotate buttons and place sell, replace and OK at -200, 0, 200. The panel is then
        /// moved above the object.
        /// </summary>
        public void Show(DecorateObject obj)
        {
            isShow = true;
            if (obj is ShelfDecorate)
            {
                background.spriteName = "装潢界面_白条";
                background.MakePixelPerfect();
                leftRotate.gameObject.SetActive(true);
                rightRotate.gameObject.SetActive(true);

                leftRotate.cachedTransform.localPosition = new Vector3(-400, 100, 0);
                rightRotate.cachedTransform.localPosition = new Vector3(-200, 100, 0);
                sell.cachedTransform.localPosition = new Vector3(0, 100, 0);
                replace.cachedTransform.localPosition = new Vector3(200, 100, 0);
                OK.cachedTransform.localPosition = new Vector3(400, 100, 0);
            }
            else if (obj is WallDecorate)
            {
                background.spriteName = "装潢界面_墙壁饰品白底背景";
                background.MakePixelPerfect();
                leftRotate.gameObject.SetActive(false);
                rightRotate.gameObject.SetActive(false);

                sell.cachedTransform.localPosition = new Vector3(-200, 100, 0);
                replace.cachedTransform.localPosition = new Vector3(0, 100, 0);
                OK.cachedTransform.localPosition = new Vector3(200, 100, 0);
            }
            float SH = Screen.height;
            panel.gameObject.SetActive(true);
            Rect rect = obj.CalculateGUIPosition();

            // Uses the horizontal centre and top edge of the object's GUI rect. Screen.height
            // minus yMin converts the top edge to a bottom-up screen y: with a 768-pixel screen
            // and yMin 100 it becomes 668. The panel keeps its own z.
            Vector3 pos = new Vector3(rect.center.x, SH - rect.yMin, 0f);
            pos = RuntimeGame.inst.UICamera.ScreenToWorldPoint(pos);
            pos.z = panel.cachedTransform.position.z;
            panel.cachedTransform.position = pos;

        }
        /// <summary>
        /// Hiding clears isShow, turns OK's tint back to white and calls Default on each of the
        /// five buttons.
        /// </summary>
        public void Hide()
        {
            isShow = false;
            panel.gameObject.SetActive(false);
            OK.color = Color.white;
            leftRotate.GetComponent<UISimplyButton>().Default();
            rightRotate.GetComponent<UISimplyButton>().Default();
            OK.GetComponent<UISimplyButton>().Default();
            sell.GetComponent<UISimplyButton>().Default();
            replace.GetComponent<UISimplyButton>().Default();
        }

        /// <summary>
        /// Like Show, but anchors the load panel at the rect's top-left corner and converts through
        /// the camera of the root's first child.
        /// </summary>
        public void ShowLoadPanel(ShelfDecorate placementObject)
        {
            float SH = Screen.height;

            loadPanel.gameObject.SetActive(true);
            Rect rect = placementObject.CalculateGUIPosition();
            Vector3 pos = new Vector3(rect.xMin, SH - rect.yMin, 0f);
            pos = RuntimeGame.inst.root.transform.GetChild(0).camera.ScreenToWorldPoint(pos);
            pos.z = loadPanel.cachedTransform.position.z;
            loadPanel.cachedTransform.position = pos;
        }

        public void HideLoadPanel()
        {
            loadPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Draws the five catalog slots for the current page of SelectMenuUI.IN's group.
    /// </summary>
    [System.Serializable]
    public class DecorateUnitSlotUI
    {
        public UISprite[] SP_Block;
        public UISprite[] SP_SlotTexture;
        public UITTFLabel[] TL_slotPlacement;
        public BoxCollider[] BoxCC;

        List<Transform> mAcitveTrans = new List<Transform>();

        /// <summary>
        /// Hides the first five slot textures; each slot array must hold at least five entries.
        /// </summary>
        public void InitOnStart()
        {
            for (int i = 0; i < 5; i++)
            {
                SP_SlotTexture[i].enabled = false;
            }
        }


        /// <summary>
        /// For each of the five slots it reads the product at page start plus slot index from the
        /// group's active list. Slots past the end get a half-transparent placeholder with the
        /// labels and size badge hidden.
        /// </summary>
        public void ActiveDecorateUnit()
        {
            SelectMenuUI selectMenuUI = SelectMenuUI.IN;
            for (int i = 0; i < 5; i++)
            {
                int idx = selectMenuUI.mGroupViewStartIndex + i;
                if (idx < selectMenuUI.mEditGroup.active.Count)
                {
                    DecorateSettingData _setting = selectMenuUI.mEditGroup.active[idx].setting;

                    SP_SlotTexture[i].spriteName = selectMenuUI.mEditGroup.active[idx].previewName;
                    SP_SlotTexture[i].localScale = Vector3.one;
                    SP_SlotTexture[i].color = Color.white;
                    SP_SlotTexture[i].MakePixelPerfect();

                    Vector3 viewPortSlotSize = SP_SlotTexture[i].cachedTransform.localScale;
                    float maxSize = viewPortSlotSize.x > viewPortSlotSize.y ? viewPortSlotSize.x : viewPortSlotSize.y;

                    // _scale is 280 divided by the larger side of the pixel-perfect preview, then
                    // applied as the sprite's localScale. A preview whose larger side is 140 gets
                    // scale 2.
                    float _scale = 280f / maxSize;
                    SP_SlotTexture[i].localScale = new Vector3(_scale, _scale, 1f);
                    SP_SlotTexture[i].enabled = true;

                    // The volume label appears for class "貨架" and for class "装饰" of type "地板".
                    if (_setting.decorateClass == "貨架"
                        || (_setting.decorateClass == "装饰" && _setting.decorateType == "地板"))
                    {
                        TL_slotPlacement[i].gameObject.SetActive(true);
                        TL_slotPlacement[i].text = _setting.decorateVolume + string.Empty;
                        TL_slotPlacement[i].MakePixelPerfect();
                    }
                    else
                    {
                        TL_slotPlacement[i].gameObject.SetActive(false);
                    }

                    // The size badge appears only for "貨架". A "普通" model starts at "装潢界面_小",
                    // changes to "装潢界面_中" at level 1 and "装潢界面_大" at level 2. Any other model type
                    // always uses "装潢界面_大".
                    if (_setting.decorateClass == "貨架")
                    {
                        selectMenuUI.SP_DecorateSize[i].gameObject.SetActive(true);
                        string _spriteName = "装潢界面_小";
                        if (_setting.modelType == "普通")
                        {
                            if (_setting.decorateLevel == 1)
                            {
                                _spriteName = "装潢界面_中";
                            }
                            if (_setting.decorateLevel == 2)
                            {
                                _spriteName = "装潢界面_大";
                            }
                        }
                        else
                        {
                            _spriteName = "装潢界面_大";
                        }
                        selectMenuUI.SP_DecorateSize[i].spriteName = _spriteName;
                        selectMenuUI.SP_DecorateSize[i].MakePixelPerfect();
                    }
                    else
                    {
                        selectMenuUI.SP_DecorateSize[i].gameObject.SetActive(false);
                    }
                    continue;
                }
                else
                {
                    TL_slotPlacement[i].gameObject.SetActive(false);
                    selectMenuUI.SP_DecorateSize[i].gameObject.SetActive(false);
                    SP_SlotTexture[i].spriteName = "员工招聘_六logo";
                    SP_SlotTexture[i].localScale = new Vector3(2f, 2f, 2f);
                    SP_SlotTexture[i].color = new Color(1, 1, 1, 0.5f);
                    SP_SlotTexture[i].MakePixelPerfect();
                    continue;
                }
            }
        }

        /// <summary>
        /// Resets every transform in mAcitveTrans to unit scale, then enlarges to 1.2 the one named
        /// after the held product: its decorateName, "_", and decorateLevel + 1. For level 0 the
        /// name ends in "_1".
        /// </summary>
        public void UpdateCameraPosition()
        {
            SelectMenuUI parent = SelectMenuUI.IN;
            for (int i = 0; i < mAcitveTrans.Count; i++)
            {
                Transform child = mAcitveTrans[i];
                child.localScale = Vector3.one;
                if (parent.mDragWidget != null && child.name == parent.mDragWidget.decorateProduct.setting.decorateName + "_" + (parent.mDragWidget.decorateProduct.setting.decorateLevel + 1))
                {
                    child.localScale = new Vector3(1.2F, 1.2F, 1.2F);
                }
            }
        }
    }
}
