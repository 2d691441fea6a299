/*
 * A Hashtable that maps names to virtual directory objects; Find casts the stored value, so a name
 * that is not present gives null.
 */
using System.Windows.Forms; //引用所有要用的类
using System.DirectoryServices; //引用所有要用的类
using System.Collections; //引用所有要用的类
using System.Xml;  //引用所有要用的类

namespace CreateWebDir {
	//配置文件类。
	public class VirtualDirectories : Hashtable {
		//构造函数


		public VirtualDirectories() {
		}

		//找到指定的虚拟目录对象
		public  VirtualDirectory Find(string strName)
		{
			return (VirtualDirectory)this[strName];
		}
	}

}
