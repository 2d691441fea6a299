using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace FENLEDEX.Persister.Data
{
	/// <summary>
	/// 数据库操作类，根据配置文件的类型确定返回什么类型的数据库。当前支持SQLSERVER和ORACLE抽象连接类。
	/// </summary>
	/// <remarks>
	///	代码实现可参考开源组件InDot.Data.DAAB4.OLD，此编译的类库组织得更合理，且易于扩充。
	///	SqlHelper主要负责处理错误统一，连接服务器的参数设置，缓存，连接的关闭等。
	/// </remarks>
	public abstract class DbOperate
	{

		/// <summary>
		/// Copied from the static value once per instance; StrCon reads and writes the static field
		/// instead, so a set through StrCon changes it for every instance.
		/// </summary>
		private string strConn = _strConn;
		protected DbOperate()
		{
		}
		/// <summary>
		/// Both settings are read once when the type is first used, so changing the config later
		/// has no effect in a running process.
		/// </summary>
		static string _strConn=ConfigurationSettings.AppSettings["ConnStrBase"];
		/// <summary>
		/// A missing DataBaseType entry makes ToUpper fail here, which surfaces as a type
		/// initializer error on first use.
		/// </summary>
		static string _strDBType=ConfigurationSettings.AppSettings["DataBaseType"].ToUpper();

		public string StrCon
		{
			get{return _strConn;}
			set{_strConn=value;}
		}
		// 数据库操作参数符号前导标志
		public abstract string NamedPrefix{get;}

		public abstract DataBaseType DbType{get;}
		#region 创建IDbConnction

		public abstract IDbConnection GetConnection();
		#endregion
		#region 创建IDbCommand
		/// <summary>
		/// 创建IDbCommand对象
		/// </summary>
		public abstract IDbCommand GetCommand();
		/// <summary>
		/// QL需要提用给存储存储过程动态创建参数
		/// </summary>
		public abstract IDbCommand ReflectCommand(IDbCommand command);
		#endregion
		#region IDbDataAdapter
		public abstract IDbDataAdapter GetDataAdapter();
		#endregion

		#region IDataParameter
		public abstract IDataParameter GetParameter();
		public abstract IDataParameter[] GetParameters(int count);
		#endregion
		#region IDbTransaction
		/// <summary>
		/// 打开一个新连接并开始事务
		/// </summary>
		public abstract IDbTransaction GetDbTransaction();
		#endregion
		#region 数据库操作单利类
		/// <summary>
		/// One shared instance for the process; it is created lazily without a lock.
		/// </summary>
		private static DbOperate _DbOperate = null;
		// 工厂方法单件
		public static DbOperate Instance
		{
			get
			{
				if (_DbOperate == null){
					// An unknown type name falls back to SQL Server.
					switch(_strDBType.ToUpper()){
						case "SQLSERVER":
							_DbOperate = new SqlServerDbOperate();
							break;
						case "ODBC":
							_DbOperate = new OdbcDbOperate();
							break;
						case "OLEDB":
							_DbOperate = new OleDbOperate();
							break;
						case "ORACLE":
							_DbOperate = new OracleDbOperate();
							break;						
						default:
							_DbOperate = new SqlServerDbOperate();
							break;
					}
				}
					return _DbOperate;
			}
		}
		#endregion
		#region 参数编码
		
		/// <summary>
		/// Null or empty values become DBNull by default.
		/// </summary>
		public IDataParameter FormatParameter(String FieldName, Object values)
		{
			return FormatParameter(FieldName, values, true);
		}
		
		public IDataParameter FormatParameter(String FieldName, Object values, bool isNull)
		{
			IDataParameter parameter=GetParameter();
			// The parameter name is the provider prefix plus the field, matching the names in the
			// generated statements.
			parameter.ParameterName = NamedPrefix + FieldName;			
			parameter.Value = values;			
			if (isNull)
			{
				// An empty string also counts as null here, so "" is never stored as an empty
				// string.
				if (Equals(values, null) || (values.Equals("")))
					parameter.Value = DBNull.Value;
			}else if (Equals(values, null) || (values.Equals("")))
				throw new Exception(String.Format("字段{0}不允许为空，但输入的是空值！",FieldName));
			return parameter;
		}
		#endregion


		#region 参数关连
		/// <summary>/// This method assigns an array of values to an array of SqlParameters./// </summary>
		/// 参数数组
		/// <param name="commandParameters">
		public void AttachParameters(IDbCommand command, IDataParameter[] commandParameters)
		{
			foreach (IDataParameter p in commandParameters)
			{
				//check for derived input or output value with no value assigned
				if ((p.Direction == ParameterDirection.InputOutput || p.Direction == ParameterDirection.Input) && (Equals(p.Value, null)))
					p.Value = DBNull.Value;
				command.Parameters.Add(p);
			}
		}
		#endregion
		#region  参数赋值
		/// <summary>
		/// 分配数据值到参数数组，以参数数组的大小为长度。
		///	参数的类型与数据的类型必须相符
		/// </summary>
		private void AssignParameterValues(IDataParameter[] commandParameters, Object[] parameterValues)
		{
			// Either array being null leaves the parameters untouched with no error.
			if ((Equals(commandParameters, null)) || (Equals(parameterValues, null)))
				return;

			// 必须相符否则抛出异常
			if (commandParameters.Length != parameterValues.Length)
				throw new ArgumentException("参数的数量必须相等！");
			// 给参数赋值
			for (int i = 0, j = commandParameters.Length; i < j; i++)
				commandParameters[i].Value = parameterValues[i];
		}
		/// <summary>
		/// 预审数据库连接的打开、参数的准备、命令类型，并分配事务命令。
		/// </summary>
		private IDataParameter[] ConvertParameterValues(ArrayList parameterValues)
		{
			// Null or empty input gives null, which PrepareCommand treats as no parameters.
			if ((Equals(parameterValues, null)) || (parameterValues.Count < 1))
				return null;
			// The array comes from the provider so it has the provider's parameter element type.
			IDataParameter[] commandParameters = GetParameters(parameterValues.Count);
			for(int i=0,j=commandParameters.Length;i<j;i++)
				commandParameters[i] = (IDataParameter)parameterValues[i];

			return commandParameters;
		}
		#endregion

		#region // Make sure the command has a SqlConnection

		/// <summary>
		/// 这个方法防止使用相同的参数去执行不同的数据更新，当前错误可能需要使用
		/// AllowParameterDeriving去撤销参数
		/// </summary>
		private void PrepareCommand(IDbCommand command, IDbConnection connection, 
			IDbTransaction transaction, CommandType commandType,
			string commandText, IDataParameter[] commandParameters)
		{
			
			// An already open connection is reused as it is; a closed one is opened here.
			if (connection.State != ConnectionState.Open)
				connection.Open();

			//Give the command parameter
			command.Connection = connection;
			command.CommandText = commandText;

			// 赋值事务命令
			if (!Equals(transaction, null))
				command.Transaction = transaction;
			command.CommandType = commandType;

			// 绑定参数
			if (!Equals(commandParameters, null))
				AttachParameters(command, commandParameters);
			return;
		}
		#endregion // Make sure the command has a SqlConnection
		/// <summary>
		/// 动态获取存储过程SpName所设置的参数
		/// </summary>
		private IDataParameter[] DiscoverSpParameterSet(string connectionString, string spName)
		{
			// Discovery uses its own connection from the string, closed when the using block ends.
			using (IDbConnection cn = GetConnection())
			{
				using (IDbCommand cmd = GetCommand())
				{
					cn.ConnectionString = connectionString;
					cn.Open();
					cmd.CommandText = spName;
					cmd.Connection = cn;
					cmd.CommandType = CommandType.StoredProcedure;
					// Asks the provider to fill the command's parameters from the stored procedure
					// definition.
					ReflectCommand(cmd);
					// The provider puts the return value first; the callers' values are for the parameters after it.
					if (cmd.Parameters.Count > 0 && ((IDataParameter)cmd.Parameters[0]).Direction == ParameterDirection.ReturnValue)
						cmd.Parameters.RemoveAt(0);
					IDataParameter[] discoveredParameters = new IDataParameter[cmd.Parameters.Count];
					// Copied out so the result stays valid after the command is disposed.
					cmd.Parameters.CopyTo(discoveredParameters, 0);
					return discoveredParameters;
				}
			}
		}
		/// <summary>
		/// 克隆参数数组
		/// </summary>
		private IDataParameter[] CloneParameters(IDataParameter[] originalParameters)
		{
			// Each parameter must implement ICloneable or this cast throws.
			IDataParameter[] clonedParameters = new IDataParameter[originalParameters.Length];
			for (int i = 0, j = originalParameters.Length; i < j; i++)
				clonedParameters[i] = (IDataParameter) ((ICloneable) originalParameters[i]).Clone();
			return clonedParameters;
		}
		/// <summary>
		/// 参数缓存
		/// </summary>
		public static Hashtable paramCache = Hashtable.Synchronized(new Hashtable());
		/// <summary>
		///		/// 将参数数组加入到参数缓存
		/// </summary>
		/// <remarks>
		/// 可以用来缓存一组语句共用的参数
		/// </remarks>
		/// <param name="cacheKey">建完年的缓存键</param>
		/// <param name="cmdParms">参数数组</param>
		/// <returns></returns>
		/// 连接字符串
		/// <param name="connectionString">
		/// 语句的文本
		/// <param name="commandText">
		/// 参数数组the param array
		/// <param name="commandParameters">
		public void CacheParameterSet(string connectionString, string commandText, params IDataParameter[] commandParameters)
		{
			// Keyed by connection string and command text, so the same procedure on two databases
			// is cached twice.
			string hashKey = connectionString + ":" + commandText;
			paramCache[hashKey] = commandParameters;
		}
		/// <summary>
		/// 从缓存中提取数组
		/// </summary>
		/// <param name="cacheKey">建完年的缓存键</param>
		/// <returns>从新克隆的数组</returns>
		public IDataParameter[] GetCachedParameterSet(string connectionString, string commandText)
		{
			//cacheKey参数缓存的键值
			//connectionString连接字符串
			//commandText语句的文本
			string hashKey = connectionString + ":" + commandText;
            IDataParameter[] cachedParameters = (IDataParameter[])paramCache[hashKey];
			//commandParameters参数数组
			//cachedParameters提取的参数数组
			//如果在缓存中找不到将返回null
			if (Equals(cachedParameters, null))
				return null;
			// A clone is returned so callers can set values without touching the cached set.
			return CloneParameters(cachedParameters);
		}

		/// <summary>		/// 指定存储过程名称SQL语句连接字符串获取参数数组
		/// </summary>
		/// <remarks>
		/// 此方法用来模仿SqlCommandBuilder类
		/// 这个方法避免参数检索过程加载调用及加载
		/// 第一次调用被缓存过的存储过程，过程加调用发现参数并且重新分配到链接，以后的方法传给存储过程
		/// </remarks>
		/// <param name="connectionString">连接字符串</param>
		/// <param name="spName">存储过程的名称</param>
		/// <returns>SqlParameter[]返回参数数组</returns>
		public IDataParameter[] GetSpParameterSet(string connectionString, string spName)
		{
			// The first call for a key queries the database; later calls reuse the cached set.
			string hashKey = connectionString + ":" + spName;
            IDataParameter[] cachedParameters = (IDataParameter[])paramCache[hashKey];
			
			//cachedParameters参数数组
			if (Equals(cachedParameters, null))
				paramCache[hashKey] = cachedParameters = DiscoverSpParameterSet(connectionString, spName);
			return CloneParameters(cachedParameters);
		}

		#region ExecuteNonQuery
		/// <summary>
		/// 用连接字符串执行SqlCommand
		/// </summary>
		/// <remarks>
		/// 使用
		///   int result = SqlHelper.ExecuteNonQuery(connString, CommandType.StoredProcedure, "PublishOrders");
		///</remarks>
		///连接字符串
		/// <param name="connectionString">SQL语句的类型
		/// <param name="commandType">
		/// 执行命令
		/// <param name="commandText">
		/// 返回被服务器影响的行数
		public int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText)
		{
			return ExecuteNonQuery(connectionString, commandType, commandText, (IDataParameter[])null);
		}
		/// <summary>
		/// 用连接字符执行SqlCommand
		/// </summary>
		/// <remarks>
		/// 使用
		///   int result = SqlHelper.ExecuteNonQuery(connString, CommandType.StoredProcedure,"PublishOrders", new SqlParameter("@prodid", 24));
		///</remarks>
		/// 连接字符串
		/// <param name="connectionString">SQL语句的类型
		/// <param name="commandType">
		/// 语句
		/// <param name="commandText">
		/// 描述参数
		/// <param name="commandParameters">
		/// 返回被命令影响的行数
		public int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText, params IDataParameter[] commandParameters)
		{
			using (IDbConnection cn = GetConnection())
			{
				//创建和打开连接
				cn.ConnectionString = connectionString;
				// The using block closes the connection after the call, even on failure.
				cn.Open();
				//执行并且把连接关闭
				return ExecuteNonQuery(cn, commandType, commandText, commandParameters);
			}
		}
		/// <summary>
		/// 用连接字符执行SqlCommand
		/// </summary>
		/// <remarks>
		/// 使用
		///   int result = SqlHelper.ExecuteNonQuery(connString, CommandType.StoredProcedure,"PublishOrders", new SqlParameter("@prodid", 24));
		///</remarks>
		/// 连接字符串
		/// <param name="connectionString">SQL语句的类型
		/// <param name="commandType">
		/// 执行的语句
		/// <param name="commandText">
		/// 参数用Array对象传送
		/// <param name="commandParameters">
		/// 执行命令返回服务器影响的行数
		public int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText, ArrayList commandParameters)
		{
			using (IDbConnection cn = GetConnection())
			{
				//创建和打开连接
				cn.ConnectionString = connectionString;
				cn.Open();
				//执行并且把连接关闭
				return ExecuteNonQuery(cn, commandType, commandText, ConvertParameterValues(commandParameters));
			}
		}
		/// <summary>
		/// 用连接字符执行SqlCommand
		/// </summary>
		/// <remarks>
		/// 这个方法假设第一个SqlParameter是返回值
		///
		/// 使用示例:  
		///  int result = ExecuteNonQuery(connString, "PublishOrders", 24, 36);
		///</remarks>
		/// 连接字符串
		/// <param name="connectionString">
		/// 语句名称
		/// <param name="spName">
		/// 列表参数
		/// <param name="parameterValues">
		/// 返回被执行命令影响的行数
		public int ExecuteNonQuery(string connectionString, string spName, params Object[] parameterValues)
		{
			// Without values the procedure runs with no parameters, so discovery is skipped.
			if ((!Equals(parameterValues, null)) && (parameterValues.Length > 0))
			{
				//提取参数数组				
				IDataParameter[] commandParameters = GetSpParameterSet(connectionString, spName);
				//分配值
				AssignParameterValues(commandParameters, parameterValues);

				//运行过程返回
				return ExecuteNonQuery(connectionString, CommandType.StoredProcedure, spName, commandParameters);
			}
			else
			{
				//运行过程
				return ExecuteNonQuery(connectionString, CommandType.StoredProcedure, spName);
			}
		}
		/// <summary>
		/// 用连接对象执行SqlCommand
		/// </summary>
		/// <remarks>
		/// 使用
		///   int result = SqlHelper.ExecuteNonQuery(connString, CommandType.StoredProcedure,"PublishOrders", new SqlParameter("@prodid", 24));
		///</remarks>
		/// 连接字符串
		/// <param name="connection">
		/// SQL语句的类型
		/// <param name="commandType">
		/// 语句
		/// <param name="commandText">
		/// 返回被命令影响的行数
		public int ExecuteNonQuery(IDbConnection connection, CommandType commandType, string commandText)
		{
			return ExecuteNonQuery(connection, commandType, commandText, (IDataParameter[])null);
		}
		/// <summary>
		/// 用连接字符执行SqlCommand
		/// </summary>
		/// <remarks>
		/// 使用
		///   int result = SqlHelper.ExecuteNonQuery(connString, CommandType.StoredProcedure,"PublishOrders", new SqlParameter("@prodid", 24));
		///</remarks>
		/// 连接字符串
		/// <param name="connection">
		/// SQL语句类型
		/// <param name="commandType">
		/// SQL语句
		/// <param name="commandText">
		/// 描述参数
		/// <param name="commandParameters">
		/// 返回被命令影响的行数
		public int ExecuteNonQuery(IDbConnection connection, CommandType commandType, string commandText, params IDataParameter[] commandParameters)
		{
            // The command is not disposed; its connection belongs to the caller.
            IDbCommand cmd = GetCommand();
			PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);

			//执行命令
			return cmd.ExecuteNonQuery();
		}
		
		/// <summary>
		/// 用连接字符执行SqlCommand
		/// </summary>
		/// <remarks>
		/// 这个方法假设第一个SqlParameter是返回值
		///
		/// 使用示例:  
		///  int result = ExecuteNonQuery(connString, "PublishOrders", 24, 36);
		///</remarks>
		/// 连接字符串
		/// <param name="connection">
		/// 过够名称
		/// <param name="spName">
		/// 列表参数
		/// <param name="parameterValues">
		/// 返回被执行命令影响的行数
		public int ExecuteNonQuery(IDbConnection connection, string spName, params Object[] parameterValues)
		{
			if ((!Equals(parameterValues, null)) && (parameterValues.Length > 0))
			{
				//提取参数数组				
				IDataParameter[] commandParameters = GetSpParameterSet(connection.ConnectionString, spName);
				//分配值
				AssignParameterValues(commandParameters, parameterValues);

				//执行过程并返回
				return ExecuteNonQuery(connection, CommandType.StoredProcedure, spName, commandParameters);
			}
			else
			{
				//执行过程
				return ExecuteNonQuery(connection, CommandType.StoredProcedure, spName);
			}
		}
		/// <summary>
		/// 在事务中执行SqlCommand
		/// </summary>
		/// <remarks>
		/// 示例:
		///  int result = ExecuteNonQuery(connString, CommandType.StoredProcedure, "PublishOrders");
		///</remarks>
		/// 有效的SqlTransaction
		/// <param name="transaction">
		/// SQL语句类型
		/// <param name="commandType">
		/// SQL语句
		/// <param name="commandText">
		/// 返回被命令响的行数
		public int ExecuteNonQuery(IDbTransaction transaction, CommandType commandType, string commandText)
		{
			return ExecuteNonQuery(transaction, commandType, commandText, (IDataParameter[])null);
		}
		/// <summary>
		/// 在事务中执行SqlCommand
		/// </summary>
		/// <remarks>
		/// 会试用:  
		///  int result = ExecuteNonQuery(connString, CommandType.StoredProcedure,"PublishOrders", new SqlParameter("@prodid", 24));
		///</remarks>
		/// 有效的
		/// <param name="transaction">
		/// SQL语句类型
		/// <param name="commandType">
		/// SQL语句
		/// <param name="commandText">
		/// 描述参数
		/// <param name="commandParameters">
		/// 返回命令影响的行数
		public int ExecuteNonQuery(IDbTransaction transaction, CommandType commandType, string commandText, params IDataParameter[] commandParameters)
		{
            IDbCommand cmd = GetCommand();
			// The command runs on the transaction's own connection so it joins that transaction.
			PrepareCommand(cmd, transaction.Connection, transaction, commandType, commandText, commandParameters);

			return cmd.ExecuteNonQuery();
		}
		/// <summary>
		/// 执行过程
		/// </summary>
		/// <remarks>
		/// 会试用: 
		/// int result = ExecuteNonQuery(connString, CommandType.StoredProcedure, "PublishOrders", new SqlParameter("@prodid", 24));
		/// </remarks>
		public int ExecuteNonQuery(IDbTransaction transaction, CommandType commandType, string commandText, ArrayList commandParameters)
		{
            IDbCommand cmd = GetCommand();
			PrepareCommand(cmd, transaction.Connection, transaction, commandType, commandText, ConvertParameterValues(commandParameters));

			return cmd.ExecuteNonQuery();
		}
		/// <summary>
		/// 用有效事务状态的SqlTransaction执行SqlCommand
		/// </summary>
		/// <remarks>
		/// 此方法用来模拟过程这个方法假设第一个SqlParameter是返回值
		///示例:  
		///  int result = ExecuteNonQuery(connString, "PublishOrders", 24, 36);
		///</remarks>
		/// 首先执行的事务
		/// <param name="transaction">
		/// 过够的存储名称
		/// <param name="spName">
		/// 参数数组
		/// <param name="parameterValues">
		/// 返回被命令执行影响的行数
		public int ExecuteNonQuery(IDbTransaction transaction, string spName, params Object[] parameterValues)
		{
			if ((!Equals(parameterValues, null)) && (parameterValues.Length > 0))
			{
				//提取参数
				IDataParameter[] commandParameters = GetSpParameterSet(transaction.Connection.ConnectionString, spName);

				//分配参数
				AssignParameterValues(commandParameters, parameterValues);

				//执行过程
				return ExecuteNonQuery(transaction, CommandType.StoredProcedure, spName, commandParameters);
			}
			else
			{
				//执行过程
				return ExecuteNonQuery(transaction, CommandType.StoredProcedure, spName);
			}
		}
		#endregion
		
		#region 执行Dataset，运行一个SELECT语句
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataSet
		/// </summary>
		/// <remarks>
		/// 使用:
		///   DataSet ds = SqlHelper.ExecuteDataset(connString, CommandType.StoredProcedure, "PublishOrders");
		///</remarks>
		///连接字符串
		/// <param name="connectionString">SQL语句
		/// <param name="commandType">
		/// 类型
		/// <param name="commandText">
		/// 返回识记并装载了查询数据库的触发器的数据集
		public DataSet ExecuteDataset(string connectionString, CommandType commandType, string commandText)
		{
			return ExecuteDataset(connectionString, commandType, commandText, (IDataParameter[])null);
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataSet
		/// </summary>
		/// <remarks>
		/// 使用:
		///    DataSet ds = SqlHelper.ExecuteDataset(connString, CommandType.StoredProcedure, "PublishOrders");
		///</remarks>
		///连接字符串
		/// <param name="connectionString">SQL语句
		/// <param name="commandType">
		/// 类型
		/// <param name="commandText">
		/// 参数数组分配给命令
		/// <param name="commandParameters">
		/// 返回识记并装载了查询数据库的触发器的数据集
		public DataSet ExecuteDataset(string connectionString, CommandType commandType, string commandText, ArrayList commandParameter)
		{
			return ExecuteDataset(connectionString, commandType, commandText, ConvertParameterValues(commandParameter));
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataSe
		/// </summary>
		/// <remarks>
		/// 使用:
		/// DataSet ds = ExecuteDataset(connString, CommandType.StoredProcedure, "PublishOrders", new SqlParameter("@prodid", 24));
		///</remarks>
		///连接字符串
		/// <param name="connectionString">SQL语句
		/// <param name="commandType">
		/// 类型
		/// <param name="spName">
		/// 描述参数
		/// <param name="commandParameters">
		/// 返回识记并装载了查询数据库的触发器的数据集
		public DataSet ExecuteDataset(string connectionString, CommandType commandType, string commandText, params IDataParameter[] commandParameters)
		{
			// The DataSet is filled before the using block closes the connection, so the result
			// stays usable.
			using (IDbConnection cn = GetConnection())
			{
				//创建和打开连接
				cn.ConnectionString = connectionString;
				cn.Open();

				//执行并且把连接关闭
				return ExecuteDataset(cn, commandType, commandText, commandParameters);
			}
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataSet
		/// </summary>
		/// <remarks>
		/// 使用:
		///   DataSet ds = ExecuteDataset(connString, "PublishOrders", 24, 36);
		///</remarks>
		///连接字符串
		/// <param name="connectionString">
		///过程名称
		/// <param name="spName">
		/// 数组参数
		/// <param name="parameterValues">
		/// 返回识记并装载了查询数据库的触发器的数据集
		public DataSet ExecuteDataset(string connectionString, string spName, params Object[] parameterValues)
		{
			if ((!Equals(parameterValues, null)) && (parameterValues.Length > 0))
			{
				//提取参数
				IDataParameter[] commandParameters = GetSpParameterSet(connectionString, spName);
				//分配参数
				AssignParameterValues(commandParameters, parameterValues);
				//执行过程
				return ExecuteDataset(connectionString, CommandType.StoredProcedure, spName, commandParameters);
			}
			else
			{
				//执行过程
				return ExecuteDataset(connectionString, CommandType.StoredProcedure, spName);
			}
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataSet
		/// </summary>
		/// <remarks>
		/// 使用:  
		///   DataSet ds = ExecuteDataset(connection, CommandType.StoredProcedure, "PublishOrders");
		///</remarks>
		///有效连接 
		/// <param name="connection">
		/// SQL语句
		/// <param name="commandType">
		/// 运行的命令
		/// <param name="commandText">
		/// 返回识记并装载了查询数据库的触发器的数据集
		public DataSet ExecuteDataset(IDbConnection connection, CommandType commandType, string commandText)
		{
			return ExecuteDataset(connection, commandType, commandText, (IDataParameter[])null);
		}
		public DataSet ExecuteDataset(IDbConnection connection, CommandType commandType, string commandText, params IDataParameter[] commandParameters)
		{
            IDbCommand cmd = GetCommand();
			PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
            IDbDataAdapter ida = GetDataAdapter();
			ida.SelectCommand = cmd;
			// All four adapter commands share one command; only Fill is used here, which reads
			// SelectCommand.
			ida.InsertCommand = cmd;
			ida.UpdateCommand = cmd;
			ida.DeleteCommand = cmd;
						
			DataSet ds = new DataSet();
			// Fill reads every result set into its own table.
			ida.Fill(ds);
			return ds;
		}
		/// <summary>
		///用连接字符串执行一个ADO.NET DataSet
		/// </summary>
		/// <remarks>
		/// 使用:  
		///  DataSet ds = ExecuteDataset(connection, "PublishOrders", 24, 36);
		/// </remarks>
		///有效的连接
		/// <param name="connection">
		/// 过程名称
		/// <param name="spName">
		/// 数组参数
		/// <param name="parameterValues">
		/// 返回识记并装载了查询数据库的触发器的数据集
		public DataSet ExecuteDataset(IDbConnection connection, string spName, params Object[] parameterValues)
		{
			if ((!Equals(parameterValues, null)) && (parameterValues.Length > 0))
			{
				//提取参数
				IDataParameter[] commandParameters = GetSpParameterSet(connection.ConnectionString, spName);
				// Assign the provided values to these parameters based on parameter order
				AssignParameterValues(commandParameters, parameterValues);
				return ExecuteDataset(connection, CommandType.StoredProcedure, spName, commandParameters);
			}
			else
			{
				return ExecuteDataset(connection, CommandType.StoredProcedure, spName);
			}
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataSet
		/// </summary>
		/// <remarks>
		/// 使用: 
		///   DataSet ds = SqlHelper.ExecuteDataset(connString, CommandType.StoredProcedure, "PublishOrders");
	    ///</remarks>
		///有效的交易
		/// <param name="transaction">
		/// SQL语句
		/// <param name="commandType">
		/// 运行的命令
		/// <param name="commandText">
		/// 返回识记并装载了查询数据库的触发器的数据集
		public DataSet ExecuteDataset(IDbTransaction transaction, CommandType commandType, string commandText)
		{
			return ExecuteDataset(transaction, commandType, commandText, (IDataParameter[])null);
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataSet
		/// </summary>
		/// <remarks>
		/// 使用:  
		///  DataSet ds = SqlHelper.ExecuteDataset(connString, CommandType.StoredProcedure, "PublishOrders");
		///</remarks>
		///有效的交易
		/// <param name="transaction">
		/// SQL语句
		/// <param name="commandType">
		/// 运行的命令
		/// <param name="commandText">
		/// 参数数组分配给命令
		/// <param name="commandParameters">
		/// 返回识记并装载了查询数据库的触发器的数据集
		public DataSet ExecuteDataset(IDbTransaction transaction, CommandType commandType, string commandText, ArrayList commandParameters)
		{
			return ExecuteDataset(transaction, commandType, commandText, ConvertParameterValues(commandParameters));
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataSet
		/// </summary>
		/// <remarks>
		/// 使用: 
		/// DataSet ds = ExecuteDataset(connString, CommandType.StoredProcedure, "PublishOrders", new SqlParameter("@prodid", 24));
		///</remarks>
		///有效的连接
		/// <param name="transaction">
		/// SQL语句
		/// <param name="commandType">
		/// 运行的命令
		/// <param name="commandText">
		/// 描述参数
		/// <param name="commandParameters">
		/// 返回识记并装载了查询数据库的触发器的数据集
		public DataSet ExecuteDataset(IDbTransaction transaction, CommandType commandType, string commandText, params IDataParameter[] commandParameters)
		{
            IDbCommand cmd = GetCommand();
			PrepareCommand(cmd, transaction.Connection, transaction, commandType, commandText, commandParameters);
            IDbDataAdapter ida = GetDataAdapter();
			ida.SelectCommand = cmd;
			ida.InsertCommand = cmd;
			ida.UpdateCommand = cmd;
			ida.DeleteCommand = cmd;
						
			DataSet ds = new DataSet();
			ida.Fill(ds);
			return ds;
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataSet
		/// </summary>
		/// <remarks>
		/// 使用:  
		///   DataSet ds = ExecuteDataset(connString, "PublishOrders", 24, 36);
		///</remarks>
		///有效的连接
		/// <param name="transaction">
		/// 过程名称
		/// <param name="spName">
		/// 数组参数
		/// <param name="parameterValues">
		/// 返回识记并装载了查询数据库的触发器的数据集
		public DataSet ExecuteDataset(IDbTransaction transaction, string spName, params Object[] parameterValues)
		{

			if ((!Equals(parameterValues, null)) && (parameterValues.Length > 0))
			{
				IDataParameter[] commandParameters = GetSpParameterSet(transaction.Connection.ConnectionString, spName);
				AssignParameterValues(commandParameters, parameterValues);
				return ExecuteDataset(transaction, CommandType.StoredProcedure, spName, commandParameters);
			}
			else
			{
				return ExecuteDataset(transaction, CommandType.StoredProcedure, spName);
			}
		}
		#endregion
		
		#region 执行DataReader
		/// <summary>
		/// 枚举SqlCommandBehavior的选项行为
		/// </summary>
		private enum ConnectionOwnership{Internal, External}
		/// <summary>
		/// 创建并准备去执行SqlCommand，进而SqlCommand的参数绑定到连接
		/// </summary>
		/// <remarks>
		///如果连接是关闭的，就打开并传输命令的属性
		///如果指定事务使用命令，那么相应的属性指定
		/// 如果是客户连接的所有权的指定，调用者的属性连接将执行完毕更新
		///</remarks>
		///所有者
		/// <param name="connection">
		///执行事务的命令
		/// <param name="transaction">
		///命令类型（存储过程文本等）
		/// <param name="commandType">
		///命令执行
		/// <param name="commandText">
		///如果有的话SqlParameters数组
		/// <param name="commandParameters">
		///如果命令返回调用者是连接的所有者命令状态连接抽象的action
		/// <returns>
		private IDataReader ExecuteReader(IDbConnection connection, 
			IDbTransaction transaction, CommandType commandType, string commandText, 
			IDataParameter[] commandParameters, ConnectionOwnership connectionOwnership)
		{

			//创建命令
            IDbCommand cmd = GetCommand();
			PrepareCommand(cmd, connection, transaction, commandType, commandText, commandParameters);

			// 创建读取器命令
			IDataReader dr;
			// The caller's connection stays open after the reader closes.
			if (connectionOwnership == ConnectionOwnership.External)	{
				dr = cmd.ExecuteReader();
			}
			else	{
				// The reader closes the connection it was given when it is itself closed, since
				// nothing else holds it.
				dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
			}
			return dr;
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataReader
		/// </summary>      
		/// 使用:
		/// SqlDataReader dr = SqlHelper.ExecuteReaer(connString, CommandType.StoredProcedure, "PublishOrders");
		///<remarks>返回发生的异常将关闭SqlConnection连接
		///借着命令using SqlConnection.Close方法当读取器关闭时连接应用池将不能关闭，它可能是在还没关闭连接的情况下通过你的应用程序关闭以至于不可重复发送</remarks>
		///连接字符串.
		/// <param name="connectionString"/>	
		/// 执行的指令.
		/// <param name="commandType"/>	
		///  存储过程的名称SQL文字.
		/// <param name="commandText"/>		
		/// 描述参数   
		/// <param name="commandParameters"/>		
		///  SqlDataReader 包含结果的读取器有SqlCommand创建
		public IDataReader ExecuteReader(string connectionString, CommandType commandType, string commandText)
		{
			return ExecuteReader(connectionString, commandType, commandText, (IDataParameter[])null);
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataReader
		/// </summary>      
		/// 使用:
		/// SqlDataReader dr = SqlHelper.ExecuteReaer(connString, CommandType.StoredProcedure,"PublishOrders", new SqlParameter("@prodid", 24));
		///<remarks>返回发生的异常将关闭SqlConnection连接
		///借着命令using SqlConnection.Close方法当读取器关闭时连接应用池将不能关闭，它可能是在还没关闭连接的情况下通过你的应用程序关闭以至于不可重复发送</remarks>
		///连接字符串.
		/// <param name="connectionString"/>	
		///执行SQL语句的类型
		/// <param name="commandType"/>	
		/// 存储过程的名称SQL文字.
		/// <param name="commandText"/>		
		/// 描述参数   
		/// <param name="commandParameters"/>		
		/// SqlDataReader 包含结果的读取器有SqlCommand创建
		public IDataReader ExecuteReader(string connectionString, CommandType commandType, string commandText, params IDataParameter[] commandParameters)
		{
			//创建并打开连接
			IDbConnection cn = GetConnection();
			// No using block here: the connection must outlive this method and is closed by the
			// reader.
			cn.ConnectionString = connectionString;
			cn.Open();
			try	{
				//调用重载执行读取器，对调用外部指定连接进行调用
				return ExecuteReader(cn, null, commandType, commandText, commandParameters, ConnectionOwnership.Internal);
			}
			catch	{
				//关闭连接，抛出任何错误
				cn.Close();
				// Rethrows the same exception after closing the connection.
				throw;
			}
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataReader
		/// </summary>      
		/// <remarks>
		/// 使用:
		/// SqlDataReader dr = SqlHelper.ExecuteReaer(connString, "PublishOrders", 24, 36);
		///返回发生的异常将关闭SqlConnection连接
		///借着命令using SqlConnection.Close方法当读取器关闭时连接应用池将不能关闭，它可能是在还没关闭连接的情况下通过你的应用程序关闭以至于不可重复发送</remarks>
		
		/// 连接字符串
		/// <param name="connectionString">
		/// 存储过程的名称.
		/// <param name="spName"/>	
		/// 参数通过参数为存储参数对象赋值	
		/// <param name="parameterValues"/>		
		/// SqlDataReader 含结果集的读取器由SqlCommand创建
		public IDataReader ExecuteReader(string connectionString, string spName, params Object[] parameterValues)
		{
			if ((!Equals(parameterValues, null)) && (parameterValues.Length > 0))
			{
				//提取参数数组
				IDataParameter[] commandParameters = GetSpParameterSet(connectionString, spName);
				//分配值
				AssignParameterValues(commandParameters, parameterValues);
				//执行读取过程
				return ExecuteReader(connectionString, CommandType.StoredProcedure, spName, commandParameters);
			}
			else
			{
				//执行读取过程
				return ExecuteReader(connectionString, CommandType.StoredProcedure, spName);
			}
		}

		
		/// 用连接字符串执行一个ADO.NET DataReader
		/// </summary>      
		/// <remarks>
		/// 使用:
		/// SqlDataReader dr = SqlHelper.ExecuteReaer(connection, CommandType.StoredProcedure, "PublishOrders");
		///返回发生的异常将关闭SqlConnection连接
		///借着命令using SqlConnection.Close方法当读取器关闭时连接应用池将不能关闭，它可能是在还没关闭连接的情况下通过你的应用程序关闭以至于不可重复发送</remarks>
		/// 有效的连接
		/// <param name="connection">指定的连接.
		/// <param name="commandType">
		///SQL语句类型
		/// <param name="commandText">
		/// 存储过程的名称SQL文本
		/// <param name="commandText"/>		
		/// SqlDataReader包含结果的读取器有SqlCommand创建
		public IDataReader ExecuteReader(IDbConnection connection, CommandType commandType, string commandText)
		{
			return ExecuteReader(connection, commandType, commandText, (IDataParameter[])null);
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataReader
		/// </summary>
		/// <remarks>
		/// 使用:
		/// SqlDataReader dr = SqlHelper.ExecuteReaer(connection, CommandType.StoredProcedure, "PublishOrders", new SqlParameter("@prodid", 24));
		/// </remarks>
		///返回发生的异常将关闭SqlConnection连接
		///借着命令using SqlConnection.Close方法当读取器关闭时连接应用池将不能关闭，它可能是在还没关闭连接的情况下通过你的应用程序关闭以至于不可重复发送</remarks>
		/// 有效的连接
		/// <param name="connection">
		/// SQL语句的类型
		/// <param name="commandType">
		/// 存储过程的名称SQL文本
		/// <param name="commandText">
		/// 描述参数
		/// <param name="commandParameters">
		/// SqlDataReader包含结果的读取器SqlCommand创建
		public IDataReader ExecuteReader(IDbConnection connection, CommandType commandType, string commandText,params IDataParameter[] commandParameters)
		{
			// 借助则，参数数组
			return ExecuteReader(connection, null, commandType, commandText, commandParameters, ConnectionOwnership.External);
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataReader
		/// </summary>      
		/// <remarks>
		/// 使用:
		/// SqlDataReader dr = SqlHelper.ExecuteReaer(connection, CommandType.StoredProcedure, "PublishOrders");
		/// 返回发生的异常将关闭SqlConnection连接
		///借着命令using SqlConnection.Close方法当读取器关闭时连接应用池将不能关闭，它可能是在还没关闭连接的情况下通过你的应用程序关闭以至于不可重复发送</remarks>
		/// 有效的连接.
		/// <param name="connection">
		/// 存储过程的名称
		/// <param name="spName"/>	
		///  列表参数
		/// <param name="parameterValues"/>		
		/// SqlDataReader 包含结果的读取器有SqlCommand创建
		public IDataReader ExecuteReader(IDbConnection connection, string spName, params Object[] parameterValues)
		{
			if ((!Equals(parameterValues, null)) && (parameterValues.Length > 0))
			{
				//提取参数
				IDataParameter[] commandParameters = GetSpParameterSet(connection.ConnectionString, spName);
				//分配值
				AssignParameterValues(commandParameters, parameterValues);
				//执行读取器命令
				return ExecuteReader(connection, CommandType.StoredProcedure, spName, commandParameters);
			}
			else
			{
				//执行读取器方法
				return ExecuteReader(connection, CommandType.StoredProcedure, spName);
			}
		}

		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataReader
		/// </summary>
		/// <remarks>
		/// 使用:  
		/// SqlDataReader dr = SqlHelper.ExecuteReaer(connString, CommandType.StoredProcedure, "PublishOrders");
		///  返回发生的异常将关闭SqlConnection连接
		///借着命令using SqlConnection.Close方法当读取器关闭时连接应用池将不能关闭，它可能是在还没关闭连接的情况下通过你的应用程序关闭以至于不可重复发送</remarks>
		/// 有效的连接
		/// <param name="transaction">
		/// SQL类型
		/// <param name="commandType">
		/// 存储过程语句SQL文本
		/// <param name="commandText">
		/// SqlDataReader包含结果的读取器有SqlCommand创建
		public IDataReader ExecuteReader(IDbTransaction transaction, CommandType commandType, string commandText)
		{
			return ExecuteReader(transaction, commandType, commandText, (IDataParameter[])null);
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataReader
		/// </summary>
		/// <remarks>
		/// 使用:
		///  SqlDataReader dr = SqlHelper.ExecuteReaer(connString, CommandType.StoredProcedure, "PublishOrders", new SqlParameter("@prodid", 24));
		///返回发生的异常将关闭SqlConnection连接
		///借着命令using SqlConnection.Close方法当读取器关闭时连接应用池将不能关闭，它可能是在还没关闭连接的情况下通过你的应用程序关闭以至于不可重复发送</remarks>
		///有效的连接
		/// <param name="transaction">
		/// SQL执行类型
		/// <param name="commandType">
		///存储过程的名称SQL文本
		/// <param name="commandText">
		/// 描述参数描述参数
		/// <param name="commandParameters">
		/// SqlDataReader包含结果的读取器有SqlCommand创建
		public IDataReader ExecuteReader(IDbTransaction transaction, CommandType commandType, string commandText, params IDataParameter[] commandParameters)
		{
			//由分配使用的连接对事务调用ExecuteReader，命令当事务完成时外部调用者连接包含事务状态
			return ExecuteReader(transaction.Connection, transaction, commandType, commandText, commandParameters, ConnectionOwnership.External);
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataReader
		/// </summary>
		/// <remarks>
		/// 使用:  
		///  SqlDataReader dr = SqlHelper.ExecuteReaer(connString, "PublishOrders", 24, 36);
		///返回发生的异常将关闭SqlConnection连接
		///借着命令using SqlConnection.Close方法当读取器关闭时连接应用池将不能关闭，它可能是在还没关闭连接的情况下通过你的应用程序关闭以至于不可重复发送</remarks>
		///有效的连接
		/// <param name="transaction">
		/// 存储过程的名称
		/// <param name="spName">
		/// 列表参数
		/// <param name="parameterValues">
		/// SqlDataReader包含结果的读取器SqlCommand创建
		public IDataReader ExecuteReader(IDbTransaction transaction, string spName, params Object[] parameterValues)
		{
			if ((!Equals(parameterValues, null)) && (parameterValues.Length > 0))
			{
				//提取参数命令
				IDataParameter[] commandParameters = GetSpParameterSet(transaction.Connection.ConnectionString, spName);
				//分配值
				AssignParameterValues(commandParameters, parameterValues);
				return ExecuteReader(transaction, CommandType.StoredProcedure, spName, commandParameters);
			}
			else{
				//执行读取器命令
				return ExecuteReader(transaction, CommandType.StoredProcedure, spName);
			}
		}
		#endregion
		#region 执行ExecuteScalar
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataReader
		/// </summary>
		/// <remarks>
		/// 使用:
		///  Object obj = ExecuteScalar(connString, CommandType.StoredProcedure, "PublishOrders");
		///</remarks>
		/// 连接字符串.
		/// <param name="connectionString">
		/// SQL语句类型
		/// <param name="commandType">
		///存储过程名称SQL文本
		/// <param name="commandText">
		/// 第一组返回结果集
		public object ExecuteScalar(string connectionString, CommandType commandType, string commandText)
		{
			return ExecuteScalar(connectionString, commandType, commandText, (IDataParameter[])null);
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataReader
		/// </summary>
		/// <remarks>
		/// 使用:  
		///   Object obj = ExecuteScalar(connString, CommandType.StoredProcedure, "PublishOrders", new SqlParameter("@prodid", 24));
		///</remarks>
		/// 连接字符串.
		/// <param name="connectionString">
		///SQL类型.
		/// <param name="commandType">
		/// 存储过程的名称SQL文本
		/// <param name="commandText">
		/// 描述参数
		/// <param name="commandParameters">
		///  第一组返回结果集
		public object ExecuteScalar(string connectionString, CommandType commandType, string commandText, params IDataParameter[] commandParameters)
		{
			using (IDbConnection cn = GetConnection())
			{
				cn.ConnectionString = connectionString;
				cn.Open();

				// The connection closes when the using block ends, after the scalar value is read.
				return ExecuteScalar(cn, commandType, commandText, commandParameters);
			}
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataReader
		/// </summary>
		/// <remarks>
		/// 
		/// 使用:
		///   Object obj = ExecuteScalar(connString, "PublishOrders", 24, 36);
		///</remarks>
		/// 连接字符串.
		/// <param name="connectionString">
		/// 存储过程的名称
		/// <param name="spName">
		/// 列表参数
		/// <param name="parameterValues">
		/// 第一组返回结果集
		public object ExecuteScalar(string connectionString, string spName, params Object[] parameterValues)
		{
			if ((!Equals(parameterValues, null)) && (parameterValues.Length > 0))
			{
				//提取参数
				IDataParameter[] commandParameters = GetSpParameterSet(connectionString, spName);
				AssignParameterValues(commandParameters, parameterValues);
				
				return ExecuteScalar(connectionString, CommandType.StoredProcedure, spName, commandParameters);
			}
			else
			{
				return ExecuteScalar(connectionString, CommandType.StoredProcedure, spName);
			}
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataReader
		/// </summary>
		/// <remarks>
		/// 使用:
		///   Object obj = ExecuteScalar(connection, CommandType.StoredProcedure, "PublishOrders");
		///</remarks>
		/// 连接字符串
		/// <param name="connection">
		/// SQL语句的类型
		/// <param name="commandType">
		/// 存储过程的名称SQL文本
		/// <param name="commandText">
		/// 第一组返回结果集
		public object ExecuteScalar(IDbConnection connection, CommandType commandType, string commandText)
		{
			return ExecuteScalar(connection, commandType, commandText, (IDataParameter[])null);
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataReader
		/// </summary>
		/// <remarks>
		///使用: 
		/// Object obj = ExecuteScalar(connection, CommandType.StoredProcedure, "PublishOrders", new SqlParameter("@prodid", 24));
		///</remarks>
		/// 连接字符串
		/// <param name="connection">
		/// SQL语句的类型
		/// <param name="commandType">
		/// 存储过程的名称SQL文本
		/// <param name="commandText">
		/// 描述参数
		/// <param name="commandParameters">
		/// 第一组返回结果集
		public object ExecuteScalar(IDbConnection connection, CommandType commandType, string commandText, params IDataParameter[] commandParameters)
		{
            IDbCommand cmd = GetCommand();
			PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
			// Returns the first column of the first row; other rows and columns are dropped.
			return cmd.ExecuteScalar();
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataReader
		/// SqlParameters传给存储过程 
		/// <remarks>
		///使用: 
		///  Object obj = ExecuteScalar(connString, "PublishOrders", 24, 36);
		///</remarks>
		/// 有效的连接
		/// <param name="connection">
		/// 存储过程的名称
		// <param name="spName">
		/// 列表参数
		/// <param name="parameterValues">
		/// // 第一列作为服务器返回结果集
		public object ExecuteScalar(IDbConnection connection, string spName, params Object[] parameterValues)
		{
			if ((!Equals(parameterValues, null)) && (parameterValues.Length > 0))
			{
				//提取参数
				IDataParameter[] commandParameters = GetSpParameterSet(connection.ConnectionString, spName);
				//分配值
				AssignParameterValues(commandParameters, parameterValues);
				//执行读取器命令
				return ExecuteScalar(connection, CommandType.StoredProcedure, spName, commandParameters);
			}
			else
			{
				//执行读取命令
				return ExecuteScalar(connection, CommandType.StoredProcedure, spName);
			}
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataReader
		/// </summary>
		/// <remarks>
		/// 使用:  
		///    Object obj = ExecuteScalar(connString, CommandType.StoredProcedure, "PublishOrders");
		///</remarks>
		/// 连接字符串
		/// <param name="transaction">
		/// 第一行第一列返回结果集
		/// <param name="commandType">
		///SQL类型
		/// <param name="commandText">
		/// SQL描述存储过程的名称
		public object ExecuteScalar(IDbTransaction transaction, CommandType commandType, string commandText)
		{
			return ExecuteScalar(transaction, commandType, commandText, (IDataParameter[])null);
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataReader
		/// </summary>
		/// <remarks>
		/// 使用:
		///   Object obj = ExecuteScalar(connString,"PublishOrders", new SqlParameter("@prodid", 24));
		///</remarks>
		/// 连接字符串
		/// <param name="transaction">
		/// SQL描述存储过程的名称
		/// <param name="commandType">
		///SQL描述存储过程的名称
		/// <param name="commandText">
		/// 描述参数
		/// <param name="commandParameters">
		/// 第一列作为服务器返回结果集
		public object ExecuteScalar(IDbTransaction transaction, CommandType commandType, string commandText, params IDataParameter[] commandParameters)
		{
            IDbCommand cmd = GetCommand();
			PrepareCommand(cmd, transaction.Connection, transaction, commandType, commandText, commandParameters);
			return cmd.ExecuteScalar();
		}
		/// <summary>
		/// 用连接字符串执行一个ADO.NET DataReader
		///连接字符串.
		/// <param name="transaction">
		/// 存储过程的名称
		/// <param name="spName">
		/// 列表参数
		/// <param name="parameterValues">
		/// 第一列作为服务器返回结果集
		public object ExecuteScalar(IDbTransaction transaction, string spName, params Object[] parameterValues)
		{
			if ((!Equals(parameterValues, null)) && (parameterValues.Length > 0))
			{
				IDataParameter[] commandParameters = GetSpParameterSet(transaction.Connection.ConnectionString, spName);
				AssignParameterValues(commandParameters, parameterValues);

				return ExecuteScalar(transaction, CommandType.StoredProcedure, spName, commandParameters);
			}
			else
			{
				return ExecuteScalar(transaction, CommandType.StoredProcedure, spName);
			}
		}
		#endregion
		
	}

	/// <summary>
	/// ODBC数据库操作类
	/// </summary>
	public class OdbcDbOperate: DbOperate
	{
		// 参数符合
		public override string NamedPrefix{get{return "\\";}}
		public override DataBaseType DbType{get{return DataBaseType.Odbc;}}
		#region 创建的数据类型
		public override IDbConnection  GetConnection(){return new System.Data.Odbc.OdbcConnection() ;}
		public override IDbCommand GetCommand(){return new System.Data.Odbc.OdbcCommand();}
		/// <summary>
		/// The command must be an OdbcCommand, already with text, type and an open connection set,
		/// or derivation fails.
		/// </summary>
		public override IDbCommand ReflectCommand(IDbCommand command){System.Data.Odbc.OdbcCommandBuilder.DeriveParameters((System.Data.Odbc.OdbcCommand)command);return command;}
		public override IDbDataAdapter GetDataAdapter(){return new System.Data.Odbc.OdbcDataAdapter();}
		public override IDataParameter GetParameter(){return new System.Data.Odbc.OdbcParameter();}
		public override IDataParameter[] GetParameters(int count){return new System.Data.Odbc.OdbcParameter[count];}
		/// <summary>
		/// Opens a new connection from the shared connection string; the caller owns it and must
		/// close it after commit or rollback.
		/// </summary>
		public override IDbTransaction GetDbTransaction(){
			IDbConnection cn = GetConnection();
			cn.ConnectionString = StrCon;
			cn.Open();
			// Read committed isolation is fixed for every transaction made here.
			return cn.BeginTransaction(IsolationLevel.ReadCommitted);
		}
		#endregion
	}


	/// <summary>
	/// OleDb数据库操作类
	/// </summary>
	public class OleDbOperate: DbOperate
	{

		// 参数符合
		public override string NamedPrefix{get{return "\\";}}
		public override DataBaseType DbType{get{return DataBaseType.OleDb;}}
		#region 创建的数据类型
		public override IDbConnection  GetConnection(){return new System.Data.OleDb.OleDbConnection() ;}
		public override IDbCommand GetCommand(){return new System.Data.OleDb.OleDbCommand();}
		/// <summary>
		/// The command must be an OleDbCommand on an open connection, or the cast or derivation
		/// fails.
		/// </summary>
		public override IDbCommand ReflectCommand(IDbCommand command){
			System.Data.OleDb.OleDbCommandBuilder.DeriveParameters((System.Data.OleDb.OleDbCommand)command);return command;
		}
		public override IDbDataAdapter GetDataAdapter(){return new System.Data.OleDb.OleDbDataAdapter();}
		public override IDataParameter GetParameter(){return new System.Data.OleDb.OleDbParameter();}
		public override IDataParameter[] GetParameters(int count){return new System.Data.OleDb.OleDbParameter[count];}
		/// <summary>
		/// As with ODBC, the returned transaction holds a new open connection the caller must
		/// close.
		/// </summary>
		public override IDbTransaction GetDbTransaction(){
			IDbConnection cn = GetConnection();
			cn.ConnectionString = StrCon;
			cn.Open();
			return cn.BeginTransaction(IsolationLevel.ReadCommitted);
		}
		#endregion
	}
}
