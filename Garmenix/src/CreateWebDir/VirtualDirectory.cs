/*
 * Holds one virtual directory's name, physical path and user details, set by the constructor.
 */
namespace CreateWebDir {
	//虚拟目录：名称、物理路径和访问用户(用户名、密码)
	public class VirtualDirectory {
		public string Name;
		public string Path;
		public string[] UserInfo;

		public VirtualDirectory(string strName, string strPath, string[] userInfo) {
			Name = strName;
			Path = strPath;
			UserInfo = userInfo;
		}
	}
}
