/*
 * Holds the whole model as one XmlDocument and wraps its parts in config objects built by Init:
 * the Assembly and DataBase elements plus every Class and Enum child of the root. The Add and
 * Remove methods change the element tree and the matching list together. ToString renders the
 * document as indented GB2312 text, and SaveXmlFile hands that text to DomOperation with the
 * target path.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Garmenix.Lib
{
	/// <summary>
	/// 模型文件(*.fenledex)：GB2312 编码的 XML。根元素下是 Assembly(AppName, Comment)、
	/// DataBase(Server, DbName, User, Password)、Class(Property...) 和 Enum(Member...)。
	/// 每个配置对象读写自己的元素，所以修改立即出现在 ToString() 和 SaveXmlFile 写出的文件中。
	/// </summary>
	public class GarmenixXmlDocManager
	{
		/// <summary>
		/// Every config object points at an element inside this document.
		/// </summary>
		private XmlDocument doc = new XmlDocument();
		public GarmenixXmlAppConfig AppConfig;
		public GarmenixXmlDataBaseConfig DbConfig;
		public ApsxmlClassConfigCollection ApsxmlClassConfigs = new ApsxmlClassConfigCollection();
		public ApsxmlEnumConfigCollection GarmenixEnumConfigs = new ApsxmlEnumConfigCollection();

		//空模型
		public GarmenixXmlDocManager()
		{
			// The default model has the app and the database both named NewApp on localhost, with
			// no classes or enums.
			doc.LoadXml("<?xml version=\"1.0\" encoding=\"gb2312\"?><Garmenix>" +
				"<Assembly AppName=\"NewApp\" Comment=\"\" />" +
				"<DataBase Server=\"localhost\" DbName=\"NewApp\" User=\"sa\" Password=\"\" /></Garmenix>");
			Init();
		}

		//打开模型文件
		public GarmenixXmlDocManager(string path)
		{
			doc.LoadXml(new DomOperation(path).Load());
			Init();
		}

		/// <summary>
		/// Must run after doc is loaded. Missing Assembly or DataBase elements are created, so
		/// AppConfig and DbConfig always wrap an element.
		/// </summary>
		private void Init()
		{
			XmlElement root = doc.DocumentElement;
			AppConfig = new GarmenixXmlAppConfig((XmlElement)XmlOperation.GetChildNodeByTagName(root, "Assembly"));
			DbConfig = new GarmenixXmlDataBaseConfig((XmlElement)XmlOperation.GetChildNodeByTagName(root, "DataBase"));
			// Only direct children count, and they keep document order.
			foreach (XmlNode node in root.ChildNodes)
			{
				if (node.Name == "Class")
					ApsxmlClassConfigs.Add(new ApsxmlClassConfig((XmlElement)node, AppConfig));
				else if (node.Name == "Enum")
					GarmenixEnumConfigs.Add(new ApsxmlEnumConfig((XmlElement)node));
			}
		}

		//添加类，新类带有主键 ID
		public ApsxmlClassConfig AddClass(string name)
		{
			XmlElement node = doc.CreateElement("Class");
			doc.DocumentElement.AppendChild(node);
			ApsxmlClassConfig c = new ApsxmlClassConfig(node, AppConfig);
			c.Name = name;
			c.Comment = "";
			// AddProperty sets String and nvarchar(50); ID is then switched to Guid and
			// uniqueidentifier to serve as the key.
			GarmenixXmlPropertyConfig id = c.AddProperty("ID");
			id.PropertyType = "System.Guid";
			id.DbType = "uniqueidentifier";
			ApsxmlClassConfigs.Add(c);
			return c;
		}

		public void RemoveClass(ApsxmlClassConfig c)
		{
			// Throws if the class element is not a direct child of the root.
			doc.DocumentElement.RemoveChild(c.Node);
			ApsxmlClassConfigs.Remove(c);
		}

		//添加枚举
		public ApsxmlEnumConfig AddEnum(string name)
		{
			XmlElement node = doc.CreateElement("Enum");
			doc.DocumentElement.AppendChild(node);
			ApsxmlEnumConfig e = new ApsxmlEnumConfig(node);
			e.Name = name;
			e.Comment = "";
			GarmenixEnumConfigs.Add(e);
			return e;
		}

		public void RemoveEnum(ApsxmlEnumConfig e)
		{
			doc.DocumentElement.RemoveChild(e.Node);
			GarmenixEnumConfigs.Remove(e);
		}

		//保存模型文件
		public void SaveXmlFile(string path)
		{
			new DomOperation(path).Save(this.ToString(), path);
		}

		//模型的 XML 文本，与文件内容相同
		public override string ToString()
		{
			Encoding gb = Encoding.GetEncoding("GB2312");
			MemoryStream ms = new MemoryStream();
			// Writes through the GB2312 encoder and decodes the bytes with the same encoding, so
			// the returned text is the document as GB2312 serializes it.
			XmlTextWriter writer = new XmlTextWriter(ms, gb);
			writer.Formatting = Formatting.Indented;
			doc.Save(writer);
			writer.Flush();
			return gb.GetString(ms.ToArray());
		}
	}

	//程序集配置：Assembly 元素
	public class GarmenixXmlAppConfig
	{
		public XmlElement Node;

		public GarmenixXmlAppConfig(XmlElement node)
		{
			Node = node;
		}
		public string AppName
		{
			get { return Node.GetAttribute("AppName"); }
			set { Node.SetAttribute("AppName", value); }
		}
		public string Comment
		{
			get { return Node.GetAttribute("Comment"); }
			set { Node.SetAttribute("Comment", value); }
		}
	}

	//数据库配置：DataBase 元素
	public class GarmenixXmlDataBaseConfig
	{
		public XmlElement Node;

		public GarmenixXmlDataBaseConfig(XmlElement node)
		{
			Node = node;
		}
		/// <summary>
		/// Each property reads and writes an attribute of Node, so form edits reach the saved
		/// model.
		/// </summary>
		public string Server
		{
			get { return Node.GetAttribute("Server"); }
			set { Node.SetAttribute("Server", value); }
		}
		public string DbName
		{
			get { return Node.GetAttribute("DbName"); }
			set { Node.SetAttribute("DbName", value); }
		}
		public string User
		{
			get { return Node.GetAttribute("User"); }
			set { Node.SetAttribute("User", value); }
		}
		public string Password
		{
			get { return Node.GetAttribute("Password"); }
			set { Node.SetAttribute("Password", value); }
		}
	}
}
