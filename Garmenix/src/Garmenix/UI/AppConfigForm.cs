/*
 * Edits the model's app and database settings and its lists of classes and enums. The fields start
 * from the model; Save writes each value back into its XML attribute, then removes and adds
 * classes and enums. Classes added here come with an ID property from AddClass.
 */
using System;
using System.Windows.Forms;
using Garmenix.Lib;

namespace Garmenix.UI
{
	/// <summary>
	/// 项目设置：程序集名、说明、数据库，添加和删除类与枚举。
	/// </summary>
	public class AppConfigForm : EditForm
	{
		private GarmenixXmlDocManager doc;
		private TextBox txtAppName, txtComment, txtServer, txtDbName, txtUser, txtPassword;
		private EditList lstClass, lstEnum;

		public AppConfigForm(GarmenixXmlDocManager axdm)
		{
			doc = axdm;
			txtAppName = AddTextBox("txtAppName", "程序集名", doc.AppConfig.AppName);
			txtComment = AddTextBox("txtComment", "说明", doc.AppConfig.Comment);
			txtServer = AddTextBox("txtServer", "数据库服务器", doc.DbConfig.Server);
			txtDbName = AddTextBox("txtDbName", "数据库名", doc.DbConfig.DbName);
			txtUser = AddTextBox("txtUser", "用户", doc.DbConfig.User);
			txtPassword = AddTextBox("txtPassword", "密码", doc.DbConfig.Password);
			lstClass = AddList("Class", "类");
			foreach (ApsxmlClassConfig axcc in doc.ApsxmlClassConfigs.GetCollection())
				lstClass.Add(axcc, axcc.Name);
			lstEnum = AddList("Enum", "枚举");
			foreach (ApsxmlEnumConfig axec in doc.GarmenixEnumConfigs.GetCollection())
				lstEnum.Add(axec, axec.Name);
			AddButtons("项目设置");
		}

		protected override void Save()
		{
			doc.AppConfig.AppName = txtAppName.Text;
			doc.AppConfig.Comment = txtComment.Text;
			doc.DbConfig.Server = txtServer.Text;
			doc.DbConfig.DbName = txtDbName.Text;
			doc.DbConfig.User = txtUser.Text;
			doc.DbConfig.Password = txtPassword.Text;
			// For each list, removals run before additions, so Removed compares against the
			// model's entries before new ones are appended.
			foreach (ApsxmlClassConfig axcc in lstClass.Removed(doc.ApsxmlClassConfigs.GetCollection()))
				doc.RemoveClass(axcc);
			// New classes start with only the ID property.
			foreach (string name in lstClass.Added())
				doc.AddClass(name);
			foreach (ApsxmlEnumConfig axec in lstEnum.Removed(doc.GarmenixEnumConfigs.GetCollection()))
				doc.RemoveEnum(axec);
			// New enums start with no members.
			foreach (string name in lstEnum.Added())
				doc.AddEnum(name);
		}
	}
}
