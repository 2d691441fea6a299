using System;
using System.ComponentModel;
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
		/// The server-side check always passes. All checking is done by the client script named
		/// below, so the browser is the only place CheckType and ValidateChars are applied.
		/// </summary>
		protected override bool EvaluateIsValid()
		{
			return true;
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
