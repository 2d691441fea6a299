using System;
using System.Xml;

namespace Garmenix.Lib
{
	/// <summary>
	/// 枚举配置：Enum 元素(Name, Comment)，其下的 Member 元素是它的成员。
	/// </summary>
	public class ApsxmlEnumConfig
	{
		public XmlElement Node;
		public GarmenixXmlEnumMemberConfigCollection GarmenixXmlEnumMemberConfigs = new GarmenixXmlEnumMemberConfigCollection();

		public ApsxmlEnumConfig(XmlElement node)
		{
			Node = node;
			foreach (XmlNode n in node.ChildNodes)
				if (n.Name == "Member")
					GarmenixXmlEnumMemberConfigs.Add(new GarmenixXmlEnumMemberConfig((XmlElement)n));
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

		//添加成员，值为成员的序号
		public GarmenixXmlEnumMemberConfig AddMember(string name)
		{
			XmlElement node = Node.OwnerDocument.CreateElement("Member");
			Node.AppendChild(node);
			GarmenixXmlEnumMemberConfig m = new GarmenixXmlEnumMemberConfig(node);
			m.Name = name;
			m.Comment = "";
			m.Value = GarmenixXmlEnumMemberConfigs.Count.ToString();
			GarmenixXmlEnumMemberConfigs.Add(m);
			return m;
		}

		public void RemoveMember(GarmenixXmlEnumMemberConfig m)
		{
			Node.RemoveChild(m.Node);
			GarmenixXmlEnumMemberConfigs.Remove(m);
		}
	}

	//枚举成员配置：Member 元素
	public class GarmenixXmlEnumMemberConfig
	{
		public XmlElement Node;

		public GarmenixXmlEnumMemberConfig(XmlElement node)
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
		public string Value
		{
			get { return Node.GetAttribute("Value"); }
			set { Node.SetAttribute("Value", value); }
		}
	}

	public class ApsxmlEnumConfigCollection : GarmenixXmlConfigCollection
	{
	}

	public class GarmenixXmlEnumMemberConfigCollection : GarmenixXmlConfigCollection
	{
	}
}
