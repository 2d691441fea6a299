/*
 * Supplies the SQL Server versions of the connections, commands, adapters and parameters that
 * DbOperate works with, through System.Data.SqlClient. NamedPrefix "@" is the mark written before
 * parameter names in SQL text.
 */
using System.Data;
using System.Data.SqlClient;

namespace FENLEDEX.Persister.Data
{
	/// <summary>
	/// SqlServer数据库操作类型
	/// </summary>
	public class SqlServerDbOperate:DbOperate
	{
		public SqlServerDbOperate()
		{
		}

		public override string NamedPrefix
		{
			get
			{
				return "@";
			}
		}

		public override DataBaseType DbType
		{
			get
			{
				return DataBaseType.SqlServer;
			}
		}

		public override IDbConnection GetConnection()
		{
			return new SqlConnection();
		}

		public override IDbCommand GetCommand()
		{
			return new SqlCommand();
		}

		public override IDbCommand ReflectCommand(System.Data.IDbCommand command)
		{                      
			// The cast throws for any command that is not a SqlCommand, and deriving parameters
			// reads them from the server over an open connection.
			SqlCommandBuilder.DeriveParameters((SqlCommand)command);
			return command;
		}

		public override IDbDataAdapter GetDataAdapter()
		{
			return new SqlDataAdapter();
		}

		public override IDataParameter GetParameter()
		{
			return new SqlParameter();
		}

		public override IDataParameter[] GetParameters(int count)
		{
			// The returned array holds count null entries.
			return new SqlParameter[count];
		}

		public override IDbTransaction GetDbTransaction()
		{
			// A new connection is opened for each transaction and stays open after this returns,
			// until SessionImp.Close closes it.
			IDbConnection myConnection = GetConnection();
			myConnection.ConnectionString = StrCon;
			myConnection.Open();
			return myConnection.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
		}

	}
}
