using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// |商店倉庫，有量限制的物品
/// </summary>
[System.Serializable]
public class StoreProductStorage : object
{
	[System.Serializable]
	public class BuyProduct
	{
		/// <summary>
		/// ID編號
		/// </summary>
		public int productSettingIndex; // UID
		/// <summary>
		/// 數量
		/// </summary>
		public int count;
		
		/// <summary>
		/// Returns this so it can be chained after new.
		/// </summary>
		public BuyProduct Init(int productSettingIndex , int count)
		{
			this.productSettingIndex = productSettingIndex;
			this.count = count;
			return this;
		}
		
		/// <summary>
		/// 共用物品資料
		/// </summary>
		public CommonStorage.CommonProduct CommonProduct
		{
			get{
				// The product is resolved through the player's common storage. It is null if that
				// storage lacks the UID.
				return RuntimeGame.inst.player.commonStorage.FindProduct(productSettingIndex);
			}
		}
	}
	
	/// <summary>
	/// |Buy Item在倉庫的資料
	/// </summary>
	public List<BuyProduct> data = new List<BuyProduct>();
	
	/// <summary>
	/// 依照ID來尋找物品
	/// </summary>
	public BuyProduct FindProduct(int productSettingIndex)
	{
		// This returns the first entry with the ID, or null if there is none.
		for(int i=0;i<data.Count;i++)
		{
			if(data[i].productSettingIndex == productSettingIndex)
			{
				return this.data[i];
			}
		}
		return null;
	}
}
