/*
 * Plain data classes that the persister maps to the tables named in their Class attributes, each
 * keyed by a Guid ID marked with Key. Columns are bound by the Property attribute, including on
 * private properties. Foreign keys are stored as private Guid properties, and enum columns as
 * private int properties whose attribute names the column. Public wrappers turn these into typed
 * values: navigation getters load the related row through the matching manager in shop.Logic on
 * each read, and setters copy only the related object's ID. Since [Serializable] serializes
 * fields, a serialized entity carries related IDs, not the related objects.
 */
using System;
namespace shop.Entity
{
	/// <summary>
	/// Brand Data object mapping table[Brand] 
	/// </summary>
	[Serializable]
	[FENLEDEX.Persister.Attributes.Class("Brand")]
	public class Brand
	{
		/// <summary>
		/// Backing fields are what persist and serialize; an unset Guid stays Guid.Empty and an
		/// unset string stays null.
		/// </summary>
		private System.Guid _ID;
		private System.String _Name;

		[FENLEDEX.Persister.Attributes.Key(typeof(System.Guid))]
		public System.Guid ID
		{
			get { return _ID; }
			set { _ID = value; }
		}
		[FENLEDEX.Persister.Attributes.Property]
		public System.String Name
		{
			get { return _Name; }
			set { _Name = value; }
		}
	}


	/// <summary>
	/// Dept Data object mapping table[Dept] 
	/// </summary>
	[Serializable]
	[FENLEDEX.Persister.Attributes.Class("Dept")]
	public class Dept
	{
		private System.Guid _ID;
		private System.String _Name;
		/// <summary>
		/// Holds only the parent's ID; the parent Dept object itself is never held, so it is read
		/// again on each access to Parent.
		/// </summary>
		private System.Guid _ParentID;

		[FENLEDEX.Persister.Attributes.Key(typeof(System.Guid))]
		public System.Guid ID
		{
			get { return _ID; }
			set { _ID = value; }
		}
		[FENLEDEX.Persister.Attributes.Property]
		public System.String Name
		{
			get { return _Name; }
			set { _Name = value; }
		}
		/// <summary>
		/// Private but attributed, so it is still read and written as a column while callers go
		/// through Parent.
		/// </summary>
		[FENLEDEX.Persister.Attributes.Property]
		private System.Guid ParentID
		{
			get { return _ParentID; }
			set { _ParentID = value; }
		}
		public shop.Entity.Dept  Parent
		{
			// Each read builds a new DeptManager and issues a Load, with no caching; a Dept with
			// no parent set still passes Guid.Empty to GetByID.
			get
			{
				shop.Logic.DeptManager m = new shop.Logic.DeptManager();
				return m.GetByID(_ParentID);
			}
			// Only the ID is copied, so later edits to the assigned Dept are not seen here;
			// assigning null throws NullReferenceException on value.ID.
			set{_ParentID = value.ID;}
		}
	}


	/// <summary>
	/// Goods Data object mapping table[Goods] 
	/// </summary>
	[Serializable]
	[FENLEDEX.Persister.Attributes.Class("Goods")]
	public class Goods
	{
		private System.Guid _ID;
		private System.String _Name;
		private System.Guid _GoodsSortID;
		private System.Guid _OwnerID;
		private System.String _Title;
		private System.Guid _BrandID;
		private System.String _Describe;
		private System.String _Picture;
		private System.Int32 _Amount;
		private System.Int32 _Price;
		/// <summary>
		/// Stored as an int so the column holds the enum's numeric value; 0 reads back as
		/// SaleState.Stock.
		/// </summary>
		private System.Int32 _SaleState;

