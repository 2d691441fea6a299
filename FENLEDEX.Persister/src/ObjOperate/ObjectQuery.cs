/*
 * Builds a select statement for one entity type from a list of QueryQua conditions and QuaGroup
 * groups, then runs it through SessionImp.Find. GetSqlString resets Paralist and walks the
 * top-level list, writing conditions through GetCompareStr and groups through GetGroupSqlString,
 * which recurses into nested groups. Both add parameters to Paralist as they go. The statement
 * keeps a [$type name$] marker in place of a column list, and Find replaces it.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using FENLEDEX.Persister;
using FENLEDEX.Persister.Attributes;
using FENLEDEX.Persister.Data;
using FENLEDEX.Persister.SessionManager;
namespace FENLEDEX.Persister.ObjOperate
{


	public class ObjectQuery
	{
		/// <summary>
		/// Each item is a QueryQua or a QuaGroup. The first item written gets no connector, so its
		/// uintType is ignored.
		/// </summary>
		private ArrayList _QuaGroups;
		/// <summary>
		/// Parameters for the last statement built, because GetSqlString puts a new list here each
		/// time.
		/// </summary>
		private ArrayList _paralist;
		private EntityObjInfo eoi;
		public System.Type theclass;

        public ArrayList Paralist
        {
            get { return _paralist; }
            set { _paralist = value; }
        }
	
		
		/// <summary>
		/// Drops every earlier top-level item and keeps only this condition or group. Any other
		/// type throws.
		/// </summary>
		public object Expreesion
		{
			set
			{
				_QuaGroups.Clear();
				if (value is QuaGroup || value is QueryQua)
					_QuaGroups.Add(value);
				else
					throw new Exception("表达式只接受条件和条件组类型！");
			}
		}
		
		public void AddQuaGroup(UintType ut,QuaGroup qqGroup)
		{
			qqGroup.uintType = ut;
			_QuaGroups.Add(qqGroup);
		}

		public void AddQueryQua(UintType ut,QueryQua qq)
		{
			qq.uintType = ut;
			_QuaGroups.Add(qq);
		}

		/// <summary>
		/// When not empty, appended verbatim after " Order By ".
		/// </summary>
		public string OrderBy = String.Empty;

		public ObjectQuery(System.Type theClass)
		{
			eoi = SessionFactory.GetEOI(theClass);
			_QuaGroups = new ArrayList();
			theclass = theClass;
		}

		/// <summary>
		/// Gives "P" plus the first 8 of the 32 hex digits that format "n" writes for a new Guid.
		/// </summary>
		private string GetNewID()
		{
			return "P" + Guid.NewGuid().ToString("n").Substring(0, 8);
		}
		/// <summary>
		/// 获得比较符的字符形式。
		/// </summary>
		/// <param name="op"></param>
		/// <returns></returns>
		private static string GetOptStr(QuaOpt op)
		{
			// In and Exists have no text here. GetCompareOnlyStr writes them itself when Dest is
			// an ObjectQuery.
			switch (op)
			{
				case QuaOpt.LessThan:
					return " < ";
				case QuaOpt.LessEqual:
					return " <= ";
				case QuaOpt.GreaterThan:
					return " > ";
				case QuaOpt.GreaterEqual:
					return " >= ";
				case QuaOpt.Equal:
					return " = ";
				case QuaOpt.NotEqual:
					return " <> ";
				case QuaOpt.IsNull:
					return " Is Null ";
				case QuaOpt.NotNull:
					return " Is Not Null ";
				case QuaOpt.Like:
					return " Like ";
				default:
					return "";
			}
		}
		/// <summary>
		/// 获得连接符的字符形式
		/// </summary>
		/// <param name="op"></param>
		/// <returns></returns>
		private static string GetUintStr(UintType op)
		{
			// Any value other than Or is written as And.
			switch (op)
			{
				case UintType.And:
					return "And";
				case UintType.Or:
					return "Or";
				default:
					return "And";
			}
		}
		/// <summary>
		/// 执行查询并返回结果。
		/// </summary>
		/// <returns></returns>
		public ArrayList Query()
		{
			SessionImp si = new SessionImp();			
			// GetSqlString is evaluated before Paralist is read, so the parameters passed belong
			// to the statement just built.
			return si.Find(GetSqlString(),Paralist);			
		}
		/// <summary>
		/// Throws when more than one entity matches, and returns null when none does.
		/// </summary>
		public object QuerySingleObject()
		{
			ArrayList a = Query();
			if(a.Count>1)
				throw new System.Exception("该查询不止返回一个持久对象！");
			if(a.Count == 0)
				return null;
			return a[0];
		}
		
		/// <summary>
		/// 生成语句。
		/// </summary>
		/// <returns></returns>
		public string GetSqlString()
		{
			this.Paralist = new ArrayList();
			StringBuilder sb = new StringBuilder();
			// For a condition Name == v followed by a group with uintType Or holding two
			// conditions, sb becomes "Name = <prefix><id> Or (… And …)".
			for (int i = 0; i < _QuaGroups.Count; i++)
			{
				if (_QuaGroups[i] is QueryQua)
				{
					QueryQua subQuery = _QuaGroups[i] as QueryQua;
					if (sb.Length > 0)
					{
						sb.Append(" ");
						sb.Append(GetUintStr(subQuery.uintType));
						sb.Append(" ");
					}
					sb.Append(GetCompareStr(subQuery));
				}
				else if (_QuaGroups[i] is QuaGroup)
				{
					QuaGroup subGroup = _QuaGroups[i] as QuaGroup;
					string groupStr = GetGroupSqlString(subGroup);
					if (sb.Length > 0 && groupStr.Length > 0)
					{
						sb.Append(" ");
						sb.Append(GetUintStr(subGroup.uintType));
						sb.Append(" ");
					}
					sb.Append(groupStr);
				}
			}
			// The [$…$] part holds the type name, not columns. Find reads the type from it and
			// puts the column list there, and In and Exists subqueries replace this same text.
			string str = "select [${0}$] from [{1}]";
			str = string.Format(str,theclass.AssemblyQualifiedName,eoi.ClassAttr.TableName);
			StringBuilder ss = new StringBuilder();
			ss.Append(str);
			if (sb.Length > 0)
			{
				ss.Append(" where ");
				ss.Append(sb);
			}
			if (this.OrderBy != "")
			{
				ss.Append(" Order By ");
				ss.Append(this.OrderBy);
			}
			return ss.ToString();
		}
		
		/// <summary>
		/// A condition with IsNot set is written "Not (…)", as GetGroupSqlString writes a group.
		/// </summary>
		private string GetCompareStr(QueryQua q)
		{
			string str = GetCompareOnlyStr(q);
			return q.IsNot ? "Not (" + str + ")" : str;
		}
		private string GetCompareOnlyStr(QueryQua q)
		{
			ObjectQuery destOq = q.Dest as ObjectQuery;
			// These operators take no value, so no parameter is added and the text is just the
			// column followed by the operator.
			if (q.opt == QuaOpt.IsNull || q.opt == QuaOpt.NotNull)
			{
				return q.Soure + GetOptStr(q.opt);
			}

			if (destOq != null)
			{
				if (q.opt == QuaOpt.In || q.opt == QuaOpt.Exists)
				{
					// Building the subquery's SQL refills its own Paralist. Those parameters are
					// then copied into this query's list, so one command carries them all.
					string strs = destOq.GetSqlString();
					string strDestClass = string.Format("[${0}$]",destOq.theclass.AssemblyQualifiedName);
					foreach (System.Data.IDbDataParameter isp in destOq.Paralist)
					{
						this._paralist.Add(isp);
					}
					if (q.opt == QuaOpt.In)
					{
						// Soure holds "outerField|innerField" as InQuery writes it. For example
						// "DeptId|Id" gives "DeptId in (select Id from [Dept] …)".
						string[] strArs = q.Soure.Split('|');
						if(strArs.Length != 2)
							throw new System.Exception("查询错误，不存在一个被查询对象！");
						strs = strArs[0] + " in (" + strs.Replace(strDestClass, strArs[1]) + ")";
						return strs;
					}
					else
					{
						// The subquery selects "*", and Soure is not used.
						return " Exists (" + strs.Replace(strDestClass, "*") + ")";
					}
				}
			}
			// The remaining cases bind Dest to a new named parameter. The SQL holds only the
			// prefix and the generated name.
			string ss = GetNewID();
			StringBuilder sb = new StringBuilder();
			sb.Append(q.Soure);
			sb.Append(GetOptStr(q.opt));
			sb.Append(DbOperate.Instance.NamedPrefix);
			sb.Append(ss);
			Paralist.Add(DbOperate.Instance.FormatParameter(ss,q.Dest));
			return sb.ToString();
		}
		private string GetGroupSqlString(QuaGroup group)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < group.Groups.Count; i++)
			{
				if (group.Groups[i] is QueryQua)
				{
					QueryQua subQuery = group.Groups[i] as QueryQua;
					if (sb.Length > 0)
					{
						sb.Append(" ");
						sb.Append(GetUintStr(subQuery.uintType));
						sb.Append(" ");
					}
					sb.Append(GetCompareStr(subQuery));
				}
				else if (group.Groups[i] is QuaGroup)
				{
					QuaGroup subGroup = group.Groups[i] as QuaGroup;
					string groupStr = GetGroupSqlString(subGroup);
					if (sb.Length > 0 && groupStr.Length > 0)
					{
						sb.Append(" ");
						sb.Append(GetUintStr(subGroup.uintType));
						sb.Append(" ");
					}
					sb.Append(groupStr);
				}
			}
			// An empty group produces nothing, and the caller writes no connector for it.
			if(sb.Length > 0)
			{
				sb.Insert(0,"(");
				sb.Append(")");
				// Inserted after the parentheses so that "Not " comes before "(", giving for
				// example "Not (a = … Or b = …)".
				sb.Insert(0,group.IsNot?"Not ":"");
			}

			return sb.ToString();
		}
		
	}
}
