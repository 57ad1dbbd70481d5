/*
 * Shows the map selector and its panel. The return button hides the panel, restores the main music
 * and reactivates the main menu, all inside the mask callback.
 */
using UnityEngine;

namespace Com.UI.MainMenu
{
	/// <summary>
	/// 选择地图UI
	/// </summary>
	public class SelectMapUI : MonoBehaviour
	{
		//地图选择器
		public MapSelectUI mapSelector;
		
		//激活
		public void Active(){
			//打开地图选择
			mapSelector.Active();
			
			gameObject.SetActive(true);
		}
		
		//关闭
		public void InActive(){
			gameObject.SetActive(false);
		}
		
		//返回按钮按下
		public void OnReturnButtonClick(GameObject go){
			// Clicks while the panel is inactive are ignored, so no sound plays and no mask
			// starts.
			if(!gameObject.activeSelf)
				return;
			
			SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
			
			Com.Core.GameRootManager.IN.MaskOn(delegate {
				InActive();
				SoundPlayer.PlayMusic("Main","ALL");
				//激活主菜单
				Com.Core.GameRootManager.IN.mainMenuUI.Active();
			});
			
		}
	}
}
