/*
 * A MonoBehaviour holding the global game state, which other classes reach through the static
 * inst. Start runs InitGame, which builds the decorate groups, the common storage and the
 * equipment shop from gameData, then loads eight store prefabs. After that it either starts a new
 * game or applies a save file. Update advances gameTime, calls OnNewDay on owned available stores
 * when the day changes, and refreshes the time and counter labels.
 */
using UnityEngine;
using System;
using System.Data;
using System.Collections.Generic;
using Com.Core;
using Com.Data;

/// <summary>
/// |遊戲流程核心|遊戲運行著遊戲的資料與狀態
/// </summary>
public class RuntimeGame : MonoBehaviour
{
	#region DebugValu
	public bool DEUBG_GainAllMission;
	public bool DEBUG_GetAllStore;
	public bool DEBUG_SkipClientRequiremtn;
	#endregion

	#region Value
	private static RuntimeGame mInst;
	
	/// <summary>
	/// 遊戲時間，單位s (現實時間3秒=遊戲15分)
	/// </summary>
	public float gameTime;
	
	/// <summary>
	/// |滑鼠樣式
	/// </summary>
	public Texture2D mouse;
	
	/// <summary>
	/// 遊戲設定資料
	/// </summary>
	public GameData gameData;
	
	/// <summary>
	/// 玩家資料
	/// </summary>
	public Player player;
	
	/// <summary>
	/// 玩家存檔資料
	/// </summary>
	public GameSaveData gameSaveData = new GameSaveData();
	
	/// <summary>
	/// |場景模型攝影機
	/// </summary>
	public Camera mainCamera;
	
	/// <summary>
	/// |UI攝影機
	/// </summary>
	public Camera tradeObjectCamera;
	public Camera UICamera;
	
	/// <summary>
	/// |NGUI UIRoot
	/// </summary>
	public UIRoot root;
	/// <summary>
	/// |淡入黑幕
	/// </summary>
	public UISprite SP_BlackMask;

	/// <summary>
	/// |清潔物件
	/// </summary>
	public GameObject cleanPrefab;
	public Texture2D cleanPlusTexture;
	/// <summary>
	/// |經營值物件
	/// </summary>
	public GameObject redHeartPrefab;
	public Texture2D redHeartPlusTexture;

	/// <summary>
	/// |商店設定
	/// </summary>
	public StoreSettingData storeSettingData;

	/// <summary>
	/// |遊戲加速UI
	/// </summary>
	public GameSpeedUI gameSpeedUI;
	/// <summary>
	/// |練習模式UI
	/// </summary>
	public PracticeMenuUI practiceMenuUI;
	/// <summary>
	/// |遊戲主要控制UI
	/// </summary>
	public MenuUI menuUI;
	/// <summary>
	/// |玩家採買介面
	/// </summary>
	public BuyMenuUI buyMenuUI;
	/// <summary>
	/// |裝備訂購介面
	/// </summary>
	public EquipMenuUI equipMenuUI;
	/// <summary>
	/// |員工管理介面
	/// </summary>
	public EmployeeManagerUI employeeManagerUI;
	/// <summary>
	/// |商店廣告管理介面
	/// </summary>
	public StoreAdvertMenuUI storeAdvertMenuUI;
	/// <summary>
	/// |攤位管理UI
	/// </summary>
	public SelectMenuUI selectMenuUI;
	/// <summary>
	/// |商店任務選單UI
	/// </summary>
	public StoreMissionMenuUI storeMissionUI;
	/// <summary>
	/// |地圖UI
	/// </summary>
	public MapMenuUI mapMenuUI;
	/// <summary>
	/// |遊戲設定UI
	/// </summary>
	public GameSettingUI gameSettingUI;

	/// <summary>
	/// |遊戲的結局UI
	/// </summary>
	public EndingUI endingUI;
	
	/// <summary>
	/// |預覽用攝影機
	/// </summary>
	public Camera previewCamera;
	
	/// <summary>
	/// |裝潢模型
	/// </summary>
	public DecorateModelManager decorateModelManager;
	
	/// <summary>
	/// |A*執行緒
	/// </summary>
	public AStarThread aStarThread;
	
	/// <summary>
	/// 活動中的UI
	/// </summary>
	[NonSerialized]
	public Activator activeMenuUI;
	
	/// <summary>
	/// 地板撞擊廣播訊息的時間
	/// </summary>
	public float floorHitBlockTime;

