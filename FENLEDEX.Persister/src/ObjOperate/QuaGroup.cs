/*
 * Holds an ordered list of conditions and nested groups that ObjectQuery writes inside
 * parentheses, with each member's uintType giving the connector before it. The & and | operators
 * wrap both operands in a new group and set the right operand's connector. The ! operator sets
 * IsNot on the group itself and returns it, so the operand is changed, not copied.
 */
using System.Collections;

namespace FENLEDEX.Persister.ObjOperate
{
	/// <summary>
	/// 条件组
	/// </summary>
	public class QuaGroup
	{	
		ArrayList _Groups;
		public bool IsNot = false;
		public UintType uintType = UintType.And;

		public ArrayList Groups
		{
			get{return _Groups;}
		}

		public QuaGroup()
		{
			_Groups = new ArrayList();
		}

		/// <summary>
		/// qqGroup keeps its own uintType, which starts as And.
		/// </summary>
		public void AddQuaGroup(QuaGroup qqGroup)
		{
			_Groups.Add(qqGroup);
		}
		public void AddQuaGroup(UintType ut,QuaGroup qqGroup)
		{
			qqGroup.uintType = ut;
			_Groups.Add(qqGroup);
		}
		public void AddQueryQua(QueryQua qq)
		{
			_Groups.Add(qq);
		}
		public void AddQueryQua(UintType ut,QueryQua qq)
		{
			qq.uintType = ut;
			_Groups.Add(qq);
		}

		#region 关系运算符重载
		public static QuaGroup operator &(QuaGroup x,QuaGroup y)
		{
			QuaGroup rtn = new QuaGroup();
			rtn.AddQuaGroup(x);
			rtn.AddQuaGroup(y);
			y.uintType = UintType.And;
			return rtn;
		}

		public static QuaGroup operator |(QuaGroup x,QuaGroup y)
		{
			QuaGroup rtn = new QuaGroup();
			rtn.AddQuaGroup(x);
			rtn.AddQuaGroup(y);
			y.uintType = UintType.Or;
			return rtn;
		}

		public static QuaGroup operator !(QuaGroup x)
		{
			x.IsNot = true;
			return x;
		}
	
		#endregion

	
	}
}
