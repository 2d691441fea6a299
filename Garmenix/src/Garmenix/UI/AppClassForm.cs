/*
 * Edits one model class: the text boxes and the list start from the class config, and Save writes
 * the name and comment back, then removes deleted properties and adds new ones by name.
 */
using System;
using System.Windows.Forms;
using Garmenix.Lib;

namespace Garmenix.UI
{
	/// <summary>
	/// 类：名称、说明，添加和删除属性。
	/// </summary>
	public class AppClassForm : EditForm
	{
		private ApsxmlClassConfig axcc;
		private TextBox txtName, txtComment;
		private EditList lstProperty;

		public AppClassForm(ApsxmlClassConfig classConfig)
		{
			axcc = classConfig;
			txtName = AddTextBox("txtName", "名称", axcc.Name);
			txtComment = AddTextBox("txtComment", "说明", axcc.Comment);
			lstProperty = AddList("Property", "属性");
			foreach (GarmenixXmlPropertyConfig axpc in axcc.GarmenixXmlPropertyConfigs.GetCollection())
				lstProperty.Add(axpc, axpc.Name);
			AddButtons("类");
		}

		protected override void Save()
		{
			axcc.Name = txtName.Text;
			axcc.Comment = txtComment.Text;
			// Removals run before additions, so Removed compares against the collection before new
			// properties join it.
			foreach (GarmenixXmlPropertyConfig axpc in lstProperty.Removed(axcc.GarmenixXmlPropertyConfigs.GetCollection()))
				axcc.RemoveProperty(axpc);
			foreach (string name in lstProperty.Added())
				axcc.AddProperty(name);
		}
	}
}
