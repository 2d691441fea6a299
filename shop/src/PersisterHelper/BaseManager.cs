/*
 * Static helpers that each run one persister operation. Each call opens a fresh session from
 * SessionFactory.Instance and closes it in a finally block, so the session is released whether the
 * call returns or throws. Only Delete and ExecSql wrap their work in an explicit transaction; the
 * other calls run on the session as opened. GetSession is the one member that hands an open
 * session to the caller, which then owns it and must close it.
 */
using System;
using FENLEDEX.Persister.SessionManager;
using System.Data;
using System.Collections;
namespace PersisterHelper
{
	public class BaseManager
	{
		public BaseManager()
		{
		}

		public static object Create(Type theClass)
		{
			Session session = SessionFactory.Instance.OpenSession();
			try
			{
				return session.Create(theClass);
			}
			finally
			{
				session.Close(); 
			}
		}

		// 插入对象。
		public static void Insert(object o)
		{
			Session session = SessionFactory.Instance.OpenSession();
			try
			{
				session.Insert(o); 
			}
			finally
			{
				session.Close(); 
			}
		}

		// 更新对象
		public static void Update(object o)
		{
			Session session = SessionFactory.Instance.OpenSession(); 
			try
			{
				session.Update(o); 
		
			}
			finally
			{
				session.Close(); 
			}
		}

		// 作删除操作
		public static void Delete(object o)
		{
			Session session = SessionFactory.Instance.OpenSession(); 
			try
			{
				// Commit happens only if Delete returns. Any exception is rolled back in the catch
				// and rethrown with throw;, so callers see the original exception and stack trace.
				session.BeginTransaction();
				session.Delete(o);
				session.CommitTransaction(); 
			}
				catch
			{
				session.RollBackTransaction();

				throw;
			}
			finally
			{
				session.Close(); 
			}
		}

		// 加载对象。
		public static object Load(Type theClass, object id)
		{
			Session session = SessionFactory.Instance.OpenSession(); 
			try
			{
				return session.Load(theClass, id);
			}
			finally
			{
				session.Close(); 
			}
		
		}

		// OQL 查询
		public static ArrayList Find(string oql)
		{
			Session session = SessionFactory.Instance.OpenSession(); 
			try
			{
				return session.Find(oql);
			}
			finally
			{
				session.Close(); 
			}
		}

		// 执行SQL 查询
		public static DataSet ExecuteSelectSQL(string sqlString)
		{
			Session session = SessionFactory.Instance.OpenSession(); 
			try
			{
				return session.ExecuteForDataSet(sqlString);

			}
			finally
			{
				session.Close(); 
			}
		}

		// 执行更新，删除SQL 
		public static int ExecSql(string sqlString)
		{
			// Result stays 0 only until ExecuteNonQuery assigns it. On failure the exception is
			// rethrown, so 0 is never returned for a failed statement.
			int Result=0; 
			Session session = SessionFactory.Instance.OpenSession(); 
			try
			{
				session.BeginTransaction();
				Result=session.ExecuteNonQuery(sqlString); 
				session.CommitTransaction(); 
			}
				catch
			{
				session.RollBackTransaction();
				throw; 

			}
			finally
			{
				session.Close(); 
			}
			return Result;
		}

		// 执行SQL 返回一个Object 对象
		public static object SelectObject(string sqlString)
		{
			Session session = SessionFactory.Instance.OpenSession();
			try
			{
				return session.SelectObject(sqlString);
			}
				finally
						  {
								  session.Close(); 
						  }

		}

		public static Session GetSession()
		{
			return SessionFactory.Instance.OpenSession();
		}

 

	}
}
