/*
 * Drives the in-game menu bar. It shows or hides the toolbar and setting buttons, opens the menu
 * named by a clicked toolbar button, and shows a logo for whichever menu is open. Update keeps a
 * tip sprite on the "任务" toolbar button while a mission award can be collected. ShowMenuLogo hides
 * the toolbar, and HideMenuLogo brings it back. The static hit tests check whether the mouse is
 * over any toolbar or setting button.
 */
using UnityEngine;
using Com.UI;

public class MenuUI : Activator {

    public Transform Transform_BottomLeft;
    public UITTFLabel moneyLabel;
    public UITTFLabel happyLabel;
    public UITTFLabel clearLabel;
    public UITTFLabel redHeartLabel;
    public UITTFLabel timeLabel;
    public UITTFLabel dayLabel;
    public UISprite[] SP_Toolbar;
    public UISprite[] SP_SettingTool;
    public UISprite SP_MenuLogo;
    public UISprite SP_advertTipLogo;
    public UISprite SP_advertTipMenuLogo;

    public HappyBarUIHelper happyBarUIHelper;

    public UISprite SP_Background;


    public UIAnchor Anchor_Toolbar;

    /// <summary>
    /// Enables the toolbar anchor once on wake.
    /// </summary>
    private void Awake()
    {
        Anchor_Toolbar.enabled = true;
    }

    protected override void Update()
    {
        // The Activator base behaviour runs before the tip check.
        base.Update();

        for (int i = 0; i < SP_Toolbar.Length; i++)
        {
            Transform trans = SP_Toolbar[i].cachedTransform;
            if (SP_Toolbar[i].name == "任务")
            {
                if(trans.gameObject.activeSelf)
                {
                    // The tip shows only while the mission toolbar button is active and an award
                    // can be collected; otherwise it is hidden.
                    if (RuntimeGame.inst.player.storeMission.isCanGetAward)
                    {
                        if(!SP_advertTipLogo.gameObject.activeSelf)
                        {
                            // The tip is activated on one frame and moved to the button on later
                            // frames.
                            SP_advertTipLogo.gameObject.SetActive(true);
                        }
                        else
                        {
                            // Copies the button's x and y but keeps the tip's own z.
                            var pos = trans.localPosition;
                            pos.z = this.SP_advertTipLogo.cachedTransform.localPosition.z;
                            this.SP_advertTipLogo.cachedTransform.localPosition = pos;
                        }
                        
                    }
                    else if (SP_advertTipLogo.gameObject.activeSelf)
                    {
                        SP_advertTipLogo.gameObject.SetActive(false);
                    }
                }
                else if(SP_advertTipLogo.gameObject.activeSelf)
                {
                    SP_advertTipLogo.gameObject.SetActive(false);
                }

            }
        }
        
    }

    public void HideAllToolbar()
    {
        this.SP_Background.gameObject.SetActive(false);
        for (int i = 0; i < SP_Toolbar.Length; i++)
        {
            Transform trans = SP_Toolbar[i].cachedTransform;
            trans.gameObject.SetActive(false);
            // Each hidden button is also reset through UISimplyButton.Default, so every button
            // needs that component.
            trans.GetComponent<UISimplyButton>().Default();
        }
    }

    public void ShowAllToolbar()
    {
        this.SP_Background.gameObject.SetActive(true);
        for (int i = 0; i < SP_Toolbar.Length; i++)
        {
            Transform trans = SP_Toolbar[i].cachedTransform;
            trans.gameObject.SetActive(true);
            trans.GetComponent<UISimplyButton>().Default();
        }
        // Showing the toolbar also hides the mission tip beside the menu logo.
        SP_advertTipMenuLogo.gameObject.SetActive(false);
    }

    public void HideSettingTool()
    {
        RuntimeGame.inst.gameSpeedUI.gameObject.SetActive(false);
        for (int i = 0; i < SP_SettingTool.Length; i++)
        {
            Transform trans = SP_SettingTool[i].cachedTransform;
            trans.gameObject.SetActive(false);
            trans.GetComponent<UISimplyButton>().Default();
        }
    }

    public void ShowSettingTool()
    {
        RuntimeGame.inst.gameSpeedUI.gameObject.SetActive(true);
        for (int i = 0; i < SP_SettingTool.Length; i++)
        {
            Transform trans = SP_SettingTool[i].cachedTransform;
            trans.gameObject.SetActive(true);
            trans.GetComponent<UISimplyButton>().Default();
        }
    }

