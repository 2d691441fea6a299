/*
 * Describes one entity type for persistence by reading its attributes through reflection and
 * turning them into SQL text. The KeyAttr, ClassAttr and PropertyAttrs getters scan the type once
 * and keep the result in the private fields below. The column-list and statement getters build on
 * those results and on DbOperate.Instance.NamedPrefix. Every later read reuses the cached value,
 * so Init can be called once to fill all of them and to raise the missing-key exception early.
 */
#region

using System;
using System.Collections;
using System.Reflection;
using System.Text;
using FENLEDEX.Persister.Data;

#endregion

namespace FENLEDEX.Persister.Attributes
{
	public class EntityObjInfo
	{
		/// <summary>
		/// Lazy caches filled by the getters below; nothing in this class clears them, so attribute
		/// changes after the first read are not seen.
		/// </summary>
		private KeyAttribute keyAttr;
		private ClassAttribute classAttr;
		private PropertyAttribute[] propertyAttrs;
		private Type type;
		private string updateString;
		private string insertString;
		private string columnList;
		private string paraColumnList;
		
		public EntityObjInfo(Type theClass)
		{
			type = theClass;
		}

		public void Init()
		{
			// Each read is done only for its side effect of filling a cache; the values are
			// discarded.
			object o = KeyAttr;
			o = ClassAttr;
			o = PropertyAttrs;
			o = ParaColumnList;
			o = ColumnList;
			o = InsertString;
			o = UpdateString;
		}
		#region
		/// <summary>
		/// 获取主键的特性描述
		/// </summary>
		public KeyAttribute KeyAttr
		{
			get
			{
				if (keyAttr != null)
					return keyAttr;
				else
				{
					BindingFlags bindings = BindingFlags.Instance | BindingFlags.Public |BindingFlags.NonPublic;
					KeyAttribute ka;
					// Public and non-public instance properties are scanned; if several carry a
					// KeyAttribute, the last one found is kept.
					foreach (PropertyInfo info in type.GetProperties(bindings))
					{
						// 获取对象标记
						foreach (Attribute attr in info.GetCustomAttributes(true))
						{
							ka = attr as KeyAttribute;
							if (!Equals(ka, null))
							{
								ka.PropertyInfo = info;
								keyAttr = ka;
								// The default column name is written onto the cached attribute
								// object, so later reads see the property name.
								if (keyAttr.ColumnName.Equals(""))
									keyAttr.ColumnName = info.Name;
							}
						}
					}
					// A type without a key cannot be persisted, so this throws instead of
					// returning null.
					if (Equals(keyAttr, null))
					{
						string s = String.Format("类型{0}不包含关键属性，不符合持久层规范！)",type.FullName);
						throw new Exception(s);
					}
					return keyAttr;
				}
			}
		}

		/// <summary>
		/// 获取对象的特性描述
		/// </summary>
		public ClassAttribute ClassAttr
		{
			get
			{
				if (classAttr != null)
					return classAttr;
				else
				{					
					ClassAttribute ca;
					// The last ClassAttribute found is kept; the getter returns null when the type
					// has none.
					foreach (Attribute attr in type.GetCustomAttributes(true))
					{
						ca = attr as ClassAttribute;
						if (!Equals(ca, null))
							classAttr = ca;
					}
					// A class attribute without a table name takes the class name, as a key or
					// property without a column name takes the property name.
					if (classAttr != null && classAttr.TableName.Equals(""))
						classAttr.TableName = type.Name;
					return classAttr;
				}
			}
		}

