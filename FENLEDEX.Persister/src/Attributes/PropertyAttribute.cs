/*
 * Marks a property as a mapped column, holding its column name, whether it may be null and the
 * property it was found on. An empty column name is replaced with the property name by
 * EntityObjInfo.
 */
using System;
using System.Reflection;

namespace FENLEDEX.Persister.Attributes
{
	/// <summary>
	/// PropertyAttribute 的摘要说明。
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class PropertyAttribute : Attribute
	{
		
		private string _ColumnName;		
		private PropertyInfo pi;
		/// <summary>
		/// Columns allow nulls unless a constructor taking isNull says otherwise.
		/// </summary>
		private bool _isNull=true;

		public PropertyAttribute(string columnName)
		{
			this._ColumnName=columnName;
		}
		public PropertyAttribute()
		{
			this._ColumnName="";
		}

		public PropertyAttribute(bool isNull,string columnName){
			this._ColumnName=columnName;
			_isNull=isNull;
		}

		public PropertyAttribute(bool isNull){
			this._ColumnName="";
			_isNull=isNull;
		}
		/// <summary>
		/// 列名
		/// </summary>
		public string ColumnName
		{
			get
			{
				return _ColumnName;
			}
			set
			{
				if(_ColumnName != value )				
					_ColumnName = value;			
			}
		}

		public bool IsNull
		{
			get
			{
				return _isNull;
			}
			set
			{
				if(_isNull != value )				
					_isNull = value;			
			}
		}

		/// <summary>
		/// Filled in by EntityObjInfo when it scans the type; it stays null until then.
		/// </summary>
		public PropertyInfo PropertyInfo
		{
			get { return pi; }
			set { pi = value; }
		}
	}
}
