using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace Com.LanviLor.WebControls.Validator
{
	/// <summary>
	/// Validator 的摘要说明。
	/// </summary>
	/// 
	public class ConfineValidator : BaseValidator
	{
		#region 定义变量
		private string _checkType = "";
		private string resourceDirectory = "/webctrl_client/1_1/"; // 资源文件位置    
		private string _ValidateChars = "";
		#endregion
		#region 定义属性
		/// <summary>
		/// 验证类型
		/// </summary>
		[Category(""),
		DefaultValue(""),
		Browsable(true),
		Description("验证类型")]
		public string CheckType
		{
			get
			{
				return _checkType;
			}
			set
			{
				this._checkType = value;
			}
		}
		/// <summary>
		/// 资源文件位置
		/// </summary>
		[Category(""),
		DefaultValue(""),
		Browsable(true),
		Description("资源文件位置")]
		public string ResourceDirectory
		{
			get
			{
				return resourceDirectory;
			}
			set
			{
				resourceDirectory = value;
			}
		}
		/// <summary>
		/// 不允许输入的非法字符列表
		/// </summary>
		[Category(""),
		DefaultValue(""),
		Browsable(true),
		Description("不允许输入的非法字符列表")]
		public string ValidateChars
		{
			get
			{
				return _ValidateChars;
			}
			set
			{
				_ValidateChars = value;
			}
		}
		#endregion
		#region 定义方法
		/// <summary>
		/// The server applies CheckType and ValidateChars as the client script named below does, for
		/// a post that the browser did not check: "String|Int|Float,<min>,<max>", the bounds of
		/// String being its length, of Int and Float their value, an empty bound no bound.
		/// </summary>
		protected override bool EvaluateIsValid()
		{
			string value = GetControlValidationValue(ControlToValidate) ?? "";
			string[] type = CheckType.Split(',');
			bool ok = value.IndexOfAny(ValidateChars.ToCharArray()) < 0;
			double n = value.Length, bound;
			if (type[0] == "Int" || type[0] == "Float")
			{
				ok = ok && Regex.IsMatch(value, type[0] == "Int" ? @"^[-+]?\d+$" : @"^[-+]?(\d+\.?\d*|\.\d+)$", RegexOptions.ECMAScript);
				double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out n);
			}
			if (type.Length > 1 && double.TryParse(type[1], NumberStyles.Float, CultureInfo.InvariantCulture, out bound) && n < bound)
				ok = false;
			if (type.Length > 2 && double.TryParse(type[2], NumberStyles.Float, CultureInfo.InvariantCulture, out bound) && n > bound)
				ok = false;
			return ok;
		}
		/// <summary>
		/// The script block is registered under a fixed key, so several validators on one page
		/// include validator.js only once.
		/// </summary>
		protected override void OnPreRender(System.EventArgs e)
		{
			// 注册脚本
			if (!this.Page.IsClientScriptBlockRegistered("ValidatorControlScript"))
			this.Page.RegisterClientScriptBlock("ValidatorControlScript",string.Format("<script language=\"javascript\" src=\"{0}validator.js\"></script>",this.ResourceDirectory));					   
			base.OnPreRender(e);
		}
		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			// 添加属性来呈现
			base.Attributes.Add("CheckType", this.CheckType);
			// The ASP.NET client validation framework calls the function named in the
			// "evaluationfunction" expando, a script property of the element. It must exist in
			// validator.js, which reads CheckType and ValidateChars from these attributes.
			Page.ClientScript.RegisterExpandoAttribute(ClientID, "evaluationfunction", "ConfineValidatorEvaluateIsValid");
			base.Attributes.Add("ValidateChars", ValidateChars);
			base.AddAttributesToRender(writer);
		}
		#endregion
	}
}
