using System;
using System.Collections; 

namespace PersisterHelper
{
	/// <summary>
	/// 数据库manger的基类
	/// </summary>
	public interface IBaseManager
	{
 
		/// <summary>
		/// The object-returning lookup lets code work with any manager without knowing its entity
		/// type.
		/// </summary>
		object   GetobjectbyID(Guid ID);   //返回 object类型
		ArrayList  GetALL();
		ArrayList Find(string sql);		
		
 
	}
}
