/*
 * Supplies the Oracle versions of the provider objects that DbOperate works with, through
 * System.Data.OracleClient. NamedPrefix ":" is the mark that ObjectQuery and SessionImp write
 * before parameter names in SQL text.
 */
using System.Data;
using System.Data.OracleClient;

namespace FENLEDEX.Persister.Data
{
	/// <summary>
	/// Oracle数据库操作类
	/// </summary>
	public class OracleDbOperate:DbOperate
	{
		public OracleDbOperate()
		{
		}

		public override string NamedPrefix
		{
			get
			{
				return ":";
			}
		}

		public override DataBaseType DbType
		{
			get
			{
				return DataBaseType.Oracle;
			}
		}

		public override IDbConnection GetConnection()
		{
			return new OracleConnection();
		}

		public override IDbCommand GetCommand()
		{
			return new OracleCommand();
		}

		/// <summary>
		/// The cast throws unless command is an OracleCommand, and DeriveParameters fills its
		/// Parameters from the database, which needs an open connection.
		/// </summary>
		public override IDbCommand ReflectCommand(System.Data.IDbCommand command)
		{
			OracleCommandBuilder.DeriveParameters((OracleCommand)command);
			return command;
		}

		public override IDbDataAdapter GetDataAdapter()
		{
			return new OracleDataAdapter();
		}

		public override IDataParameter GetParameter()
		{
			return new OracleParameter();
		}

		public override IDataParameter[] GetParameters(int count)
		{
			// All count slots are null until the caller fills them.
			return new OracleParameter[count];
		}

		public override IDbTransaction GetDbTransaction()
		{
			// This connection is opened here and left open, and SessionImp keeps tx.Connection so
			// that Close can shut it.
			IDbConnection myConnection = GetConnection();
			myConnection.ConnectionString = StrCon;
			myConnection.Open();
			return myConnection.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
		}
	}
}
