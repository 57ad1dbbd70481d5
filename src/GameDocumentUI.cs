/*
 * Drives a save/load menu with eight slots, stored as files save0.sav to save7.sav under
 * Application.dataPath + "/Save" and shown four per page across two pages. ActiveSaveMenu and
 * ActiveLoadMenu reload every file and preview through LoadAllFile, set isSave, reset to page 1
 * and hide the confirmation prompt. A slot click highlights the bar and may show the prompt; OK
 * then either saves through GameSaver.SaveToFile or hands the file to RuntimeGame.gameStartParam
 * and loads "游戏3.0". Every slot action uses the shared index (mPage - 1) * 4 + mSelectSlot.
 * InActive frees the previews and fires OnQuit once.
 */
using UnityEngine;
using System;
using System.IO;
using Com.Core;

using Com.Data;

public class GameDocumentUI : MonoBehaviour
{
    // Public Members.
    public UISprite SP_Background;

    public UITTFLabel[] TL_Page;
    public UISprite[] SP_PageSwitchButton;

    public UISprite[] SP_DocumentBar;
    public UITTFLabel[] TL_DocumentName;
    public UITTFLabel[] TL_DocumentDate;

    public UITTFLabel TL_RequestText;
    public UISprite[] SP_RequestButton;

    public UITexture[] TEX_Preview;
	
	/// <summary>
	/// Called once by InActive and then cleared, so the caller has to set it again for each
	/// opening.
	/// </summary>
	public Action OnQuit;

    // Private Members.
    private bool isSave;
    private int mPage;
    /// <summary>
    /// Both activations set this to 2, which at four slots a page covers the eight entries of
    /// mSaveFiles.
    /// </summary>
    private int mTotalPage;
    /// <summary>
    /// The bar index within the current page, 0 to 3; OnPageSwitch sets it to -1 to clear the
    /// highlight.
    /// </summary>
    private int mSelectSlot;
    [SerializeField]
    private GameSaveFile[] mSaveFiles;
    /// <summary>
    /// Runs parallel to mSaveFiles and holds textures decoded from each file's preview bytes; this
    /// class creates and destroys them.
    /// </summary>
    private Texture2D[] mPreview;
    
    public void ActiveSaveMenu()
    {
        // This must run before UpdatePage, which reads both mSaveFiles and mPreview.
        LoadAllFile();
        this.gameObject.SetActive(true);
        this.SP_Background.spriteName = "系统设定_存档底板";
        this.SP_Background.MakePixelPerfect();
        this.TL_RequestText.text = "是否覆蓋此存檔？";
        this.TL_RequestText.gameObject.SetActive(false);
        this.SP_RequestButton[0].gameObject.SetActive(false);
        this.SP_RequestButton[1].gameObject.SetActive(false);
        this.isSave = true;
        this.mPage = 1;
        this.mTotalPage = 2;
        this.UpdatePage();
        this.ActiveRequestUI(false);
    }

    public void ActiveLoadMenu()
    {
        LoadAllFile();
        this.gameObject.SetActive(true);
        this.SP_Background.spriteName = "系统设定_读档底板";
        this.SP_Background.MakePixelPerfect();
        this.TL_RequestText.text = "是否讀取此存檔？";
        this.TL_RequestText.gameObject.SetActive(false);
        this.SP_RequestButton[0].gameObject.SetActive(false);
        this.SP_RequestButton[1].gameObject.SetActive(false);
        this.isSave = false;
        this.mPage = 1;
        this.mTotalPage = 2;
        this.UpdatePage();
        this.ActiveRequestUI(false);
    }

    /// <summary>
    /// Hides the menu, fires OnQuit, then releases all save data and preview textures.
    /// </summary>
    public void InActive()
    {
        this.gameObject.SetActive(false);
		if (OnQuit != null) 
		{
			OnQuit();
			OnQuit = null;
		}
		
		// The arrays are dropped here, so the menu only works again after ActiveSaveMenu or
		// ActiveLoadMenu reloads them.
		this.mSaveFiles = null;
		for (int i = 0; i < this.TEX_Preview.Length; i++) 
		{
			this.TEX_Preview[i].gameObject.SetActive(false);
			this.TEX_Preview[i].material.mainTexture = null;
		}
		if(this.mPreview != null)
		{
            for (int j = 0; j < this.mPreview.Length; j++)
			{
                // A Unity Object reference is false when it is null or already destroyed, so only
                // live textures are destroyed.
                if(this.mPreview[j])
				{
                    GameObject.DestroyImmediate(this.mPreview[j]);
                }
            }
            this.mPreview = null;
        }
    }
	
	// ---------------------------------- 界面回调 ------------------------------------
	
