// Stand-in for Microsoft SQL Server: the databases, each a SQLite file run through Microsoft.Data.Sqlite, and one
// client's session on them. Statements go to SQLite as they are, but for the T-SQL of this project that SQLite does
// not take: CREATE DATABASE, USE, CREATE PROCEDURE, EXECUTE sp_addextendedproperty, ALTER TABLE ... WITH NOCHECK
// ADD CONSTRAINT ... FOREIGN KEY (kept by triggers), "delete [T] where" and "ON [PRIMARY]". Result columns get
// SQL Server types from their declared types, or from their values where SQLite declares none.
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

sealed class SqlError(int number, string message) : Exception(message)
{
    public int Number { get; } = number;
}

// A result column: its SQL Server type and, for decimal, its scale.
sealed record Column(string Name, string Type, byte Scale = 0);

sealed class Server
{
    public readonly string DataFolder;

    public Server(string folder)
    {
        DataFolder = Path.GetFullPath(folder);
        Directory.CreateDirectory(DataFolder);
        Open("master").Dispose();
    }

    string FileOf(string database) => Path.Combine(DataFolder, database.ToLowerInvariant() + ".db");

    public bool Exists(string database) => File.Exists(FileOf(database));

    public void Create(string database)
    {
        if (Exists(database))
            throw new SqlError(1801, $"Database '{database}' already exists. Choose a different database name.");
        Open(database).Dispose();
    }

