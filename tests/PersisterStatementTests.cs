/*
 * Checks what the persister builds before any command runs. It covers EntityObjInfo's column lists
 * and its insert and update text, the refusal of a class without a key, many threads asking
 * SessionFactory.GetEOI at once for an uncached type, the SQL text and parameter list of an
 * ObjectQuery, and how FormatParameter handles empty and null values.
 */
using System;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using FENLEDEX.Persister.Attributes;
using FENLEDEX.Persister.Data;
using FENLEDEX.Persister.ObjOperate;
using FENLEDEX.Persister.SessionManager;
using shop.Entity;
using Xunit;

// What the persister builds before it reaches a database: statements, PQL and parameters.
public class PersisterStatementTests
{
    /// <summary>
    /// Has a Property but no Key attribute, so EntityObjInfo.Init refuses it.
    /// </summary>
    public class NoKey
    {
        [Property] public string Name { get; set; }
    }

    [Fact]
    public void EntityObjInfoBuildsColumnListsAndStatements()
    {
        EntityObjInfo eoi = new EntityObjInfo(typeof(Dept));
        // The column lists and statements are read only after Init. Columns come in the order ID,
        // Name, ParentID. The update sets every column except the key and puts the key in its
        // where clause.
        eoi.Init();
        Assert.Equal("ID,Name,ParentID", eoi.ColumnList);
        Assert.Equal("@ID,@Name,@ParentID", eoi.ParaColumnList);
        Assert.Equal("insert into [Dept](ID,Name,ParentID) values(@ID,@Name,@ParentID)", eoi.InsertString);
        Assert.Equal("update [Dept] set Name=@Name,ParentID=@ParentID where ID=@ID", eoi.UpdateString);
    }

    [Fact]
    public void ClassWithoutKeyIsRefused()
    {
        Exception e = Assert.Throws<Exception>(() => new EntityObjInfo(typeof(NoKey)).Init());
        Assert.Contains("不包含关键属性", e.Message);
    }

    // A key that takes a while to read, so that threads asking at once are all inside GetEOI together.
    public class SlowKeyAttribute : KeyAttribute
    {
        /// <summary>
        /// Reflection builds a new attribute object every time it reads the attributes, so each
        /// read of Racer's key takes 200 ms. That keeps all the threads inside GetEOI at the same
        /// time.
        /// </summary>
        public SlowKeyAttribute() : base(typeof(int)) { Thread.Sleep(200); }
    }

    [Class("Racer")]
    public class Racer
    {
        [SlowKey] public int ID { get; set; }
    }

    [Fact]
    public void ThreadsAskingAtOnceForAnUncachedTypeAllGetItsInfo()
    {
        // Each task blocks on go until Set releases them all together. LongRunning gives each task
        // its own thread. If any GetEOI call throws, WaitAll rethrows it and the test fails.
        ManualResetEvent go = new ManualResetEvent(false);
        Task[] tasks = new Task[4];
        for (int i = 0; i < tasks.Length; i++)
            tasks[i] = Task.Factory.StartNew(() => { go.WaitOne(); SessionFactory.GetEOI(typeof(Racer)); }, TaskCreationOptions.LongRunning);
        go.Set();
        Task.WaitAll(tasks);
    }

    [Fact]
    public void GetSqlStringJoinsConditionsGroupsAndSubQueries()
    {
        ObjectQuery sub = new ObjectQuery(typeof(Brand));
        sub.Expreesion = new QueryQua("Name").Like("A%");
        ObjectQuery q = new ObjectQuery(typeof(Goods));
        // Builds the group Not (Price > 3 Or Name Is Null).
        QuaGroup g = !((new QueryQua("Price") > 3) | new QueryQua("Name").IsNull());
        // The first condition's connector is not written: the text starts "where Not (". The later
        // Or and And join the other conditions.
        q.AddQuaGroup(UintType.And, g);
        q.AddQueryQua(UintType.Or, new QueryQua("BrandID").InQuery(sub, "ID"));
        q.AddQueryQua(UintType.And, new QueryQua("").ExistsQuery(sub));
        q.OrderBy = "Name";

        string sql = q.GetSqlString();

        string marker = "[$" + typeof(Goods).AssemblyQualifiedName + "$]";
        Assert.StartsWith("select " + marker + " from [Goods] where Not (Price > @P", sql);
        Assert.Contains(" Or Name Is Null ) Or BrandID in (select ID from [Brand] where Name Like @P", sql);
        Assert.Contains(") And  Exists (select * from [Brand] where Name Like @P", sql);
        Assert.EndsWith(") Order By Name", sql);
        // There are three parameters: one for Price, and one for each use of sub's Like "A%",
        // since sub appears in both the In and the Exists.
        Assert.Equal(3, q.Paralist.Count);
        IDataParameter price = (IDataParameter)q.Paralist[0];
        Assert.Equal(3, price.Value);
        Assert.Contains(price.ParameterName, sql);
        // With no conditions and no OrderBy, the query has no where clause and no Order By.
        Assert.Equal("select " + marker + " from [Goods]", new ObjectQuery(typeof(Goods)).GetSqlString());

        // An empty group adds neither its text nor its connector, at the top and inside a group.
        ObjectQuery empty = new ObjectQuery(typeof(Goods));
        empty.AddQueryQua(UintType.And, new QueryQua("Name").IsNull());
        empty.AddQuaGroup(UintType.Or, new QuaGroup());
        QuaGroup holding = new QuaGroup();
        holding.AddQueryQua(new QueryQua("Price").IsNull());
        holding.AddQuaGroup(UintType.Or, new QuaGroup());
        empty.AddQuaGroup(UintType.And, holding);
        Assert.Equal("select " + marker + " from [Goods] where Name Is Null  And (Price Is Null )", empty.GetSqlString());
    }

    [Fact]
    public void FormatParameterTurnsEmptyIntoNullOrRefusesIt()
    {
        // An empty string becomes DBNull when the column allows null, which is the default.
        IDataParameter p = DbOperate.Instance.FormatParameter("Name", "");
        Assert.Equal("@Name", p.ParameterName);
        Assert.Equal(DBNull.Value, p.Value);
        Assert.Equal("x", DbOperate.Instance.FormatParameter("Name", "x", false).Value);
        // A null value where null is not allowed throws, and the message names the parameter.
        Exception e = Assert.Throws<Exception>(() => DbOperate.Instance.FormatParameter("Name", null, false));
        Assert.Contains("Name", e.Message);
    }
}
