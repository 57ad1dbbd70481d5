/*
 * Holds how a game session starts: a save file to load and the practice-mode state, and it drives
 * the practice walkthrough. NextStep and LastStep move parcticeStep by one and then set up the
 * practice panel for the step reached. For steps 1 to 4 they set the title sprite, hide the
 * request area and enable both buttons. Under the mask they close the active menu and show an
 * explanation image whose callback opens that step's menu. Step 5 shows the completion panel,
 * LastStep reaching 0 loads the main menu scene, and any other value only changes the counter.
 */
using UnityEngine;

namespace Com.UI
{
	/// <summary>
	/// 游戏开始参数
	/// </summary>
	public class GameStartParam
	{
		//读取的存档文件
		//载入这份存档开始
		public Com.Data.GameSaveFile saveFile;

		//练习模式
		public bool isPracticeMode;

		//当前练习模式的进行状态
		//0为未开始
		//5结束指导
		public int parcticeStep;

		/// <summary>
		/// True only in practice mode at step 5, the step whose panel NextStep's case 5 sets up.
		/// </summary>
		public bool isPracticeCompleteUIActive{
			get{ return isPracticeMode && parcticeStep == 5;}
		}

		/// <summary>
		/// Decrements before switching, so a call at step 3 runs case 2. There is no case 5 here,
		/// so going from 6 to 5 only changes the counter.
		/// </summary>
		public void LastStep(){
			parcticeStep--;

			switch(parcticeStep){
			case 0:
				// Going back from step 1 leaves the walkthrough by loading the main menu scene
				// once the mask is on.
				Com.Core.GameRootManager.IN.MaskOn(delegate {
					Application.LoadLevel("主菜单");
				});

				break;
			case 1:
				//开店第一步
				RuntimeGame.inst.practiceMenuUI.SP_Title.spriteName = "初次游戏_开店第一步";
				RuntimeGame.inst.practiceMenuUI.SP_Title.MakePixelPerfect();
				RuntimeGame.inst.practiceMenuUI.requestRoot.gameObject.SetActive(false);
				// Both buttons are re-enabled because NextStep's case 5 disables button 0, and
				// stepping back must restore it.
				RuntimeGame.inst.practiceMenuUI.SP_Button[0].collider.enabled = true;
				RuntimeGame.inst.practiceMenuUI.SP_Button[1].collider.enabled = true;

				Com.Core.GameRootManager.IN.MaskOn(delegate {
					// The open menu is closed first so that, through Activator.InActive,
					// activeMenuUI is cleared before the step's own menu is activated.
					if(RuntimeGame.inst.activeMenuUI != null) RuntimeGame.inst.activeMenuUI.InActive();
					// The delegate passed to the explanation image opens this step's menu. Steps 1
					// to 4 each pair their own values with a menu: select, buy, cargo placement,
					// then employee manager.
					Com.Core.GameRootManager.IN.explainImageUI.Active(54,new int[]{54, 63},delegate {
						RuntimeGame.inst.selectMenuUI.Active();
					});
				});

				break;
			case 2:
				//开店第二步
				RuntimeGame.inst.practiceMenuUI.SP_Title.spriteName = "初次游戏_开店第二步";
				RuntimeGame.inst.practiceMenuUI.SP_Title.MakePixelPerfect();
				RuntimeGame.inst.practiceMenuUI.requestRoot.gameObject.SetActive(false);
				RuntimeGame.inst.practiceMenuUI.SP_Button[0].collider.enabled = true;
				RuntimeGame.inst.practiceMenuUI.SP_Button[1].collider.enabled = true;

				Com.Core.GameRootManager.IN.MaskOn(delegate {
					if(RuntimeGame.inst.activeMenuUI != null) RuntimeGame.inst.activeMenuUI.InActive();
					Com.Core.GameRootManager.IN.explainImageUI.Active(22,new int[]{22, 27},delegate {
						RuntimeGame.inst.buyMenuUI.Active();
					});
				});

				break;
			case 3:
				//开店第三步
				RuntimeGame.inst.practiceMenuUI.SP_Title.spriteName = "初次游戏_开店第三步";
				RuntimeGame.inst.practiceMenuUI.SP_Title.MakePixelPerfect();
				RuntimeGame.inst.practiceMenuUI.requestRoot.gameObject.SetActive(false);
				RuntimeGame.inst.practiceMenuUI.SP_Button[0].collider.enabled = true;
				RuntimeGame.inst.practiceMenuUI.SP_Button[1].collider.enabled = true;
				
				Com.Core.GameRootManager.IN.MaskOn(delegate {
					if(RuntimeGame.inst.activeMenuUI != null) RuntimeGame.inst.activeMenuUI.InActive();
					Com.Core.GameRootManager.IN.explainImageUI.Active(72,new int[]{72, 75},delegate {
						var widgetsManager = RuntimeGame.inst.player.store.widgetsManager;
						// Looks for the first widget in shelf class that is not the register and
						// opens cargo placement on it. w2 is the first widget sharing w's
						// decorateObject.
						for(int i = 0;i < widgetsManager.widgets.Count;i++){
							var w = widgetsManager.widgets[i];
							var w2 = RuntimeGame.inst.player.store.widgetsManager.widgets.Find(delegate(StoreWidgetManager.Widget o) {
									return o.decorateObject == w.decorateObject;
								});

							if(w2.decorateProduct.setting.decorateClass == "貨架" && w2.decorateProduct.setting.decorateName != "收銀機"){
								RuntimeGame.inst.selectMenuUI.decorateEditUI.ShowLoadPanel(w2.shelfDec);
								CargoPlacementUI.IN.targetWidget = w2;
								CargoPlacementUI.IN.Active();
								// Returning here skips ResumeGame, which runs only when no widget
								// matched.
								return;
							}
						}

						RuntimeGame.inst.gameSpeedUI.ResumeGame();
					});
				});

				break;
			case 4:
				//开店第四步
				RuntimeGame.inst.practiceMenuUI.SP_Title.spriteName = "初次游戏_开店第四步";
				RuntimeGame.inst.practiceMenuUI.SP_Title.MakePixelPerfect();
				RuntimeGame.inst.practiceMenuUI.requestRoot.gameObject.SetActive(false);
				RuntimeGame.inst.practiceMenuUI.SP_Button[0].collider.enabled = true;
				RuntimeGame.inst.practiceMenuUI.SP_Button[1].collider.enabled = true;

				Com.Core.GameRootManager.IN.MaskOn(delegate {
					if(RuntimeGame.inst.activeMenuUI != null) RuntimeGame.inst.activeMenuUI.InActive();
					Com.Core.GameRootManager.IN.explainImageUI.Active(36,new int[]{36, 46},delegate {
						RuntimeGame.inst.employeeManagerUI.Active();
					});
				});

				break;
			}
		}

