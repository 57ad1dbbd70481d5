/*
 * Loads spreadsheet tables into string grids and serves cell lookups by row and column header. A
 * tree of DataGroup nodes holds DataUnit tables, and Goto walks a slash-separated path to pick the
 * current table. GetValue, GetIntValue and GetFloatValue read from whichever table Goto last
 * selected, so Goto must run first. The static inst points at the instance whose constructor ran
 * last.
 */
using UnityEngine;
using System.Collections.Generic;
using Common.Data;
using System;
using System.Data;
using System.IO;

public class GlobalData : MonoBehaviour
{

   
	
	private DataUnit mUnit;

    static private GlobalData mInst = null;
    
	public GlobalData()
	{
        // 設置靜態成員為當前物件
        mInst = this;
	}

    static public GlobalData inst
    {
        get
        {
            return mInst;
        }
    }
    public DataUnit unit
    {
        get
        {
            return mUnit;
        }
    }

    [HideInInspector]
    public DataGroup rootGroup = new DataGroup();
    /// <summary>  
    /// 參數以物件開始遞迴 
    /// </summary>  
    /// <param name="group">物件</param>  
    public void SetParent(DataGroup group)
    {
        // Sets back references through the whole tree: each child group gets its parent before its
        // own subtree is visited, and the direct units are set afterwards.
        for (int i = 0; i < group.childGroup.Count; i++)
        {
            group.childGroup[i].parent = group;
            SetParent(group.childGroup[i]);
        }
        for (int i = 0; i < group.children.Count; i++)
        {
            group.children[i].parent = group;
        }
    }
    /// <summary>
    /// Every segment but the last is matched against child groups, and the last against units. For
    /// example, "a/b" enters group a and selects unit b there, while "货品" looks directly in the
    /// root's units. When no unit matches, it logs an error and the previously selected table stays
    /// current.
    /// </summary>
    public void Goto(string path)
    {
        //取得名称  
        string[] pathName = path.Split('/');
        DataGroup traverse = rootGroup;
        DataUnit unit = null;
        int index = pathName.Length - 1;
        for (int i = 0; i < pathName.Length; i++)
        {
            string name = pathName[i];
            if (i != index)
            {
                for (int j = 0; j < traverse.childGroup.Count; j++)
                {
                    if (traverse.childGroup[j].name == name)
                    {
                        traverse = traverse.childGroup[j];
                        break;
                    }
                }
            }
            else
            {
                for (int j = 0; j < traverse.children.Count; j++)
                {
                    if (traverse.children[j].name == name)
                    {
                        unit = traverse.children[j];
                        break;
                    }
                }
            }
        }
        if (unit != null)
        {
            mUnit = unit;
        }
        else
        {
            Debug.LogError(string.Format("无法找到对象[{0}]",path));
        }
    }
    public float GetFloatValue(int row, string cloumn)
    {
        return float.Parse(GetValue(row, cloumn));
    }
    public int GetIntValue(int row, string cloumn)
    {
        return int.Parse(GetValue(row, cloumn));
    }

    /// <summary>
    /// Returns null when no table is selected or the header is absent; if headers repeat, the last
    /// matching column is used, since the loop does not stop early.
    /// </summary>
    public string GetValue(int row,string cloumn)
    {
        if (mUnit != null)
        {
            int cloumnIndex = -1;
            for (int i = 0; i < mUnit.columnName.Length; i++)
            {
                if (mUnit.columnName[i] == cloumn)
                {
                    cloumnIndex = i;
                }
            }
            if (cloumnIndex != -1)
            {
                return mUnit[cloumnIndex, row];
            }
        }
        return null;
    }

    [Serializable]
    public class DataGroup
    {
        public DataGroup parent;

        [SerializeField]
        public string name;

        

        //信息组  
        public List<DataGroup> childGroup = new List<DataGroup>();

        //具体内容  
        public List<DataUnit> children = new List<DataUnit>();
    }
    [Serializable]
    public class DataUnit
    {
        public DataGroup parent;

        [SerializeField]
        public string name;
        [SerializeField]
        public int rowNum;
        public int columnNum;

        public string[] columnName;

        public string[] data;

        public string this[int x, int y]
        {
            // Storage is row-major, with x as the column and y as the row: with 4 columns, [1, 2]
            // reads data[9].
            get { return data[(y) * columnNum + (x)]; }
            set { data[(y) * columnNum + (x)] = value; }
        }

        /// <summary>
        /// The name is set only when the file exists; otherwise nothing changes apart from the
        /// logged error.
        /// </summary>
        public void LoadDataFormDataTable(string xlsPath, string tableName)
        {
            if (File.Exists(xlsPath))
            {
                name = tableName;
                LoadDataFormDataTable(ExcelReader.Load(xlsPath, tableName));
            }
            else
            {
                Debug.LogError(string.Format("文件[{0}]不存在",xlsPath));
            }
            
        }
        public void LoadDataFormDataTable(DataTable table)
        {
            if (table != null)
            {
                // Replaces any earlier contents; headers come from the DataTable's column names,
                // which are what GetValue matches against.
                rowNum = table.Rows.Count;
                columnNum = (table.Columns).Count;
                columnName = new string[columnNum];
                data = new string[rowNum * columnNum];
                for (int i = 0; i < (table.Columns).Count; i++)
                {
                    columnName[i] = table.Columns[i].ColumnName;
                    for (int j = 0; j < table.Rows.Count; j++)
                    {
                        // Cells are stored as their ToString text, so GetIntValue and
                        // GetFloatValue parse numbers back out of it.
                        this[i, j] = table.Rows[j][i].ToString() + string.Empty;
                    }
                }
            }
            else
            {
                Debug.LogError(string.Format("无法解析DataTable[{0}]",table));
            }
        }
    }
}