		/// <summary>
		/// 获取属性的特性描述
		/// </summary>
		public PropertyAttribute[] PropertyAttrs
		{
			get
			{
				if (propertyAttrs != null)
					return propertyAttrs;
				else
				{
					ArrayList list = new ArrayList();
					BindingFlags bindings = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
					PropertyAttribute pa;
					//获取属性
					foreach (PropertyInfo info in type.GetProperties(bindings))
					{
						// 获取对象标记
						foreach (Attribute attr in info.GetCustomAttributes(true))
						{
							// KeyAttribute derives from PropertyAttribute, so it would also match
							// below; skipping it keeps the key out of this array and stops it
							// appearing twice in the column lists.
							if (attr is KeyAttribute){
								continue;
							}
							pa = attr as PropertyAttribute;
							if (!Equals(pa, null))
							{
								pa.PropertyInfo = info;
								list.Add(pa);
								if (pa.ColumnName.Equals(""))
									pa.ColumnName = info.Name;
							}
						}
					}
					// ↓将ArrayList缓存
					propertyAttrs = new PropertyAttribute[list.Count];
					for (int i = 0; i < list.Count; i++)
						propertyAttrs[i] = (PropertyAttribute) list[i];
					return propertyAttrs;
				}
			}
		}
		public Object CreateInstance()
		{
			return Activator.CreateInstance(type);
		}
		/// <summary>
		/// 为类型生成可以使用的参数列表，主要用于数据的添加修改过程。
		/// </summary>
		public string ParaColumnList
		{
			get { 
				// An empty string counts as not built yet; the list is never empty once built,
				// because it always starts with the key column.
				if (paraColumnList != null && !paraColumnList.Equals(""))return paraColumnList;
				else
				{					
					StringBuilder sb = new StringBuilder();
					// The key comes first, matching ColumnList, so names and parameters line up;
					// with prefix @, key Id and properties Name, Age this gives "@Id,@Name,@Age".
					sb.Append(DbOperate.Instance .NamedPrefix);
					sb.Append(KeyAttr.ColumnName);

					foreach (PropertyAttribute pattr in PropertyAttrs)
					{
						sb.Append(",");
						sb.Append(DbOperate.Instance .NamedPrefix);
						sb.Append(pattr.ColumnName);
					}
					paraColumnList=sb.ToString();
					return paraColumnList;
				}				
			}
		}
		/// <summary>
		/// 为类型生成列表，主要用于数据库的添加和修改
		/// </summary>
		public string ColumnList
		{
			get { 
				if (columnList != null && !columnList.Equals(""))return columnList;
				else
				{					
					StringBuilder sb = new StringBuilder();
					sb.Append(KeyAttr.ColumnName);

					foreach (PropertyAttribute pattr in PropertyAttrs)
					{
						sb.Append(",");
						sb.Append(pattr.ColumnName);
					}
					columnList=sb.ToString();
					return columnList;
				}				
			}
		}
		/// <summary>
		/// 插入数据的语句
		/// </summary>
		public string InsertString
		{
			get
			{
				//insert into Colors(ColorName,SampleColor)values(@ColorName,@SampleColor)


				if (!Equals(insertString, null) && !insertString.Equals(""))
					return insertString;
				string strSql = "insert into [{0}]({1}) values({2})";

				// With table T and the example columns this gives "insert into [T](Id,Name,Age)
				// values(@Id,@Name,@Age)".
				strSql = String.Format(strSql, ClassAttr.TableName, ColumnList, ParaColumnList);
				insertString = strSql;
				return strSql;
			}
		}

		/// <summary>
		/// 修改数据的语句
		/// </summary>
		public string UpdateString
		{
			get
			{
				if (!Equals(updateString, null) && !updateString.Equals(""))
					return updateString;
				// The key is left out of the set list and used only in the where clause; with the
				// same example this gives "update [T] set Name=@Name,Age=@Age where Id=@Id".
				string strSql = "update [{0}] set {1} where {2}={3}";

				//update Colors set  ColorName=@ColorName,SampleColor=@SampleColor where ColorId=@ColorId
				string strColumn = DbOperate.Instance.NamedPrefix + KeyAttr.ColumnName;
				StringBuilder sb = new StringBuilder();
				foreach (PropertyAttribute pattr in PropertyAttrs)
				{
					// A comma is added before every item except the first, so the list has no
					// leading or trailing comma.
					if(sb.Length>0)sb.Append(",");
					sb.Append(pattr.ColumnName);
					sb.Append("=");
					sb.Append(DbOperate.Instance.NamedPrefix);
					sb.Append(pattr.ColumnName);
				}
				strSql = String.Format(strSql, ClassAttr.TableName,
					sb.ToString(), KeyAttr.ColumnName, strColumn);
				updateString = strSql;
				return strSql;
			}
		}
		#endregion
	}
}
