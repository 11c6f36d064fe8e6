using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Microsoft.Data.Sqlite;

namespace PrinoVex.Archiving.Engine
{
    /// <summary>
    /// The engines' local database: one embedded SQLite file (or memory, when no path is given)
    /// that keeps the scan index and offsets. One connection is held open for the object's life,
    /// so a memory database lasts as long as the object.
    /// </summary>
    public class DataAccessLayer
    {
        /// <summary>
        /// The store the engines ask for; each spelling opens the same embedded database.
        /// </summary>
        public enum StoreType
        {
            StoreTypeSQLite,
            MEMORY = StoreTypeSQLite,
            ADO = StoreTypeSQLite,
            Temp = StoreTypeSQLite,
            SYSTEM = StoreTypeSQLite,
            MSSQL = StoreTypeSQLite
        }

        private SqliteConnection m_objConnection;

        public DataAccessLayer()
        {
        }

        /// <summary>
        /// The password is not used: the embedded store is not encrypted.
        /// </summary>
        public DataAccessLayer(string p_strPath, string p_strPassword, StoreType p_objStoreType)
        {
            Open(p_strPath);
        }

        private void Open(string p_strPath)
        {
            if (null != m_objConnection)
                m_objConnection.Dispose();
            SqliteConnectionStringBuilder objBuilder = new SqliteConnectionStringBuilder();
            objBuilder.DataSource = string.IsNullOrEmpty(p_strPath) ? ":memory:" : p_strPath;
            m_objConnection = new SqliteConnection(objBuilder.ToString());
            m_objConnection.Open();
        }

        /// <summary>
        /// Creates (or opens) the database file at the path and uses it from now on.
        /// </summary>
        public bool createDatabase(string p_strPath, string p_strPassword, StoreType p_objStoreType)
        {
            string strFolder = System.IO.Path.GetDirectoryName(p_strPath);
            if (!string.IsNullOrEmpty(strFolder))
                System.IO.Directory.CreateDirectory(strFolder);
            Open(p_strPath);
            return true;
        }

        public bool ExecuteQuery(StringBuilder p_sbQuery)
        {
            using (SqliteCommand objCommand = Connection().CreateCommand())
            {
                objCommand.CommandText = p_sbQuery.ToString();
                objCommand.ExecuteNonQuery();
            }
            return true;
        }

        /// <summary>
        /// Runs the statements as one transaction: all of them, or none when one fails.
        /// </summary>
        public bool Run_TransAction(List<string> p_lstQueries)
        {
            using (SqliteTransaction objTransaction = Connection().BeginTransaction())
            {
                try
                {
                    foreach (string strQuery in p_lstQueries)
                    {
                        using (SqliteCommand objCommand = m_objConnection.CreateCommand())
                        {
                            objCommand.Transaction = objTransaction;
                            objCommand.CommandText = strQuery;
                            objCommand.ExecuteNonQuery();
                        }
                    }
                    objTransaction.Commit();
                    return true;
                }
                catch (SqliteException)
                {
                    objTransaction.Rollback();
                    return false;
                }
            }
        }

        public DataSet ExecuteRead(StringBuilder p_sbQuery)
        {
            DataSet objSet = new DataSet();
            using (SqliteCommand objCommand = Connection().CreateCommand())
            {
                objCommand.CommandText = p_sbQuery.ToString();
                using (SqliteDataReader objReader = objCommand.ExecuteReader())
                {
                    DataTable objTable = new DataTable();
                    objTable.Load(objReader);
                    objSet.Tables.Add(objTable);
                }
            }
            return objSet;
        }

        private SqliteConnection Connection()
        {
            if (null == m_objConnection)
                Open(null);
            return m_objConnection;
        }
    }
}
