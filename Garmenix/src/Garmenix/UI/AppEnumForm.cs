/*
 * Edits one model enum: the name, comment and member list start from the enum config, and Save
 * writes the name and comment back, then removes deleted members and adds new ones.
 */
using System;
using System.Windows.Forms;
using Garmenix.Lib;

namespace Garmenix.UI
{
	/// <summary>
	/// 枚举：名称、说明，添加和删除成员。
	/// </summary>
	public class AppEnumForm : EditForm
	{
		private ApsxmlEnumConfig axec;
		private TextBox txtName, txtComment;
		private EditList lstMember;

		public AppEnumForm(ApsxmlEnumConfig enumConfig)
		{
			axec = enumConfig;
			txtName = AddTextBox("txtName", "名称", axec.Name);
			txtComment = AddTextBox("txtComment", "说明", axec.Comment);
			lstMember = AddList("Member", "成员");
			foreach (GarmenixXmlEnumMemberConfig axemc in axec.GarmenixXmlEnumMemberConfigs.GetCollection())
				lstMember.Add(axemc, axemc.Name);
			AddButtons("枚举");
		}

		protected override void Save()
		{
			axec.Name = txtName.Text;
			axec.Comment = txtComment.Text;
			foreach (GarmenixXmlEnumMemberConfig axemc in lstMember.Removed(axec.GarmenixXmlEnumMemberConfigs.GetCollection()))
				axec.RemoveMember(axemc);
			// Each added member takes the member count at that moment as its value, so several new
			// names get consecutive numbers.
			foreach (string name in lstMember.Added())
				axec.AddMember(name);
		}
	}
}