	/// <summary>
	/// 遊戲開始參數 選檔 || 練習模式
	/// </summary>
	public static Com.UI.GameStartParam gameStartParam = new Com.UI.GameStartParam();
	#endregion

	#region Property
	/// <summary>
	/// 取得這個遊戲的實例
	/// </summary>
	public static RuntimeGame inst {
		get { return mInst; }
	}
	
	/// <summary>
	/// |返回現在的遊戲日期
	/// </summary>
	public int gameDay
	{
		get
		{
			// Day 1 starts at time 0. For example, gameTime = 2.5 × DAY_TIME gives floor(2.5)+1 =
			// 3.
			return Mathf.FloorToInt(gameTime / ClientSpawner.DAY_TIME) + 1;
		}
	}
	
	/// <summary>
	/// 返回遊戲裡現在幾點了0.0 ~ (.9999)]
	/// </summary>
	public float dayTimeRate
	{
		get
		{
			return (gameTime % ClientSpawner.DAY_TIME) / ClientSpawner.DAY_TIME;
		}
	}
	#endregion
	
	/// <summary>
	/// children Constructor
	/// </summary>
	public RuntimeGame ()
	{
		// inst is assigned in the constructor, so the most recently constructed instance wins.
		mInst = this;
	}
	
	/// <summary>
	/// |讀取產品設定檔
	/// </summary>
	[CallFunction("LoadProductSetting" , "Load Product Setting")]
	public bool DEBUG_LoadProductSetting;
	private void LoadProductSetting()
	{
		gameData.LoadProductSetting();
	}
	
	/// <summary>
	/// |讀取商店裝飾品設定檔
	/// </summary>
	[CallFunction("LoadDecorateSetting" , "Load Decorate Setting")]
	public bool DEBUG_LoadDecorateSetting;
	private void LoadDecorateSetting()
	{
		gameData.LoadDecorateSetting();
	}
	
	[CallFunction("LoadEquipmentSetting" , "Load Equipment Setting")]
	public bool DEBUG_LoadEquipmentSetting;
	private void LoadEquipmentSetting()
	{
		gameData.LoadEquipmentSetting();
	}
	
	[CallFunction("LoadAllMissionSetting" , "Load All Mission Setting")]
	public bool DEBUG_LoadAllMissionSetting;
	private void LoadAllMissionSetting()
	{
		gameData.LoadAllMissionSetting();
	}

