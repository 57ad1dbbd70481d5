using System.Collections.Generic;
using System.Data;
using UnityEngine;
using Common.Data;

/// <summary>
/// Store設定表
/// </summary>
[System.Serializable]
public class StoreSettingData : MonoBehaviour
{
	[System.Serializable]
	public class StoreData
	{
		/// <summary>
		/// ユニークID
		/// </summary>
		public string ID;
		/// <summary>
		/// 地方名
		/// </summary>
		public string name;
		/// <summary>
		/// 显示名称
		/// </summary>
		public string displayName;
		/// <summary>
		/// 地區建築
		/// </summary>
		public string building;
		/// <summary>
		/// 附近人口
		/// </summary>
		public int population;
		/// <summary>
		/// 消費能力
		/// </summary>
		public int consumptivePower;
		/// <summary>
		/// 値段
		/// </summary>
		public int money;
		/// <summary>
		/// 解鍵条件
		/// </summary>
		public string condition;
	}
	
	[SerializeField]
	[CallFunction("LoadFormExcelFile", "读取Excel设定" )]
	private bool DEUBG_LoadFormExcelFile;
	public List<StoreData> allStoreSettings = new List<StoreData>();
	
	public void LoadFormExcelFile()
	{
		// The list is cleared first, so a reload replaces the old entries instead of appending.
		allStoreSettings.Clear();
		
		// The sheet is read from data.xls under Application.dataPath. Columns are taken by
		// position 0 to 7, so their order in the sheet must match.
		DataTable dataTab = ExcelReader.Load( Application.dataPath +"/data.xls","地图设定");
		for(int i=0;i<dataTab.Rows.Count;i++)
		{
			StoreData sd = new StoreData();
			// The entry is added before parsing. If int.Parse throws on an empty or non-numeric
			// cell in columns 4 to 6, a partly filled entry is left in the list.
			allStoreSettings.Add(sd);
			
			// StoreData 放入資料的位置 , 這個表有多少欄，則元件裡面的欄位也不可以越界了。
			DataRow row = dataTab.Rows[i];
			
			// Appending "" turns each cell into a string, and an empty cell becomes "".
			sd.ID = row[0]+"";
			sd.name = row[1]+"";
			sd.displayName = row[2]+"";
			sd.building = row[3]+"";
			sd.population = int.Parse( row[4]+"" );
			sd.consumptivePower = int.Parse( row[5]+"" );
			sd.money = int.Parse( row[6]+"" );
			sd.condition = row[7]+"";
		}
	}
}
