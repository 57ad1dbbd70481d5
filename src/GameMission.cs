/*
 * Holds the store missions and turns gameplay events into mission progress. Each static On...
 * handler maps its event to a mission name and calls CompleteMission, which looks the mission up
 * on RuntimeGame.inst.player.storeMission and marks it successful. Claiming goes through
 * Mission.GetAward, which pays money and happiness and calls GainMission. GainMission sets the
 * claimed flag, reruns UpdateMission to open gated missions, and then applies that mission's
 * unlock. A mission moves from active to successful to claimed, and the flags below are read
 * elsewhere as unlocked abilities.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class GameMission
{
	[Serializable]
	public class Mission
	{
		public int no;
		public string name;
		public string comment;
		public int happy;
		public int money;
		public bool isActive = false;
		public bool isSuccess = false;
		public bool isGetAward = false;
		
		public Mission(){}
		
		public bool IsActive()
		{return isActive;}
		
		public bool IsSuccess()
		{
			if (isActive&&isSuccess)
				return true;
			else
				return false;
		}
		
		public bool IsGetAward()
		{
			if (isActive&&isSuccess&&isGetAward)
				return true;
			else
				return false;
		}
		
		/// <summary>
		/// Pays at most once per claim: the check skips claimed missions, and GainMission then sets
		/// isGetAward. GainMission looks the mission up by name on the player's storeMission rather
		/// than using this instance.
		/// </summary>
		public void GetAward()
		{
			if (isActive&&isSuccess&&!isGetAward)
			{
				RuntimeGame.inst.player.money+= money;
				RuntimeGame.inst.player.happy+= happy;
				GainMission(name);
			}
		}
	}
	
	/// <summary>
	/// True as soon as any mission is active, successful and unclaimed; an empty list gives false.
	/// </summary>
	public bool isCanGetAward //检查是否有可领取的任务
	{
		get
		{
			for(int i=0;i<missions.Count;i++)
			{
				Mission m = missions[i];
				if (m.isActive && m.isSuccess && !m.isGetAward)
					return true;
			}
			return false;
		}
	}
	
	public List<Mission> missions = new List<Mission>();
	
	public int maxStoreWidgetLevel = 0;
	
	public bool isSpecialStoreWidgetAvailable = false; //能看到的商品里是否包括美礼或四角美陈
	public bool isPSYForClient = true; //开启客流监视器
	public bool isPSYForEmployee = false; //开启员工监视器
	/// <summary>
	/// GainMission raises this to 6 when 招聘店長 is claimed.
	/// </summary>
	public int clerkLimit = 3; //薪资人数上限
	public bool isBuyAllStore = false; //已购买所有分店
	public bool isNoPayClerkMoney = false; //不用支付员工薪水
	
	/// <summary>
	/// Completes the mission for the placed item, then rescans every widget of the current store.
	/// Both 四邊貨架 and 雙層擋板貨架 complete 添置促消架. The count checks are cumulative: with 20 widgets both
	/// 空蕩的商店 missions are requested, and ones already successful are ignored by CompleteMission.
	/// </summary>
	public static void OnPlaceDragItme(DecorateSettingData setting)
	{
		switch(setting.decorateName)
		{
		case "雙邊貨架":
			CompleteMission("雙邊貨架");
			break;
		case "收銀機":
			CompleteMission("擺放收銀台");
			break;
		case "四層貨架":
			CompleteMission("四層貨架");
			break;
		}
		
		bool hasFourSidedShelf=false,hasBaffleShelf=false;
		PlayerStore store = RuntimeGame.inst.player.store;
		for(int i=0;i<store.widgetsManager.widgets.Count;i++)
		{
			StoreWidgetManager.Widget w=store.widgetsManager.widgets[i];
			if (w.decorateProduct.setting.decorateName=="四邊貨架")
				hasFourSidedShelf=true;
			if (w.decorateProduct.setting.decorateName=="雙層擋板貨架")
				hasBaffleShelf=true;
		}
		if (hasFourSidedShelf&&hasBaffleShelf)
			CompleteMission("添置促消架");
		
		if (store.widgetsManager.widgets.Count>=10)
			CompleteMission("空蕩的商店1");
		if (store.widgetsManager.widgets.Count>=20)
			CompleteMission("空蕩的商店2");
		if (setting.decorateLevel==0&&setting.price==5000)//升级
			CompleteMission("貨架升級");
	}
	
	public static void OnSetClerkStatus(Clerk clerk)
	{
		switch(clerk.post)
		{
		case "收銀員":
			CompleteMission("招聘收銀員");
			break;
		case "店員":
			CompleteMission("招聘店員");
			break;
		case "清潔員":
			CompleteMission("招聘清潔員");
			break;
		// 副店長, and any post not listed, completes nothing.
		case "副店長":
			break;
		case "店長":
			CompleteMission("招聘店長");
			break;
		}
	}
	
	public static void OnClerkLoadGoods(Clerk clerk)
	{
		CompleteMission("擺放貨物");
	}
	
	public static void OnBuyEquipment(ShopEquipment item)
	{
		switch(item.setting.equipClass)
		{
		case "帽子":
			CompleteMission("增加主動性");
			break;
		case "胸章":
			CompleteMission("培養親和力");
			break;
		case "鞋子":
			CompleteMission("提示效率");
			break;
		}
		
		// Matched on exact file names, so the full-width parentheses in the chest badge name must
		// match as written.
		if (item.setting.equipFileName=="maozi-4(3)")
			CompleteMission("終極的帽子");
		if (item.setting.equipFileName=="xiezi-3(2)")
			CompleteMission("終極的鞋子");
		if (item.setting.equipFileName=="xiongzhang-4（2）")
			CompleteMission("終極的胸章");
	}
	
	/// <summary>
	/// Thresholds are cumulative: money of 150,000,000 completes both missions in one call.
	/// </summary>
	public static void OnUpgradeMoney()
	{
		if (RuntimeGame.inst.player.money >= 10000000)
		{
			CompleteMission("千萬富翁");
		}
		
		if (RuntimeGame.inst.player.money >= 100000000)
		{
			CompleteMission("億萬富翁");
		}
	}
	
	/// <summary>
	/// Unlocks each locked equipment whose unlockHappy is not -1 and is strictly below happiness.
	/// With unlockHappy 3000 and happy 3000 nothing unlocks, yet 門庭若市1 completes because it uses
	/// &gt;=.
	/// </summary>
	public static void OnUpgradeHappy()
	{
		foreach(SettingEquipment se in RuntimeGame.inst.gameData.SETTING_Equipment)
		{
			if (se.isLock && se.unlockHappy!=-1 && RuntimeGame.inst.player.happy>se.unlockHappy)
			{
				se.isLock = false;
				RuntimeGame.inst.player.equipShop.AddItem(se);
			}
		}
		
		if (RuntimeGame.inst.player.happy>=3000)
			CompleteMission("門庭若市1");
		if (RuntimeGame.inst.player.happy>=5000)
			CompleteMission("門庭若市2");
	}
	
	/// <summary>
	/// Uses the active store count: 2 and 4 stores complete the first two missions, and 8 stores
	/// trigger the ending and, if gameTime is at most 6000, 江南大叔.
	/// </summary>
	public static void OnBuyStore(PlayerStore store)
	{
		if (RuntimeGame.inst.player.playerStoreData.GetActiveCount()>=2)
			CompleteMission("開設分店1");
		if (RuntimeGame.inst.player.playerStoreData.GetActiveCount()>=4)
			CompleteMission("開設分店2");
		if (store.name=="101大樓")
			CompleteMission("開設分店3");
		if (RuntimeGame.inst.player.playerStoreData.GetActiveCount()>=8)
		{
			if (!RuntimeGame.inst.player.storeMission.isBuyAllStore)
			{
				// The flag is set before the ending plays, so later purchases with 8 or more
				// stores do not play it again.
				RuntimeGame.inst.player.storeMission.isBuyAllStore=true;
				RuntimeGame.inst.endingUI.Play(true);
			}
		}
		
		if (RuntimeGame.inst.gameTime<=6000 && RuntimeGame.inst.player.playerStoreData.GetActiveCount()>=8)
		{
			CompleteMission("江南大叔");
		}
	}
	
	public static void OnBuyProduct(CommonStorage.CommonProduct product)
	{
		if (product.productSetting.productClass=="冷凍類")
			CompleteMission("夏日炎炎");
	}
	
	public static void OnUpgradeProduct()
	{
		CompleteMission("貨品升級");
	}
	
	public static void OnExecuteStoreAdvert(string name)
	{
		switch(name)
		{
		case "門口 DM":
			CompleteMission("門口 DM");
			break;
		case "派發傳單":
			CompleteMission("派發傳單");
			break;
		case "租熱氣球":
			CompleteMission("租熱氣球");
			break;
		case "電視 DM":
			CompleteMission("電視 DM");
			break;
		}
	}
	
	public static void OnExecuteEmployAdvert(string name)
	{
		switch(name)
		{
		case "電視":
			CompleteMission("電視招聘");
			break;
		}
	}
	
	/// <summary>
	/// Complete here means claimed, not merely successful.
	/// </summary>
	public bool IsComplete(string name)
	{
		foreach(Mission m in missions)
		{
			if (m.name == name && m.isActive && m.isSuccess && m.isGetAward)
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Missions with no of 6, 19, 20, 21 or 23 are always active; those are active only while their
	/// predecessor succeeds. Predecessors are read by list index, not by no, so this relies on the
	/// list order: mission 6 needs indices 3, 4 and 5 successful. The loop runs in list order, so a
	/// predecessor at a lower index already has this pass's isActive.
	/// </summary>
	public void UpdateMission()
	{
		for(int i=0;i<missions.Count;i++)
		{
			Mission m = missions[i];
			switch(m.no)
			{
			case 6:
				if (missions[3].IsSuccess() && missions[4].IsSuccess() && missions[5].IsSuccess())
					m.isActive=true;
				else
					m.isActive=false;
				break;
				
			case 19:
				if (missions[18].IsSuccess())
					m.isActive=true;
				else
					m.isActive=false;
				break;
			case 20:
				if (missions[19].IsSuccess())
					m.isActive=true;
				else
					m.isActive=false;
				break;
			case 21:
				if (missions[20].IsSuccess())
					m.isActive=true;
				else
					m.isActive=false;
				break;
			case 23:
				if (missions[22].IsSuccess())
					m.isActive=true;
				else
					m.isActive=false;
				break;
				
			default:
				m.isActive=true;
				break;
			}
		}
	}
	
	/// <summary>
	/// Static form of IsComplete for the player's storeMission.
	/// </summary>
	public static bool IsGetAwardMission(string name)
	{
		Mission m = RuntimeGame.inst.player.storeMission.FindMission(name);
		if (m.isActive && m.isSuccess && m.isGetAward)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// List.Find returns the first mission with this name, or null.
	/// </summary>
	Mission FindMission(string name)
	{
		return missions.Find((o)=>{return o.name==name;});
	}
	
	/// <summary>
	/// Returns true only when the mission changes to successful. An unknown name logs and returns
	/// false. An inactive or already successful mission returns false without logging, so repeat
	/// calls change nothing, and an event that arrives while the mission is inactive is not
	/// recorded for later.
	/// </summary>
	public static bool CompleteMission(string name)
	{
		Mission m = RuntimeGame.inst.player.storeMission.FindMission(name);
		if (m==null)
		{
			Debug.Log(string.Format("找不到任务[{0}]",name));
		}
		else if (m.isActive && !m.isSuccess)
		{
			m.isSuccess = true;
			Debug.Log(string.Format("完成任务[{0}]",name));
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Money and happiness are paid in Mission.GetAward. This only marks the claim, refreshes
	/// activation and applies the unlock tied to the mission's name.
	/// </summary>
	public static void GainMission(string name)
	{
		Mission m = RuntimeGame.inst.player.storeMission.FindMission(name);
		
		if (m==null)
		{
			Debug.Log(string.Format("找不到任务[{0}]",name));
		}
		else if (m.isActive && m.isSuccess)
		{
			m.isGetAward = true;
			Debug.Log(string.Format("领取任务[{0}]",name));
			
			// Runs before the rewards, so gated missions that depend on this one open at the
			// moment of claiming.
			RuntimeGame.inst.player.storeMission.UpdateMission();
			
			switch(m.name)
			{
			case "空蕩的商店1":
				GameTools.UnlockDecorateProduct("蒸包箱");
				break;
			case "空蕩的商店2":
				GameTools.UnlockDecorateProduct("雙層透明貨架");
				break;
			case "貨架升級":
				GameTools.UpgradeDecorateProduct();
				break;
			case "招聘店長":
				RuntimeGame.inst.player.storeMission.clerkLimit=6;
				RuntimeGame.inst.player.storeClerkCloth.ActiveCloth();
				break;
			case "開設分店1":
				RuntimeGame.inst.player.playerStoreData.CanBuyStore("夜市");
				RuntimeGame.inst.player.playerStoreData.CanBuyStore("商業區");
				
				RuntimeGame.inst.player.storeClerkCloth.ActiveCloth();
				RuntimeGame.inst.player.storeClerkCloth.ActiveCloth();
				break;
			case "開設分店2":
				RuntimeGame.inst.player.playerStoreData.CanBuyStore("海洋公園");
				RuntimeGame.inst.player.playerStoreData.CanBuyStore("臺北火車站");
				RuntimeGame.inst.player.playerStoreData.CanBuyStore("101大樓");
				
				GameTools.UnlockSpecialDecorateProduct();
				break;
			case "開設分店3":
				RuntimeGame.inst.player.storeClerkCloth.ActiveCloth();
				RuntimeGame.inst.player.storeClerkCloth.ActiveCloth();
				RuntimeGame.inst.player.storeClerkCloth.ActiveCloth();
				RuntimeGame.inst.player.storeClerkCloth.ActiveCloth();
				RuntimeGame.inst.player.storeClerkCloth.ActiveCloth();
				break;
			case "門庭若市2":
				GameTools.UnlockDecorateProduct("雙層包邊貨架");
				GameTools.UnlockDecorateProduct("冷凍冰箱");
				GameTools.UnlockHighClassProduct();
				break;
			// Claiming each store advert mission opens the next advert in the menu: 門口 DM, then
			// 派發傳單, 租熱氣球, 電視 DM and 網絡 DM.
			case "門口 DM":
				RuntimeGame.inst.storeAdvertMenuUI.ActiveAdvert("派發傳單");
				break;
			case "派發傳單":
				RuntimeGame.inst.storeAdvertMenuUI.ActiveAdvert("租熱氣球");
				break;
			case "租熱氣球":
				RuntimeGame.inst.storeAdvertMenuUI.ActiveAdvert("電視 DM");
				break;
			case "電視 DM":
				RuntimeGame.inst.storeAdvertMenuUI.ActiveAdvert("網絡 DM");
				break;
			case "電視招聘":
				RuntimeGame.inst.employeeManagerUI.employeeAdvertmentUI.CompleteAllAdvert();
				break;
			case "終極的帽子":
				GameTools.UnlockEquipmentByFileName("maozi-3(1)");
				GameTools.UnlockEquipmentByFileName("maozi-5(1)");
				GameTools.UnlockEquipmentByFileName("maozi-5(2)");
				break;
			case "終極的鞋子":
				GameTools.UnlockEquipmentByFileName("xiezi-3(3)");
				break;
			case "終極的胸章":
				GameTools.UnlockEquipmentByFileName("xiongzhang-4（3）");
				break;
			case "江南大叔":
				RuntimeGame.inst.player.storeMission.isPSYForEmployee = true;
				RuntimeGame.inst.player.storeMission.isPSYForClient = true;
				break;
			}
		}
	}
}