	/// <summary>
	/// |初始化遊戲，讀取小鋪資料，
	/// </summary>
	void InitGame()
	{
		//info Create Pool
		Singleton<Com.Data.Pool.ObjectPool>.IN.CreatePool(typeof(ClientAI));
		
		//info|滑鼠樣式
		Cursor.SetCursor( mouse, new Vector2(9,9), CursorMode.ForceSoftware );
		
		//info init Player
		{
			// The debug flags are always reset when a game is initialised.
			DEUBG_GainAllMission = DEBUG_GetAllStore = DEBUG_SkipClientRequiremtn = false;
			
			Player p = player;
			p.decorateStorage = new DecorateStorage();
			
			DecorateStorage.DecorateGroup group0 = new DecorateStorage.DecorateGroup();
			group0.name = "地板";
			group0.units = new List<DecorateStorage.DecorateProduct>();
			// Groups are added in order 0..3, and AddDecorateProduct takes that index, so the
			// order of these Add calls matters.
			p.decorateStorage.groups.Add(group0);
			for(int a=0;a<gameData.SETTING_Decorate.Count;a++)
			{
				DecorateSettingData setting = gameData.SETTING_Decorate[a];
				// Group 0 takes the "地板" class plus any "饰品" whose type is "地板". Group 1 takes the
				// remaining "饰品", so each "饰品" lands in exactly one of the two groups.
				if(	setting.decorateClass == "地板"
				|| (setting.decorateClass == "饰品" && setting.decorateType == "地板") )
				{
					p.decorateStorage.AddDecorateProduct(0,setting.UID);
				}
			}
			DecorateStorage.DecorateGroup group1 = new DecorateStorage.DecorateGroup();
			group1.name = "門窗";
			group1.units = new List<DecorateStorage.DecorateProduct>();
			p.decorateStorage.groups.Add(group1);
			for(int b=0;b<gameData.SETTING_Decorate.Count;b++)
			{
				DecorateSettingData setting = gameData.SETTING_Decorate[b];
				if(	setting.decorateClass == "饰品"
				&& setting.decorateType != "地板" )
				{
					p.decorateStorage.AddDecorateProduct(1,setting.UID);
				}
			}
			DecorateStorage.DecorateGroup group2 = new DecorateStorage.DecorateGroup();
			group2.name = "飾品";
			group2.units = new List<DecorateStorage.DecorateProduct>();
			p.decorateStorage.groups.Add(group2);
			for(int c=0;c<gameData.SETTING_Decorate.Count;c++)
			{
				DecorateSettingData setting = gameData.SETTING_Decorate[c];
				if(setting.decorateClass == "装饰")
				{
					p.decorateStorage.AddDecorateProduct(2,setting.UID);
				}
			}
			DecorateStorage.DecorateGroup group3 = new DecorateStorage.DecorateGroup();
			group3.name = "貨架";
			group3.units = new List<DecorateStorage.DecorateProduct>();
			p.decorateStorage.groups.Add(group3);
			for(int d=0;d<gameData.SETTING_Decorate.Count;d++)
			{
				DecorateSettingData setting = gameData.SETTING_Decorate[d];

				if(setting.decorateClass == "貨架" )
				{
					// skip
					if(setting.decorateName == "方便冰櫃")
					{
						continue;
					}

					// skip
					if(setting.decorateName == "冷凍冰箱" ||　setting.decorateName == "蒸包箱" || setting.decorateName == "雙層透明貨架" || setting.decorateName == "雙層包邊貨架")
					{
						continue;
					}

					// Among the shelves that are not skipped, only model types starting with "普通"
					// at level 0 are offered.
					if(setting.modelType.StartsWith("普通") && setting.decorateLevel == 0 )
					{
						p.decorateStorage.AddDecorateProduct(3,setting.UID);
					}
				}
			}
			// Only the shelf group is sorted by name; the other groups keep the settings order.
			p.decorateStorage.groups[3].units.Sort((DecorateStorage.DecorateProduct x , DecorateStorage.DecorateProduct y) => { return x.setting.decorateName.CompareTo(y.setting.decorateName); });
			
			for(int i=0;i<p.decorateStorage.groups.Count;i++)
			{
				p.decorateStorage.groups[i].ShowAll();
			}
			
			// Clearing first lets AddProduct's duplicate check start from empty. Non-high-class
			// items are added with isBlock false at level 0.
			player.commonStorage.data.Clear();
			for(int i=0;i<gameData.SETTING_Product.Count;i++)
			{
				ProductSettingData setting = gameData.SETTING_Product[i];
				if(setting.isHighClass)
				{
					continue;
				}
				
				player.commonStorage.AddProduct(setting,false,0);
			}
			
			for(int i=0;i<gameData.SETTING_Equipment.Count;i++)
			{
				SettingEquipment setting = gameData.SETTING_Equipment[i];
				if(!setting.isLock)
				{
					player.equipShop.AddItem(setting);
				}
			}
			
			// Assigning through the setters updates the labels. The bar is then set directly from
			// the clamped happy value.
			player.money = 1000000f;
			player.happy = 0;
			menuUI.happyBarUIHelper.UpdateHappyBarNow( player.happy / 10000f );
			
			// The load order fixes the storeList indices, which are paired by index with
			// storeSettingData.allStoreSettings further below. A prefab that is not found adds no
			// entry and shifts every later index.
			LoadStore("住宅區");
			LoadStore("學校");
			LoadStore("醫院");
			LoadStore("夜市");
			LoadStore("商業區");
			LoadStore("海洋公園");
			LoadStore("臺北火車站");
			LoadStore("101大樓");

			// A null save file means a new game.
			if(gameStartParam.saveFile == null){
				player.playerStoreData.CanBuyStore("住宅區");
				player.playerStoreData.CanBuyStore("學校");
				player.playerStoreData.CanBuyStore("醫院");
			
				PlayerStore store = null;
				for(int i=0;i<player.playerStoreData.storeList.Count;i++)
				{
					store = player.playerStoreData.storeList[i];
					
					// 玩家起始商店
					if(store.name == Singleton<GameRootManager>.IN.user.firstStoreName)
					{
						store.data.isAvailable = true;
						store.data.isOwn = true;
						store.Active();
						player.playerStoreData.curStore = store;
						store.RunInBackground(false);
						break;
					}
				}
				
				if (gameStartParam.isPracticeMode) {
					menuUI.ActivePracticeUI (false);
					practiceMenuUI.Active ();
					gameStartParam.NextStep ();
				} else {
					practiceMenuUI.InActive();
				};
				player.storeClerkCloth.Init ();
			}
			else{
				// A loaded game never runs in practice mode.
				gameStartParam.isPracticeMode = false ;
				practiceMenuUI.InActive();
				/// 讀取玩家的存檔
				GameSaver.LoadSaveDataForGame(gameStartParam.saveFile);
				
				// The current store is the available, owned store whose name equals the save
				// file's activeStoteName.
				for(int i=0;i<player.playerStoreData.storeList.Count;i++)
				{
					PlayerStore store = player.playerStoreData.storeList[i];
					if (store.data.isAvailable && store.data.isOwn) {
						if (gameStartParam.saveFile.activeStoteName == store.name) {
							store.RunInBackground (false);
							player.playerStoreData.curStore = store;
							break;
						}
					}
				}
				gameStartParam.saveFile = null ;
				// Re-assigning each value to itself runs its setter, which refreshes labels and
				// mission notifications after loading. A loaded clean or redHeart of 100 or more
				// converts at this point.
				player.money = player.money;
				player.happy = player.happy;
				player.clean = player.clean;
				player.redHeart = player.redHeart;
				menuUI.happyBarUIHelper.UpdateHappyBarNow(player.happy / 10000f);

				// 開啟商店也會解鎖
				player.playerStoreData.CanBuyStore("住宅區");
				player.playerStoreData.CanBuyStore("學校");
				player.playerStoreData.CanBuyStore("醫院");

				GameTools.AchieveSuccessMission();
			}
			// 顯示地圖中文名稱
			for(int i=0;i<player.playerStoreData.storeList.Count;i++)
			{
				PlayerStore store = player.playerStoreData.storeList[i];
				// Assumes the i-th store lines up with the i-th settings row; a shorter settings
				// list throws.
				store.data.displayName = storeSettingData.allStoreSettings[i].displayName;
			}
			
			mapMenuUI.InitMapButton();
			mapMenuUI.UpdateStoreComment(player.playerStoreData.curStore);
		}
	}
	
