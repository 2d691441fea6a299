using System;
using System.Collections;
using System.Data;
namespace FENLEDEX.Persister.SessionManager
{
	/// <summary>
	/// Session接口的摘要说明。
	/// </summary>
	public abstract class Session:MarshalByRefObject
	{
		

		/// <summary>
		/// 得到ID值
		/// </summary>
		/// <param name="theClass"></param>
		/// <returns></returns>
		public abstract object GetNewId(Type theClass);

		/// <summary>
		/// 判断ID值是否存在
		/// </summary>
		/// <param name="theClass"></param>
		/// <param name="ID"></param>
		/// <returns></returns>
		public abstract bool Exists(Type theClass, object ID);

		/// <summary>
		/// 创建持久对象
		/// </summary>
		/// <param name="theClass"></param>
		/// <returns></returns>
		public abstract object Create(Type theClass);
		/// <summary>
		/// 创建持久对象
		/// </summary>
		/// <param name="theClass"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public abstract object Create(Type theClass, object id);

		/// <summary>
		/// 删除持久对象
		/// </summary>
		/// <param name="oData"></param>
		public abstract void Delete(Object oData);

		/// <summary>
		/// 执行查询,返回查询记录的第一个persist对象
		/// </summary>
		/// <param name="queryString"></param>
		/// <returns></returns>
		public abstract object SelectObject(string queryString);

		/// <summary>
		/// 执行查询,返回查询记录persist对象的集和
		/// </summary>
		/// <param name="queryString"></param>
		/// <returns></returns>
		public abstract ArrayList Find(string queryString);

		/// <summary>
		/// 根据ID读取对应对象
		/// </summary>
		/// <param name="theClass"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public abstract object Load(Type theClass, object id);

		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="persistentObject"></param>
		public abstract void Update(object persistentObject);

		/// <summary>
		/// 保存数据
		/// </summary>
		/// <param name="oData"></param>
		public abstract void Insert(object oData);

		/// <summary>
		/// 执行查询,返回Dataset
		/// </summary>
		/// <param name="queryString"></param>
		/// <returns></returns>
		public abstract DataSet ExecuteForDataSet(string queryString);

		/// <summary>
		/// 执行非查询语句。
		/// </summary>
		/// <param name="queryString"></param>
		/// <returns></returns>
		public abstract int ExecuteNonQuery(string queryString);

		/// <summary>
		/// 关闭资源
		/// </summary>
		public abstract void Close();
		/// <summary>
		/// 开始事务
		/// </summary>
		public abstract void BeginTransaction();
		/// <summary>
		/// 提交事务
		/// </summary>
		public abstract void CommitTransaction();
		/// <summary>
		/// 回滚事务
		/// </summary>
		public abstract void RollBackTransaction();
	}
}