	// 页面内按钮
	private void OnSlotSelect(GameObject go)
	{
		// If the clicked object matches no bar, mSelectSlot keeps its previous value.
		for(int i = 0;i < SP_DocumentBar.Length;i++)
		{
			if(SP_DocumentBar[i].gameObject == go)
			{
				SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
				SelectSlot(i);
			}
		}
		
		
		if(isSave)
		{
			// Example: page 2, bar 1 gives index 5, which is save5.sav.
			int index = (mPage - 1) * 4 + mSelectSlot;
			GameSaveFile saveFile = this.mSaveFiles[index];
			if(saveFile != null)
			{
				// In save mode the prompt always appears, and its text tells overwriting an
				// existing file apart from creating a new one.
				TL_RequestText.text = "是否覆蓋此存檔？";	
			}
			else
			{
				TL_RequestText.text = "是否新建存檔？";
			}
			ActiveRequestUI(true);
		}
		else
		{
			int index = (mPage - 1) * 4 + mSelectSlot;
			GameSaveFile saveFile = this.mSaveFiles[index];
			// In load mode the prompt appears only for a slot that holds a file.
			if(saveFile != null)
			{
				ActiveRequestUI(true);
			}
			else
			{
				ActiveRequestUI(false);
			}
		}
	}
	
	// 选取槽
    private void SelectSlot(int slot)
	{
		// Each bar switches between its plain and "-选中" sprite and keeps its colour family, found
		// by "蓝" or "紫" in its current name. Passing -1 clears every bar.
		for (int i = 0; i < SP_DocumentBar.Length; i++) 
		{
			if (i == slot) 
			{
				string spriteName = SP_DocumentBar[i].spriteName;
				if(spriteName.Contains("蓝"))
				{
					SP_DocumentBar[i].spriteName = "系统设定_存档选项卡序号栏蓝-选中";
					SP_DocumentBar[i].MakePixelPerfect();
				}
				if(spriteName.Contains("紫"))
				{
					SP_DocumentBar[i].spriteName = "系统设定_存档选项卡序号栏紫-选中";
					SP_DocumentBar[i].MakePixelPerfect();
				}
			}
			else
			{
				string spriteName = SP_DocumentBar[i].spriteName;
				if(spriteName.Contains("蓝"))
				{
					SP_DocumentBar[i].spriteName = "系统设定_存档选项卡序号栏蓝";
					SP_DocumentBar[i].MakePixelPerfect();
				}
				if(spriteName.Contains("紫"))
				{
					SP_DocumentBar[i].spriteName = "系统设定_存档选项卡序号栏紫";
					SP_DocumentBar[i].MakePixelPerfect();
				}
			}
		}
		
		this.mSelectSlot = slot;
	}
	
	// 翻页按钮
	public void OnPageSwitch(GameObject go)
	{
		// Button 0 goes back. UpdatePage clamps the page, so pressing back on page 1 goes to 0, is
		// clamped to 1, and leaves the prompt and the selection as they were.
		if(go == this.SP_PageSwitchButton[0].gameObject)
		{
			int oldPage = mPage;
			
			mPage --;
			UpdatePage();
			
			if(oldPage != mPage)
			{
				ActiveRequestUI(false);
            	// A real page change hides the prompt and clears the highlight, so a slot from the
            	// old page cannot be confirmed.
            	SelectSlot(-1);
			}
		}
		else
		{
			int oldPage = mPage;
			
			mPage ++;
			UpdatePage();
			
			if(oldPage != mPage)
			{
				ActiveRequestUI(false);
            	SelectSlot(-1);
			}
		}
	}

    private void UpdatePage()
	{
        // Keeps mPage within 1 to mTotalPage, for every caller.
        this.mPage = Mathf.Clamp(this.mPage, 1, this.mTotalPage);
        this.TL_Page[0].text = mPage + string.Empty;
        this.TL_Page[1].text = "/" + this.mTotalPage;
        for (int i = 0; i < 4; i++)
		{
            // Maps bar i to its global slot, for example page 2, bar 3 to slot 7.
            int index = (this.mPage - 1) * 4 + i;
            GameSaveFile saveFile = this.mSaveFiles[index];
            if (saveFile == null)
			{
                this.TL_DocumentName[i].text = string.Empty;
                this.TL_DocumentDate[i].text = string.Empty;
                this.TEX_Preview[i].gameObject.SetActive(false);
            }
			else
			{
                this.TL_DocumentName[i].text = saveFile.user.name;
                // Shows the creation year, month, day and hour.
                this.TL_DocumentDate[i].text = string.Format("{0}年{1}月{2}日{3}時", new object[]
				{
                    saveFile.createTime.Year,
                    saveFile.createTime.Month,
                    saveFile.createTime.Day,
                    saveFile.createTime.Hour
                });
				// A slot without decoded preview bytes keeps its preview hidden.
				if(this.mPreview[index])
				{
	                this.TEX_Preview[i].gameObject.SetActive(true);
	                this.TEX_Preview[i].material.mainTexture = this.mPreview[index];
				}
				else
				{
	                this.TEX_Preview[i].gameObject.SetActive(false);					
				}
            }
        }
    }
	
