// The practice round's guide (PracticeMenuUI) in the game scene: the step title, the money, the
// next and back buttons (SP_Button[1] steps back), and the request shown at the end (button 0
// leaves the practice round, the other steps back). The buttons stand where no button of the menus
// that the steps open, nor the help page's close button, lies over them.
using UnityEngine;

public static partial class Scenes
{
    static void BuildPracticeMenuUI(Transform parent, RuntimeGame game)
    {
        PracticeMenuUI ui = SceneKit.Panel<PracticeMenuUI>(parent, "PracticeMenuUI", 0f);
        Transform t = ui.transform;
        ui.SP_Title = SceneKit.Sprite(t, "初次游戏_开店第一步", 0f, 330f, 400f, 60f);
        ui.TL_Money = SceneKit.Label(t, "练习_金钱", string.Empty, -400f, 310f);
        ui.SP_Button = new UISprite[]
        {
            SceneKit.Button(t, "初次游戏_下一步", ui, "OnButtonClick", 330f, 330f, 64f, 64f),
            SceneKit.Button(t, "初次游戏_上一步", ui, "OnButtonClick", 260f, 330f, 64f, 64f),
        };

        GameObject request = SceneKit.Make(t, "初次游戏_完成询问");
        request.transform.localPosition = new Vector3(240f, 190f, 0f);
        ui.requestRoot = request;
        ui.SP_RequestButton = new UISprite[]
        {
            SceneKit.Button(request.transform, "初次游戏_完成_勾", ui, "OnRequestButton", -80f, 0f, 96f, 96f),
            SceneKit.Button(request.transform, "初次游戏_完成_叉", ui, "OnRequestButton", 80f, 0f, 96f, 96f),
        };
        request.SetActive(false);
        game.practiceMenuUI = ui;
    }
}
