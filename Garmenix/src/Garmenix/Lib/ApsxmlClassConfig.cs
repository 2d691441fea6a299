/*
 * Wraps the model's Class and Property XML elements: each property getter and setter reads or
 * writes an attribute of the wrapped element, so edits go straight into the document. A class
 * config loads its Property children at construction, and AddProperty and RemoveProperty change
 * both the element tree and the list so the two stay in step. The collections are thin ArrayList
 * wrappers whose GetCollection returns the live list.
 */
using System;
using System.Collections;
using System.Xml;

namespace Garmenix.Lib
{
	/// <summary>
	/// 类配置：Class 元素(Name, Comment)，其下的 Property 元素是它的属性。
	/// </summary>
	public class ApsxmlClassConfig : GarmenixXmlNamedConfig
	{
		/// <summary>
		/// Shared with the owning model; code generation reads AppName from it.
		/// </summary>
		public GarmenixXmlAppConfig AppConfig;
		public GarmenixXmlPropertyConfigCollection GarmenixXmlPropertyConfigs = new GarmenixXmlPropertyConfigCollection();

		public ApsxmlClassConfig(XmlElement node, GarmenixXmlAppConfig appConfig) : base(node)
		{
			AppConfig = appConfig;
			// Only direct Property children are taken, in document order.
			foreach (XmlNode n in node.ChildNodes)
				if (n.Name == "Property")
					GarmenixXmlPropertyConfigs.Add(new GarmenixXmlPropertyConfig((XmlElement)n));
		}

		//添加属性，默认为 System.String, nvarchar(50)
		public GarmenixXmlPropertyConfig AddProperty(string name)
		{
			// The new element is appended under the class element and then listed last, so list
			// order matches element order.
			XmlElement node = Node.OwnerDocument.CreateElement("Property");
			Node.AppendChild(node);
			GarmenixXmlPropertyConfig p = new GarmenixXmlPropertyConfig(node);
			p.Name = name;
			p.Comment = "";
			p.PropertyType = "System.String";
			p.DbType = "nvarchar(50)";
			p.Area = "";
			p.Max = "";
			GarmenixXmlPropertyConfigs.Add(p);
			return p;
		}

		public void RemoveProperty(GarmenixXmlPropertyConfig p)
		{
			// RemoveChild throws if p's element is not a child of this class element.
			Node.RemoveChild(p.Node);
			GarmenixXmlPropertyConfigs.Remove(p);
		}
	}

	/// <summary>
	/// 属性配置：Property 元素。PropertyType 为 System.String、System.Int32、System.Int64、System.Decimal、
	/// System.Double、System.DateTime、System.Boolean、System.Guid、System.Enum 或 System.Class；
	/// System.Enum 和 System.Class 的 Area 是枚举名或类名，其它类型的 Area 是下限；DbType 是 SQL Server 列类型。
	/// </summary>
	public class GarmenixXmlPropertyConfig : GarmenixXmlNamedConfig
	{
		public GarmenixXmlPropertyConfig(XmlElement node) : base(node)
		{
		}
		public string PropertyType
		{
			get { return Node.GetAttribute("PropertyType"); }
			set { Node.SetAttribute("PropertyType", value); }
		}
		public string DbType
		{
			get { return Node.GetAttribute("DbType"); }
			set { Node.SetAttribute("DbType", value); }
		}
		public string Area
		{
			get { return Node.GetAttribute("Area"); }
			set { Node.SetAttribute("Area", value); }
		}
		public string Max
		{
			get { return Node.GetAttribute("Max"); }
			set { Node.SetAttribute("Max", value); }
		}
	}

	//有 Name 和 Comment 的模型元素：类、属性、枚举和枚举成员
	public class GarmenixXmlNamedConfig
	{
		/// <summary>
		/// Every Name and Comment read or write goes to an attribute of this element.
		/// </summary>
		public XmlElement Node;

		public GarmenixXmlNamedConfig(XmlElement node)
		{
			Node = node;
		}
		public string Name
		{
			get { return Node.GetAttribute("Name"); }
			set { Node.SetAttribute("Name", value); }
		}
		public string Comment
		{
			get { return Node.GetAttribute("Comment"); }
			set { Node.SetAttribute("Comment", value); }
		}
	}

	//配置对象的列表
	public class GarmenixXmlConfigCollection
	{
		private ArrayList _Collection = new ArrayList();
		public void Add(object o)
		{
			this._Collection.Add(o);
		}
		public void Remove(object o)
		{
			this._Collection.Remove(o);
		}
		public int Count
		{
			get { return this._Collection.Count; }
		}
		public ArrayList GetCollection()
		{
			// Returns the inner list itself, so changes made through it bypass Add and Remove.
			return this._Collection;
		}
	}

	public class ApsxmlClassConfigCollection : GarmenixXmlConfigCollection
	{
		public ApsxmlClassConfig this[int index]
		{
			// Throws InvalidCastException if the item at index is not a class config.
			get { return (ApsxmlClassConfig)GetCollection()[index]; }
		}
	}

	public class GarmenixXmlPropertyConfigCollection : GarmenixXmlConfigCollection
	{
	}
}
