using System;

namespace FENLEDEX.Persister.Attributes
{
	/// <summary>
	/// ClassAttribute 的摘要说明。
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ClassAttribute : Attribute
	{
		/// <summary>
		/// Empty means no table name was given; EntityObjInfo then uses the class name.
		/// </summary>
		private string _TableName;
		
		public ClassAttribute(string tableName)
		{
			this._TableName=tableName;
		}
		public ClassAttribute()
		{
			this._TableName="";
		}
		/// <summary>
		/// 表名
		/// </summary>
		public string TableName
		{
			get
			{
				return _TableName;
			}
			set
			{
				if(_TableName != value )				
					_TableName = value;			
			}
		}
	}
}
