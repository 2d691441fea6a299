namespace FENLEDEX.Persister.Data
{
	/// <summary>
	/// 数据库类型
	/// </summary>
	public enum DataBaseType
	{
		/// <summary>
		/// Odbc数据库
		/// </summary>
		Odbc,
		/// <summary>
		/// OleDb数据库
		/// </summary>
		OleDb,
		/// <summary>
		/// Oracle数据库
		/// </summary>
		Oracle,
		/// <summary>
		/// SqlServer数据库
		/// </summary>
		SqlServer
	}

}
