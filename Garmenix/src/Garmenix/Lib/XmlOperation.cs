/*
 * Small helpers over the direct children of an XML node: find an element by name or by key
 * attribute, find or create one by name, and make an attribute.
 */
using System;
using System.Xml;

namespace Garmenix.Lib
{
	/// <summary>
	/// XmlOperation 节点操作
	/// </summary>
	public class XmlOperation
	{
		//名为 name 的子元素，没有则返回 null
		public static XmlNode SelectNodeByTagName(XmlNode node, string name)
		{
			// Only direct element children are checked, and the first match wins.
			foreach (XmlNode child in node.ChildNodes)
				if (child.NodeType == XmlNodeType.Element && child.Name == name)
					return child;
			return null;
		}

		//名为 name 的子元素，没有则创建
		public static XmlNode GetChildNodeByTagName(XmlNode node, string name)
		{
			XmlNode child = SelectNodeByTagName(node, name);
			if (child == null)
				child = node.AppendChild(node.OwnerDocument.CreateElement(name));
			return child;
		}

		//创建属性
		public static XmlAttribute CreatAttribNode(XmlDocument doc, string name, string value)
		{
			XmlAttribute attrib = doc.CreateAttribute(name);
			attrib.Value = value;
			return attrib;
		}

		//key 属性为 key 的子元素(appSettings 的 add)，没有则返回 null
		public static XmlNode SelectNodeByKey(XmlNode node, string key)
		{
			// The key test is case-sensitive and looks at direct children only.
			foreach (XmlNode child in node.ChildNodes)
				if (child.NodeType == XmlNodeType.Element && ((XmlElement)child).GetAttribute("key") == key)
					return child;
			return null;
		}
	}
}
