/*
 * Loads one recruitment advert's settings by name from the global table data into these
 * serializable fields. GetUpdateInfomation selects the sheet, copies the first row whose name
 * column matches, and only logs when none matches, so all fields keep their earlier values.
 */
using UnityEngine;
using System;

[Serializable]
public class EmployeeAdvertisement
{
	public string name;
	public int updateInterval;
	public float[] percentEmplyee;
	public float price;
	public string comment;

	public EmployeeAdvertisement()
	{}

	public void GetUpdateInfomation(string name)
	{
		GlobalData.inst.Goto("招聘");
		int rowCount = GlobalData.inst.unit.rowNum;
		for(int i=0;i<rowCount;i++)
		{
			string cmpName = GlobalData.inst.GetValue(i,"廣告名");
			if (cmpName==name)
			{
				this.name = cmpName;
				updateInterval = GlobalData.inst.GetIntValue(i,"游戏时间");
				// A fresh array of four chances each time: indices 0 to 2 are levels 1 to 3, and
				// index 3 is the 店長 chance.
				percentEmplyee = new float[4];
				percentEmplyee[0] = GlobalData.inst.GetFloatValue(i,"等级1几率");
				percentEmplyee[1] = GlobalData.inst.GetFloatValue(i,"等级2几率");
				percentEmplyee[2] = GlobalData.inst.GetFloatValue(i,"等级3几率");
				percentEmplyee[3] = GlobalData.inst.GetFloatValue(i,"店長几率");
				price = GlobalData.inst.GetIntValue(i,"廣告費");
				comment = GlobalData.inst.GetValue(i,"廣告文字說明");
				return;
			}
		}
		Debug.Log("无法找到配置 "+name);
	}

}
