/*
 * Main window of a generator tool: it loads a project model from a .fenledex file and shows it as
 * XML text, a project tree and a drawn class diagram, then generates a code project, a SQL script
 * and documents from that model. All views read one model held in doc. Load builds a model, Open
 * replaces it, and each edit path (settings dialog, tree double-click) rebuilds the views from doc
 * afterwards. xmlpath, set by Open or Save, must be set before a build, which writes everything
 * into folders beside it. The import command runs the SQL view's text, which only a build fills.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;
using Garmenix.Lib;

namespace Garmenix
{
	/// <summary>
	/// Owns the model and every view of it; InitializeComponent wires the menu, picture box, tree
	/// and resize handlers to the methods below.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.TextBox txtViewCode;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabControl tbc;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.PictureBox pbox;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem menuItem13;
		private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.TextBox txtMsg;
		private System.Windows.Forms.TabControl tbList;
		private System.Windows.Forms.TabPage tabPage4;
		private System.Windows.Forms.TreeView treeList;
		private System.Windows.Forms.ImageList treeImageList;
		private System.Windows.Forms.ContextMenu TreeMenu;
		private System.Windows.Forms.MenuItem menuItem15;
		private System.Windows.Forms.MenuItem menuItem16;
		private System.Windows.Forms.MenuItem menuItem17;
		private System.Windows.Forms.MenuItem menuItem18;
		private System.Windows.Forms.TabPage tabPage5;
		private System.Windows.Forms.TextBox txtSql;
		private System.Windows.Forms.MenuItem menuItem19;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// The one model every view reads; it is replaced on Open and handed to the edit dialogs,
		/// after which the views are rebuilt from it.
		/// </summary>
		private GarmenixXmlDocManager doc;
		/// <summary>
		/// Last file chosen in the Open dialog, empty until one is chosen.
		/// </summary>
		private string openFileName="";
		/// <summary>
		/// Empty until Open or Save sets it; the build refuses to run while it is empty, and its
		/// folder becomes the output root.
		/// </summary>
		private string xmlpath="";

		public MainForm()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Container-held components are released only on an explicit Dispose, not from the
			// finalizer path.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 应用程序的主入口点。
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new MainForm());
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem10 = new System.Windows.Forms.MenuItem();
            this.menuItem12 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItem14 = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.menuItem13 = new System.Windows.Forms.MenuItem();
            this.menuItem11 = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.txtViewCode = new System.Windows.Forms.TextBox();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.tbc = new System.Windows.Forms.TabControl();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.pbox = new System.Windows.Forms.PictureBox();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.txtMsg = new System.Windows.Forms.TextBox();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.txtSql = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.treeList = new System.Windows.Forms.TreeView();
            this.tbList = new System.Windows.Forms.TabControl();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.treeImageList = new System.Windows.Forms.ImageList(this.components);
            this.TreeMenu = new System.Windows.Forms.ContextMenu();
            this.menuItem15 = new System.Windows.Forms.MenuItem();
            this.menuItem16 = new System.Windows.Forms.MenuItem();
            this.menuItem17 = new System.Windows.Forms.MenuItem();
            this.menuItem18 = new System.Windows.Forms.MenuItem();
            this.menuItem19 = new System.Windows.Forms.MenuItem();
            this.tbc.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.tbList.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.SuspendLayout();
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "智能持久层配置文件|*.fenledex";
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.menuItem4,
            this.menuItem5,
            this.menuItem6,
            this.menuItem7});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem2,
            this.menuItem10,
            this.menuItem12,
            this.menuItem3});
            this.menuItem1.Text = "文件(&F)";
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 0;
            this.menuItem2.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            this.menuItem2.Text = "打开(&O)";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuItem10
            // 
            this.menuItem10.Index = 1;
            this.menuItem10.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
            this.menuItem10.Text = "保存(&S)";
            this.menuItem10.Click += new System.EventHandler(this.menuItem10_Click);
            // 
            // menuItem12
            // 
            this.menuItem12.Index = 2;
            this.menuItem12.Text = "-";
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 3;
            this.menuItem3.Text = "关闭(&C)";
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 1;
            this.menuItem4.Text = "编辑(&E)";
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 2;
            this.menuItem5.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem14});
            this.menuItem5.Text = "视图(&V)";
            // 
            // menuItem14
            // 
            this.menuItem14.Index = 0;
            this.menuItem14.Text = "输出(&O)";
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 3;
            this.menuItem6.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem9,
            this.menuItem13,
            this.menuItem11,
            this.menuItem19});
            this.menuItem6.Text = "项目(&P)";
            // 
            // menuItem9
            // 
            this.menuItem9.Index = 0;
            this.menuItem9.Text = "设置(&S)";
            this.menuItem9.Click += new System.EventHandler(this.menuItem9_Click);
            // 
            // menuItem13
            // 
            this.menuItem13.Index = 1;
            this.menuItem13.Text = "-";
            // 
            // menuItem11
            // 
            this.menuItem11.Index = 2;
            this.menuItem11.Shortcut = System.Windows.Forms.Shortcut.F5;
            this.menuItem11.Text = "生成(&B)";
            this.menuItem11.Click += new System.EventHandler(this.menuItem11_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 4;
            this.menuItem7.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem8});
            this.menuItem7.Text = "帮助(&H)";
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 0;
            this.menuItem8.Shortcut = System.Windows.Forms.Shortcut.F1;
            this.menuItem8.Text = "关于(&A)";
            this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
            // 
            // txtViewCode
            // 
            this.txtViewCode.Location = new System.Drawing.Point(8, 8);
            this.txtViewCode.Multiline = true;
            this.txtViewCode.Name = "txtViewCode";
            this.txtViewCode.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtViewCode.Size = new System.Drawing.Size(824, 528);
            this.txtViewCode.TabIndex = 2;
            this.txtViewCode.Text = "";
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.Filter = "智能持久层配置文件|*.fenledex";
            // 
            // statusBar1
            // 
            this.statusBar1.Location = new System.Drawing.Point(0, 489);
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.Size = new System.Drawing.Size(872, 16);
            this.statusBar1.TabIndex = 3;
            this.statusBar1.Text = "就绪";
            // 
            // tbc
            // 
            this.tbc.Controls.Add(this.tabPage3);
            this.tbc.Controls.Add(this.tabPage1);
            this.tbc.Controls.Add(this.tabPage2);
            this.tbc.Controls.Add(this.tabPage5);
            this.tbc.Location = new System.Drawing.Point(224, 16);
            this.tbc.Name = "tbc";
            this.tbc.SelectedIndex = 0;
            this.tbc.Size = new System.Drawing.Size(640, 472);
            this.tbc.TabIndex = 4;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.pbox);
            this.tabPage3.Location = new System.Drawing.Point(4, 21);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(632, 447);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "UML视图";
            // 
            // pbox
            // 
            this.pbox.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.pbox.Location = new System.Drawing.Point(8, 8);
            this.pbox.Name = "pbox";
            this.pbox.Size = new System.Drawing.Size(816, 536);
            this.pbox.TabIndex = 0;
            this.pbox.TabStop = false;
            this.pbox.DoubleClick += new System.EventHandler(this.pbox_DoubleClick);
            this.pbox.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.pbox_MouseWheel);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.txtViewCode);
            this.tabPage1.Location = new System.Drawing.Point(4, 21);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(632, 447);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "XML代码视图";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.txtMsg);
            this.tabPage2.Location = new System.Drawing.Point(4, 21);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(632, 447);
            this.tabPage2.TabIndex = 3;
            this.tabPage2.Text = "输出";
            // 
            // txtMsg
            // 
            this.txtMsg.Location = new System.Drawing.Point(8, 8);
            this.txtMsg.Multiline = true;
            this.txtMsg.Name = "txtMsg";
            this.txtMsg.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtMsg.Size = new System.Drawing.Size(616, 432);
            this.txtMsg.TabIndex = 1;
            this.txtMsg.Text = "";
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.txtSql);
            this.tabPage5.Location = new System.Drawing.Point(4, 21);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Size = new System.Drawing.Size(632, 447);
            this.tabPage5.TabIndex = 4;
            this.tabPage5.Text = "Sql视图";
            // 
            // txtSql
            // 
            this.txtSql.Location = new System.Drawing.Point(8, 8);
            this.txtSql.Multiline = true;
            this.txtSql.Name = "txtSql";
            this.txtSql.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtSql.Size = new System.Drawing.Size(616, 432);
            this.txtSql.TabIndex = 2;
            this.txtSql.Text = "";
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(8, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(864, 8);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            // 
            // treeList
            // 
            this.treeList.ImageIndex = -1;
            this.treeList.Location = new System.Drawing.Point(8, 8);
            this.treeList.Name = "treeList";
            this.treeList.SelectedImageIndex = -1;
            this.treeList.Size = new System.Drawing.Size(192, 440);
            this.treeList.TabIndex = 6;
            this.treeList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeList_MouseUp);
            this.treeList.DoubleClick += new System.EventHandler(this.treeList_DoubleClick);
            // 
            // tbList
            // 
            this.tbList.Controls.Add(this.tabPage4);
            this.tbList.Location = new System.Drawing.Point(8, 16);
            this.tbList.Name = "tbList";
            this.tbList.SelectedIndex = 0;
            this.tbList.Size = new System.Drawing.Size(208, 472);
            this.tbList.TabIndex = 7;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.treeList);
            this.tabPage4.Location = new System.Drawing.Point(4, 21);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Size = new System.Drawing.Size(200, 447);
            this.tabPage4.TabIndex = 0;
            this.tabPage4.Text = "项目树";
            // 
            // treeImageList
            // 
            this.treeImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.treeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeImageList.ImageStream")));
            this.treeImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // TreeMenu
            // 
            this.TreeMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem15});
            this.TreeMenu.Popup += new System.EventHandler(this.TreeMenu_Popup);
            // 
            // menuItem15
            // 
            this.menuItem15.Index = 0;
            this.menuItem15.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem16,
            this.menuItem17,
            this.menuItem18});
            this.menuItem15.Text = "";
            // 
            // menuItem16
            // 
            this.menuItem16.Index = 0;
            this.menuItem16.Text = "b";
            // 
            // menuItem17
            // 
            this.menuItem17.Index = 1;
            this.menuItem17.Text = "c";
            // 
            // menuItem18
            // 
            this.menuItem18.Index = 2;
            this.menuItem18.Text = "d";
            // 
            // menuItem19
            // 
            this.menuItem19.Index = 3;
            this.menuItem19.Text = "导入到数据库(&I)";
            this.menuItem19.Click += new System.EventHandler(this.menuItem19_Click);
            // 
            // MainForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(872, 505);
            this.Controls.Add(this.tbList);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.tbc);
            this.Controls.Add(this.statusBar1);
            this.Menu = this.mainMenu;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FENLEDEX--工具包";
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.tbc.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage5.ResumeLayout(false);
            this.tbList.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Recursively copies every file and subdirectory of source into dest, overwriting files
		/// that already exist. A missing source does nothing, and a missing dest is created.
		/// </summary>
		private void CopyDirectory(string source,string dest)
		{
			if(!System.IO.Directory.Exists(source))
				return;
			if(!System.IO.Directory.Exists(dest))
				System.IO.Directory.CreateDirectory(dest);

			//创建文件
			string[] files=System.IO.Directory.GetFiles(source);
			foreach(string f in files)
				System.IO.File.Copy(f,System.IO.Path.Combine(dest,
					System.IO.Path.GetFileName(f)),true);
			//创建子目录
			string[] dirs=System.IO.Directory.GetDirectories(source);
			string dp;
			foreach(string s in dirs)
			{
				// Takes the trailing "\name" part of the subdirectory path, including the leading
				// separator ('/' in Mono's paths), and appends it to dest. A doubled backslash from a dest that already
				// ends in '\' is collapsed, for example "D:\out\" + "\img" becomes "D:\out\img".
				dp=s.Substring(s.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
				dp=dest+dp;
				dp=dp.Replace("\\\\","\\");
				// Recursion follows the directory tree, so a source nested N levels deep gives N
				// nested calls.
				CopyDirectory(s,dp);
			}
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			// A cancelled dialog opens nothing, so the model being edited stays as it is.
			if (openFileDialog1.ShowDialog()!=DialogResult.OK)
				return;
			openFileName=openFileDialog1.FileName;
			// Guards the later steps, which all need a real path to read from.
			if (openFileName=="")
				return;
			xmlpath = openFileDialog1.FileName;
			// The new model replaces the old one outright, so edits to the previous model that
			// were not saved are dropped.
			doc = new GarmenixXmlDocManager(openFileName);
			this.Text="FENLEDEX- 工具包 - "+openFileName;
			// The file is read as GB2312 so the XML view shows the Chinese text correctly. The
			// model object itself is loaded by GarmenixXmlDocManager above.
			System.IO.StreamReader sr=new System.IO.StreamReader(openFileName,System.Text.Encoding.GetEncoding("GB2312"));
			// The XML view shows the file's text exactly as stored, not doc.ToString() as the
			// other refresh paths do.
			txtViewCode.Text =sr.ReadToEnd();
			sr.Close();
			// ShowUml and InitTree both read doc, so they must run after it is reassigned.
			ShowUml();
			this.InitTree();
		}

		private void menuItem9_Click(object sender, System.EventArgs e)
		{
			// The dialog gets the live model, and its result is not checked, so the three views
			// below are rebuilt from doc whichever way it closes.
			UI.AppConfigForm frm=new Garmenix.UI.AppConfigForm(this.doc);
			frm.ShowDialog();
			txtViewCode.Text=this.doc.ToString();
			this.ShowUml();
			this.InitTree();
		}

		private void MainForm_Load(object sender, System.EventArgs e)
		{
			// Gives doc a value before any menu can fire, so the settings, build and tree handlers
			// have a model before a file is opened.
			this.doc = new GarmenixXmlDocManager();
			txtViewCode.Text =this.doc.ToString();
			this.ShowUml();
			this.InitTree();
		}

		/// <summary>
		/// menuItem3_Click 关闭窗体
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		/// <summary>
		/// menuItem8_Click 显示关于信息
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItem8_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("版本：1.0.0.1\n版权：1998 - 2006 示例作者所有\n环境：Microsoft Visual 2003.net","关于");
		}

		private void menuItem10_Click(object sender, System.EventArgs e)
		{
			saveFileDialog1.ShowDialog();
			if (saveFileDialog1.FileName=="")return;
			// Points xmlpath at the saved file so a later build writes its folders beside it.
			xmlpath = saveFileDialog1.FileName;
			this.Text = "C#数据库应用程序--代码生成器 - "+xmlpath;
			this.doc.SaveXmlFile(xmlpath);
		}

		/// <summary>
		/// Sizes follow the form size. Example: a form 880 wide and 545 high gives tab controls 465
		/// high, tbc 880-208-30=642 wide, and inner boxes 627 by 435. The tbc lines must come first
		/// because the inner sizes read tbc's new size.
		/// </summary>
		private void MainForm_Resize(object sender, System.EventArgs e)
		{
			this.tbc.Height = this.Height-80;
			this.tbList.Height=this.Height-80;
			this.tbc.Width= this.Width- this.tbList.Width-30;
			this.treeList.Height= this.Height-80; 
			this.txtViewCode.Width=this.tbc.Width-15;
			this.txtViewCode.Height=this.tbc.Height-30;
			this.txtMsg.Width=this.tbc.Width-15;
			this.txtMsg.Height=this.tbc.Height-30;
			this.pbox.Width=this.tbc.Width-15;
			this.pbox.Height=this.tbc.Height-30;
			this.txtSql.Width=this.tbc.Width-15;
			this.txtSql.Height=this.tbc.Height-30;
			this.groupBox1.Width=this.Width-15;
		}
		//生成应用程序
		private void menuItem11_Click(object sender, System.EventArgs e)
		{
			// Generation writes beside the saved .fenledex file, so it needs a path from Open or Save
			// first.
			if(xmlpath=="")
			{
				MessageBox.Show("没有设置保存路径！","编译错误");
				return;
			}

			// Selects the third page added to tbc, the output page holding txtMsg, where the
			// build's log appears.
			tbc.SelectedIndex = 2;
			string projectPath = System.IO.Path.GetDirectoryName(xmlpath);
			string entityPath=projectPath+"\\Unity\\Entity";
			string logicPath=projectPath+"\\Unity\\Logic";
			string dllPath=projectPath+"\\dll";
			string dbPath=projectPath+"\\Data";
			string docPath=projectPath+"\\项目文档";
			// Makes projectPath the process's current directory, so any relative path used after
			// this resolves inside the project folder.
			System.IO.Directory.SetCurrentDirectory(projectPath);
			// CreateDirectory also makes the missing Unity parent and leaves existing folders
			// alone, so building again into the same folder works.
			System.IO.Directory.CreateDirectory(entityPath);
			System.IO.Directory.CreateDirectory(logicPath);
			System.IO.Directory.CreateDirectory(dllPath);
			System.IO.Directory.CreateDirectory(dbPath);
			System.IO.Directory.CreateDirectory(docPath);
			// The executable's folder, which holds the web template folder and the lib files
			// copied below.
			string path=System.Windows.Forms.Application.ExecutablePath;
			path = System.IO.Path.GetDirectoryName(path);
						
			string projectName=this.doc.AppConfig.AppName;
			string comment=this.doc.AppConfig.Comment;
		
			// prj and db only collect entries during the class loop; they are written by their
			// Save calls after it.
			CodeVisualStudioProject prj=new CodeVisualStudioProject(projectName);
			DataBaseManager db=new DataBaseManager(projectName);
		
			foreach(ApsxmlClassConfig axcc in this.doc.ApsxmlClassConfigs.GetCollection())
			{
                // Each class yields an entity file, a logic file, two project entries and one
                // table.
                GarmenixTemplate.CreatEntityClassFile(axcc);
                this.txtMsg.Text += string.Format("生成类文件{0}\r\n", projectPath + string.Format(@"\Unity\Entity\{0}.cs", axcc.Name));
                GarmenixTemplate.CreatLogicFile(axcc);
                this.txtMsg.Text += string.Format("生成类文件{0}\r\n", projectPath + string.Format(@"\Unity\Logic\{0}.cs", axcc.Name));
                prj.ProjectIncludeFiles.Add(new ProjectIncludeFile(string.Format(@"Entity\{0}.cs", axcc.Name)));
                prj.ProjectIncludeFiles.Add(new ProjectIncludeFile(string.Format(@"Logic\{0}Manager.cs", axcc.Name)));
				BaseTable table=new BaseTable(axcc.Name);
				table.Comment=axcc.Comment;
				foreach(GarmenixXmlPropertyConfig axpc in axcc.GarmenixXmlPropertyConfigs.GetCollection())
				{
					BaseField field=new BaseField(axpc.Name);
					field.Comment=axpc.Comment;
					field.SqlType=axpc.DbType;
					// A property of type System.Class becomes a link column: for example, property
					// Owner with Area "User" becomes column OwnerID, comment suffixed with ID,
					// with FLink set to User.
					if(axpc.PropertyType=="System.Class")
					{
						field.Name=axpc.Name+"ID";
						field.Comment=axpc.Comment+"ID";
						field.FLink=axpc.Area;
					}
					table.BaseFields.Add(field);
				}
				db.BaseTables.Add(table);
			}
            // Runs once after the loop, so all enums land in one file.
            GarmenixTemplate.CreatEnumFile(this.doc);
            this.txtMsg.Text += string.Format("生成枚举文件{0}\r\n", projectPath + @"\Unity\Enums.cs");
            prj.ProjectIncludeFiles.Add(new ProjectIncludeFile("Enums.cs"));
			// The web template folder is copied on every build, overwriting files of the same name
			// in projectPath\web.
			this.CopyDirectory(path+@"\web", projectPath+@"\web");
			// The library files are copied only when absent, and Copy is called without overwrite,
			// so files already in dll are kept.
			if(!System.IO.File.Exists(dllPath+"\\FENLEDEX.Persister.dll"))
			{
				System.IO.File.Copy(path+@"\lib\FENLEDEX.Persister.dll",projectPath+@"\dll\FENLEDEX.Persister.dll",false);
				System.IO.File.Copy(path+@"\lib\FENLEDEX.Persister.xml",projectPath+@"\dll\FENLEDEX.Persister.xml",false);
				this.txtMsg.Text+="复制类文件"+projectPath+@"\dll\FENLEDEX.Persister.dll"+"\r\n";
			}
			if(!System.IO.File.Exists(dllPath+"\\Com.LanviLor.WebControls.dll"))
			{
				System.IO.File.Copy(path+@"\lib\Com.LanviLor.WebControls.dll",projectPath+@"\dll\Com.LanviLor.WebControls.dll",false);
				System.IO.File.Copy(path+@"\lib\Com.LanviLor.WebControls.xml",projectPath+@"\dll\Com.LanviLor.WebControls.xml",false);
				this.txtMsg.Text+="复制类文件"+projectPath+@"\dll\Com.LanviLor.WebControls.dll"+"\r\n";
			}
			// Helper sources are copied only when absent, so changes made to them in the generated
			// project survive a rebuild; the project entry and log line are added every time.
			if(!System.IO.File.Exists(projectPath+@"\Unity\PersisterHelper.cs"))System.IO.File.Copy(path+@"\lib\PersisterHelper.cs",projectPath+@"\Unity\PersisterHelper.cs",false);
			prj.ProjectIncludeFiles.Add(new ProjectIncludeFile(@"PersisterHelper.cs"));
			this.txtMsg.Text+="复制类定义文件"+projectPath+@"\PersisterHelper.cs"+"\r\n";
			if(!System.IO.File.Exists(projectPath+@"\Unity\AssemblyInfo.cs"))System.IO.File.Copy(path+@"\lib\AssemblyInfo.cs",projectPath+@"\Unity\AssemblyInfo.cs",false);
			prj.ProjectIncludeFiles.Add(new ProjectIncludeFile(@"AssemblyInfo.cs"));
			this.txtMsg.Text+="复制类定义文件"+projectPath+@"\AssemblyInfo.cs"+"\r\n";
			// Saved after every include entry above has been added, since later additions would
			// not reach the file.
			prj.Save();
			this.txtMsg.Text+=string.Format("项目生成成功，项目位置：{0}\r\n",projectPath);
			//数据库定义文件
			db.Save();
			// This script text is what the import command later splits and runs.
			this.txtSql.Text=db.ToString();
			this.txtMsg.Text+=string.Format("数据库脚本文件生成成功，位置：{0}\\data\\{1}.sql\r\n",projectPath,projectName);
			//Web项目
			WebProjectManager.SetWebConfig(doc.DbConfig);

			// The web project is built with the class project's GUID, the same one the solution
			// below is given.
			WebProjectManager prjWeb=new WebProjectManager(this.doc.AppConfig.AppName,prj.ProjectGuid);
			foreach(ApsxmlClassConfig axcc in this.doc.ApsxmlClassConfigs.GetCollection())
			{
				// Four entries per class: for class Order these are OrderList.aspx and
				// OrderEdit.aspx as Content items with SubType and DependentUpon cleared, plus
				// OrderList.aspx.cs and OrderEdit.aspx.cs each marked DependentUpon its page.
				ProjectIncludeFile pifItem= new ProjectIncludeFile(axcc.Name+ "List.aspx");
				pifItem.BuildAction="Content";
				pifItem.SubType=null;
				pifItem.DependentUpon=null;
				prjWeb.ProjectIncludeFiles.Add(pifItem);
				pifItem= new ProjectIncludeFile(axcc.Name+ "List.aspx.cs");
				pifItem.DependentUpon=axcc.Name+ "List.aspx";
				prjWeb.ProjectIncludeFiles.Add(pifItem);
				pifItem= new ProjectIncludeFile(axcc.Name+ "Edit.aspx");
				pifItem.BuildAction="Content";
				pifItem.SubType=null;
				pifItem.DependentUpon=null;
				prjWeb.ProjectIncludeFiles.Add(pifItem);
				pifItem= new ProjectIncludeFile(axcc.Name+ "Edit.aspx.cs");
				pifItem.DependentUpon=axcc.Name+ "Edit.aspx";
				prjWeb.ProjectIncludeFiles.Add(pifItem);
			}
			
			prjWeb.Save();
			// These web file steps run after prjWeb.Save and take the whole class collection, not
			// one class at a time.
			WebProjectManager.CreatControlHelperFile(this.doc.ApsxmlClassConfigs);
			WebProjectManager.BuildMenu(this.doc.ApsxmlClassConfigs);
			WebProjectManager.BuildListFile(this.doc.ApsxmlClassConfigs);
			WebProjectManager.BuildEditFile(this.doc.ApsxmlClassConfigs);
			//创建虚拟目录
			WebProjectManager.CreatVirtualDir("localhost",doc.AppConfig.AppName,projectPath + @"\web",doc.AppConfig.AppName+".web.csproj");
			// Ties the two projects together by their GUIDs under the application name.
			WebSolutionManager slnWeb=new WebSolutionManager(prj.ProjectGuid,prjWeb.ProjectGuid,this.doc.AppConfig.AppName);
			slnWeb.Save();
			//生成文档
			//图形文件
			this.pbox.Image.Save((docPath+@"\类图.jpg").Replace('\\',System.IO.Path.DirectorySeparatorChar));
			//数据库表结构文档
			System.Text.StringBuilder sb=new System.Text.StringBuilder();
			// The diagram saved just above is whatever pbox shows now, so a mouse-wheel shrink
			// carries into the image file. The table page built next numbers classes from 1 and
			// columns from 1 within each class.
			sb.Append("<html><body>");
			sb.Append("<div align=center style='FONT-SIZE: 22pt'>数据库表结构</div>");
			sb.Append("\n<br>\n<br>\n<br>\n");
			for(int i=0;i<this.doc.ApsxmlClassConfigs.Count;i++)
			{
				ApsxmlClassConfig c=this.doc.ApsxmlClassConfigs[i];
				string t="<div align=left style='FONT-SIZE: 16pt'>{0} {1}({2})</div>\n<br>\n";
				// The heading reads, for example, "1 Order(orders)" for the first class.
				sb.Append(string.Format(t,i+1,c.Name,c.Comment));
				sb.Append("<table width=100% cellpadding=2 style='FONT-SIZE: 9pt' cellspacing=2 bgcolor=#0>\n");
				sb.Append("<tr bgcolor=#ffffff>\n");
				sb.Append("<td>序号</td>\n");
				sb.Append("<td>列名</td>\n");
				sb.Append("<td>数据类型</td>\n");
				sb.Append("<td>长度</td>\n");
				sb.Append("<td>小数位</td>\n");
				sb.Append("<td>主键</td>\n");
				sb.Append("<td>外键</td>\n");
				sb.Append("<td>允许空</td>\n");
				sb.Append("<td>默认值</td>\n");
				sb.Append("<td>说明</td>\n");
				sb.Append("</tr>\n");
				int j=0;
				foreach(GarmenixXmlPropertyConfig p in  c.GarmenixXmlPropertyConfigs.GetCollection())
				{
					j++;
					sb.Append("<tr bgcolor=#ffffff>\n");
					sb.Append(string.Format("<td>{0}</td>\n",j));//编号
					sb.Append(string.Format("<td>{0}</td>\n",p.Name));//列名
					sb.Append(string.Format("<td>{0}</td>\n",p.DbType));//数据类型
					sb.Append(string.Format("<td>{0}</td>\n",p.Max));//长度
					sb.Append(string.Format("<td></td>\n"));//小数位
					// Only a property named exactly "ID" is marked as the key; the match is
					// case-sensitive.
					sb.Append(string.Format("<td>{0}</td>\n",(p.Name=="ID")?"Y":"N"));//主键
					sb.Append(string.Format("<td></td>\n"));//外键
					// As in the SQL script, every column but the primary key allows null.
					sb.Append(string.Format("<td>{0}</td>\n",(p.Name=="ID")?"N":"Y"));//允许空
					sb.Append(string.Format("<td></td>\n"));//默认值
					sb.Append(string.Format("<td>{0}</td>\n",p.Comment));//说明
					sb.Append("</tr>\n");
				}
				sb.Append("</table>");
				sb.Append("<br>\n");//表间的距离
			}
			sb.Append("</body>\n</html>");
			// The content is HTML despite the .doc name, written in GB2312 like the file Open
			// reads, and any earlier file of that name is overwritten.
			System.IO.StreamWriter sw=new System.IO.StreamWriter(docPath+@"\数据库表结构.doc",false,System.Text.Encoding.GetEncoding("GB2312"));
			sw.Write(sb.ToString());
			sw.Close();
		}

		/// <summary>
		/// Places each enum box, then each class box, at random spots on a fixed 1024x768 chart,
		/// retrying to avoid boxes already placed, then draws link lines between class properties
		/// and the boxes they name. The picture box's own position and size bound the spots tried.
		/// </summary>
		private void ShowUml()
		{
			// A fresh Random on each call gives a new layout every time; a double-click on the
			// picture redraws.
			Random r=new Random();
			ArrayList list=new ArrayList();
			GarmenixChart ch=new GarmenixChart(1024,768);
			foreach(ApsxmlEnumConfig axec in this.doc.GarmenixEnumConfigs.GetCollection())
			{
				string text="enumeration : "+axec.Name+"("+axec.Comment+")";
				int w=220,h=14;
				int xa=0,ya=0;
				int c=100;
				bool rst=false;
				// Estimated height is one 14-pixel row for the title plus one per member, for
				// example 3 members give 56.
				int height=h*(axec.GarmenixXmlEnumMemberConfigs.Count+1);
				// With c starting at 100 the loop tries at most 99 spots; a free spot sets c to 0
				// to end it, and if none is free the last spot tried is used even though it
				// overlaps.
				while(c-->1)
				{
					rst=false;
					// A picture box smaller than the box leaves one position, its top left corner.
					xa=r.Next(this.pbox.Left,Math.Max(this.pbox.Left,this.pbox.Left+this.pbox.Width-w));
					ya=r.Next(this.pbox.Top,Math.Max(this.pbox.Top,this.pbox.Top+this.pbox.Height-w));
					foreach(ClassRect axr in list) 
						rst=(rst || axr.InThisRect(xa,ya,w,height));
					if (!rst) c=0;
				}
				// The first rectangle frames only the title row; the member rows are framed again
				// below once h has grown.
				ch.DrawRect(xa,ya,w,h);
				ch.DrawString(text,xa+30,ya);
				ClassRect a=new ClassRect();
				a.Name=axec.Name;
				a.x=xa;a.y=ya;a.width=w;
				//画成员
				foreach(GarmenixXmlEnumMemberConfig axemc in axec.GarmenixXmlEnumMemberConfigs.GetCollection())
				{
					string member="+{0}({1})";
					member=string.Format(member,axemc.Name,axemc.Comment);
					ch.DrawString(member,xa+3,ya+h);
					h+=14;
				}
				ch.DrawRect(xa,ya,w,h);
				// Equals h here, for example 56 for three members, since a.y is ya.
				a.height=ya+h-a.y;
				list.Add(a);
			}
			foreach(ApsxmlClassConfig axcc in this.doc.ApsxmlClassConfigs.GetCollection())
			{
				string text=axcc.Name+"("+axcc.Comment+")";
				int w=220,h=14;
				int xa=0,ya=0;
				int c=1000;
				bool rst=false;
				// The estimate counts the title, each property and the seven method rows drawn
				// below, for example 2 properties give 14*(2+8)=140.
				int height = h*(axcc.GarmenixXmlPropertyConfigs.Count+8);
				while(c-->1)
				{
					rst=false;
					xa=r.Next(this.pbox.Left,Math.Max(this.pbox.Left,this.pbox.Left+this.pbox.Width-w));
					ya=r.Next(this.pbox.Top,Math.Max(this.pbox.Top,this.pbox.Top+this.pbox.Height-w));
					foreach(ClassRect axr in list) 
						rst=rst || axr.InThisRect(xa,ya,w,height);
					if (!rst) c=0;
				}
				ch.DrawRect(xa,ya,w,h);
				ch.DrawString(text,xa+30,ya);
				ClassRect a=new ClassRect();
				a.Name=axcc.Name;
				a.x=xa;
				a.y=ya;
				a.width=w;
				//画成员
				foreach(GarmenixXmlPropertyConfig axpc in axcc.GarmenixXmlPropertyConfigs.GetCollection())
				{
					string member="+{0}({1}):{2}";
					member=string.Format(member,axpc.Name,axpc.Comment,axpc.PropertyType);
					// Class and enum properties record a link starting at this property's row,
					// using ya+h before h grows, so the line later leaves from that row.
					if(axpc.PropertyType=="System.Class" || axpc.PropertyType=="System.Enum" )
					{
						//记录相关类
						EntityContact ec= new EntityContact();
						ec.ContactName=axpc.Area;
						ec.x=xa;ec.y=ya+h;ec.w=w;
						a.EntityContacts.Add(ec);
					}
					ch.DrawString(member,xa+3,ya+h);
					h+=14;
				}
				ch.DrawRect(xa,ya,w,h);
				
				//业务方法
				ya=ya+h;//开始进行新方法的画图
				// The method list is a second box starting just below the property box; its seven
				// rows make h 98.
				h=0;
				ch.DrawString("+ GetByID(Guid ID):"+axcc.Name,xa+3,ya+h);
				h+=14;
				ch.DrawString("+ GetobjectbyID(Guid ID):object",xa+3,ya+h);
				h+=14;
				ch.DrawString("+ GetALL():Arraylist",xa+3,ya+h);
				h+=14;
				ch.DrawString("+ Find(string sql):ArrayList",xa+3,ya+h);
				h+=14;
				ch.DrawString(string.Format("+ Add({0} o):void",axcc.Name),xa+3,ya+h);
				h+=14;
				ch.DrawString(string.Format("+ Delete({0} o):void",axcc.Name),xa+3,ya+h);
				h+=14;
				ch.DrawString(string.Format("+ Update({0} o):void",axcc.Name),xa+3,ya+h);
				h+=14;
				//框
				ch.DrawRect(xa,ya,w,h);
				// Spans title, properties and methods: with 2 properties, the property box is 42
				// high, ya moves down 42, and 42+98 gives 140, matching the estimate.
				a.height=ya+h-a.y;
				list.Add(a);
			}
			//画联系
			foreach(ClassRect a in list)
			{
				// Every box whose Name equals the link's ContactName gets a line, and a name with
				// no box draws nothing.
				foreach(EntityContact c in a.EntityContacts)
				{
					foreach(ClassRect b in list)
					{
						if (a.Equals(b)) continue;
						if(b.Name==c.ContactName)
						{
							// A target to the right is reached from the row's right edge, for
							// example from x 100+220=320 to x 500, with the arrow mark at its top
							// left; otherwise the line leaves the row's left edge for the target's
							// top right.
							if(b.x>a.x)
							{
								ch.DrawLine(c.x+c.w,c.y+5,b.x,b.y);
								ch.DrawString("＞",b.x-7,b.y-7);
							}
							else
							{
								ch.DrawLine(c.x,c.y+5,b.x+b.width,b.y);
								ch.DrawString("＜",b.x+b.width-7,b.y-7);
							}
						}
					}
				}
			}
			// Replaces the shown image, so any mouse-wheel shrink is reset.
			this.pbox.Image=ch.bm;
		}

		private void pbox_DoubleClick(object sender, System.EventArgs e)
		{
			this.ShowUml();
		}

		private void pbox_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Wired to MouseWheel, whose Delta is 120 a notch: each notch turned away from the user
			// shrinks the image to 75% of its size, for example 1024x768 becomes 768x576.
			for(int i=0;i<e.Delta/SystemInformation.MouseWheelScrollDelta;i++)
			{
 				// Each pass shrinks the current image again, so two notches give 1024 to 768 to
 				// 576 wide; a negative Delta makes no passes.
 				int w=this.pbox.Image.Width*75/100;
 				int h=this.pbox.Image.Height*75/100;
				pbox.Image=pbox.Image.GetThumbnailImage(w,h,new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailAbort),System.IntPtr.Zero);
			}
		}
		/// <summary>
		/// Supplies the abort delegate that GetThumbnailImage requires.
		/// </summary>
		bool ThumbnailAbort()
		{
			return true;
		}

		/// <summary>
		/// Rebuilds the whole tree from doc: a root for the app settings, then each class, then
		/// each enum, each with its children. Image 0 marks the root, 1 a class, 2 an enum and 3 a
		/// property or enum member. Each node's Tag holds the model object that the double-click
		/// handler dispatches on.
		/// </summary>
		private void InitTree()
		{//初始化树结构
			treeList.Nodes.Clear();
			this.treeList.ImageList=this.treeImageList;
			System.Windows.Forms.TreeNode rootNode=new System.Windows.Forms.TreeNode();
			treeList.Nodes.Add(rootNode);
			this.InitTreeRoot(this.doc,rootNode);
			foreach(ApsxmlClassConfig axmlcc in this.doc.ApsxmlClassConfigs.GetCollection())
			{
				System.Windows.Forms.TreeNode newNode = new System.Windows.Forms.TreeNode();
				rootNode.Nodes.Add(newNode);
				InitTreeClassNode(axmlcc,newNode);
			}
			foreach(ApsxmlEnumConfig axmlec in this.doc.GarmenixEnumConfigs.GetCollection())
			{
				System.Windows.Forms.TreeNode newNode = new System.Windows.Forms.TreeNode();
				rootNode.Nodes.Add(newNode);
				InitTreeEnumNode(axmlec,newNode);
			}
		}
		private void InitTreeRoot(GarmenixXmlDocManager axdm,System.Windows.Forms.TreeNode rootNode)
		{
			// Text and Tag come from the form's doc field.
			rootNode.Text = doc.AppConfig.AppName;
			rootNode.Tag=doc.AppConfig;
			rootNode.ImageIndex=0;
			rootNode.SelectedImageIndex=0;
		}
		private void  InitTreeClassNode(ApsxmlClassConfig axcc,System.Windows.Forms.TreeNode node)
		{
			node.Text=axcc.Name;
			node.ImageIndex=1;
			node.SelectedImageIndex=1;
			node.Tag=axcc;
			// Clearing first lets this run again on an existing node after an edit, replacing its
			// children instead of adding duplicates.
			node.Nodes.Clear();
			foreach(GarmenixXmlPropertyConfig axpc in axcc.GarmenixXmlPropertyConfigs.GetCollection())
			{
				System.Windows.Forms.TreeNode newNode=new System.Windows.Forms.TreeNode();
				node.Nodes.Add(newNode);
				InitTreePropertyNode(axpc,newNode);
			}
		}
		private void InitTreePropertyNode(GarmenixXmlPropertyConfig axpc,System.Windows.Forms.TreeNode node)
		{
			node.Text=axpc.Name;
			node.ImageIndex=3;
			node.SelectedImageIndex=3;
			node.Tag=axpc;
		}
		private void InitTreeEnumNode(ApsxmlEnumConfig axec,System.Windows.Forms.TreeNode node)
		{
			node.Text=axec.Name;
			node.ImageIndex=2;
			node.SelectedImageIndex=2;
			node.Tag=axec;
			// Cleared for the same reason as class nodes, so re-running after an edit leaves no
			// duplicate members.
			node.Nodes.Clear();
			foreach(GarmenixXmlEnumMemberConfig axemc in axec.GarmenixXmlEnumMemberConfigs.GetCollection())
			{
				System.Windows.Forms.TreeNode newNode=new System.Windows.Forms.TreeNode();
				node.Nodes.Add(newNode);
				InitTreeEnumMemberNode(axemc,newNode);
			}
		}
		private void InitTreeEnumMemberNode(GarmenixXmlEnumMemberConfig axemc,System.Windows.Forms.TreeNode node)
		{
			node.Text=axemc.Name;
			node.ImageIndex=3;
			node.SelectedImageIndex=3;
			node.Tag=axemc;
		}
		private void treeList_DoubleClick(object sender, System.EventArgs e)
		{
			if(this.treeList.SelectedNode!=null)
			{
				// Dispatch is on the Tag's runtime type name as a string, so renaming one of these
				// classes sends its nodes to the default case and opens no dialog.
				switch(this.treeList.SelectedNode.Tag.GetType().Name)
				{
					case "GarmenixXmlAppConfig":
						// The settings dialog takes the whole model, and the whole tree is rebuilt
						// afterwards; the other cases rebuild only the selected node.
						UI.AppConfigForm axcf=new UI.AppConfigForm(this.doc);
						axcf.ShowDialog();
						this.InitTree();
						break;
					case "ApsxmlEnumConfig":
						UI.AppEnumForm axef=new UI.AppEnumForm((ApsxmlEnumConfig)this.treeList.SelectedNode.Tag);
						axef.ShowDialog();
						this.InitTreeEnumNode((ApsxmlEnumConfig)this.treeList.SelectedNode.Tag,this.treeList.SelectedNode);
						break;
					case "ApsxmlClassConfig":
						UI.AppClassForm axccf= new UI.AppClassForm((ApsxmlClassConfig)this.treeList.SelectedNode.Tag);
						axccf.ShowDialog ();
						this.InitTreeClassNode((ApsxmlClassConfig)this.treeList.SelectedNode.Tag,this.treeList.SelectedNode);
						break;
					case "GarmenixXmlEnumMemberConfig":
						UI.EnumMemberForm emf=new Garmenix.UI.EnumMemberForm((GarmenixXmlEnumMemberConfig)this.treeList.SelectedNode.Tag);
						emf.ShowDialog();
						this.InitTreeEnumMemberNode((GarmenixXmlEnumMemberConfig)this.treeList.SelectedNode.Tag,this.treeList.SelectedNode);
						break;
					case "GarmenixXmlPropertyConfig":
						UI.ClassPropertyForm cpf=new Garmenix.UI.ClassPropertyForm((GarmenixXmlPropertyConfig)this.treeList.SelectedNode.Tag);
						cpf.ShowDialog();
						this.InitTreePropertyNode((GarmenixXmlPropertyConfig)this.treeList.SelectedNode.Tag,this.treeList.SelectedNode);
						break;
					default:
						break;
				}
				// Runs for every selected node, including unmatched types, so the XML text and
				// diagram always follow the model after a double-click.
				this.txtViewCode.Text=this.doc.ToString();
				this.ShowUml();
			}
		}

		private void TreeMenu_Popup(object sender, System.EventArgs e)
		{

		}

		private void treeList_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void menuItem19_Click(object sender, System.EventArgs e)
		{
			//执行当前sql语句(导入数据库)
			// The server and login come from ImportConnStr in Garmenix's own config file; {0} is the database.
			string connectionStr=System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None).AppSettings.Settings["ImportConnStr"].Value;
			// Lines reading "Go" split the script and other line breaks become spaces:
			// "A\r\nGo\r\nB" becomes "A\r\n#B", then "A #B", which splits into "A " and "B". The
			// match is case-sensitive, so "GO" does not split.
			string sql=this.txtSql.Text.Replace("Go\r\n","#").Replace("\r\n"," ");
			string[] sqls=sql.Split('#');
			// The first piece runs against master, with "master" filling {0}, so it can create the
			// database that the later pieces run in.
			SqlConnection myCon=new SqlConnection(string.Format(connectionStr,"master"));
			myCon.Open();
			SqlCommand comm=new SqlCommand(sqls[0],myCon);
			try
			{
				comm.ExecuteNonQuery();
				myCon.Close();
			}
			catch(System.Data.SqlClient.SqlException e1)
			{
				// On a SQL error the message is shown and the remaining pieces are skipped; pieces
				// already run stay applied.
				MessageBox.Show(e1.Message);
				myCon.Close();
				return;
			}
			// The later pieces run in the database named by the model's DbConfig.
			myCon=new SqlConnection(string.Format(connectionStr,doc.DbConfig.DbName));
			myCon.Open();
			// Pieces run in script order, starting after the one already run on master.
			for(int i=1;i<sqls.Length;i++)
			{
				comm=new SqlCommand(sqls[i],myCon);
				try
				{
					comm.ExecuteNonQuery();
				}
				catch(System.Data.SqlClient.SqlException e1)
				{
					MessageBox.Show(e1.Message);
					myCon.Close();
					return;
				}
			}
			myCon.Close();
		}
	}
}