		public void NextStep(){
			// Increments before switching, so a fresh parameter at step 0 runs case 1.
			parcticeStep++;

			switch(parcticeStep){
			// Cases 1 to 4 repeat LastStep's cases line for line, so a change to one step must be
			// made in both methods.
			case 1:
				//开店第一步
				RuntimeGame.inst.practiceMenuUI.SP_Title.spriteName = "初次游戏_开店第一步";
				RuntimeGame.inst.practiceMenuUI.SP_Title.MakePixelPerfect();
				RuntimeGame.inst.practiceMenuUI.requestRoot.gameObject.SetActive(false);
				RuntimeGame.inst.practiceMenuUI.SP_Button[0].collider.enabled = true;
				RuntimeGame.inst.practiceMenuUI.SP_Button[1].collider.enabled = true;

				Com.Core.GameRootManager.IN.MaskOn(delegate {
					if(RuntimeGame.inst.activeMenuUI != null) RuntimeGame.inst.activeMenuUI.InActive();
					Com.Core.GameRootManager.IN.explainImageUI.Active(54,new int[]{54, 63},delegate {
						RuntimeGame.inst.selectMenuUI.Active();
					});
				});

				break;
			case 2:
				//开店第二步
				RuntimeGame.inst.practiceMenuUI.SP_Title.spriteName = "初次游戏_开店第二步";
				RuntimeGame.inst.practiceMenuUI.SP_Title.MakePixelPerfect();
				RuntimeGame.inst.practiceMenuUI.requestRoot.gameObject.SetActive(false);
				RuntimeGame.inst.practiceMenuUI.SP_Button[0].collider.enabled = true;
				RuntimeGame.inst.practiceMenuUI.SP_Button[1].collider.enabled = true;

				Com.Core.GameRootManager.IN.MaskOn(delegate {
					if(RuntimeGame.inst.activeMenuUI != null) RuntimeGame.inst.activeMenuUI.InActive();
					Com.Core.GameRootManager.IN.explainImageUI.Active(22,new int[]{22, 27},delegate {
						RuntimeGame.inst.buyMenuUI.Active();
					});
				});

				break;
			case 3:
				//开店第三步
				RuntimeGame.inst.practiceMenuUI.SP_Title.spriteName = "初次游戏_开店第三步";
				RuntimeGame.inst.practiceMenuUI.SP_Title.MakePixelPerfect();
				RuntimeGame.inst.practiceMenuUI.requestRoot.gameObject.SetActive(false);
				RuntimeGame.inst.practiceMenuUI.SP_Button[0].collider.enabled = true;
				RuntimeGame.inst.practiceMenuUI.SP_Button[1].collider.enabled = true;
				
				Com.Core.GameRootManager.IN.MaskOn(delegate {
					if(RuntimeGame.inst.activeMenuUI != null) RuntimeGame.inst.activeMenuUI.InActive();
					Com.Core.GameRootManager.IN.explainImageUI.Active(72,new int[]{72, 75},delegate {
						var widgetsManager = RuntimeGame.inst.player.store.widgetsManager;
						for(int i = 0;i < widgetsManager.widgets.Count;i++){
							var w = widgetsManager.widgets[i];
							var w2 = RuntimeGame.inst.player.store.widgetsManager.widgets.Find(delegate(StoreWidgetManager.Widget o) {
								return o.decorateObject == w.decorateObject;
							});
							
							if(w2.decorateProduct.setting.decorateClass == "貨架" && w2.decorateProduct.setting.decorateName != "收銀機"){
								RuntimeGame.inst.selectMenuUI.decorateEditUI.ShowLoadPanel(w2.shelfDec);
								CargoPlacementUI.IN.targetWidget = w2;
								CargoPlacementUI.IN.Active();
								return;
							}
						}
						
						RuntimeGame.inst.gameSpeedUI.ResumeGame();
					});
				});
				
				break;
			case 4:
				//开店第四步
				RuntimeGame.inst.practiceMenuUI.SP_Title.spriteName = "初次游戏_开店第四步";
				RuntimeGame.inst.practiceMenuUI.SP_Title.MakePixelPerfect();
				RuntimeGame.inst.practiceMenuUI.requestRoot.gameObject.SetActive(false);
				RuntimeGame.inst.practiceMenuUI.SP_Button[0].collider.enabled = true;
				RuntimeGame.inst.practiceMenuUI.SP_Button[1].collider.enabled = true;

				Com.Core.GameRootManager.IN.MaskOn(delegate {
					if(RuntimeGame.inst.activeMenuUI != null) RuntimeGame.inst.activeMenuUI.InActive();
					Com.Core.GameRootManager.IN.explainImageUI.Active(36,new int[]{36, 46},delegate {
						RuntimeGame.inst.employeeManagerUI.Active();
					});
				});

				break;
			case 5:
				// Unlike steps 1 to 4, the title and button setup here happen inside the mask
				// callback. Button 0 is disabled and the request area is shown, matching
				// isPracticeCompleteUIActive.
				Com.Core.GameRootManager.IN.MaskOn(delegate {
					RuntimeGame.inst.practiceMenuUI.SP_Title.spriteName = "初次游戏_开店完成";
					RuntimeGame.inst.practiceMenuUI.SP_Title.MakePixelPerfect();

					if(RuntimeGame.inst.activeMenuUI != null)
						RuntimeGame.inst.activeMenuUI.InActive();

					RuntimeGame.inst.practiceMenuUI.SP_Button[0].collider.enabled = false;
					RuntimeGame.inst.practiceMenuUI.SP_Button[1].collider.enabled = true;
					RuntimeGame.inst.practiceMenuUI.requestRoot.gameObject.SetActive(true);
				});

				break;
			}
		}
	}
}
