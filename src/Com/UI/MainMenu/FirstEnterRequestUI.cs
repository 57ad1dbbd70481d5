/*
 * Runs the panel shown on a player's first entry. Active resets it to the request menu with the
 * help tips hidden. OnButtonClick picks its action from the clicked object's name. Each action
 * plays a sound and then does its work inside a GameRootManager.IN.MaskOn callback: it either
 * loads scene "游戏3.0" with a practice flag, switches to the help tips, or hands control back to
 * the name input UI.
 */
using UnityEngine;
using Com.Core;
using Com.Data;

namespace Com.UI.MainMenu
{
	public class FirstEnterRequestUI : MonoBehaviour
	{
		// Public Members.
		public GameObject requestMenuRoot;
		public GameObject helpTipsRoot;
		
		public void Active()
		{
			// Always reopen on the request menu, even if the tips were showing when the panel was
			// last closed.
			this.requestMenuRoot.SetActive(true);
			this.helpTipsRoot.SetActive(false);
			this.gameObject.SetActive(true);
		}
		
		public void InActive()
		{
			this.gameObject.SetActive(false);
		}
		
		// ---------------------------------- 界面回调 ------------------------------------
		
		// 按钮回调
		public void OnButtonClick(GameObject go)
		{
			// Buttons are matched by their GameObject name, so a renamed button in the scene falls
			// through every case and does nothing.
			switch (go.name)
			{
				case "初次游戏_勾" :
					SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
					GameRootManager.IN.MaskOn(()=>{
						GameRootManager.IN.ShowLoading();
						// The flag is written into the shared RuntimeGame.gameStartParam before
						// LoadLevel is called.
						RuntimeGame.gameStartParam.isPracticeMode = true;
						Application.LoadLevel("游戏3.0");
					});
					break;
				
				case "初次游戏_叉":
					SoundPlayer.PlaySound(SoundPlayer.SoundType.Cancle_Return);
					GameRootManager.IN.MaskOn(()=>{
						// Declining turns practice mode off and shows the tips; "初次游戏_继续箭头" then
						// loads the game with the flag still false.
						RuntimeGame.gameStartParam.isPracticeMode = false;
						requestMenuRoot.SetActive(false);
						helpTipsRoot.SetActive(true);
					}, null);
					break;
				
				case "初次游戏_箭头按钮":
					SoundPlayer.PlaySound(SoundPlayer.SoundType.Cancle_Return);
					GameRootManager.IN.MaskOn(()=>{
						// This panel closes before the name input panel opens, so only one of them
						// is visible.
						InActive();
						GameRootManager.IN.mainMenuUI.inputNameUI.Active();
					}, null);
					break;
				
				case "初次游戏_继续箭头":
					SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
					GameRootManager.IN.MaskOn(()=>{
						GameRootManager.IN.ShowLoading();
						RuntimeGame.gameStartParam.isPracticeMode = false;
						Application.LoadLevel("游戏3.0");
					});
					break;
			}
		}
	}
}