	void Start()
	{
		// init game data
		InitGame();
	}
	
    /// <summary>
    /// |黑幕淡入
    /// </summary>
	public void MaskFadeIn(System.Action onComplete)
	{
		// Any running motion on the mask is stopped first. onComplete runs when the motion to
		// opaque black finishes, and the second motion takes the mask back to transparent.
		MotionLibrary.EaseMotion.Stop(SP_BlackMask);
		
		Action<MotionLibrary.Motion> onComp = (MotionLibrary.Motion m) => 
		{
			onComplete();
		};
		MotionLibrary.EaseMotion.Start<MotionLibrary.UIWidgetMotion>(0.5f, null, 0f, false, true, null, onComp, null)
			.colorTo(SP_BlackMask,new Color(0,0,0,1));
		MotionLibrary.EaseMotion.Start<MotionLibrary.UIWidgetMotion>(0.5f, null, 0.5f, false, true, null, null, null)
			.colorTo(SP_BlackMask,new Color(0,0,0,0));
	}
	
	/// <summary>
	/// 遊戲的更新時間
	/// </summary>
	void Update()
	{
		// While Ctrl is held, the keypad minus and plus keys change money by 100000, and minus and
		// equals change happy by 500.
		if(UnityEngine.Input.GetKey(KeyCode.LeftControl) || UnityEngine.Input.GetKey(KeyCode.RightControl))
		{
			if (Input.GetKeyDown(KeyCode.KeypadMinus))
			{
				inst.player.money -= 100000;
			}
			else if(Input.GetKeyDown(KeyCode.KeypadPlus))
			{
				inst.player.money += 100000;
			}
			else if(Input.GetKeyDown(KeyCode.Minus))
			{
				inst.player.happy -= 500;
			}
			else if(Input.GetKeyDown(KeyCode.Equals))
			{
				inst.player.happy += 500;
			}
		}
		
		
		/// 記錄上一次的更新時間與這一次的時間
		bool isForceNewDay = false;
		// A gameTime of 0 forces a new-day event on the first frame that advances time.
		if(gameTime == 0)
		{
			isForceNewDay = true;
		}
		
		// The day is read before and after advancing, so crossing a DAY_TIME boundary within a
		// frame is detected.
		int StartPhase = gameDay;
		
		/// 時間的調整，時間快轉的作法
		gameTime += Timer.deltaTime;

		/// 遊戲中經過了幾天
		int EndPhase = gameDay;

		// While time is paused, no day change is processed, and the forced first day waits until
		// time moves.
		if(Timer.deltaTime != 0)
		{
			// 如果換日
			if(StartPhase!=EndPhase || isForceNewDay )
			{
				UnityEngine.Debug.Log("新的一天 "+EndPhase);
				
				for(int i=0;i<player.playerStoreData.storeList.Count;i++)
				{
					PlayerStore store = player.playerStoreData.storeList[i];
					if(store.data.isAvailable && store.data.isOwn)
					{
						store.OnNewDay();
					}
				}
				EndingUI.CheckGameLose();
			}
		}

		///|更新UI裡的遊戲時間，這個時間非正確的時間 ， 但模擬時間的效果
		float DayPoint = (gameTime % ClientSpawner.DAY_TIME) / ClientSpawner.DAY_TIME;// 0.0 ~ (.9999)
		// Days above 9999 display as "????".
		inst.menuUI.dayLabel.text = (EndPhase <= 9999 ? EndPhase+"":"????")+"";
		// For example, DayPoint 0.55 gives 13.2 hours, so hr is 13 and min is 12, shown as "1:12
		// PM". Hour 0 shows as "0", and hour 12 shows as "12 PM". Minutes of 9 or less get a
		// leading zero.
		int hr = Mathf.FloorToInt(DayPoint * 24f);
		float min = Mathf.FloorToInt( ( DayPoint * 24f - hr ) * 60f );
		inst.menuUI.timeLabel.text = (hr>12 ? hr -12:hr)+":"+( min <= 9 ? "0"+min : min+"" )+" "+ (hr>=12? "PM":"AM");
		
		///|顯示遊戲資訊到遊戲UI裡
		inst.menuUI.clearLabel.text = player.clean+"";
		inst.menuUI.redHeartLabel.text = player.redHeart+"";
		
		// Positive money clears the flag on every frame.
		if(inst.player.money > 0)
		{
			inst.player.storeMission.isNoPayClerkMoney = false;
		}
		
		if(floorHitBlockTime>0)
		{
			// Counts down by frame time, so the value can end slightly below zero.
			floorHitBlockTime -= Timer.deltaTime;
		}
	}
	
