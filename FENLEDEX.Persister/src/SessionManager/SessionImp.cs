using System;
using System.Collections;
using System.Data;
using FENLEDEX.Persister;
using FENLEDEX.Persister.Attributes;
using FENLEDEX.Persister.Data;

namespace FENLEDEX.Persister.SessionManager
{

	public class SessionImp:Session
	{
		/// <summary>
		/// When tx is null, every operation opens its own connection; when it is set, every
		/// operation runs on the transaction.
		/// </summary>
		private IDbTransaction tx;
		// The connection GetDbTransaction opened for tx; the transaction forgets it once it ends.
		private IDbConnection txConnection;
		// The last id handed out for each table, so that two sessions never get the same one.
		private static Hashtable lastIds = new Hashtable();

		#region Session 成员

		public override object GetNewId(Type theClass)
		{
			EntityObjInfo eoi = SessionFactory.GetEOI(theClass);
			// Guid keys are generated locally; any other key type is read from the database as max
			// + 1.
			if(eoi.KeyAttr.IdType.Equals(typeof(System.Guid)))
				return System.Guid.NewGuid();
			else
				return GetMaxId(eoi.ClassAttr.TableName,eoi.KeyAttr.ColumnName);
		}
		private object GetMaxId(string TableName,string ColumnName)
		{
			string queryStr = string.Format("select max({0})+1 from [{1}]",ColumnName,TableName);
			object maxi;
			if(tx == null)
				maxi = DbOperate.Instance.ExecuteScalar(DbOperate.Instance.StrCon,CommandType.Text,queryStr);
			else
				maxi = DbOperate.Instance.ExecuteScalar(tx,CommandType.Text,queryStr);
			// An empty table yields DBNull, so the first id becomes 1. Any non-null result is cast
			// to int, so other numeric types throw. An id handed out before, even if not inserted
			// yet, is not handed out again.
			int id = object.Equals(maxi,null)||System.DBNull.Value.Equals(maxi)?1:(int)maxi;
			lock(lastIds)
			{
				if(lastIds[TableName] != null && (int)lastIds[TableName] >= id)
					id = (int)lastIds[TableName] + 1;
				lastIds[TableName] = id;
			}
			return id;
		}

		public override bool Exists(System.Type theClass, object ID)
		{
			EntityObjInfo eoi = SessionFactory.GetEOI(theClass);
			string queryStr = string.Format("select count(1) from [{0}] where {1} = {2}{3}",eoi.ClassAttr.TableName,eoi.KeyAttr.ColumnName,DbOperate.Instance.NamedPrefix,eoi.KeyAttr.ColumnName);
			IDataParameter parameter = DbOperate.Instance.FormatParameter(eoi.KeyAttr.ColumnName,ID,eoi.KeyAttr.IsNull);
			DataSet ds;
			if(tx == null)
				ds = DbOperate.Instance.ExecuteDataset(DbOperate.Instance.StrCon,CommandType.Text,queryStr,parameter);
			else
				ds = DbOperate.Instance.ExecuteDataset(tx,CommandType.Text,queryStr,parameter);
			object objCount = null;
			if(ds.Tables.Count>0&&ds.Tables[0].Rows.Count>0)
				objCount = ds.Tables[0].Rows[0][0];
			// count(1) is returned as a number, and any positive count means the row exists.
			return objCount!=null&&!System.DBNull.Value.Equals(objCount)&&Convert.ToInt32(objCount)>0;
		}

		public override object Create(System.Type theClass)
		{
			return Create(theClass,GetNewId(theClass));
		}

		public override object Create(System.Type theClass, object id)
		{
			EntityObjInfo eoi = SessionFactory.GetEOI(theClass);
			object o = eoi.CreateInstance();
			eoi.KeyAttr.PropertyInfo.SetValue(o,id,null);
			return o;
		}

