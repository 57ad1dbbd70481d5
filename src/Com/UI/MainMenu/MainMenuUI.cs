/*
 * Routes main menu clicks by the clicked object's name. Starting a game or loading a save first
 * puts the mask on. In its callback the menu hides itself and opens map selection (with tutorial
 * music) or the save load menu. Help, quit and the external page act at once without the mask.
 */
using UnityEngine;
using Com.Data;
using Com.Core;

namespace Com.UI.MainMenu
{
	/// <summary>
	/// 主菜单交互
	/// </summary>
	public class MainMenuUI : MonoBehaviour 
	{
		//游戏须知 界面
		public GameDocumentUI gameDocumentUI;

		//选择地图
		public SelectMapUI selectMapUI;

		//输入名称
		public InputNameUI inputNameUI;

		//请求进入游戏(存档创建界面)
		public FirstEnterRequestUI firstEnterRequestUI;

		//激活
		public void Active(){
			gameObject.SetActive(true);
		}
		
		//失活
		public void InActive(){
			gameObject.SetActive(false);
		}
		
		//按钮按下
		public void OnButtonClick(GameObject go){
			// Names not listed here are ignored.
			switch(go.name){
			case "主菜单_开始游戏":
				SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
				GameRootManager.IN.MaskOn(delegate {					
					//播放教学音乐
					SoundPlayer.PlayMusic("Tutorial","ALL");

					InActive();
					
					//进入地图选择
					selectMapUI.Active();
				});
				break;
			case "主菜单_读取存档":
				SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
				
				GameRootManager.IN.MaskOn(delegate {
					//关闭主菜单
					InActive();
					
					//激活档案管理菜单
					gameDocumentUI.ActiveLoadMenu();
				});
				break;
			case "主菜单_结束游戏":
				SoundPlayer.PlaySound(SoundPlayer.SoundType.Cancle_Return);

				// Application.Quit has no effect while running inside the Unity editor.
				Application.Quit();
				//退出游戏
				break;
			case "主菜单_帮助":
				// Help opens on top of the main menu, without the mask and without hiding it.
				SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
				
				//快速激活游戏说明
				ExplainImageUI.QuickActive(1);
				
				break;
			case "主菜单_Facebook":
				// Opens an external web page, with no sound and no mask.
				Application.OpenURL("https://www.facebook.com/sample.store.page");
				break;
			}
		}
	}
}