	#region Func
	/// <summary>
	/// 讀取商店結構，會生成於玩家保存的商店列表中
	/// name = "地方名" 設定表裡裡的欄位名稱
	/// </summary>
	public void LoadStore(string name)
	{
		// The prefab is loaded from Resources under "Store/". A missing prefab only logs and adds
		// nothing.
		var res = Resources.Load("Store/"+ name ) as GameObject;
		if(res)
		{
			var storeObject = Instantiate(res) as GameObject;
			// Instantiate appends "(Clone)" to the name. Restoring the prefab name lets
			// CanBuyStore and ActiveStore match stores by name.
			storeObject.name = res.name;
			
			var store = storeObject.GetComponent<PlayerStore>();
			player.playerStoreData.storeList.Add(store);
			// The store stays inactive until it is activated.
			store.gameObject.SetActive(false);
			
			// 從Excel [地图设定] 把資料給先讀進來
			GlobalData.inst.Goto("地图设定");
			// Goto must run before rowNum is read. The sheet is scanned again on each LoadStore
			// call.
			int rowNum = GlobalData.inst.unit.rowNum;
			for(int i=0;i<rowNum;i++)
			{
				// If several rows share the name, the last one wins. If none match, store.data
				// keeps its prefab values.
				if(GlobalData.inst.GetValue(i,"地方名") == name)
				{
					store.data.isAvailable = false;
					store.data.ID = GlobalData.inst.GetValue(i,"ID");
					store.data.name = GlobalData.inst.GetValue(i,"地方名");
					store.data.displayName = GlobalData.inst.GetValue(i,"显示名称");
					store.data.building = GlobalData.inst.GetValue(i,"地區建築");
					store.data.population = GlobalData.inst.GetIntValue(i,"附近人口");
					store.data.consumptivePower = GlobalData.inst.GetIntValue(i,"消費能力");
					store.data.price = GlobalData.inst.GetIntValue(i,"費用");
					store.data.condition = GlobalData.inst.GetValue(i,"開放條件");
				}
			}
			
			// Runs only after the sheet values have been copied into store.data.
			store.InitOnCreate();
		}
		else
		{
			UnityEngine.Debug.Log(string.Format("无法找到商店[{0}]",name));
		}
	}
	#endregion
}
