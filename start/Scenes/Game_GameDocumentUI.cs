// The save and load screen (GameDocumentUI) of the pause menu, beside it (the menu hides itself
// while this is up): four slot bars a page over two pages (blue and purple in turn, as SelectSlot
// reads their sprite names), names, dates and previews, the page buttons (0 back), the request
// with OK and cancel, quit and help.
using UnityEngine;

public static partial class Scenes
{
    static void BuildGameDocumentUI(Transform parent, RuntimeGame game)
    {
        game.gameSettingUI.gameDocumentUI = DocumentUI(parent, "GameDocumentUI", GameSettingZ);
    }

    // The same screen serves the main menu's 读取存档.
    static GameDocumentUI DocumentUI(Transform parent, string name, float z)
    {
        GameDocumentUI ui = SceneKit.Panel<GameDocumentUI>(parent, name, z);
        Transform t = ui.transform;
        ui.SP_Background = SceneKit.Sprite(t, "系统设定_存档底板", 0f, 0f, 800f, 600f);
        ui.TL_Page = new UITTFLabel[]
        {
            SceneKit.Label(t, "存档_页码", string.Empty, -20f, -240f),
            SceneKit.Label(t, "存档_总页数", string.Empty, 20f, -240f),
        };
        ui.SP_PageSwitchButton = new UISprite[]
        {
            SceneKit.Button(t, "存档_翻页_左", ui, "OnPageSwitch", -120f, -240f, 48f, 48f),
            SceneKit.Button(t, "存档_翻页_右", ui, "OnPageSwitch", 120f, -240f, 48f, 48f),
        };
        ui.SP_DocumentBar = new UISprite[4];
        ui.TL_DocumentName = new UITTFLabel[4];
        ui.TL_DocumentDate = new UITTFLabel[4];
        ui.TEX_Preview = new UITexture[4];
        for (int i = 0; i < 4; i++)
        {
            float y = 180f - i * 100f;
            UISprite bar = SceneKit.Button(t, "存档_栏_" + i, ui, "OnSlotSelect", 0f, y, 640f, 90f);
            // SelectSlot keeps each bar's colour by the name of its sprite: blue and purple in turn.
            bar.spriteName = i % 2 == 0 ? "系统设定_存档选项卡序号栏蓝" : "系统设定_存档选项卡序号栏紫";
            ui.SP_DocumentBar[i] = bar;
            ui.TL_DocumentName[i] = SceneKit.Label(t, "存档_名称_" + i, string.Empty, -40f, y + 15f);
            ui.TL_DocumentDate[i] = SceneKit.Label(t, "存档_日期_" + i, string.Empty, -40f, y - 15f);
            UITexture preview = SceneKit.Texture(t, "存档_预览_" + i, -250f, y, 120f, 80f);
            preview.gameObject.SetActive(false);
            ui.TEX_Preview[i] = preview;
        }
        ui.TL_RequestText = SceneKit.Label(t, "存档_询问", string.Empty, 0f, -180f);
        ui.SP_RequestButton = new UISprite[]
        {
            SceneKit.Button(t, "存档_确定", ui, "OnOKButton", -80f, -200f, 120f, 48f),
            SceneKit.Button(t, "存档_取消", ui, "OnCancleButton", 80f, -200f, 120f, 48f),
        };
        SceneKit.Button(t, "存档_返回", ui, "OnQuitButton", 360f, 260f, 64f, 64f);
        SceneKit.Button(t, "存档_帮助", ui, "OnHelperButton", 280f, 260f, 64f, 64f);
        return ui;
    }
}
