// The win and loss overlay (EndingUI) in the game scene: a full-screen backdrop, whose collider
// catches clicks while the ending shows, and the picture; both hidden until it plays.
using UnityEngine;

public static partial class Scenes
{
    static void BuildEndingUI(Transform parent, RuntimeGame game)
    {
        EndingUI ui = SceneKit.Make<EndingUI>(parent, "EndingUI");
        ui.transform.localPosition = new Vector3(0f, 0f, GameMaskZ + 50f);
        ui.bg = SceneKit.Sprite(ui.transform, "结局_背景", 0f, 0f, 4096f, 4096f);
        ui.bg.color = new Color(0f, 0f, 0f, 0f);
        ui.bg.enabled = false;
        ui.bg.gameObject.AddComponent<BoxCollider>().enabled = false;
        ui.sprite = SceneKit.Sprite(ui.transform, "成功", 0f, 0f, 600f, 300f);
        ui.sprite.transform.localPosition = new Vector3(0f, 0f, -10f);
        ui.sprite.enabled = false;
        game.endingUI = ui;
    }
}
