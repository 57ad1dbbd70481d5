/*
 * ShopEquipment stores only a UID and a slot, and resolves its setting from RuntimeGame's
 * equipment list on each access. EquipShop keeps at most one entry per UID.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ShopEquipment
{
	/// <summary>
	/// |ユニークID
	/// </summary>
	public int UID;
	/// <summary>
	/// |ショップ表示されてる
	/// </summary>
	public int slot;
	
	/// <summary>
	/// |装備品の設定
	/// </summary>
	public SettingEquipment setting 
	{ 
		get{
			// This is a linear search repeated on every read. It returns null when no setting has
			// this UID.
			List<SettingEquipment> set = RuntimeGame.inst.gameData.SETTING_Equipment;
			for(int i=0;i<set.Count;i++)
			{
				SettingEquipment equip = set[i];
				if(equip.UID == UID)
				{
					return equip;
				}
			}
			return null;
		}
	}
	
	public void Dispose()
	{
		
	}
}

[System.Serializable]
public class EquipShop
{
	public List<ShopEquipment> data = new List<ShopEquipment>();
	
	//装備品を注文します
	public void AddItem(SettingEquipment setting)
	{
		// Because of this check, adding the same setting twice leaves a single entry.
		if(data.Find( o => o.UID == setting.UID ) == null)
		{
			data.Add(new ShopEquipment(){UID=setting.UID});
		}
	}
}
