using UnityEngine;

public class TestGlobalData : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // If Goto fails, the rows of whatever unit was selected before are logged.
        GlobalData.inst.Goto("地图设定");
        for (int i = 0; i < GlobalData.inst.unit.rowNum; i++)
        {
            Debug.Log(GlobalData.inst.GetValue(i, "地區建築"));
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