    private void ActiveRequestUI(bool isShow)
	{
        this.TL_RequestText.gameObject.SetActive(isShow);
        this.SP_RequestButton[0].gameObject.SetActive(isShow);
        this.SP_RequestButton[1].gameObject.SetActive(isShow);
    }

    private void Save()
	{
        int index = (mPage - 1) * 4 + mSelectSlot;
        // Uses the same save{index}.sav naming that LoadAllFile reads back.
        string path = "save" + index + ".sav";
        if (!Directory.Exists(Application.dataPath + "/Save"))
		{
            Directory.CreateDirectory(Application.dataPath + "/Save");
        }
        GameSaveFile saveFile = GameSaver.SaveToFile(Application.dataPath + "/Save/" + path);
        this.mSaveFiles[index] = saveFile;
        // Rebuilds both arrays from disk, so the new slot's preview is decoded from the written
        // file before the page is redrawn.
        LoadAllFile();
        this.UpdatePage();
    }

    private void Load()
	{
        int index = (mPage - 1) * 4 + mSelectSlot;
        GameSaveFile saveFile = this.mSaveFiles[index];
        if (saveFile != null)
		{
            // The chosen file is placed in the shared start parameters before the scene change.
            RuntimeGame.gameStartParam.saveFile = saveFile;
            GameRootManager.IN.MaskOn(()=>{
				// Closing first fires OnQuit and frees the previews before the game scene loads.
				this.InActive();
				Application.LoadLevel("游戏3.0");
			});
        }
    }

    private void LoadAllFile()
	{
        // Old preview textures are destroyed before new arrays are allocated, so reopening the
        // menu does not leave textures behind.
        mSaveFiles = null;
        if(TEX_Preview != null) 
		{
            for (int i = 0; i < TEX_Preview.Length; i++)
			{
                TEX_Preview[i].gameObject.SetActive(false);	
                TEX_Preview[i].material.mainTexture = null;
            }	
		}
        
        if (mPreview != null)
		{
            for (int j = 0; j < mPreview.Length; j++)
			{
                if (mPreview[j])
				{
                    GameObject.DestroyImmediate(mPreview[j]);
                }
            }
            mPreview = null;
        }

        mSaveFiles = new GameSaveFile[8];
        mPreview = new Texture2D[8];

        string saveFolder = Application.dataPath + "/Save";
        if (Directory.Exists(saveFolder))
		{
            for (int i = 0; i < 8; i++)
			{
                string file = saveFolder + "/save" + i + ".sav";
                GameSaveFile saveFile;
                // A slot is filled only if its file exists and GameSaver.LoadFromFile reports
                // success; otherwise it stays null.
                if (File.Exists(file) && GameSaver.LoadFromFile(file, out saveFile))
				{
                    mSaveFiles[i] = saveFile;
                    
					// Starts as a 1x1 texture that LoadImage replaces with the decoded image; it
					// is destroyed if there are no preview bytes.
					Texture2D preview = new Texture2D(1, 1);
					if(saveFile.preview != null && saveFile.preview.Length > 0)
					{
						preview.LoadImage(saveFile.preview);
						mPreview[i] = preview;
					}
					else
					{
						Destroy(preview);
						mPreview[i] = null;
					}
                }
            }
        }
    }

    // 退出
    public void OnCancleButton(GameObject go)
	{
		SoundPlayer.PlaySound(SoundPlayer.SoundType.Cancle_Return);
        // Cancel only hides the prompt; the highlighted bar stays selected.
        ActiveRequestUI(false);
    }

    // 保存/讀取最终确认
    private void OnOKButton(GameObject go)
	{
		SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
        if (isSave)
		{
            Save();
            // After a save the menu stays open with the refreshed page and the prompt hidden.
            ActiveRequestUI(false);
        }
		else
		{
            Load();
        }
    }

    // 退出界面
    private void OnQuitButton(GameObject go)
	{
		SoundPlayer.PlaySound(SoundPlayer.SoundType.Cancle_Return);
        InActive();

        // The main menu is reactivated only when this menu was opened from the "主菜单" scene.
        if (Application.loadedLevelName == "主菜单")
		{
            GameRootManager.IN.mainMenuUI.Active();
        }
    }

    // 帮助
    private void OnHelperButton(GameObject go)
	{
		SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
        // Opens the explanation viewer at page 76.
        ExplainImageUI.QuickActive(76);
    }
}
