/*
 * Shows a paged viewer of explanation images loaded from Resources under "ExplainImage/". Active
 * saves Timer.timeScale, builds the page list once, then, inside a MaskOn callback, sets the start
 * page, the arrow states and the texture through UpdatePage. OnPageSwitch moves one page, clamped
 * either to the whole list or to an optional range. InActive puts timeScale back, unloads the
 * shown texture and calls the onQuit callback. mPage is a 1-based index into mPages.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Com.Core;
using Com.Data;

public class ExplainImageUI : MonoBehaviour
{
	/// <summary>
	/// Captured in Active and written back to Timer.timeScale in InActive.
	/// </summary>
	private float mTimeScale;
	
	// Public members.
	public UITexture texture;
	public UISprite[] SP_Arrow;
	public UITTFLabel[] TL_Page;
	public UISprite SP_Quit;
	
	// Private members.
	private List<int> mPages;
	private int mPage;
	/// <summary>
	/// Optional inclusive [min, max] page bounds used only when paging with the arrows; null means
	/// 1 to mPages.Count. startPage is not clamped to it.
	/// </summary>
	private int[] mPageRange;
	private Action onQuit;
	
	public static void QuickActive(int page)
	{
		GameRootManager.IN.MaskOn(()=>{
			// Opens at the given page with no range limit and no quit callback.
			GameRootManager.IN.explainImageUI.Active(page, null, null);
		});
	}
	
	// 激活界面
	public void Active(int startPage, int[] range, Action onQuit)
	{
        mTimeScale = Timer.timeScale;
		this.onQuit = onQuit;
		mPageRange = range;
		// The panel stays hidden until the MaskOn callback turns it on.
		this.gameObject.SetActive(false);
		
		// 确认有待切换的图片
		if(mPages == null)
		{
			mPages = new List<int>();
			// Pages 1 to 88 in order, so mPages[i] is i + 1 and the page number is also the image
			// number.
			for(int page = 1;page <= 88;page++)
			{
				mPages.Add(page);
			}
		}
		
		GameRootManager.IN.MaskOn(()=>{
			this.gameObject.SetActive(true);
			mPage = startPage;
			if(mPage == 1)
			{
				// Arrow 0 steps back, so it is disabled and greyed on the first page; arrow 1 is
				// handled the same way on the last page.
				SP_Arrow[0].collider.enabled = false;
				SP_Arrow[0].color = Color.gray;
			}
			else
			{
				SP_Arrow[0].collider.enabled = true;
				SP_Arrow[0].color = Color.white;			
			}
			
			if(mPage == mPages.Count)
			{
				SP_Arrow[1].collider.enabled = false;
				SP_Arrow[1].color = Color.gray;
			}
			else
			{
				SP_Arrow[1].collider.enabled = true;
				SP_Arrow[1].color = Color.white;			
			}
			UpdatePage();
		}, ()=>{
		});
		// InActive disables the quit collider, so each opening enables it again.
		SP_Quit.collider.enabled = true;
	}
	
	// 关闭界面
	private void InActive()
	{
		// All three colliders are disabled before the mask runs; Active turns the arrows back on
		// through its page checks.
		SP_Quit.collider.enabled = false;
		SP_Arrow[0].collider.enabled = false;
		SP_Arrow[1].collider.enabled = false;
		GameRootManager.IN.MaskOn(()=>{
            Timer.timeScale = mTimeScale;
			this.gameObject.SetActive(false);
			// Releases the last shown image so it does not stay loaded after the viewer closes.
			Texture2D texture = this.texture.material.mainTexture as Texture2D;
			if(texture != null)
			{
				Resources.UnloadAsset(texture);
			}
			
			if(onQuit != null)
			{
				onQuit();
			}
		}, ()=>{
		});
	}
	
	private void UpdatePage()
	{
		if(mPages.Count > 0)
		{
			// The previous page's texture is unloaded before the next one is loaded.
			Texture2D texture = this.texture.material.mainTexture as Texture2D;
			if(texture != null)
			{
				Resources.UnloadAsset(texture);
			}
			try
			{
				// "{0:00}" pads to two digits: page 5 loads "ExplainImage/05" and page 76 loads
				// "ExplainImage/76".
				texture = Resources.Load("ExplainImage/" + string.Format("{0:00}", mPages[mPage - 1])) as Texture2D;
			}
			catch(Exception)
			{
				// Only the list size and the index are logged; the texture assigned below is then
				// the one unloaded above.
				Debug.Log(mPages.Count + " " + (mPage - 1));
			}
			this.texture.material.mainTexture = texture;
			// With page 5 of 88 the labels read "5" and "/88".
			TL_Page[0].text = mPage + string.Empty;
			TL_Page[1].text = "/" + mPages.Count;
		}
	}
	
	private void OnPageSwitch(GameObject go)
	{
		SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
		// "装备_人物切换箭头" is the back arrow; any other object steps forward.
		if(go.name == "装备_人物切换箭头")
		{
			int tempPage = mPage - 1;
			if(mPageRange == null)
			{
				// Example: on page 3 with range {2, 4}, back goes to 2; pressing back again clamps
				// 1 to 2, which equals mPage, so no reload happens.
				tempPage = Mathf.Clamp(tempPage, 1, mPages.Count);
			}
			else
			{
				tempPage = Mathf.Clamp(tempPage, mPageRange[0], mPageRange[1]);
			}
			
			if(tempPage != mPage)
			{
				mPage = tempPage;
				UpdatePage();
			}
		}
		else
		{
			int tempPage = mPage + 1;
			if(mPageRange == null)
			{
				tempPage = Mathf.Clamp(tempPage, 1, mPages.Count);
			}
			else
			{
				tempPage = Mathf.Clamp(tempPage, mPageRange[0], mPageRange[1]);
			}
			
			if(tempPage != mPage)
			{
				mPage = tempPage;
				UpdatePage();
			}
		}
		
		// Arrow states are checked against 1 and mPages.Count after every click, even when the
		// page did not change.
		if(mPage == 1)
		{
			SP_Arrow[0].collider.enabled = false;
			SP_Arrow[0].color = Color.gray;
		}
		else
		{
			SP_Arrow[0].collider.enabled = true;
			SP_Arrow[0].color = Color.white;			
		}
		
		if(mPage == mPages.Count)
		{
			SP_Arrow[1].collider.enabled = false;
			SP_Arrow[1].color = Color.gray;
		}
		else
		{
			SP_Arrow[1].collider.enabled = true;
			SP_Arrow[1].color = Color.white;			
		}
	}
	
	// 退出
	private void OnQuit(GameObject go)
	{
		SoundPlayer.PlaySound(SoundPlayer.SoundType.Cancle_Return);
		// The click sound plays before the close sequence starts.
		InActive();
	}
}
