/*
 * Describes one condition: a column text in Soure, an operator, and a value or subquery in Dest.
 * It also carries the connector and the negation that ObjectQuery reads when writing it. The
 * comparison operators build a new condition from x's Soure instead of comparing, so an expression
 * like field >= 5 yields a filter. The & and | operators join conditions and groups into a new
 * QuaGroup, and the instance methods build the In, Exists, Like and null tests.
 */
using System;

namespace FENLEDEX.Persister.ObjOperate
{
	
	/// <summary>
	/// 查询条件
	/// </summary>
	public class QueryQua
	{
		/// <summary>
		/// 比较符
		/// </summary>
		public QuaOpt opt;
		/// <summary>
		/// 比较数
		/// </summary>
		public string Soure;
		/// <summary>
		/// 被比较数
		/// </summary>
		public object Dest;
		/// <summary>
		/// 条件之间的逻辑运算。
		/// </summary>
		public UintType uintType = UintType.And;
		/// <summary>
		/// 是否取反的逻辑运算。
		/// </summary>
		public bool IsNot = false;
		
		public QueryQua(string soure,QuaOpt op,object dest)
		{
			this.opt = op;
			this.Soure = soure;
			this.Dest = dest;
		}
		public QueryQua(string soure)
		{
			this.Soure = soure;
		}

		#region 比较运算符重载
		/// <summary>
		/// Equality stays reference equality from object, because == and != here build conditions
		/// and do not return bool.
		/// </summary>
		public override bool Equals(object y)
		{
			return base.Equals (y);
		}
		public override int GetHashCode()
		{
			return Soure.GetHashCode ();
		}

		public static QueryQua operator !=(QueryQua x,object y)
		{
			return new QueryQua(x.Soure,QuaOpt.NotEqual,y);
		}
		/// <summary>
		/// x == null does not test x: it builds an Equal condition whose Dest is null.
		/// </summary>
		public static QueryQua operator ==(QueryQua x,object y)
		{
			return new QueryQua(x.Soure,QuaOpt.Equal,y);
		}
		public static QueryQua operator >=(QueryQua x,object y)
		{
			return new QueryQua(x.Soure,QuaOpt.GreaterEqual,y);
		}
		public static QueryQua operator <=(QueryQua x,object y)
		{
			return new QueryQua(x.Soure,QuaOpt.LessEqual,y);
		}
		public static QueryQua operator >(QueryQua x,object y)
		{
			return new QueryQua(x.Soure,QuaOpt.GreaterThan,y);
		}
		public static QueryQua operator <(QueryQua x,object y)
		{
			return new QueryQua(x.Soure,QuaOpt.LessThan,y);
		}

		#endregion
		
		#region 逻辑运算符重载
		/// <summary>
		/// Only the right operand's uintType is set. ObjectQuery writes no connector before the
		/// first member, so a | b is written "a Or b".
		/// </summary>
		public static QuaGroup operator &(QueryQua x,QueryQua y)
		{
			QuaGroup rtn = new QuaGroup();
			rtn.AddQueryQua(x);
			rtn.AddQueryQua(y);
			// y is changed in place, so a y that is reused elsewhere carries this connector too.
			y.uintType = UintType.And;
			return rtn;
		}
		public static QuaGroup operator |(QueryQua x,QueryQua y)
		{
			QuaGroup rtn = new QuaGroup();
			rtn.AddQueryQua(x);
			rtn.AddQueryQua(y);
			y.uintType = UintType.Or;
			return rtn;
		}
		
		public static QuaGroup operator &(QuaGroup x,QueryQua y)
		{
			QuaGroup rtn = new QuaGroup();
			rtn.AddQuaGroup(x);
			rtn.AddQueryQua(y);
			y.uintType = UintType.And;
			return rtn;
		}
		public static QuaGroup operator |(QuaGroup x,QueryQua y)
		{
			QuaGroup rtn = new QuaGroup();
			rtn.AddQuaGroup(x);
			rtn.AddQueryQua(y);
			y.uintType = UintType.Or;
			return rtn;
		}

		public static QuaGroup operator &(QueryQua x,QuaGroup y)
		{
			QuaGroup rtn = new QuaGroup();
			rtn.AddQueryQua(x);
			rtn.AddQuaGroup(y);
			y.uintType = UintType.And;
			return rtn;
		}
		public static QuaGroup operator |(QueryQua x,QuaGroup y)
		{
			QuaGroup rtn = new QuaGroup();
			rtn.AddQueryQua(x);
			rtn.AddQuaGroup(y);		
			y.uintType = UintType.Or;
			return rtn;
		}

		/// <summary>
		/// This sets IsNot on x itself and hands x back; GetCompareStr then writes the condition as
		/// "Not (…)".
		/// </summary>
		public static QueryQua operator !(QueryQua x)
		{
			x.IsNot = true;
			return x;
		}
		#endregion

		/// <summary>
		/// Soure becomes "thisField|inField", and GetCompareOnlyStr splits it into the outer column
		/// and the column the subquery selects.
		/// </summary>
		public QueryQua InQuery(ObjectQuery query,string inField)
		{
			QueryQua rtn = new QueryQua("",QuaOpt.In,query);
			rtn.Soure = this.Soure + "|" + inField;
			return rtn;
		}

		/// <summary>
		/// Soure is null and this instance is not used. Only the subquery is written.
		/// </summary>
		public QueryQua ExistsQuery(ObjectQuery query)
		{
			return new QueryQua(null,QuaOpt.Exists,query);
		}

		/// <summary>
		/// dest is bound as a parameter exactly as given, so any wildcards must already be in it.
		/// </summary>
		public QueryQua Like(string dest)
		{
			QueryQua rtn = new QueryQua("",QuaOpt.Like,dest);
			rtn.Soure = this.Soure;
			return rtn;
		}

		/// <summary>
		/// Dest stays null, and no parameter is made for this operator.
		/// </summary>
		public QueryQua IsNull()
		{
			return new QueryQua(Soure,QuaOpt.IsNull,null);
		}
		public QueryQua NotNull()
		{
			return new QueryQua(Soure,QuaOpt.NotNull,null);
		}
	}
}
