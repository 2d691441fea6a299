using System;

namespace FENLEDEX.Persister.Attributes
{
	/// <summary>
	/// KeyAttribute 主键属性
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class KeyAttribute : PropertyAttribute
	{
		/// <summary>
		/// 主键的类型：int float 或者string
		/// </summary>
		private Type _keyType;
		/// <summary>
		/// 实例化
		/// </summary>
		/// <param name="columnName"></param>
		/// <param name="idType"></param>
		public KeyAttribute(string columnName,Type idType)
		{
			// The key type is stored as given and only read back through IdType.
			_keyType=idType;
			this.ColumnName=columnName;
		}
		/// <summary>
		/// An empty column name here is later replaced by the property name in EntityObjInfo.
		/// </summary>
		public KeyAttribute(Type idType)
		{
			_keyType=idType;
			this.ColumnName="";
		}
		/// <summary>
		/// 获取主键的类型
		/// </summary>
		public Type IdType
		{
			get{return _keyType;}
		}
	}
}
