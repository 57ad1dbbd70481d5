/*
 * Edits the user's name on the first-game screen. Whenever the label differs from the stored name,
 * the label text is copied into the stored name. While the input is selected, the caret character
 * is removed first. Confirming goes on to the first-enter request screen, and the cross or arrow
 * buttons go back to map selection, each after the mask.
 */
using UnityEngine;

namespace Com.UI.MainMenu
{
	public class InputNameUI : MonoBehaviour
	{
		public UITTFLabel label;//用户输入的内容
		public UITTFInput input;//用户的输入器

		public void Active(){
			gameObject.SetActive(true);
			
			//初始化为存档名
			label.text = Com.Core.GameRootManager.IN.user.name;
			// Clearing the UI selection means the input is not focused when the panel opens.
			UICamera.selectedObject = null;
		}
		
		public void InActive(){
			//保存用户输入的内容
			if(!input.selected){
				Com.Core.GameRootManager.IN.user.name = label.text;
			}else{
				// While selected, the label shows the caret character, so it is removed before
				// saving. If caratChar were '|', "Ann|" would be stored as "Ann".
				Com.Core.GameRootManager.IN.user.name = label.text.Replace(input.caratChar,string.Empty);
			}
			
			gameObject.SetActive(false);
			UICamera.selectedObject = null;
		}
		
		//记录光标错误
		public void Update(){
			// Runs every frame. While the input is selected, the label with its caret never equals
			// the stripped name, so the stripped value is rewritten each frame.
			if(label.text != Com.Core.GameRootManager.IN.user.name){
				if(!input.selected){
					Com.Core.GameRootManager.IN.user.name = label.text;
				}else{
					Com.Core.GameRootManager.IN.user.name = label.text.Replace(input.caratChar,string.Empty);
				}
			}
		}
		
		//按钮按下
		public void OnButtonClick(GameObject go){
			switch(go.name){
			case "初次游戏_勾":
				SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
				
				Com.Core.GameRootManager.IN.MaskOn(delegate {
					//存储名字
					Com.Core.GameRootManager.IN.user.name = label.text;
					
					InActive();
					Com.Core.GameRootManager.IN.mainMenuUI.firstEnterRequestUI.Active();
				});
				break;
			// The cross and arrow buttons behave the same: close this panel and reopen map
			// selection.
			case "初次游戏_叉":
				SoundPlayer.PlaySound(SoundPlayer.SoundType.Cancle_Return);
				
				Com.Core.GameRootManager.IN.MaskOn(delegate {
					InActive();
					
					//返回地图选择
					Com.Core.GameRootManager.IN.mainMenuUI.selectMapUI.Active();
				});
				break;
			case "初次游戏_箭头按钮":
				SoundPlayer.PlaySound(SoundPlayer.SoundType.Cancle_Return);
				
				Com.Core.GameRootManager.IN.MaskOn(delegate {
					InActive();
					
					//返回地图选择
					Com.Core.GameRootManager.IN.mainMenuUI.selectMapUI.Active();
				});
				break;
			}
		}
	}
}
