/*
 * Dialog that edits one property's configuration in place: the constructor fills six fields from
 * the given GarmenixXmlPropertyConfig through EditForm's layout helpers, and Save, which EditForm
 * runs only when OK is clicked, copies the field texts back into that same object.
 */
using System;
using System.Windows.Forms;
using Garmenix.Lib;

namespace Garmenix.UI
{
	/// <summary>
	/// 属性：名称、说明、类型、数据库类型、范围(枚举名、类名或下限)和最大值。
	/// </summary>
	public class ClassPropertyForm : EditForm
	{
		//ControlHelper 和 TemplateParse 处理的类型
		public static readonly string[] PropertyTypes = { "System.String", "System.Int32", "System.Int64", "System.Decimal",
			"System.Double", "System.DateTime", "System.Boolean", "System.Guid", "System.Enum", "System.Class" };
		private GarmenixXmlPropertyConfig axpc;
		private TextBox txtName, txtComment, txtDbType, txtArea, txtMax;
		private ComboBox cmbPropertyType;

		public ClassPropertyForm(GarmenixXmlPropertyConfig propertyConfig)
		{
			axpc = propertyConfig;
			txtName = AddTextBox("txtName", "名称", axpc.Name);
			txtComment = AddTextBox("txtComment", "说明", axpc.Comment);
			cmbPropertyType = AddComboBox("cmbPropertyType", "类型", PropertyTypes, axpc.PropertyType);
			txtDbType = AddTextBox("txtDbType", "数据库类型", axpc.DbType);
			txtArea = AddTextBox("txtArea", "范围", axpc.Area);
			txtMax = AddTextBox("txtMax", "最大值", axpc.Max);
			AddButtons("属性");
		}

		protected override void Save()
		{
			axpc.Name = txtName.Text;
			axpc.Comment = txtComment.Text;
			// A type that is not in PropertyTypes, or none, leaves the drop-down list with no
			// selection; the model then keeps its old PropertyType instead of getting null.
			if (cmbPropertyType.SelectedItem != null)
				axpc.PropertyType = (string)cmbPropertyType.SelectedItem;
			axpc.DbType = txtDbType.Text;
			axpc.Area = txtArea.Text;
			axpc.Max = txtMax.Text;
		}
	}
}
