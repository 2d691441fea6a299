/*
 * Caches one EntityObjInfo per type in a static synchronized Hashtable, keyed by
 * assembly-qualified name. Init then runs once per type unless two threads miss together. Every
 * caller gets the cached instance itself, shared with all others. OpenSession returns a new
 * SessionImp.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using FENLEDEX.Persister;
using FENLEDEX.Persister.Attributes;
using FENLEDEX.Persister.Data;
using FENLEDEX.Persister.ObjOperate;

namespace FENLEDEX.Persister.SessionManager
{
	/// <summary>
	/// Session管理工厂。
	/// </summary>
	public class SessionFactory
	{
		static Hashtable EntityObjInfoCache = Hashtable.Synchronized(new Hashtable());
	
		//构造函数
		public SessionFactory(){}
		
		public static SessionFactory Instance
		{
			get
			{
				// A new factory is made on each read, which holds no instance state.
				return new SessionFactory();
			}
		}
		private static EntityObjInfo CloneEntityObjInfo(EntityObjInfo eoi)
		{
			return eoi;
		}
		//获得对象信息
		public static EntityObjInfo GetEOI(Type theClass)
		{
			string className = theClass.AssemblyQualifiedName;	

			// Two threads can both miss here; the second one's entry then replaces the first one's.
			EntityObjInfo eoi = (EntityObjInfo)EntityObjInfoCache[className];
			if(eoi==null)
			{
				 eoi = new EntityObjInfo(theClass);
				eoi.Init();					
				// Init completes before the entry is stored, so a reader never sees an
				// uninitialized entry.
				EntityObjInfoCache[className] = eoi;
				return eoi;
				
			}
			else 
				return CloneEntityObjInfo(eoi);
			 
		}

		public Session OpenSession()
		{
			return new SessionImp();
		}

	} 

}