		public override void Delete(object oData)
		{
			EntityObjInfo eoi = SessionFactory.GetEOI(oData.GetType());
			string strDelete = "delete [{0}] where {1} = {2}{3}";
			object id = eoi.KeyAttr.PropertyInfo.GetValue(oData,null);
			IDataParameter parameter = DbOperate.Instance.FormatParameter(eoi.KeyAttr.ColumnName,id,eoi.KeyAttr.IsNull);
			strDelete = string.Format(strDelete,eoi.ClassAttr.TableName,eoi.KeyAttr.ColumnName,DbOperate.Instance.NamedPrefix,eoi.KeyAttr.ColumnName);
			if(tx==null)
				DbOperate.Instance.ExecuteNonQuery(DbOperate.Instance.StrCon,CommandType.Text,strDelete,parameter);
			else
				DbOperate.Instance.ExecuteNonQuery(tx,CommandType.Text,strDelete,parameter);
		}

		public override object SelectObject(string queryString)
		{
			ArrayList arr = Find(queryString);
			if(arr.Count > 1)
				throw new System.Exception("该查询不止返回一个持久对象！");
			if(arr.Count == 0)
				return null;
			return arr[0];
		}

		public override ArrayList Find(string queryString)
		{
			return Find(queryString,null);
		}
		public ArrayList Find(string queryString,ArrayList para)
		{

			// The query must hold the [$assembly-qualified type name$] marker. IndexOf gives -1
			// when it is missing; start <= 0 and end <= start cover that case.
			int start = queryString.IndexOf("[$");
			int end = queryString.IndexOf("$]");
			if(start <= 0 || end == 0 || end<= start)
				throw new System.Exception("查询语句不符合PQL规范：语句不包含[$$]标志！");
			string strReplaceKey = queryString.Substring(start,end-start+2);
			// This strips the two-character "[$" and "$]" delimiters, leaving only the type name.
			string strClassName = strReplaceKey.Substring(2,strReplaceKey.Length-4);

			System.Type currtype = System.Type.GetType(strClassName);

			if (currtype == null)
				throw new System.Exception("查询语句不符合PQL规范：语句不包含实体对象的NameSpace！");

			EntityObjInfo eoi = SessionFactory.GetEOI(currtype);
			
			string strSql = queryString.Replace(strReplaceKey,eoi.ColumnList);
			
			DataSet ds;
			if (tx == null)
				ds = DbOperate.Instance.ExecuteDataset(DbOperate.Instance.StrCon,CommandType.Text,strSql,para);
			else
				ds = DbOperate.Instance.ExecuteDataset(tx,CommandType.Text,strSql,para);
			ArrayList entities = new ArrayList();
			// This assumes the first table exists; a query that returns no result set throws here.
			foreach (DataRow dataRow in ds.Tables[0].Rows)
			{
				entities.Add(DataRowToEntityObject(dataRow,currtype));
			}			
			return entities;
		}

		public override object Load(System.Type theClass, object id)
		{
			EntityObjInfo eoi = SessionFactory.GetEOI(theClass);
			string keyParameter = DbOperate.Instance.NamedPrefix + eoi.KeyAttr.ColumnName;
			string queryString = string.Format("select {0} from [{1}] where {2}={3}",eoi.ColumnList,eoi.ClassAttr.TableName,eoi.KeyAttr.ColumnName,keyParameter);
			IDataParameter parameter = DbOperate.Instance.FormatParameter(eoi.KeyAttr.ColumnName,id,eoi.KeyAttr.IsNull);
			DataSet ds;
			if(tx==null)
				ds = DbOperate.Instance.ExecuteDataset(DbOperate.Instance.StrCon,CommandType.Text,queryString,parameter);
			else
				ds = DbOperate.Instance.ExecuteDataset(tx,CommandType.Text,queryString,parameter);
			if(ds.Tables.Count>0&&ds.Tables[0].Rows.Count>0)
			{
				// A key that matches more than one row is treated as an error rather than
				// returning the first row.
				if(ds.Tables[0].Rows.Count>1)
					throw new System.Exception("该ID不止一个持久对象存在！");
				return DataRowToEntityObject(ds.Tables[0].Rows[0],theClass);
			}
			else
				return null;

		}

		public object DataRowToEntityObject(DataRow row,Type theClass)
		{			
			EntityObjInfo eoi = SessionFactory.GetEOI(theClass);
			object o = eoi.CreateInstance();
			object keyValue = row[eoi.KeyAttr.ColumnName];
			eoi.KeyAttr.PropertyInfo.SetValue(o,keyValue,null);
			foreach (PropertyAttribute prop in eoi.PropertyAttrs)
			{
				// DBNull columns are skipped, so those properties keep whatever value the
				// constructor gave them.
				if(!System.DBNull.Value.Equals(row[prop.ColumnName]))
				{
					object propValue = row[prop.ColumnName];
					prop.PropertyInfo.SetValue(o,propValue,null);
				}
			}
			return o;
		}

