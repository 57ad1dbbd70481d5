/*
 * Reads one sheet of an .xls workbook into a DataTable through the ODBC Excel driver by selecting
 * all rows of that sheet. TestExcelReader loads one sheet from Data.xls under the project's data
 * path and logs each column name.
 */
using UnityEngine;
using System.Data.Odbc;
using System.Data;

namespace Common.Data
{
	/// <summary>
	/// 读取Excel(.xls)文件中的工作表
	/// </summary>
	public static class ExcelReader 
	{
		//第二参数tablName指Excel工作簿名，在Excel文件的下方，即要操作的Sheet名
		public static DataTable Load(string filetoread, string tableName)
		{
			string connectionStr = "Driver={Microsoft Excel Driver (*.xls)}; DriverId=790; Dbq=" + filetoread + ";";
			OdbcConnection connection = new OdbcConnection(connectionStr); //创建连接
			connection.Open(); //打开连接
			// Null becomes empty and "]" is removed so the name cannot end the bracketed
			// identifier early. The "$" suffix addresses a sheet, so "a]b" is queried as [ab$].
			string sheetName = (tableName ?? string.Empty).Replace("]", string.Empty);
			string sql = "SELECT * FROM [" + sheetName + "$]"; //查询字符串
			OdbcCommand command = new OdbcCommand(sql, connection); //创建查询命令

			DataTable dataTable = new DataTable("YourData");
			try
			{
				OdbcDataReader reader = command.ExecuteReader();
			
				dataTable.Load(reader);
			
				reader.Close();
			}
			finally
			{
				// Closing in finally releases the connection whether or not reading throws.
				connection.Close();
			}
			return dataTable;
		}
	}
}

public class TestExcelReader : MonoBehaviour
{
	void Start(){
		// Logs only column headers. The table's rows are not read here.
		DataTable table = Common.Data.ExcelReader.Load(Application.dataPath + "/Data.xls","咒文");
				
		for(int i = 0;i < table.Columns.Count;i++){
			Debug.Log(table.Columns[i].ColumnName);
		}
		
	}
	
	void Update(){
		
	}
}
