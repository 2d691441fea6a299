/*
 * Defines a three-valued setting enum and the login record BaseForm keeps in session.
 */
using System;

namespace Com.LanviLor.WebControls
{
	public enum SupportFeature
	{
		NotSet = 0,
		Yes = 1,
		No = 2
	}

	public class LoginUser
	{
		public System.Guid ID;
		public string LoginName;
		public string Password;
		public int Purview;
	}
}