		public override void Update(object oData)
		{
			EntityObjInfo eoi = SessionFactory.GetEOI(oData.GetType());
			ArrayList values = new ArrayList();
			
			object keyValue = eoi.KeyAttr.PropertyInfo.GetValue(oData,null);

			foreach (PropertyAttribute prop in eoi.PropertyAttrs)
			{
				object propValue = prop.PropertyInfo.GetValue(oData,null);
				values.Add(DbOperate.Instance.FormatParameter(prop.ColumnName,propValue,prop.IsNull));
			}
			// The key parameter is added last, after all the property parameters.
			values.Add(DbOperate.Instance.FormatParameter(eoi.KeyAttr.ColumnName,keyValue,eoi.KeyAttr.IsNull));
			if(tx==null)
				DbOperate.Instance.ExecuteNonQuery(DbOperate.Instance.StrCon,CommandType.Text,eoi.UpdateString,values);
			else
				DbOperate.Instance.ExecuteNonQuery(tx,CommandType.Text,eoi.UpdateString,values);
		}

		public override void Insert(object oData)
		{
			EntityObjInfo eoi = SessionFactory.GetEOI(oData.GetType());
			ArrayList values = new ArrayList();
			object keyValue = eoi.KeyAttr.PropertyInfo.GetValue(oData,null);
			// A null key, Guid.Empty or an int key of 0 is replaced by a newly generated id, which
			// is also written back onto the object.
			if(keyValue==null||System.Guid.Empty.Equals(keyValue)||0.Equals(keyValue))
			{
				keyValue = GetNewId(oData.GetType());
				eoi.KeyAttr.PropertyInfo.SetValue(oData,keyValue,null);
			}
			// Here the key parameter comes first, the reverse of Update.
			values.Add(DbOperate.Instance.FormatParameter(eoi.KeyAttr.ColumnName,keyValue,eoi.KeyAttr.IsNull));
			foreach (PropertyAttribute prop in eoi.PropertyAttrs)
			{
				object propValue = prop.PropertyInfo.GetValue(oData,null);
				values.Add(DbOperate.Instance.FormatParameter(prop.ColumnName,propValue,prop.IsNull));
			}

			if(tx==null)
				DbOperate.Instance.ExecuteNonQuery(DbOperate.Instance.StrCon,CommandType.Text,eoi.InsertString,values);
			else
				DbOperate.Instance.ExecuteNonQuery(tx,CommandType.Text,eoi.InsertString,values);
			
		}

		public override DataSet ExecuteForDataSet(string queryString)
		{
			if(tx==null)
				return DbOperate.Instance.ExecuteDataset(DbOperate.Instance.StrCon,CommandType.Text,queryString);
			return DbOperate.Instance.ExecuteDataset(tx,CommandType.Text,queryString);
		}

		public override int ExecuteNonQuery(string queryString)
		{
			if(tx==null)
				return DbOperate.Instance.ExecuteNonQuery(DbOperate.Instance.StrCon,CommandType.Text,queryString);
			return DbOperate.Instance.ExecuteNonQuery(tx,CommandType.Text,queryString);
		}

		public override void Close()
		{
			// Close disposes the transaction but does not commit it, closes the connection it was
			// opened on, and afterwards the session works without a transaction.
			if(tx!=null)
				tx.Dispose();
			if(txConnection!=null)
				txConnection.Close();
			tx = null;
		}

		public override void BeginTransaction()
		{
			// Calling this again first disposes the transaction it held before, as Close does.
			Close();
			tx = DbOperate.Instance.GetDbTransaction();
			txConnection = tx.Connection;
		}

		public override void CommitTransaction()
		{
			// Once committed the transaction has ended: the session goes on without it, as after Close.
			if(tx!=null)
			{
				tx.Commit();
				Close();
			}
		}

		public override void RollBackTransaction()
		{
			if(tx!=null)
			{
				tx.Rollback();
				Close();
			}
		}

		#endregion
	}
}