		[FENLEDEX.Persister.Attributes.Key(typeof(System.Guid))]
		public System.Guid ID
		{
			get { return _ID; }
			set { _ID = value; }
		}
		[FENLEDEX.Persister.Attributes.Property]
		public System.String Name
		{
			get { return _Name; }
			set { _Name = value; }
		}
		[FENLEDEX.Persister.Attributes.Property]
		private System.Guid GoodsSortID
		{
			get { return _GoodsSortID; }
			set { _GoodsSortID = value; }
		}
		public shop.Entity.GoodsSort  GoodsSort
		{
			get
			{
				shop.Logic.GoodsSortManager m = new shop.Logic.GoodsSortManager();
				return m.GetByID(_GoodsSortID);
			}
			set{_GoodsSortID = value.ID;}
		}
		[FENLEDEX.Persister.Attributes.Property]
		private System.Guid OwnerID
		{
			get { return _OwnerID; }
			set { _OwnerID = value; }
		}
		/// <summary>
		/// Same pattern as GoodsSort and Brand: one Load per read, and a write that copies only the
		/// ID.
		/// </summary>
		public shop.Entity.User  Owner
		{
			get
			{
				shop.Logic.UserManager m = new shop.Logic.UserManager();
				return m.GetByID(_OwnerID);
			}
			set{_OwnerID = value.ID;}
		}
		[FENLEDEX.Persister.Attributes.Property]
		public System.String Title
		{
			get { return _Title; }
			set { _Title = value; }
		}
		[FENLEDEX.Persister.Attributes.Property]
		private System.Guid BrandID
		{
			get { return _BrandID; }
			set { _BrandID = value; }
		}
		public shop.Entity.Brand  Brand
		{
			get
			{
				shop.Logic.BrandManager m = new shop.Logic.BrandManager();
				return m.GetByID(_BrandID);
			}
			set{_BrandID = value.ID;}
		}
		[FENLEDEX.Persister.Attributes.Property]
		public System.String Describe
		{
			get { return _Describe; }
			set { _Describe = value; }
		}
		[FENLEDEX.Persister.Attributes.Property]
		public System.String Picture
		{
			get { return _Picture; }
			set { _Picture = value; }
		}
		[FENLEDEX.Persister.Attributes.Property]
		public System.Int32 Amount
		{
			get { return _Amount; }
			set { _Amount = value; }
		}
		[FENLEDEX.Persister.Attributes.Property]
		public System.Int32 Price
		{
			get { return _Price; }
			set { _Price = value; }
		}
		/// <summary>
		/// The column name is given explicitly so this private int maps to column SaleState, while
		/// the public enum property of the same name carries no attribute.
		/// </summary>
		[FENLEDEX.Persister.Attributes.Property("SaleState")]
		private System.Int32 E_SaleState
		{
			get { return _SaleState; }
			set { _SaleState = value; }
		}
		public shop.Enums.SaleState SaleState
		{
			// The cast does not check the value: a stored 5 comes back as (SaleState)5, which
			// matches no named member.
			get { return (shop.Enums.SaleState)_SaleState; }
			set { _SaleState = (System.Int32)value; }
		}
	}


	/// <summary>
	/// GoodsSort Data object mapping table[GoodsSort] 
	/// </summary>
	[Serializable]
	[FENLEDEX.Persister.Attributes.Class("GoodsSort")]
	public class GoodsSort
	{
		private System.Guid _ID;
		private System.String _Name;
		private System.Guid _ParentID;

		[FENLEDEX.Persister.Attributes.Key(typeof(System.Guid))]
		public System.Guid ID
		{
			get { return _ID; }
			set { _ID = value; }
		}
		[FENLEDEX.Persister.Attributes.Property]
		public System.String Name
		{
			get { return _Name; }
			set { _Name = value; }
		}
		[FENLEDEX.Persister.Attributes.Property]
		private System.Guid ParentID
		{
			get { return _ParentID; }
			set { _ParentID = value; }
		}
		public shop.Entity.GoodsSort  Parent
		{
			get
			{
				shop.Logic.GoodsSortManager m = new shop.Logic.GoodsSortManager();
				return m.GetByID(_ParentID);
			}
			set{_ParentID = value.ID;}
		}
	}


	/// <summary>
	/// OrderForm Data object mapping table[OrderForm] 
	/// </summary>
	[Serializable]
	[FENLEDEX.Persister.Attributes.Class("OrderForm")]
	public class OrderForm
	{
		private System.Guid _ID;
		private System.String _Name;
		private System.Guid _GoodsID;
		private System.Guid _PurchaserID;
		/// <summary>
		/// Holds BuyState as an int; the default 0 means SpeakFor until set.
		/// </summary>
		private System.Int32 _BuyState;

