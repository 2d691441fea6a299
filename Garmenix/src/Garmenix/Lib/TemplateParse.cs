/*
 * Fills a code template by replacing [% key %] placeholders with values taken from a class
 * configuration. Fixed keys map to the class name, its comment, its entity type name, today's
 * date, or generated C# and ASP.NET snippets built from the class's property list. Keys that start
 * with App. walk the configuration XML from its root element. GetParse finds each placeholder,
 * resolves it through GetConfigValue and replaces every occurrence of that key. AddControl,
 * SetControlValue and GetControlValue skip the property named ID and put each statement on its own
 * indented line.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml;

namespace Garmenix.Lib
{
	/// <summary>
	/// TemplateParse 的摘要说明。
	/// </summary>
	public class TemplateParse
	{
		private ApsxmlClassConfig xmlClassConfig;
		//原生的字符串
		private string src = "";

		public TemplateParse(string Src,ApsxmlClassConfig axcc)
		{
			src = Src;
			xmlClassConfig = axcc;

		}
		private string GetConfigValue(string sp)
		{
			switch (sp)
			{
				case "DateTime.Now":
					// Uses the local date in the long format of the current culture.
					return System.DateTime.Now.ToLongDateString();
				case "ClassName":
					//类名称
					return xmlClassConfig.Name;
				case "EntityClass":
					return xmlClassConfig.AppConfig.AppName + ".Entity." + xmlClassConfig.Name;
				case "ClassComment":
					return xmlClassConfig.Comment;
				case "AddControl":
					return AddControl();
				case "SetControlValue":
					return SetControlValue();
				case "GetControlValue":
					return GetControlValue();
				case "TemplateColumn":
					return GetTemplateColumn();
				default:
					//App开头的返回App属性
					string[] sArr = sp.Split('.');
					// For a key such as App.X.Y, each segment is looked up from the current node
					// through XmlOperation.SelectNodeByTagName, then as an attribute of that name.
					// If a segment is missing, the result is an empty string. Keys that are
					// neither listed above nor App-prefixed also give an empty string.
					if (sArr[0] == "App")
					{ 
						XmlNode CurrentNode = xmlClassConfig.Node.OwnerDocument.DocumentElement;
						XmlNode tmpNode = CurrentNode;
						for(int i=1;i<sArr.Length;i++)
						{
							XmlNode tNode = XmlOperation.SelectNodeByTagName(tmpNode,sArr[i]);
							if (tNode == null)
								tNode = tmpNode.Attributes[sArr[i]];
							if (tNode == null)
								return "";
							tmpNode = tNode;
						}
						return tmpNode.InnerText;
					}
					else
						return "";
			}
		}
		public string GetParse()
		{
			// The non-greedy group makes two placeholders on one line match separately instead of
			// as one span.
			Regex r = new Regex (@"\[%(?<val>.*?)%\]");
			MatchCollection ms = r.Matches(src);
			foreach( Match m in ms)
			{
				//获得需要检索的关键字
				string key = m.Groups["val"].Value.Trim();
				//根据关键字排列得到替换值
				string value = GetConfigValue(key);
				
				// Dots in the key are escaped so they match literally. Spaces or tabs inside the
				// brackets are allowed, so [%ClassName%] and [% ClassName %] are both replaced.
				// When a key repeats, later matches of it find nothing left to replace.
				Regex r2 = new Regex(string.Format(@"\[%[ \t]*?{0}[ \t]*?%\]",key.Replace(".","\\.")));
				src = r2.Replace(src,value);
			}
			return src;
		}
		public string AddControl()
		{
			
			string val = "";
			foreach(GarmenixXmlPropertyConfig apc in xmlClassConfig.GarmenixXmlPropertyConfigs.GetCollection())
			{
				//排除ID
				if (apc.Name == "ID")
					continue;
				// The separator goes before every entry except the first, so the result has no
				// leading or trailing line break.
				if (val.Length>0)
					val += "\r\n\t\t\t";
				val += string.Format("ControlHelper.AddControl(tbList,\"{0}\",\"{1}\",\"{2}\",\"{3}\",\"{4}\");",
					apc.Name,apc.Comment,apc.PropertyType,apc.Area,apc.Max);
			}
			return val;		
		}
		public string SetControlValue()
		{
			string val = "";
			foreach(GarmenixXmlPropertyConfig apc in xmlClassConfig.GarmenixXmlPropertyConfigs.GetCollection())
			{
				//排除ID
				if (apc.Name == "ID")
					continue;
				if (val.Length>0)
					val += "\r\n\t\t\t";
				// A System.Class property passes the ID of the referenced object. Other properties
				// pass their value directly.
				if (apc.PropertyType == "System.Class")
					val += string.Format("ControlHelper.SetControlValue(plList,\"{0}\",o.{1}.ID,\"{2}\",\"{3}\");",apc.Name,apc.Name,apc.PropertyType,apc.Area);
				else
					val += string.Format("ControlHelper.SetControlValue(plList,\"{0}\",o.{1},\"{2}\",\"{3}\");",apc.Name,apc.Name,apc.PropertyType,apc.Area);
			}
			return val;
		}
		public string GetControlValue()
		{

			string val = "";
			foreach(GarmenixXmlPropertyConfig apc in xmlClassConfig.GarmenixXmlPropertyConfigs.GetCollection())
			{
				//排除ID
				if (apc.Name == "ID")
					continue;
				if (val.Length>0)
					val += "\r\n\t\t\t\t";
				// Picks the cast target. An enum uses <AppName>.Enums.<Area> and a class uses
				// <AppName>.Entity.<Area>; for example, AppName Shop with Area OrderStatus gives
				// (Shop.Enums.OrderStatus). Any other property casts to its PropertyType.
				switch (apc.PropertyType)
				{
					case "System.Enum":
						val += string.Format("o.{0} = ({1}.Enums.{2})ControlHelper.GetControlValue(plList,\"{3}\",\"{4}\",\"{5}\");",
							apc.Name,xmlClassConfig.AppConfig.AppName,apc.Area,apc.Name,apc.PropertyType,apc.Area);
						break;
					case "System.Class":
						val += string.Format("o.{0} = ({1}.Entity.{2})ControlHelper.GetControlValue(plList,\"{3}\",\"{4}\",\"{5}\");",
							apc.Name,xmlClassConfig.AppConfig.AppName,apc.Area,apc.Name,apc.PropertyType,apc.Area);
						break;
					default:
						val += string.Format("o.{0} = ({1})ControlHelper.GetControlValue(plList,\"{2}\",\"{3}\",\"{4}\");",
							apc.Name,apc.PropertyType,apc.Name,apc.PropertyType,apc.Area);
						break;
				}
			}
			return val;
		}
		public string GetTemplateColumn()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();

			// {0} is the Area, giving a link to <Area>Edit.aspx with the related item's ID. The
			// link text is that item's Name.
			string linkTemplate = "<a style='COLOR: #0000ff' href='{0}Edit.aspx?Action=Edit&ID=<%# DataBinder.Eval(Container, \"DataItem.{1}.ID\") %>'>";
			foreach(GarmenixXmlPropertyConfig apc in xmlClassConfig.GarmenixXmlPropertyConfigs.GetCollection())
			{
				// A System.Class property becomes a link column, and a System.Enum property shows
				// the enum's description. Any other property becomes a BoundColumn, where ID is
				// skipped in any letter case.
				if (apc.PropertyType == "System.Class")
				{
					builder.Append(string.Format("\r\n\t<asp:TemplateColumn HeaderText=\"{0}\">",apc.Comment));
					builder.Append("\r\n\t\t<ItemTemplate>");
					builder.Append("\r\n\t\t\t");
					builder.Append(string.Format(linkTemplate,apc.Area,apc.Name));
					builder.Append(string.Format(@"<%# DataBinder.Eval(Container, ""DataItem.{0}.Name"") %></a>",apc.Name));
					builder.Append("\r\n\t\t</ItemTemplate>");
					builder.Append("\r\n\t</asp:TemplateColumn>");
				}
				else if (apc.PropertyType == "System.Enum")
				{
					builder.Append(string.Format("\r\n\t<asp:TemplateColumn HeaderText=\"{0}\">",apc.Comment));
					builder.Append("\r\n\t\t<ItemTemplate>");
					builder.Append("\r\n\t\t\t");
					builder.Append(string.Format("<%# {0}.ControlHelper.GetEnumDescription(DataBinder.Eval(Container, \"DataItem.{1}\")) %>",xmlClassConfig.AppConfig.AppName,apc.Name));
					builder.Append("\r\n\t\t</ItemTemplate>");
					builder.Append("\r\n\t</asp:TemplateColumn>");
				}
				else
				{
					//排除ID
					if (apc.Name.ToUpper() == "ID")
					{
						continue;
					}
					builder.Append(string.Format("\r\n\t<asp:BoundColumn DataField=\"{0}\" HeaderText=\"{1}\"></asp:BoundColumn>",apc.Name,apc.Comment));
				}
			}
			builder.Append("\r\n");
			return builder.ToString();
		}
		

	}
}
