/*
 * Wraps an Enum element and its Member children, keeping the member list and the element tree in
 * step as members are added or removed; each member's Value is an attribute of its element.
 */
using System;
using System.Xml;

namespace Garmenix.Lib
{
	/// <summary>
	/// 枚举配置：Enum 元素(Name, Comment)，其下的 Member 元素是它的成员。
	/// </summary>
	public class ApsxmlEnumConfig : GarmenixXmlNamedConfig
	{
		public GarmenixXmlEnumMemberConfigCollection GarmenixXmlEnumMemberConfigs = new GarmenixXmlEnumMemberConfigCollection();

		public ApsxmlEnumConfig(XmlElement node) : base(node)
		{
			foreach (XmlNode n in node.ChildNodes)
				if (n.Name == "Member")
					GarmenixXmlEnumMemberConfigs.Add(new GarmenixXmlEnumMemberConfig((XmlElement)n));
		}

		//添加成员，值为成员的序号
		public GarmenixXmlEnumMemberConfig AddMember(string name)
		{
			XmlElement node = Node.OwnerDocument.CreateElement("Member");
			Node.AppendChild(node);
			GarmenixXmlEnumMemberConfig m = new GarmenixXmlEnumMemberConfig(node);
			m.Name = name;
			m.Comment = "";
			// The value is the count before adding: with members valued 0, 1 and 2 the next gets
			// 3, and it follows the count, not the highest existing value.
			m.Value = GarmenixXmlEnumMemberConfigs.Count.ToString();
			GarmenixXmlEnumMemberConfigs.Add(m);
			return m;
		}

		public void RemoveMember(GarmenixXmlEnumMemberConfig m)
		{
			// Removes the member from both the document and the list; the other members keep their
			// values.
			Node.RemoveChild(m.Node);
			GarmenixXmlEnumMemberConfigs.Remove(m);
		}
	}

	//枚举成员配置：Member 元素
	public class GarmenixXmlEnumMemberConfig : GarmenixXmlNamedConfig
	{
		public GarmenixXmlEnumMemberConfig(XmlElement node) : base(node)
		{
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
