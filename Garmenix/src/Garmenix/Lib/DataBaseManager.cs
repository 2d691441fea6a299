/*
 * Builds the text of a SQL Server script for one project and saves it to disk. Callers fill
 * BaseTables with BaseTable objects, and each table holds its BaseFields. ToString starts with the
 * CREATE DATABASE header. It then adds a CREATE TABLE and the description properties for each
 * table, and finally the foreign keys of all tables, so every constraint comes after every CREATE
 * TABLE in the script. Save writes that text to Data\<project>.sql under the current directory.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace Garmenix.Lib
{
	/// <summary>
	/// DataBaseManager 的摘要说明。
	/// </summary>
	public class DataBaseManager
	{
		/// <summary>
		/// Used both as the database name and as the prefix of its file names.
		/// </summary>
		private string ProjectName;
		public BaseTableCollection BaseTables;
		public DataBaseManager(string projectName)
		{
			ProjectName = projectName;
			this.CreatDataBaseFile();
			BaseTables = new BaseTableCollection();
		}	

		private string CreatDataBaseFile()
		{
			// Placeholders {0}, {1}, {3} and {5} all get the project name. For example, "Shop"
			// gives logical names Shop_data and Shop_log and the file <cwd>\data\Shop_data.mdf.
			string sqlstring = "CREATE DATABASE {0} \r\n";
			sqlstring += " ON PRIMARY(name={1}_data, filename = '{2}', size=3,\tmaxsize=5, filegrowth=10%) \r\n";
			sqlstring += " log on(name={3}_log, filename='{4}',size=3,maxsize=20,filegrowth=1) \r\n\r\n";
			// GO splits the script into batches, so USE runs only after the CREATE DATABASE batch.
			sqlstring += "Go\r\nUSE [{5}] \r\n\r\n";
			string dataFileName = System.IO.Directory.GetCurrentDirectory()+string.Format("\\data\\{0}_data.mdf",ProjectName);
			string logFileName = System.IO.Directory.GetCurrentDirectory()+string.Format("\\data\\{0}_log.ldf",ProjectName);
			return String.Format(sqlstring,ProjectName,ProjectName,dataFileName,ProjectName,logFileName,ProjectName);
		}

		private string CreatAssociated(BaseTable table)
		{			
			System.Text.StringBuilder builder = new StringBuilder();
			string sqlstring;
			foreach(BaseField field in  table.BaseFields.GetCollection())
			{
				// Only fields with FLink set get a constraint. The referenced column is always
				// [ID] of the linked table. For example, table Order, field CustomerID and FLink
				// Customer give the constraint FK_Order_CustomerID_Customer.
				if (field.FLink != null)
				{
					sqlstring = "Go\r\nALTER TABLE [{0}]  WITH NOCHECK ADD\r\n\tCONSTRAINT [FK_{1}_{2}_{3}] FOREIGN KEY (\t[{4}]\t)\r\n";
					sqlstring += "\tREFERENCES [dbo].[{5}] (\t[ID]\t)\r\n\r\n";
					sqlstring = string.Format(sqlstring,
						table.Name,table.Name,
						field.Name,field.FLink,
						field.Name,field.FLink);
					builder.Append(sqlstring);
				}
				
			}
			return builder.ToString();
		}

		private string CreatDbComment(BaseTable table)
		{
			// Stores each description as an MS_Description extended property, once for the table
			// and once for every column, each in its own GO batch.
			string TableComment = "EXECUTE sp_addextendedproperty N'MS_Description', N'{0}', N'user', N'dbo', N'table', N'{1}', NULL, NULL";
			string FieldComment = "EXECUTE sp_addextendedproperty N'MS_Description', N'{0}', N'user', N'dbo', N'table', N'{1}', N'column', N'{2}' ";

			System.Text.StringBuilder builder = new StringBuilder("\r\n");
			builder.Append("Go\r\n");
			builder.Append(string.Format(TableComment,table.Comment,table.Name));
			foreach(BaseField field in  table.BaseFields.GetCollection())
			{
				builder.Append("\r\nGo\r\n");
				builder.Append(string.Format(FieldComment,field.Comment,table.Name,field.Name));
			}
			builder.Append("\r\n");
			return builder.ToString();
		}
		private string CreatDataBaseTable(BaseTable table)
		{
			string ColumnString;
			string TableString ;
			
			string Create_Table = "Go\r\nCREATE TABLE [{0}] (\r\n{1}) ON [PRIMARY]\r\n\r\n";
			System.Text.StringBuilder builder = new StringBuilder();
			int count = 0;
			foreach(BaseField field in  table.BaseFields.GetCollection())
			{
				// A field named id, in any letter case, becomes the primary key column and gets no
				// NULL or NOT NULL clause.
				if (field.Name.ToLower() == "id")
				{
					ColumnString = "[{0}] {1} CONSTRAINT PKey_{2}_{3} PRIMARY KEY {4}\r\n";
					// ++count reaches the field count only on the last field, so that column gets
					// no trailing comma. With three fields, commas follow only the first two.
					ColumnString = string.Format(ColumnString,field.Name,field.SqlType,table.Name,field.Name,(++count == table.BaseFields.GetCollection().Count?"":","));
					builder.Append(ColumnString);
				}
				else
				{
					// The column text is name, type, Other, then NULL when isNull is true or NOT
					// NULL when it is false.
					TableString = " [{0}] {1} {2} {3} NULL{4}\r\n";
					TableString = string.Format(TableString,
						field.Name,field.SqlType,
						field.Other,field.isNull?"":"NOT",
						(++count == table.BaseFields.GetCollection().Count?"":","));
					builder.Append(TableString);
				}				
			}
			return  string.Format(Create_Table,table.Name,builder.ToString());
		}

		/// <summary>
		/// Foreign keys are added in a second pass, after every table, so each constraint follows
		/// every CREATE TABLE in the script.
		/// </summary>
		public override string ToString()
		{
			string sqldata = this.CreatDataBaseFile();
			foreach(BaseTable table in this.BaseTables.GetCollection())
			{
				sqldata += this.CreatDataBaseTable(table);
				sqldata += this.CreatDbComment(table);
			}
			foreach(BaseTable table in this.BaseTables.GetCollection())
				sqldata += this.CreatAssociated(table);
			return sqldata;
		}

		public bool Save()
		{
			//获得数据库文件的路径和名称
			//1.\\Data\\XXX.sql

			string m_fpath = string.Format("{0}\\Data\\{1}.sql",System.IO.Directory.GetCurrentDirectory(),ProjectName);		
			// Overwrites any existing file. The Data folder must already exist, or StreamWriter
			// throws before anything is written.
			StreamWriter writer = new StreamWriter(m_fpath,false,System.Text.Encoding.Unicode);
			writer.Write(this.ToString());
			writer.Close();	
			// Returns true when the write completes; failures surface as exceptions instead.
			return true;
		}
	}


	/// <summary>
	/// 数据整合表
	/// </summary>
	public class BaseTable
	{
		public string Name;
		public string Comment;
		public BaseFieldCollection BaseFields;
		public BaseTable(string name)
		{
			Name = name;
			BaseFields = new BaseFieldCollection();
		}
	}

	/// <summary>
	/// A thin typed wrapper over an ArrayList. GetCollection hands out the live list, so changes
	/// made through it change the collection.
	/// </summary>
	public class BaseTableCollection
	{
		private ArrayList _BaseTableCollection = new ArrayList();
		public void Add(BaseTable table)
		{
			this._BaseTableCollection.Add(table);
		}
		public void Clear()
		{
			this._BaseTableCollection.Clear();
		}
		public int Count
		{
			get{return this._BaseTableCollection.Count;}			 
		}
		public BaseTable this[int index]
		{
			get{return (BaseTable)this._BaseTableCollection[index];}	
			set {this._BaseTableCollection[index] = value;}
		}
		public ArrayList GetCollection()
		{
			return this._BaseTableCollection;
		}
	}

	public class BaseField
	{
		public string Name; //字段名
		public string SqlType;
		public string FLink;
		public bool isNull;
		public string Other;
		public string Comment;
		/// <summary>
		/// Defaults to a nullable nvarchar(50) column with an empty Other. FLink and Comment stay
		/// null, and a null FLink means no foreign key.
		/// </summary>
		public BaseField(string name)
		{
			Name = name;
			SqlType = "nvarchar(50)";
			isNull = true;
			Other = "";
		}
	}

	public class BaseFieldCollection
	{
		private ArrayList _BaseFieldCollection = new ArrayList();
		public void Add(BaseField field)
		{
			this._BaseFieldCollection.Add(field);
		}
		public void Clear()
		{
			this._BaseFieldCollection.Clear();
		}
		public int Count
		{
			get{return this._BaseFieldCollection.Count;}			 
		}
		public BaseField this[int index]
		{
			get{return (BaseField)this._BaseFieldCollection[index];}	
			set {this._BaseFieldCollection[index] = value;}
		}
		public ArrayList GetCollection()
		{
			return this._BaseFieldCollection;
		}
	}
}
