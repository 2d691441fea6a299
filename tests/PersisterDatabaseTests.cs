/*
 * Tests the persister against a live database shared with the other classes in the "shop database"
 * collection. A Session inserts, loads, updates, deletes and makes keys; PQL text and ObjectQuery
 * objects are turned into rows and then objects; transactions roll back or commit; and DbOperate
 * runs raw commands by connection string, open connection or transaction. Every row a test writes
 * carries the Run suffix, so each test finds only its own rows by name in the shared tables. The
 * two nested classes map onto tables with markup that reaches the integer-key and not-null paths.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using FENLEDEX.Persister.Attributes;
using FENLEDEX.Persister.Data;
using FENLEDEX.Persister.ObjOperate;
using FENLEDEX.Persister.SessionManager;
using shop.Entity;
using Xunit;

// The persister's jobs against the database that ConnStrBase names (the SQL Server stand-in that ./test.sh starts).
[Collection("shop database")]
public class PersisterDatabaseTests
{
    /// <summary>
    /// Maps a table that the session test creates itself; its int key makes Create and GetNewId
    /// hand out numbers that follow the rows already stored.
    /// </summary>
    [Class("Counter")]
    public class Counter
    {
        [Key(typeof(int))] public int ID { get; set; }
        [Property] public string Name { get; set; }
    }

    /// <summary>
    /// Maps onto the shop's Brand table, but marks Name with Property(false) so that an empty Name
    /// is refused instead of being stored as null.
    /// </summary>
    [Class("Brand")]
    public class StrictBrand
    {
        [Key(typeof(Guid))] public Guid ID { get; set; }
        [Property(false)] public string Name { get; set; }
    }

    /// <summary>
    /// The first 8 of the 32 hex digits of a new Guid in "n" format, made once per class, so names
    /// from one run don't match rows left by another.
    /// </summary>
    static readonly string Run = Guid.NewGuid().ToString("n").Substring(0, 8);

    static string Pql(Type type, string where)
    {
        // Builds PQL whose select list is the marker [$<assembly-qualified name>$], which tells
        // the persister which type to build from each row. For Brand and "Name = 'x'" it gives
        // "select [$shop.Entity.Brand, …$] from [Brand] where Name = 'x'". The table is taken from
        // type.Name, so the class name has to match the table name.
        return "select [$" + type.AssemblyQualifiedName + "$] from [" + type.Name + "] where " + where;
    }

    [Fact]
    public void SessionInsertsLoadsUpdatesDeletesAndMakesIds()
    {
        Session session = SessionFactory.Instance.OpenSession();
        Brand brand = new Brand { Name = "session-" + Run };
        session.Insert(brand);
        // Brand was built without an ID, so this shows that Insert assigns a new Guid key to the
        // object it was given.
        Assert.NotEqual(Guid.Empty, brand.ID);
        Assert.True(session.Exists(typeof(Brand), brand.ID));
        Assert.Equal(brand.Name, ((Brand)session.Load(typeof(Brand), brand.ID)).Name);

        brand.Name = "renamed-" + Run;
        session.Update(brand);
        Assert.Equal(brand.Name, ((Brand)session.Load(typeof(Brand), brand.ID)).Name);

        session.Delete(brand);
        Assert.False(session.Exists(typeof(Brand), brand.ID));
        // Once a row is deleted, Load returns null rather than throwing.
        Assert.Null(session.Load(typeof(Brand), brand.ID));

        // Create hands back a new object whose key is already filled in, before anything is
        // inserted.
        Assert.NotEqual(Guid.Empty, ((Brand)session.Create(typeof(Brand))).ID);
        // Create on the next line asks the database for a new id, so the Counter table has to
        // exist first. While it is empty, the first id is 1.
        session.ExecuteNonQuery("create table [Counter](ID int CONSTRAINT PKey_Counter_ID PRIMARY KEY, Name nvarchar(50) NULL)");
        Counter counter = (Counter)session.Create(typeof(Counter));
        Assert.Equal(1, counter.ID);
        session.Insert(counter);
        // The ids follow the stored rows: the table is empty, so the first id is 1; once row 1 is
        // inserted, the next id is 2.
        Assert.Equal(2, session.GetNewId(typeof(Counter)));
        // Two sessions that make ids before either inserts get two ids.
        Counter first = (Counter)session.Create(typeof(Counter));
        // A second session makes its id before the first session inserts anything. The assertion
        // below checks that both sessions don't end up with the same number.
        Counter second = (Counter)SessionFactory.Instance.OpenSession().Create(typeof(Counter));
        session.Insert(first);
        session.Insert(second);
        Assert.NotEqual(first.ID, second.ID);
        session.Close();
    }

    [Fact]
    public void EmptyValueForColumnThatAllowsNoNullIsRefused()
    {
        // An empty string is what FormatParameter normally turns into DBNull; under
        // Property(false) the insert is refused instead.
        StrictBrand brand = new StrictBrand { Name = "" };
        // The refusal is a plain Exception, and its message names the column.
        Exception e = Assert.Throws<Exception>(() => SessionFactory.Instance.OpenSession().Insert(brand));
        Assert.Contains("Name", e.Message);
        // The check goes through the Brand mapping of the same table, to confirm that no row
        // reached the database.
        Assert.False(SessionFactory.Instance.OpenSession().Exists(typeof(Brand), brand.ID));
    }

    [Fact]
    public void PqlFindAndSelectObjectMapRowsToObjects()
    {
        Session session = SessionFactory.Instance.OpenSession();
        session.Insert(new Brand { Name = "pql-a-" + Run });
        session.Insert(new Brand { Name = "pql-b-" + Run });

        // The LIKE pattern 'pql-%-<Run>' matches both rows, and "order by Name" puts "pql-a"
        // first. Find returns them as Brand objects in an ArrayList.
        ArrayList found = session.Find(Pql(typeof(Brand), "Name like 'pql-%-" + Run + "' order by Name"));
        Assert.Equal(new[] { "pql-a-" + Run, "pql-b-" + Run }, found.Cast<Brand>().Select(b => b.Name));
        // SelectObject returns the one matching object. When nothing matches, it returns null, as
        // the next check shows.
        Brand one = (Brand)session.SelectObject(Pql(typeof(Brand), "Name = 'pql-b-" + Run + "'"));
        Assert.Equal(((Brand)found[1]).ID, one.ID);
        Assert.Null(session.SelectObject(Pql(typeof(Brand), "Name = 'none-" + Run + "'")));
    }

    [Fact]
    public void PqlWithoutMarkerOrWithManyObjectsForOneIsRefused()
    {
        Session session = SessionFactory.Instance.OpenSession();
        session.Insert(new Brand { Name = "many-" + Run });
        session.Insert(new Brand { Name = "many-" + Run });

        // Text without the [$…$] marker gives no type to build, and Find throws an Exception whose
        // message contains "[$$]".
        Exception e = Assert.Throws<Exception>(() => session.Find("select ID,Name from [Brand]"));
        Assert.Contains("[$$]", e.Message);
        // Two rows share the name "many-<Run>", so SelectObject throws rather than pick one. The
        // message is matched by its text as it stands.
        e = Assert.Throws<Exception>(() => session.SelectObject(Pql(typeof(Brand), "Name = 'many-" + Run + "'")));
        Assert.Contains("不止返回一个持久对象", e.Message);
    }

    [Fact]
    public void ObjectQueryFiltersGroupsSubQueriesAndOrders()
    {
        Session session = SessionFactory.Instance.OpenSession();
        Dept dept = (Dept)session.Create(typeof(Dept));
        dept.Name = "oq-dept-" + Run;
        // The department is its own parent. This works because Create has already set its key
        // before the insert.
        dept.Parent = dept;
        session.Insert(dept);
        session.Insert(new User { Name = "oq-a-" + Run, Sex = shop.Enums.Sex.men, Address = "Road", Dept = dept });
        session.Insert(new User { Name = "oq-b-" + Run, Sex = shop.Enums.Sex.women, Dept = dept });

        // ANDs the given condition with the Run name filter, so only this test's two users count,
        // and sorts them by Name descending. It returns the character at index 3 of each name, so
        // "oq-b-…" gives "b". QueryQua and QuaGroup each have their own & overload, so the
        // condition is cast to whichever it is.
        Func<object, string[]> names = condition =>
        {
            ObjectQuery query = new ObjectQuery(typeof(User));
            query.Expreesion = condition is QueryQua
                ? new QueryQua("Name").Like("oq-%-" + Run) & (QueryQua)condition
                : new QueryQua("Name").Like("oq-%-" + Run) & (QuaGroup)condition;
            query.OrderBy = "Name desc";
            return query.Query().Cast<User>().Select(u => u.Name.Substring(3, 1)).ToArray();
        };
        // User b has Sex.women and a has Sex.men. Sex == 1 selects only b, so women is stored as 1
        // and men as 0.
        Assert.Equal(new[] { "b" }, names(new QueryQua("Sex") == 1));
        Assert.Equal(new[] { "a" }, names(new QueryQua("Sex") != 1));
        Assert.Equal(new[] { "a" }, names(new QueryQua("Sex") < 1));
        Assert.Equal(new[] { "b", "a" }, names(new QueryQua("Sex") <= 1));
        Assert.Equal(new[] { "b" }, names(new QueryQua("Sex") > 0));
        Assert.Equal(new[] { "b", "a" }, names(new QueryQua("Sex") >= 0));
        // Only user a has an Address ("Road"), so IsNull selects b and NotNull selects a.
        Assert.Equal(new[] { "b" }, names(new QueryQua("Address").IsNull()));
        Assert.Equal(new[] { "a" }, names(new QueryQua("Address").NotNull()));
        Assert.Equal(new[] { "b", "a" }, names((new QueryQua("Sex") == 0) | new QueryQua("Address").IsNull()));
        // Negating the group negates the whole OR. Each user is either Sex 0 or has a null
        // Address, so no one is left.
        Assert.Equal(new string[0], names(!((new QueryQua("Sex") == 0) | new QueryQua("Address").IsNull())));
        Assert.Equal(new[] { "a" }, names(!(new QueryQua("Sex") == 1)));
        Assert.Equal(new[] { "a" }, names(!new QueryQua("Address").IsNull()));

        ObjectQuery depts = new ObjectQuery(typeof(Dept));
        depts.Expreesion = new QueryQua("Name") == dept.Name;
        // Filters on DeptID in (select ID from [Dept] where Name = …), which holds both users.
        Assert.Equal(new[] { "b", "a" }, names(new QueryQua("DeptID").InQuery(depts, "ID")));
        // Exists with an empty column name is not tied to the outer row, so it lets every row
        // through when the subquery finds a department and no row when it finds none.
        Assert.Equal(new[] { "b", "a" }, names(new QueryQua("").ExistsQuery(depts)));
        ObjectQuery none = new ObjectQuery(typeof(Dept));
        none.Expreesion = new QueryQua("Name") == "none-" + Run;
        Assert.Equal(new string[0], names(new QueryQua("").ExistsQuery(none)));
        Assert.Equal(new string[0], names(!new QueryQua("DeptID").InQuery(depts, "ID")));

        ObjectQuery single = new ObjectQuery(typeof(User));
        single.Expreesion = new QueryQua("Name") == "oq-a-" + Run;
        // QuerySingleObject also loads the referenced Dept, so its ID can be compared with the one
        // inserted.
        Assert.Equal(dept.ID, ((User)single.QuerySingleObject()).Dept.ID);
    }

    [Fact]
    public void RolledBackInsertIsGoneAndCommittedOneStays()
    {
        Session rolledBack = SessionFactory.Instance.OpenSession();
        rolledBack.BeginTransaction();
        Brand gone = new Brand { Name = "rollback-" + Run };
        rolledBack.Insert(gone);
        // Inside the open transaction, the session's own reads see the uncommitted insert, and so
        // do its raw update and select.
        Assert.True(rolledBack.Exists(typeof(Brand), gone.ID));
        Assert.Equal(1, rolledBack.ExecuteNonQuery("update [Brand] set Name = 'rolled-" + Run + "' where Name = 'rollback-" + Run + "'"));
        Assert.Equal(1, rolledBack.ExecuteForDataSet("select ID from [Brand] where Name = 'rolled-" + Run + "'").Tables[0].Rows.Count);
        // The rollback removes both the insert and the update. The checks in the third session
        // confirm this.
        rolledBack.RollBackTransaction();
        rolledBack.Close();

        Session committed = SessionFactory.Instance.OpenSession();
        committed.BeginTransaction();
        Brand kept = new Brand { Name = "commit-" + Run };
        committed.Insert(kept);
        committed.CommitTransaction();
        // After the commit, the session goes on working outside a transaction, and this insert
        // also stays.
        Brand after = new Brand { Name = "after-" + Run };
        committed.Insert(after);
        committed.Close();

        Session session = SessionFactory.Instance.OpenSession();
        Assert.False(session.Exists(typeof(Brand), gone.ID));
        Assert.True(session.Exists(typeof(Brand), kept.ID));
        Assert.True(session.Exists(typeof(Brand), after.ID));
    }

    [Fact]
    public void MoreTransactionSessionsThanThePoolHoldsAllEnd()
    {
        // Opens 110 sessions one after another, each with its own transaction, ending half by
        // commit and half by rollback. The test passes if no Begin, Exists or Close blocks or
        // throws.
        for (int i = 0; i < 110; i++)
        {
            Session session = SessionFactory.Instance.OpenSession();
            session.BeginTransaction();
            session.Exists(typeof(Brand), Guid.NewGuid());
            if (i % 2 == 0) session.CommitTransaction();
            else session.RollBackTransaction();
            session.Close();
        }
    }

    [Fact]
    public void DbOperateRunsByConnectionStringConnectionAndTransaction()
    {
        DbOperate db = DbOperate.Instance;
        Guid id = Guid.NewGuid();
        string select = "select Name from [Brand] where ID=@ID";
        // FormatParameter names each parameter "@" plus the given name, which matches @ID and
        // @Name in the text. The parameters are passed as a params list.
        Assert.Equal(1, db.ExecuteNonQuery(db.StrCon, CommandType.Text, "insert into [Brand](ID,Name) values(@ID,@Name)",
            db.FormatParameter("ID", id), db.FormatParameter("Name", "db-" + Run)));
        Assert.Equal("db-" + Run, db.ExecuteScalar(db.StrCon, CommandType.Text, select, db.FormatParameter("ID", id)));
        using (IDataReader reader = db.ExecuteReader(db.StrCon, CommandType.Text, select, db.FormatParameter("ID", id)))
            Assert.True(reader.Read() && "db-" + Run == reader.GetString(0));

        // The connection comes back without a connection string and unopened. The ExecuteDataset
        // and ExecuteReader calls open it, and the State check shows it is still open when they
        // return; the using block disposes it.
        using (IDbConnection connection = db.GetConnection())
        {
            connection.ConnectionString = db.StrCon;
            DataSet ds = db.ExecuteDataset(connection, CommandType.Text, select, db.FormatParameter("ID", id));
            Assert.Equal("db-" + Run, ds.Tables[0].Rows[0]["Name"]);
            using (IDataReader reader = db.ExecuteReader(connection, CommandType.Text, select, db.FormatParameter("ID", id)))
                Assert.True(reader.Read());
            Assert.Equal(ConnectionState.Open, connection.State);
        }

        // GetDbTransaction returns a transaction with its own connection. The overloads that take
        // it accept the parameters as an ArrayList.
        IDbTransaction tx = db.GetDbTransaction();
        Assert.Equal(1, db.ExecuteNonQuery(tx, CommandType.Text, "update [Brand] set Name=@Name where ID=@ID",
            new ArrayList { db.FormatParameter("Name", "tx-" + Run), db.FormatParameter("ID", id) }));
        // A read made through the same transaction sees the update before the commit.
        Assert.Equal("tx-" + Run, db.ExecuteDataset(tx, CommandType.Text, select, new ArrayList { db.FormatParameter("ID", id) }).Tables[0].Rows[0][0]);
        tx.Commit();
        // After the commit, a command run on a separate connection from the connection string also
        // sees the new name.
        Assert.Equal("tx-" + Run, db.ExecuteDataset(db.StrCon, CommandType.Text, select, new ArrayList { db.FormatParameter("ID", id) }).Tables[0].Rows[0][0]);
    }
}