		[FENLEDEX.Persister.Attributes.Key(typeof(System.Guid))]
		public System.Guid ID
		{
			get { return _ID; }
			set { _ID = value; }
		}
		[FENLEDEX.Persister.Attributes.Property]
		public System.String Name
		{
			get { return _Name; }
			set { _Name = value; }
		}
		[FENLEDEX.Persister.Attributes.Property]
		private System.Guid GoodsID
		{
			get { return _GoodsID; }
			set { _GoodsID = value; }
		}
		public shop.Entity.Goods  Goods
		{
			// Each read of Goods builds a GoodsManager and loads the row, so reading
			// order.Goods.Owner.Dept costs three separate Loads, each on its own session.
			get
			{
				shop.Logic.GoodsManager m = new shop.Logic.GoodsManager();
				return m.GetByID(_GoodsID);
			}
			set{_GoodsID = value.ID;}
		}
		[FENLEDEX.Persister.Attributes.Property]
		private System.Guid PurchaserID
		{
			get { return _PurchaserID; }
			set { _PurchaserID = value; }
		}
		public shop.Entity.User  Purchaser
		{
			get
			{
				shop.Logic.UserManager m = new shop.Logic.UserManager();
				return m.GetByID(_PurchaserID);
			}
			set{_PurchaserID = value.ID;}
		}
		/// <summary>
		/// Same split as Goods.E_SaleState: a private int mapped to column BuyState, with a public
		/// enum wrapper beside it.
		/// </summary>
		[FENLEDEX.Persister.Attributes.Property("BuyState")]
		private System.Int32 E_BuyState
		{
			get { return _BuyState; }
			set { _BuyState = value; }
		}
		public shop.Enums.BuyState BuyState
		{
			get { return (shop.Enums.BuyState)_BuyState; }
			set { _BuyState = (System.Int32)value; }
		}
	}


	/// <summary>
	/// User Data object mapping table[User] 
	/// </summary>
	[Serializable]
	[FENLEDEX.Persister.Attributes.Class("User")]
	public class User
	{
		private System.Guid _ID;
		private System.String _Name;
		/// <summary>
		/// Sex is stored as an int; 0 is Sex.men and 1 is Sex.women.
		/// </summary>
		private System.Int32 _Sex;
		private System.String _Address;
		private System.String _Mobile;
		private System.String _Tel;
		private System.Guid _DeptID;

		[FENLEDEX.Persister.Attributes.Key(typeof(System.Guid))]
		public System.Guid ID
		{
			get { return _ID; }
			set { _ID = value; }
		}
		[FENLEDEX.Persister.Attributes.Property]
		public System.String Name
		{
			get { return _Name; }
			set { _Name = value; }
		}
		[FENLEDEX.Persister.Attributes.Property("Sex")]
		private System.Int32 E_Sex
		{
			get { return _Sex; }
			set { _Sex = value; }
		}
		public shop.Enums.Sex Sex
		{
			get { return (shop.Enums.Sex)_Sex; }
			set { _Sex = (System.Int32)value; }
		}
		[FENLEDEX.Persister.Attributes.Property]
		public System.String Address
		{
			get { return _Address; }
			set { _Address = value; }
		}
		[FENLEDEX.Persister.Attributes.Property]
		public System.String Mobile
		{
			get { return _Mobile; }
			set { _Mobile = value; }
		}
		[FENLEDEX.Persister.Attributes.Property]
		public System.String Tel
		{
			get { return _Tel; }
			set { _Tel = value; }
		}
		[FENLEDEX.Persister.Attributes.Property]
		private System.Guid DeptID
		{
			get { return _DeptID; }
			set { _DeptID = value; }
		}
		public shop.Entity.Dept  Dept
		{
			// Loads the user's Dept on each read; Dept.Parent can then be followed up the tree,
			// one Load per level.
			get
			{
				shop.Logic.DeptManager m = new shop.Logic.DeptManager();
				return m.GetByID(_DeptID);
			}
			set{_DeptID = value.ID;}
		}
	}

}
