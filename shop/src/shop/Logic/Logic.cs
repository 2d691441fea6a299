/*
 * Six managers, one per entity, each implementing IBaseManager by forwarding to the static
 * BaseManager helpers with its entity type. GetByID and GetobjectbyID both Load by ID and differ
 * only in the cast. GetALL builds an OQL query from the entity's assembly-qualified name, while
 * Add, Update and Delete pass the object through. The managers keep no fields, so creating a new
 * one per call, as the entity navigation getters do, costs only an allocation.
 */
using System;
using PersisterHelper;
namespace shop.Logic
{
	public class BrandManager:IBaseManager
	{
		/// <summary>
		/// The cast throws InvalidCastException if Load returns an object of another type; a null
		/// result casts through as null.
		/// </summary>
		public shop.Entity.Brand GetByID(System.Guid ID)
		{
			return (shop.Entity.Brand)BaseManager.Load(typeof(shop.Entity.Brand), ID);
		}
		public object GetobjectbyID(System.Guid ID)   //返回 object类型
		{
			return BaseManager.Load(typeof(shop.Entity.Brand), ID); 
 
		}
		public System.Collections.ArrayList GetALL()
		{
			// Only {0} is filled by string.Format; the $ signs and square brackets are literal, so
			// the result is select [$ followed by the type's assembly-qualified name, then $] from
			// [Brand].
			string strOQL="select [${0}$] from [Brand]";
			strOQL=string.Format(strOQL,typeof(shop.Entity.Brand).AssemblyQualifiedName);
			return BaseManager.Find(strOQL);
		}
		/// <summary>
		/// The text is passed unchanged to BaseManager.Find, which runs it through the session's
		/// Find as OQL.
		/// </summary>
		public System.Collections.ArrayList Find(string sql)
		{
			return BaseManager.Find(sql);
		}
		/// <summary>
		/// Insert runs on a fresh session with no explicit transaction, unlike Delete.
		/// </summary>
		public  void Add(shop.Entity.Brand o)
		{
			BaseManager.Insert(o); 
		}
		/// <summary>
		/// Of the manager writes, only Delete runs inside a transaction, via BaseManager.Delete.
		/// </summary>
		public  void Delete(shop.Entity.Brand o)
		{
			BaseManager.Delete(o); 
		}
		public void Update(shop.Entity.Brand o)
		{
			BaseManager.Update(o); 
		}
	}
}
namespace shop.Logic
{
	public class DeptManager:IBaseManager
	{
		public shop.Entity.Dept GetByID(System.Guid ID)
		{
			return (shop.Entity.Dept)BaseManager.Load(typeof(shop.Entity.Dept), ID);
		}
		public object GetobjectbyID(System.Guid ID)   //返回 object类型
		{
			return BaseManager.Load(typeof(shop.Entity.Dept), ID); 
 
		}
		public System.Collections.ArrayList GetALL()
		{
			string strOQL="select [${0}$] from [Dept]";
			// Same query shape as BrandManager, using Dept's assembly-qualified name and the Dept
			// table.
			strOQL=string.Format(strOQL,typeof(shop.Entity.Dept).AssemblyQualifiedName);
			return BaseManager.Find(strOQL);
		}
		public System.Collections.ArrayList Find(string sql)
		{
			return BaseManager.Find(sql);
		}
		public  void Add(shop.Entity.Dept o)
		{
			BaseManager.Insert(o); 
		}
		public  void Delete(shop.Entity.Dept o)
		{
			BaseManager.Delete(o); 
		}
		public void Update(shop.Entity.Dept o)
		{
			BaseManager.Update(o); 
		}
	}
}
namespace shop.Logic
{
	public class GoodsManager:IBaseManager
	{
		public shop.Entity.Goods GetByID(System.Guid ID)
		{
			// Used by OrderForm.Goods on each read.
			return (shop.Entity.Goods)BaseManager.Load(typeof(shop.Entity.Goods), ID);
		}
		public object GetobjectbyID(System.Guid ID)   //返回 object类型
		{
			return BaseManager.Load(typeof(shop.Entity.Goods), ID); 
 
		}
		public System.Collections.ArrayList GetALL()
		{
			string strOQL="select [${0}$] from [Goods]";
			strOQL=string.Format(strOQL,typeof(shop.Entity.Goods).AssemblyQualifiedName);
			return BaseManager.Find(strOQL);
		}
		public System.Collections.ArrayList Find(string sql)
		{
			return BaseManager.Find(sql);
		}
		public  void Add(shop.Entity.Goods o)
		{
			BaseManager.Insert(o); 
		}
		public  void Delete(shop.Entity.Goods o)
		{
			BaseManager.Delete(o); 
		}
		public void Update(shop.Entity.Goods o)
		{
			BaseManager.Update(o); 
		}
	}
}
namespace shop.Logic
{
	public class GoodsSortManager:IBaseManager
	{
		public shop.Entity.GoodsSort GetByID(System.Guid ID)
		{
			// Called by GoodsSort.Parent and Goods.GoodsSort on every read of those properties.
			return (shop.Entity.GoodsSort)BaseManager.Load(typeof(shop.Entity.GoodsSort), ID);
		}
		public object GetobjectbyID(System.Guid ID)   //返回 object类型
		{
			return BaseManager.Load(typeof(shop.Entity.GoodsSort), ID); 
 
		}
		public System.Collections.ArrayList GetALL()
		{
			string strOQL="select [${0}$] from [GoodsSort]";
			strOQL=string.Format(strOQL,typeof(shop.Entity.GoodsSort).AssemblyQualifiedName);
			return BaseManager.Find(strOQL);
		}
		public System.Collections.ArrayList Find(string sql)
		{
			return BaseManager.Find(sql);
		}
		public  void Add(shop.Entity.GoodsSort o)
		{
			BaseManager.Insert(o); 
		}
		public  void Delete(shop.Entity.GoodsSort o)
		{
			BaseManager.Delete(o); 
		}
		public void Update(shop.Entity.GoodsSort o)
		{
			BaseManager.Update(o); 
		}
	}
}
namespace shop.Logic
{
	public class OrderFormManager:IBaseManager
	{
		public shop.Entity.OrderForm GetByID(System.Guid ID)
		{
			// OrderForm rows load by Guid key like the others; Goods and Purchaser are not filled
			// here but are loaded later, on access.
			return (shop.Entity.OrderForm)BaseManager.Load(typeof(shop.Entity.OrderForm), ID);
		}
		public object GetobjectbyID(System.Guid ID)   //返回 object类型
		{
			return BaseManager.Load(typeof(shop.Entity.OrderForm), ID); 
 
		}
		public System.Collections.ArrayList GetALL()
		{
			string strOQL="select [${0}$] from [OrderForm]";
			strOQL=string.Format(strOQL,typeof(shop.Entity.OrderForm).AssemblyQualifiedName);
			return BaseManager.Find(strOQL);
		}
		public System.Collections.ArrayList Find(string sql)
		{
			return BaseManager.Find(sql);
		}
		public  void Add(shop.Entity.OrderForm o)
		{
			BaseManager.Insert(o); 
		}
		public  void Delete(shop.Entity.OrderForm o)
		{
			BaseManager.Delete(o); 
		}
		public void Update(shop.Entity.OrderForm o)
		{
			BaseManager.Update(o); 
		}
	}
}
namespace shop.Logic
{
	public class UserManager:IBaseManager
	{
		public shop.Entity.User GetByID(System.Guid ID)
		{
			// Used by the Goods.Owner and OrderForm.Purchaser getters.
			return (shop.Entity.User)BaseManager.Load(typeof(shop.Entity.User), ID);
		}
		public object GetobjectbyID(System.Guid ID)   //返回 object类型
		{
			return BaseManager.Load(typeof(shop.Entity.User), ID); 
 
		}
		public System.Collections.ArrayList GetALL()
		{
			string strOQL="select [${0}$] from [User]";
			strOQL=string.Format(strOQL,typeof(shop.Entity.User).AssemblyQualifiedName);
			return BaseManager.Find(strOQL);
		}
		public System.Collections.ArrayList Find(string sql)
		{
			return BaseManager.Find(sql);
		}
		public  void Add(shop.Entity.User o)
		{
			BaseManager.Insert(o); 
		}
		public  void Delete(shop.Entity.User o)
		{
			BaseManager.Delete(o); 
		}
		public void Update(shop.Entity.User o)
		{
			BaseManager.Update(o); 
		}
	}
}
