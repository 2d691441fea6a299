/*
 * Creates two procedures once, when the class is first used, on the database DbOperate.StrCon
 * names. The tests then call them by name with plain values, which DbOperate matches in order to
 * parameters it asks the server for. The tests also check that derived and stored parameter sets
 * are cached and that each call gets new copies.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using FENLEDEX.Persister.Data;
using Xunit;

// DbOperate's stored procedure overloads: parameters derived from the server, cached, given the caller's values.
public class StoredProcedureTests
{
    static readonly DbOperate Db = DbOperate.Instance;
    static readonly string Run = Guid.NewGuid().ToString("n").Substring(0, 8);

    static StoredProcedureTests()
    {
        // AddBrand inserts a Brand row. BrandsNamed selects Name and then ID, so ID is column 1.
        Db.ExecuteNonQuery(Db.StrCon, CommandType.Text,
            "CREATE PROCEDURE AddBrand @ID uniqueidentifier, @Name nvarchar(50) AS insert into [Brand](ID,Name) values(@ID,@Name)");
        Db.ExecuteNonQuery(Db.StrCon, CommandType.Text,
            "CREATE PROC BrandsNamed @Name nvarchar(50) AS select Name, ID from [Brand] where Name = @Name");
    }

    [Fact]
    public void ProcedureCalledByNameWithValuesChangesAndReturnsRows()
    {
        Guid id = Guid.NewGuid();
        // The values go in the order the procedure declares its parameters: @ID first, then @Name.
        Assert.Equal(1, Db.ExecuteNonQuery(Db.StrCon, "AddBrand", id, "proc-" + Run));

        using (IDbConnection connection = Db.GetConnection())
        {
            connection.ConnectionString = Db.StrCon;
            connection.Open();
            DataTable rows = Db.ExecuteDataset(connection, "BrandsNamed", "proc-" + Run).Tables[0];
            Assert.Equal(id, rows.Rows[0]["ID"]);
            Assert.Equal(1, rows.Rows.Count);
        }
        IDbTransaction tx = Db.GetDbTransaction();
        // ExecuteScalar returns the first column of the first row, which for BrandsNamed is Name.
        Assert.Equal("proc-" + Run, Db.ExecuteScalar(tx, "BrandsNamed", "proc-" + Run));
        tx.Commit();
        using (IDataReader reader = Db.ExecuteReader(Db.StrCon, "BrandsNamed", "proc-" + Run))
            Assert.True(reader.Read() && id == reader.GetGuid(1));
    }

    [Fact]
    public void DerivedParametersAreCachedAndHandedOutAsCopies()
    {
        // The first call asks the server for AddBrand's parameters. Each comes back with its "@"
        // name and its declared SqlDbType.
        IDataParameter[] first = Db.GetSpParameterSet(Db.StrCon, "AddBrand");
        IDataParameter[] second = Db.GetSpParameterSet(Db.StrCon, "AddBrand");
        Assert.Equal(new[] { "@ID", "@Name" }, Array.ConvertAll(first, p => p.ParameterName));
        Assert.Equal(SqlDbType.UniqueIdentifier, ((SqlParameter)first[0]).SqlDbType);
        // The two calls return different parameter objects with the same names, so values set on
        // one set don't reach the cache or the other set.
        Assert.NotSame(first[0], second[0]);
        Assert.Equal(first[1].ParameterName, second[1].ParameterName);

        // Stores any set under the connection string and a key. A key that was never stored
        // returns null.
        Db.CacheParameterSet(Db.StrCon, "cached-" + Run, Db.FormatParameter("Name", "x"));
        IDataParameter[] cached = Db.GetCachedParameterSet(Db.StrCon, "cached-" + Run);
        Assert.Equal("@Name", cached[0].ParameterName);
        Assert.Equal("x", cached[0].Value);
        Assert.NotSame(cached[0], Db.GetCachedParameterSet(Db.StrCon, "cached-" + Run)[0]);
        Assert.Null(Db.GetCachedParameterSet(Db.StrCon, "none-" + Run));
    }

    [Fact]
    public void ValueCountOtherThanTheProcedureParametersIsRefused()
    {
        // One value for AddBrand's two parameters throws an ArgumentException before the command
        // runs.
        ArgumentException e = Assert.Throws<ArgumentException>(() => Db.ExecuteNonQuery(Db.StrCon, "AddBrand", Guid.NewGuid()));
        Assert.Equal("参数的数量必须相等！", e.Message);
    }
}