    /// <summary>
    /// 切换练习模式时候的根据渲染和层级的设定
    /// </summary>
    public void ActivePracticeUI(bool isActive)
    {
        // Only direct children named "TopLeft" or "Top" are toggled; deeper objects are left
        // alone.
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform trans = transform.GetChild(i);
            if (trans.name == "TopLeft" || trans.name == "Top")
            {
                trans.gameObject.SetActive(isActive);
            }
        }
    }
    
    private void OnToolbarButtonClick(GameObject go)
    {
        // Clicks are ignored while activeMenuUI is set.
        if (RuntimeGame.inst.activeMenuUI)
        {
            return;
        }
        RuntimeGame.inst.floorHitBlockTime = 3f;
        // The clicked object's name picks the menu to open; an unknown name opens nothing but
        // still plays the sound.
        switch (go.name)
        {
            case "广告":
                RuntimeGame.inst.storeAdvertMenuUI.Active();
                break;
            case "任务":
                RuntimeGame.inst.storeMissionUI.Active();
                break;
            case "地图":
                RuntimeGame.inst.mapMenuUI.Active();
                break;
            case "系统设定":
                RuntimeGame.inst.gameSettingUI.Active();
                break;
            case "仓库":
                RuntimeGame.inst.buyMenuUI.Active();
                break;
            case "装备":
                RuntimeGame.inst.equipMenuUI.Active();
                break;
            case "装潢":
                RuntimeGame.inst.selectMenuUI.Active();
                break;
            case "员工":
                RuntimeGame.inst.employeeManagerUI.Active();
                break;
        }
        SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
    }
    
    #region 增加点击菜单UI后，显示菜单上的标识事件
    /// <summary>
    /// 显示菜单UI的logo
    /// </summary>
    public void ShowMenuLogo(MonoBehaviour mono)
    {
        // The toolbar is hidden before the logo for the opened menu is chosen.
        HideAllToolbar();
        // Type checks run in order and the first match wins. Types not listed leave the logo as it
        // was.
        if (mono is BuyMenuUI) //入货
        {
            this.SP_MenuLogo.gameObject.SetActive(true);
            this.SP_MenuLogo.spriteName = "入货Normal";
            this.SP_MenuLogo.MakePixelPerfect();
        }
        else if (mono is EquipMenuUI) //设备管理
        {
            this.SP_MenuLogo.gameObject.SetActive(true);
            this.SP_MenuLogo.spriteName = "员工管理Normal";
            this.SP_MenuLogo.MakePixelPerfect();
        }
        else if (mono is EmployeeManagerUI) //员工管理
        {
            this.SP_MenuLogo.gameObject.SetActive(true);
            this.SP_MenuLogo.spriteName = "请人Normal";
            this.SP_MenuLogo.MakePixelPerfect();
        }
        else if (mono is StoreAdvertMenuUI) //广告
        {
            this.SP_MenuLogo.gameObject.SetActive(true);
            this.SP_MenuLogo.spriteName = "广告Normal";
            this.SP_MenuLogo.MakePixelPerfect();
        }
        else if (mono is SelectMenuUI) //装潢
        {
            this.SP_MenuLogo.gameObject.SetActive(true);
            this.SP_MenuLogo.spriteName = "装潢Normal";
            this.SP_MenuLogo.MakePixelPerfect();
        }
        else if (mono is StoreMissionMenuUI) //任务
        {
            this.SP_MenuLogo.gameObject.SetActive(true);
            this.SP_MenuLogo.spriteName = "任务Normal";
            this.SP_MenuLogo.MakePixelPerfect();
            // The menu-logo tip copies the logo's x and y but keeps its own z.
            if (RuntimeGame.inst.player.storeMission.isCanGetAward)
            {
                this.SP_advertTipMenuLogo.gameObject.SetActive(true);
                var pos = this.SP_MenuLogo.cachedTransform.localPosition;
                pos.z = this.SP_advertTipMenuLogo.cachedTransform.localPosition.z;
                this.SP_advertTipMenuLogo.cachedTransform.localPosition = pos;
            }
            else
            {
                this.SP_advertTipMenuLogo.gameObject.SetActive(false);
            }
        }else if(mono is CargoPlacementUI) //货物配置和编辑
        {
            // Cargo placement hides the logo instead of showing one.
            this.SP_MenuLogo.gameObject.SetActive(false);
        }
        
    }
    /// <summary>
    /// 描述，隐藏菜单上的标识
    /// </summary>
    public void HideMenuLogo()
    {
        
        this.SP_advertTipMenuLogo.gameObject.SetActive(false);
        this.SP_MenuLogo.gameObject.SetActive(false);
        // Restoring the toolbar also resets its buttons and hides the menu tip.
        ShowAllToolbar();
    }
    #endregion

    #region 静态方法
    /// <summary>
    /// 检测点击的按钮
    /// </summary>
    public static bool HitTestSettingTool()
    {
        // Converts the mouse position to world space through the UI camera.
        Vector3 hitPos = UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
        for (int i = 0, max = RuntimeGame.inst.menuUI.SP_SettingTool.Length; i < max; i++)
        {
            Collider collider = RuntimeGame.inst.menuUI.SP_SettingTool[i].collider;
            if (collider)
            {
                Bounds b = collider.bounds;
                // Uses the collider's own z, so only x and y decide a hit. Sprites without a
                // collider are skipped.
                hitPos.z = b.center.z;
                if (b.Contains(hitPos))
                {
                    // Returns on the first button whose bounds contain the point.
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 检测点击的按钮
    /// </summary>
    public static bool HitTestToolbar()
    {
        Vector3 hitPos = UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
        for (int i = 0, max = RuntimeGame.inst.menuUI.SP_Toolbar.Length; i < max; i++)
        {
            Collider collider = RuntimeGame.inst.menuUI.SP_Toolbar[i].collider;
            if (collider)
            {
                Bounds b = collider.bounds;
                hitPos.z = b.center.z;
                if (b.Contains(hitPos))
                {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion
}
