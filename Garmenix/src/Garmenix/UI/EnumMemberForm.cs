/*
 * Dialog that edits one enum member: the constructor fills name, comment and value boxes from the
 * given GarmenixXmlEnumMemberConfig, and Save, run only on OK, copies the three texts back into
 * it.
 */
using System;
using System.Windows.Forms;
using Garmenix.Lib;

namespace Garmenix.UI
{
	/// <summary>
	/// 枚举成员：名称、说明和值。
	/// </summary>
	public class EnumMemberForm : EditForm
	{
		private GarmenixXmlEnumMemberConfig axemc;
		private TextBox txtName, txtComment, txtValue;

		public EnumMemberForm(GarmenixXmlEnumMemberConfig memberConfig)
		{
			axemc = memberConfig;
			txtName = AddTextBox("txtName", "名称", axemc.Name);
			txtComment = AddTextBox("txtComment", "说明", axemc.Comment);
			txtValue = AddTextBox("txtValue", "值", axemc.Value);
			AddButtons("枚举成员");
		}

		protected override void Save()
		{
			axemc.Name = txtName.Text;
			axemc.Comment = txtComment.Text;
			axemc.Value = txtValue.Text;
		}
	}
}
