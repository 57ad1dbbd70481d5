/// <summary>
/// Shows the win or lose ending. CheckGameLose starts the losing ending when money is at or below
/// zero, isNoPayClerkMoney is set, and no store has clerks or fired clerks. Play picks the sprite,
/// makes both images transparent and calls Active, which fades them in, pauses the game and passes
/// itself to menuUI.ShowMenuLogo. Once the fade ends, Update waits 5 seconds and then acts on a
/// left click. A win fades out and deactivates; a loss masks the screen and loads "主菜单".
/// </summary>
public class EndingUI : Activator {
    // Fields
    public UISprite sprite;
    public UISprite bg;
    private bool isWin;
    private float mWaitTime;
    private bool isAnimationComplete;

    // Methods
    public static void CheckGameLose() {
        Player player = RuntimeGame.inst.player;
        if (player.money <= 0f && player.storeMission.isNoPayClerkMoney) {
            for (int i = 0; i < player.playerStoreData.storeList.Count; i++) {
                PlayerStore store = player.playerStoreData.storeList[i];
                UnityEngine.Debug.Log(store.name + " " + store.employeeManager.clerks.Count + " " + store.employeeManager.firedClerk.Count);
                // Any store with current or fired clerks stops the check, so the game is lost only
                // when every store is empty.
                if (store.employeeManager.clerks.Count != 0 || store.employeeManager.firedClerk.Count != 0) {
                    return;
                }
            }
            RuntimeGame.inst.endingUI.Play(false);
        }
    }

    public void Play(bool win) {
        isWin = win;
        if (isWin) {
            sprite.spriteName = "成功";
        } else {
            sprite.spriteName = "失败";
        }
        bg.enabled = true;
        sprite.enabled = true;
        UnityEngine.Color transparent = new UnityEngine.Color(0f, 0f, 0f, 0f);
        bg.color = transparent;
        sprite.color = transparent;
        Active();
        // The countdown only runs once the fade-in completes, so setting it after Active still
        // gives the full 5 seconds.
        mWaitTime = 5f;
    }

    public override void Active() {
        mIsActive = true;
        mStore = RuntimeGame.inst.player.store;
        isAnimationComplete = false;
        MotionLibrary.EaseMotion.Start<MotionLibrary.UISpriteMotion>(0.3f, new MotionLibrary.Ease.Easing(MotionLibrary.Ease.linear), 0f, true, true, null, null, null).colorMove(bg, new UnityEngine.Color(0f, 0f, 0f, 0f), new UnityEngine.Color(0f, 0f, 0f, 1f));
        // The 0.3 s delay equals the background's fade time, so the sprite starts fading once the
        // background is dark. Its completion unlocks the click wait and plays the result sound.
        MotionLibrary.EaseMotion.Start<MotionLibrary.UISpriteMotion>(0.5f, new MotionLibrary.Ease.Easing(MotionLibrary.Ease.linear), 0.3f, true, true, null, null, null).colorMove(sprite, new UnityEngine.Color(0f, 0f, 0f, 0f), new UnityEngine.Color(1f, 1f, 1f, 1f)).OnComplete = (MotionLibrary.Motion motion) => {
            isAnimationComplete = true;
            if (isWin) {
                SoundPlayer.PlaySound(SoundPlayer.SoundType.StageSucess);
            } else {
                SoundPlayer.PlaySound(SoundPlayer.SoundType.StageFail);
            }
        };
        RuntimeGame.inst.gameSpeedUI.PauseGame();
        RuntimeGame.inst.menuUI.ShowMenuLogo(this);
        // The background collider is enabled only while the ending shows; InActive turns it off
        // again.
        bg.collider.enabled = true;
    }

    public override void InActive() {
        base.InActive();
        isAnimationComplete = false;
        bg.collider.enabled = false;
        bg.enabled = false;
        sprite.enabled = false;
        RuntimeGame.inst.activeMenuUI = null;
    }

    protected override void Update() {
        base.Update();
        if (isAnimationComplete) {
            mWaitTime -= UnityEngine.Time.deltaTime;
            // The wait only counts down after the fade-in, and the click is ignored until it
            // reaches zero.
            if (mWaitTime <= 0f && UnityEngine.Input.GetMouseButtonDown(0)) {
                if (isWin) {
                    // Clearing the flag stops later clicks from starting more fades. The sprite
                    // fades out over 0.5 s, and the background starts fading after that delay;
                    // InActive runs once it finishes.
                    isAnimationComplete = false;
                    MotionLibrary.EaseMotion.Start<MotionLibrary.UISpriteMotion>(0.5f, new MotionLibrary.Ease.Easing(MotionLibrary.Ease.linear), 0f, true, true, null, null, null).colorMove(sprite, new UnityEngine.Color(1f, 1f, 1f, 1f), new UnityEngine.Color(0f, 0f, 0f, 0f));
                    MotionLibrary.EaseMotion.Start<MotionLibrary.UISpriteMotion>(0.3f, new MotionLibrary.Ease.Easing(MotionLibrary.Ease.linear), 0.5f, true, true, null, null, null).colorMove(bg, new UnityEngine.Color(0f, 0f, 0f, 1f), new UnityEngine.Color(0f, 0f, 0f, 0f)).OnComplete = (MotionLibrary.Motion motion) => {
                        isAnimationComplete = true;
                        InActive();
                    };
                } else {
                    // After a loss the screen is masked, then the main-menu scene is loaded. The
                    // flag is cleared first here too, so further clicks request no more masks.
                    isAnimationComplete = false;
                    Singleton<Com.Core.GameRootManager>.IN.MaskOn(() => {
                        isAnimationComplete = true;
                        InActive();
                        UnityEngine.Application.LoadLevel("主菜单");
                    });
                }
            }
        }
    }
}
