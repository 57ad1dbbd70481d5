/*
 * Keeps every loaded store and the current one. A store must first be marked available through
 * CanBuyStore before ActiveStore will select it. GetActiveCount counts ownership, not
 * availability.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// |玩家的商店管理
/// </summary>
[System.Serializable]
public class PlayerStoreManager
{
	/// <summary>
	/// 當前商店
	/// </summary>
	public PlayerStore curStore;
	
	/// <summary>
	/// 所有商店的列表
	/// </summary>
	public List<PlayerStore> storeList = new List<PlayerStore>();
	
	/// <summary>
	/// 返回一共有幾間新開的商店
	/// </summary>
	public int GetActiveCount()
	{
		int ActiveCount = 0;
		for(int i=0;i<storeList.Count;i++)
		{
			if(storeList[i].data.isOwn)
			{
				ActiveCount++;
			}
		}
		return ActiveCount;
	}
	
	/// <summary>
	/// |讓商店變成可進入，在地圖中可以點選前往
	/// </summary>
	public void CanBuyStore(string name)
	{
		for(int i=0;i<storeList.Count;i++)
		{
			// Matches on the GameObject name, so every store with that name is marked.
			if(storeList[i].name == name)
			{
				storeList[i].data.isAvailable = true;
			}
		}
	}
	
	/// <summary>
	/// 執行商店
	/// </summary>
	public void ActiveStore(string name)
	{
		if(curStore != null)
		{
			// The previous store is disposed before the search, whether or not a matching
			// available store is found.
			curStore.Dispose();
		}
		
		for(int i=0;i<storeList.Count;i++)
		{
			// If several stores match, each is activated and the last one ends up current.
			if(storeList[i].name == name && storeList[i].data.isAvailable)
			{
				curStore = storeList[i];
				curStore.Active();
			}
		}
	}
}
