using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// |共用的物品倉庫，沒有限制擺放數量的倉庫
/// </summary>
[System.Serializable]
public class CommonStorage : object
{
	[System.Serializable]
	public class CommonProduct
	{
		/// <summary>
		/// ID編號
		/// </summary>
		public int UID;
		/// <summary>
		/// 購買鎖死
		/// </summary>
		public bool isBlock;
		/// <summary>
		/// 等級
		/// </summary>
		public int level;
		
		public CommonProduct Init(ProductSettingData setting , bool isBlock , int level)
		{
			this.UID = setting.UID;
			this.isBlock = isBlock;
			this.level = level;
			return this;
		}
		
		/// <summary>
		/// |依照UID取得設定。
		/// </summary>
		public ProductSettingData productSetting
		{
			get
			{
				// The setting is looked up by UID on every access.
				return RuntimeGame.inst.gameData.FindProductByUID(UID);
			}
		}
		
		/// <summary>
		/// |計算購買預計付款多少金錢
		/// </summary>
		/// <param name="count">購買數量</param>
		public float CalculateBuyMoney(int count)
		{
			// This is the bought price at the current level times count, so a count of 0 gives 0.
			return productSetting.productLevel[level].boughtPrice * count;
		}
		
		/// <summary>
		/// |設定物品等級
		/// </summary>
		/// <param name="level">等級</param>
		public void UpgradeLevel(int level)
		{
			// The level is clamped to 0..maxLevel-1, and the charge is that clamped level's
			// upgradePrice. For example, with 3 levels, UpgradeLevel(5) sets level 2 and charges
			// productLevel[2].upgradePrice.
			level = Mathf.Clamp(level , 0 , productSetting.maxLevel-1);
			this.level = level;
			RuntimeGame.inst.player.money -= productSetting.productLevel[level].upgradePrice;
		}
	}
	
	/// <summary>
	/// |擁有物品的資料集，裡面紀錄物品的ID等資訊
	/// </summary>
	public List<CommonProduct> data = new List<CommonProduct>();
	
	/// <summary>
	/// 依照 UID 來搜尋物品
	/// </summary>
	public CommonProduct FindProduct(int productSettingIndex)
	{
		// This returns the first entry with the UID, or null if there is none.
		for(int i=0;i<data.Count;i++)
		{
			if(data[i].UID == productSettingIndex)
			{
				return this.data[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// 加入物品
	/// </summary>
	/// <param name="setting">設定檔</param>
	/// <param name="isLock">是否購買</param>
	/// <param name="level">等級</param>
	public void AddProduct(ProductSettingData setting , bool isLock , int level)
	{
		// An existing UID is left unchanged. The later isLock and level are ignored.
		CommonProduct cp = FindProduct(setting.UID);
		if( cp==null)
		{
			cp = new CommonProduct();
			cp.Init(setting , isLock , level);
			
			data.Add(cp);
		}
	}
}