    // Opens, and makes if new, a database with the stand-in's own tables for descriptions and procedures.
    public SqliteConnection Open(string database)
    {
        var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = FileOf(database) }.ToString());
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = """
            PRAGMA journal_mode=WAL;
            create table if not exists [__ExtendedProperties](name, value, level0type, level0name, level1type, level1name, level2type, level2name);
            create table if not exists [__Procedures](name text primary key collate nocase, parameters text, body text);
            """;
        command.ExecuteNonQuery();
        return connection;
    }

    // Runs a T-SQL script from master, batch by batch; gives the first error, or null.
    public string RunScript(string file)
    {
        using var session = new Session(this, new TokenWriter());
        session.Use("master", false);
        foreach (string batch in Regex.Split(File.ReadAllText(file), @"^\s*go\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
        {
            session.Batch(batch);
            if (session.LastError != null) return session.LastError;
        }
        return null;
    }
}

sealed class Session(Server server, TokenWriter output) : IDisposable
{
    const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
    static readonly Regex UseDatabase = new(@"^\s*use\s+\[?(\w+)\]?\s*;?\s*$", Options);
    static readonly Regex CreateDatabase = new(@"^\s*create\s+database\s+\[?(\w+)\]?", Options);
    static readonly Regex CreateProcedure = new(@"^\s*create\s+proc(?:edure)?\s+(?:\[?dbo\]?\.)?\[?(\w+)\]?\s*(.*?)\s+as\s+(.*?)\s*$", Options);
    static readonly Regex Parameter = new(@"@(\w+)\s+(\w+)\s*(?:\(\s*(\w+)\s*(?:,\s*(\d+)\s*)?\))?", Options);
    static readonly Regex ExtendedProperty = new(@"^\s*exec(?:ute)?\s+sp_addextendedproperty\s+(.*?)\s*;?\s*$", Options);
    static readonly Regex UnicodeLiteral = new(@"(^|,)\s*N'", Options);
    static readonly Regex ForeignKey = new(@"^\s*alter\s+table\s+\[?(\w+)\]?\s+with\s+nocheck\s+add\s+constraint\s+\[?(\w+)\]?\s+foreign\s+key\s*\(\s*\[?(\w+)\]?\s*\)\s*references\s+(?:\[?dbo\]?\.)?\[?(\w+)\]?\s*\(\s*\[?(\w+)\]?\s*\)\s*;?\s*$", Options);
    static readonly Regex DeleteWithoutFrom = new(@"\bdelete\s+(?=\[)", Options);
    static readonly Regex OnPrimary = new(@"\)\s*on\s+\[primary\]", Options);
    static readonly Regex Definition = new(@"^\s*(create|alter|drop)\b", Options);

    // SQLite has no ALTER TABLE ... ADD CONSTRAINT: the foreign key is checked after each change, as SQL Server does.
    const string ForeignKeyTriggers = """
        create trigger [{1}_insert] after insert on [{0}] when new.[{2}] is not null and not exists(select 1 from [{3}] where [{4}] = new.[{2}])
        begin select raise(abort, 'The INSERT statement conflicted with the FOREIGN KEY constraint "{1}". The conflict occurred in table "dbo.{3}", column ''{4}''.'); end;
        create trigger [{1}_update] after update of [{2}] on [{0}] when new.[{2}] is not null and not exists(select 1 from [{3}] where [{4}] = new.[{2}])
        begin select raise(abort, 'The UPDATE statement conflicted with the FOREIGN KEY constraint "{1}". The conflict occurred in table "dbo.{3}", column ''{4}''.'); end;
        create trigger [{1}_delete] after delete on [{3}] when exists(select 1 from [{0}] where [{2}] = old.[{4}])
        begin select raise(abort, 'The DELETE statement conflicted with the REFERENCE constraint "{1}". The conflict occurred in table "dbo.{0}", column ''{2}''.'); end;
        """;

    static readonly Dictionary<string, string> Types = new(StringComparer.OrdinalIgnoreCase)
    {
        ["uniqueidentifier"] = "uniqueidentifier", ["int"] = "int", ["bigint"] = "bigint", ["smallint"] = "smallint",
        ["tinyint"] = "tinyint", ["bit"] = "bit", ["float"] = "float", ["real"] = "real", ["decimal"] = "decimal",
        ["numeric"] = "decimal", ["money"] = "money", ["smallmoney"] = "smallmoney", ["datetime"] = "datetime",
        ["smalldatetime"] = "datetime", ["nvarchar"] = "nvarchar", ["nchar"] = "nvarchar", ["varchar"] = "varchar",
        ["char"] = "varchar", ["ntext"] = "ntext", ["text"] = "text", ["varbinary"] = "varbinary", ["binary"] = "varbinary",
        ["image"] = "varbinary",
    };

    // SqlDbType numbers, as the parameter-derivation rows give them.
    static readonly Dictionary<string, short> ManagedTypes = new(StringComparer.OrdinalIgnoreCase)
    {
        ["bigint"] = 0, ["binary"] = 1, ["bit"] = 2, ["char"] = 3, ["datetime"] = 4, ["decimal"] = 5, ["numeric"] = 5,
        ["float"] = 6, ["image"] = 7, ["int"] = 8, ["money"] = 9, ["nchar"] = 10, ["ntext"] = 11, ["nvarchar"] = 12,
        ["real"] = 13, ["uniqueidentifier"] = 14, ["smalldatetime"] = 15, ["smallint"] = 16, ["smallmoney"] = 17,
        ["text"] = 18, ["tinyint"] = 20, ["varbinary"] = 21, ["varchar"] = 22,
    };

    public TokenWriter Output = output;
    public string LastError;
    string database, loginDatabase;
    SqliteConnection connection;
    SqliteTransaction transaction;
    bool inTransaction;
    long transactionId;

    public void Use(string name, bool login)
    {
        if (!server.Exists(name))
            throw login ? new SqlError(4060, $"Cannot open database \"{name}\" requested by the login. The login failed.")
                : new SqlError(911, $"Database '{name}' does not exist. Make sure that the name is entered correctly.");
        transaction?.Dispose();
        transaction = null;
        inTransaction = false;
        connection?.Dispose();
        connection = server.Open(name);
        Output.EnvChange(1, name, database ?? "");
        database = name;
        if (login) loginDatabase = name;
    }

    public void Reset()
    {
        // Only the database is restored here, whereas SQL Server's connection reset also clears
        // the rest of the session's state, such as SET options and temporary tables.
        if (database != loginDatabase) Use(loginDatabase, false);
    }

    public void Batch(string text) => Try(0xFD, () => Statement(text, [], 0xFD));

    public void Rpc(string name, List<(string name, object value)> parameters, bool more)
    {
        string procedure = name.Split('.')[^1].Trim('[', ']');
        bool ok = Try(0xFF, () =>
        {
            if (procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                Statement((string)parameters[0].value, parameters.Skip(2), 0xFF);
            else if (procedure.Equals("sp_procedure_params_100_managed", StringComparison.OrdinalIgnoreCase))
                DeriveParameters((string)parameters.First(p => p.name == "@procedure_name").value);
            else
                Statement((Find(procedure) ?? throw new SqlError(2812, $"Could not find stored procedure '{procedure}'.")).body, parameters, 0xFF);
        });
        // The return status is always 0 here, whereas SQL Server sends the value that the
        // procedure returns.
        if (ok) Output.ReturnStatus(0);
        Output.Done(0xFE, (ushort)((more ? 0x01 : 0) | (ok ? 0 : 0x02)), 0, -1);
    }

    // TM_BEGIN_XACT (5), TM_COMMIT_XACT (7), TM_ROLLBACK_XACT (8).
    public void Transaction(ushort request) => Try(0xFD, () =>
    {
        if (request == 5)
        {
            inTransaction = true;
            Output.EnvChange(8, BitConverter.GetBytes(++transactionId), []);
        }
        else if (request is 7 or 8)
        {
            if (!inTransaction)
                throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            if (request == 7) transaction?.Commit();
            else transaction?.Rollback();
            transaction?.Dispose();
            transaction = null;
            inTransaction = false;
            Output.EnvChange((byte)(request == 7 ? 9 : 10), [], BitConverter.GetBytes(transactionId));
        }
        else
            throw new SqlError(50000, $"The stand-in takes no transaction manager request of type {request}.");
        Output.Done(0xFD, 0, 0, -1);
    });

    // SQL Server's BEGIN TRANSACTION locks nothing, so the SQLite transaction, with its write lock, begins at the first
    // statement; another connection's writes then wait for it to end.
    SqliteTransaction Current() => transaction ??= inTransaction ? connection.BeginTransaction() : null;

    // Runs a request's work; an error reaches the client as a SQL Server error after the results before it.
    bool Try(byte token, Action work)
    {
        try
        {
            work();
            return true;
        }
        catch (Exception e)
        {
            LastError = e.Message;
            // Errors that are not SqlError, such as SQLite's own, reach the client as number 50000
            // with SQLite's message, not with the numbers SQL Server uses for the same faults.
            Output.Error(e is SqlError error ? error.Number : 50000, e.Message);
            Output.Done(token, (ushort)(0x02 | (token == 0xFD ? 0 : 0x01)), 0, -1);
            return false;
        }
    }

    // One batch, or the text of sp_executesql or of a procedure; DONE closes a batch, DONEINPROC the others.
    void Statement(string text, IEnumerable<(string name, object value)> parameters, byte token)
    {
        Match m;
        long count = -1;
        if ((m = UseDatabase.Match(text)).Success)
            Use(m.Groups[1].Value, false);
        else if ((m = CreateDatabase.Match(text)).Success)
            server.Create(m.Groups[1].Value);
        else if ((m = CreateProcedure.Match(text)).Success)
            Sqlite("insert into [__Procedures](name, parameters, body) values(@name, @parameters, @body)",
                [("@name", m.Groups[1].Value), ("@parameters", m.Groups[2].Value), ("@body", m.Groups[3].Value)], token);
        else if ((m = ExtendedProperty.Match(text)).Success)
            Sqlite($"insert into [__ExtendedProperties] values({UnicodeLiteral.Replace(m.Groups[1].Value, "$1'")})", [], token);
        else if ((m = ForeignKey.Match(text)).Success)
            Sqlite(string.Format(ForeignKeyTriggers, m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value, m.Groups[4].Value, m.Groups[5].Value), [], token);
        else if (text.Trim().Length > 0)
        {
            count = Sqlite(OnPrimary.Replace(DeleteWithoutFrom.Replace(text, "delete from "), ")"), parameters, token);
            // SQLite leaves the count of the last change after a definition; SQL Server sends none.
            if (Definition.IsMatch(text)) count = -1;
        }
        Output.Done(token, (ushort)(token == 0xFD ? 0 : 0x01), 0, count);
    }

    // Hands the text to SQLite; sends each result set, and gives the rows that its statements changed.
    long Sqlite(string text, IEnumerable<(string name, object value)> parameters, byte token)
    {
        using var command = connection.CreateCommand();
        command.Transaction = Current();
        command.CommandText = text;
        foreach (var (name, value) in parameters)
            command.Parameters.AddWithValue(name, ToSqlite(value));
        using var reader = command.ExecuteReader();
        do
        {
            if (reader.FieldCount == 0) continue;
            string[] declared = Enumerable.Range(0, reader.FieldCount).Select(reader.GetDataTypeName).ToArray();
            var rows = new List<object[]>();
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            Result(Enumerable.Range(0, declared.Length).Select(i => TypeOf(reader.GetName(i), declared[i], rows.Select(r => r[i]))).ToList(), rows, token);
        } while (reader.NextResult());
        return reader.RecordsAffected;
    }

    void Result(List<Column> columns, List<object[]> rows, byte token)
    {
        Output.Columns(columns);
        foreach (object[] row in rows) Output.Row(columns, row);
        Output.Done(token, 0x01, 0xC1, rows.Count);
    }

    static object ToSqlite(object value) => value switch
    {
        Guid g => g.ToString(),
        DateTime t => t.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture),
        decimal d => (double)d,
        bool b => b ? 1L : 0L,
        _ => value,
    };

    // The declared type where it is one of SQL Server's; else, as for expressions (SQLite then names the storage
    // class of the first value, in capitals), the type that the values need.
    static Column TypeOf(string name, string declared, IEnumerable<object> column)
    {
        var values = column.Where(v => v is not DBNull).ToList();
        if (declared is "INTEGER" or "REAL" or "TEXT" or "BLOB" || !Types.TryGetValue(declared, out string type))
            type = values.Any(v => v is string) ? "nvarchar" : values.Any(v => v is byte[]) ? "varbinary"
                : values.Any(v => v is double) ? "float" : values.Any(v => v is long l && (int)l != l) ? "bigint" : "int";
        if (type == "nvarchar" && values.Any(v => Convert.ToString(v, CultureInfo.InvariantCulture).Length > 4000)) type = "ntext";
        if (type == "varchar" && values.Any(v => Convert.ToString(v, CultureInfo.InvariantCulture).Length > 8000)) type = "text";
        byte scale = type != "decimal" ? (byte)0
            : (byte)values.Select(v => decimal.GetBits(Convert.ToDecimal(v, CultureInfo.InvariantCulture))[3] >> 16 & 0xFF).DefaultIfEmpty(0).Max();
        return new Column(name, type, scale);
    }

    (string parameters, string body)? Find(string procedure)
    {
        using var command = connection.CreateCommand();
        command.Transaction = Current();
        command.CommandText = "select parameters, body from [__Procedures] where name = @name";
        command.Parameters.AddWithValue("@name", procedure);
        using var reader = command.ExecuteReader();
        return reader.Read() ? (reader.GetString(0), reader.GetString(1)) : null;
    }

    // The rows of sys.sp_procedure_params_100_managed, as SqlCommand.DeriveParameters reads them: the return value
    // first, then each parameter; none for a procedure that does not exist.
    void DeriveParameters(string procedure)
    {
        string[] names = ["PARAMETER_NAME", "PARAMETER_TYPE", "MANAGED_DATA_TYPE", "CHARACTER_MAXIMUM_LENGTH", "NUMERIC_PRECISION",
            "NUMERIC_SCALE", "TYPE_CATALOG_NAME", "TYPE_SCHEMA_NAME", "TYPE_NAME", "XML_CATALOGNAME", "XML_SCHEMANAME",
            "XML_SCHEMACOLLECTIONNAME", "SS_DATETIME_PRECISION"];
        string[] types = ["nvarchar", "smallint", "smallint", "int", "smallint", "smallint", "nvarchar", "nvarchar", "nvarchar",
            "nvarchar", "nvarchar", "nvarchar", "int"];
        var rows = new List<object[]>();
        var found = Find(procedure);
        if (found != null)
        {
            rows.Add(ParameterRow("@RETURN_VALUE", 4, "int", null, null));
            foreach (Match p in Parameter.Matches(found.Value.parameters))
                rows.Add(ParameterRow("@" + p.Groups[1].Value, 1, p.Groups[2].Value, p.Groups[3].Value, p.Groups[4].Value));
        }
        Result(names.Select((n, i) => new Column(n, types[i])).ToList(), rows, 0xFF);
    }

    static object[] ParameterRow(string name, short direction, string type, string size, string scale)
    {
        if (!ManagedTypes.TryGetValue(type, out short managed))
            throw new SqlError(2715, $"Column, parameter, or variable {name}: Cannot find data type {type}.");
        bool sized = type.ToLowerInvariant() is "binary" or "char" or "nchar" or "nvarchar" or "varbinary" or "varchar";
        bool exact = managed == 5;
        object length = !sized ? DBNull.Value : string.IsNullOrEmpty(size) ? 1 : size.Equals("max", StringComparison.OrdinalIgnoreCase) ? -1 : int.Parse(size);
        object precision = exact ? short.Parse(string.IsNullOrEmpty(size) ? "18" : size) : DBNull.Value;
        object numericScale = exact ? short.Parse(string.IsNullOrEmpty(scale) ? "0" : scale) : DBNull.Value;
        return [name, direction, managed, length, precision, numericScale, DBNull.Value, DBNull.Value, type, DBNull.Value,
            DBNull.Value, DBNull.Value, DBNull.Value];
    }

    public void Dispose()
    {
        transaction?.Dispose();
        connection?.Dispose();
    }
}
