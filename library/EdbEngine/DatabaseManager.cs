/*
 * Stores recovered folder rows and page, attachment and message offsets in a database by building
 * SQL text and running it through the data access layer, either directly or in batched
 * transactions. Folder tables are created from a DataTable's column schema and filled row by row
 * in their own batches. Page and offset inserts share queryLst, which is flushed when the batch
 * size is reached and again by CommitTransaction. Table names and ids already created are
 * remembered, so each CREATE statement is issued once until that memory is cleared. Every method
 * catches and logs exceptions and returns false or null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using PrinoVex.Recovery.Edb;

namespace EdbEngine
{   [Serializable]
    class DatabaseManager
    {
        /// <summary>
        /// Data access layer that runs every statement; set up by either constructor.
        /// </summary>
        PrinoVex.Archiving.Engine.DataAccessLayer DAL;
        bool IsTableIdSet = false;
        bool IsTableCreated = false;
        /// <summary>
        /// Passed both to the data access constructor and to createDatabase.
        /// </summary>
        String Password = "<db-password>";
        /// <summary>
        /// Remembers the path last given to CreateDatabase.
        /// </summary>
        String DbPath = "";
        /// <summary>
        /// Queue length that triggers a transaction: folder and page-offset inserts flush when the
        /// count equals 100, attachment and message inserts when it exceeds 100, that is at 101.
        /// </summary>
        int BatchSize = 100;
        /// <summary>
        /// Shared queue for AddPageOffsetToDataBase and AddAttachmentNdMessageOfsetToDB; queued
        /// statements reach the database only when a batch fills or CommitTransaction runs.
        /// </summary>
        List<String> queryLst = new List<String>(100);
        /// <summary>
        /// Table ids whose CREATE has been issued since the last CommitTransaction.
        /// </summary>
        List<Int32> tableidCreated = new List<int>();
        /// <summary>
        /// Upper-cased offset table names already created; never cleared, so each is created at
        /// most once per instance.
        /// </summary>
        List<string> tableAttachmntNdMsg = new List<string>();
        internal DatabaseManager()
        {
            DAL = new PrinoVex.Archiving.Engine.DataAccessLayer();
        }

        /// <summary>
        /// Hands the connection string, the stored password and the store type to the data access
        /// layer.
        /// </summary>
        internal DatabaseManager(String StrConnection, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType DataBase)
        {
            DAL = new PrinoVex.Archiving.Engine.DataAccessLayer(StrConnection, Password,DataBase);
        }

        /// <summary>
        /// Records the path and asks the data access layer to create the database with the MSSQL
        /// store type, whichever constructor was used; returns false if an exception was logged.
        /// </summary>
        internal bool CreateDatabase(string pDbPath)
        {
            bool retVal = false;
            try
            {
                DbPath = pDbPath;
                retVal = DAL.createDatabase(pDbPath, Password, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.MSSQL);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return retVal;
        }

        /// <summary>
        ///  To insert data in folder table
        /// </summary>
        /// <param name="f_dtabFolderRecords"></param>
        /// <param name="strFolderID"></param>
        /// <returns></returns>
        internal bool InsertToFolderTableInTransaction(System.Data.DataTable f_dtabFolderRecords, string strFolderID)
        {
            bool bRetValue = false;
            // This local list hides the shared field, so folder inserts never mix with the page
            // and offset queue.
            List<string> queryLst = new List<string>(BatchSize);
            DTField[] fieldInfo = null;
            try
            {
                fieldInfo = getDTField(f_dtabFolderRecords);
                String strQuery = getCreateFolderTableQuery(strFolderID, fieldInfo);
                // Rows are inserted only when the CREATE TABLE succeeds; otherwise the method
                // returns false without touching the rows.
                if (DAL.ExecuteQuery(new StringBuilder(strQuery)))
                {
                    foreach (System.Data.DataRow row in f_dtabFolderRecords.Rows)
                    {
                        // A failing row or batch is logged here and the loop goes on with the next
                        // row, so the returned value reflects only the last transaction that ran.
                        try
                        {
                            strQuery = getInsertQueryForFolderTable(strFolderID, fieldInfo, row);
                            queryLst.Add(strQuery);

                            // With 250 rows, transactions run after rows 100 and 200, and the
                            // remaining 50 run after the loop.
                            if (queryLst.Count == BatchSize)
                            {
                                // run the batch of query as a transaction.
                                bRetValue = DAL.Run_TransAction(queryLst);

                                // clear the query list.
                                queryLst.Clear();

                                // The list was already cleared, so the statements of a failed
                                // batch are not retried; the throw lands in the inner catch and
                                // the loop continues.
                                if (!bRetValue)
                                    throw new Exception("Error while running Transaction InsertToFolderTableInTransaction");
                            }
                        }
                        catch (Exception obje)
                        {
                            ObjectHolder.m_objLogFile.Error("Within loop");
                            ObjectHolder.m_objLogFile.Error(obje.Message);
                            ObjectHolder.m_objLogFile.Error(obje.StackTrace);
                        }
                    }

                    // run the left out queries
                    if (queryLst.Count > 0)
                        bRetValue = DAL.Run_TransAction(queryLst);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                fieldInfo = null;
                if (null != queryLst)
                {
                    queryLst.Clear();
                    queryLst = null;
                }
            }
            return bRetValue;
        }

        /// <summary>
        /// Builds one DTField per column, in column order, holding the column name and the CLR type
        /// name such as "Int32" or "String", which IsIntegerColType later checks.
        /// </summary>
        private DTField[] getDTField(System.Data.DataTable f_dtabFolderRecords)
        {
            DTField[] fieldInfo = null;
            try
            {
                fieldInfo = new DTField[f_dtabFolderRecords.Columns.Count];
                for (int iIndex = 0; iIndex < f_dtabFolderRecords.Columns.Count; iIndex++)
                {
                    fieldInfo[iIndex] = new DTField(f_dtabFolderRecords.Columns[iIndex].ColumnName, f_dtabFolderRecords.Columns[iIndex].DataType.Name.ToString());
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return fieldInfo;
        }

        /// <summary>
        /// Each column name gets spaces replaced by underscores and a "1" appended, so "Id" becomes
        /// "Id1", the name getRowFromDB queries. Integer columns become int and every other type
        /// becomes Text.
        /// </summary>
        private string getCreateFolderTableQuery(string strFolderID, DTField[] f_fieldInfo)
        {
            StringBuilder sbQuery = new StringBuilder();
            try
            {
                sbQuery.Append("create table Tab" + strFolderID + " (");
                for (int iIndex = 0; iIndex < f_fieldInfo.Length; iIndex++)
                {
                    if (!IsIntegerColType(f_fieldInfo[iIndex].ColType.ToString()))
                        sbQuery.Append(f_fieldInfo[iIndex].ColName.Replace(" ", "_") + "1 Text,");
                    else
                        sbQuery.Append(f_fieldInfo[iIndex].ColName.Replace(" ", "_") + "1 int,");
                }
                // Turns the trailing comma into the closing parenthesis, so "create table Tab7
                // (Id1 int,Subject1 Text," becomes "create table Tab7 (Id1 int,Subject1 Text)".
                sbQuery.Replace(',', ')', sbQuery.Length - 1, 1);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return sbQuery.ToString();
        }

        /// <summary>
        /// Lists values in fieldInfo order with no column list, so it matches the table only when
        /// getCreateFolderTableQuery was built from the same fieldInfo.
        /// </summary>
        private string getInsertQueryForFolderTable(string strFolderID, DTField[] f_fieldInfo, System.Data.DataRow row)
        {
            StringBuilder sbQuery = new StringBuilder();
            try
            {
                string strValue = string.Empty;
                sbQuery.Append("insert into Tab" + strFolderID + " values (");
                for (int iIndex = 0; iIndex < f_fieldInfo.Length; iIndex++)
                {
                    if (!IsIntegerColType(f_fieldInfo[iIndex].ColType.ToString()))
                    {
                        // A DBNull text value converts to an empty string and is stored as ''.
                        strValue = row[f_fieldInfo[iIndex].ColName].ToString();
                        // NUL characters are removed and single quotes are doubled so the value
                        // stays one SQL string literal. Integer values are written unquoted, as
                        // their ToString text, and a null integer as NULL.
                        strValue = strValue.Replace("\0", "");
                        strValue = strValue.Replace("'", "''");                        
                        sbQuery.Append("'" + strValue + "',");
                    }
                    else if (row[f_fieldInfo[iIndex].ColName] == DBNull.Value)
                        sbQuery.Append("NULL,");
                    else
                        sbQuery.Append(row[f_fieldInfo[iIndex].ColName] + ",");
                }
                // Same trailing-comma replacement as in the CREATE statement.
                sbQuery.Replace(',', ')', sbQuery.Length - 1, 1);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return sbQuery.ToString();
        }

        /// <summary>
        ///  Gets the all the records in the folder table sorted on LocalKey
        /// </summary>
        /// <param name="m_iTableId">Table Id of required folder table</param>
        /// <returns>Dataset with all records sorted on LocalKey</returns>
        internal System.Data.DataSet SearchLocalKeytoTheDataBase(int m_iTableId)
        {
            // Reads a page-offset table created by AddPageOffsetToDataBase, whose LocalKey column
            // drives the ordering; returns null if the read threw.
            System.Data.DataSet dSet = null;
            try
            {
                StringBuilder lselectCommand = new StringBuilder("select * from Tab" + m_iTableId + " ORDER BY LocalKey");
                dSet = DAL.ExecuteRead(lselectCommand);
                lselectCommand.Remove(0, lselectCommand.Length);
                lselectCommand = null;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return dSet;
        }

        /// <summary>
        /// Same page-offset table as SearchLocalKeytoTheDataBase but in the order the database
        /// returns it.
        /// </summary>
        internal System.Data.DataSet GetAllLeafPagesForTabIdFromDataBase(int m_iTableId)
        {
            System.Data.DataSet dSet = null;
            try
            {
                StringBuilder lselectCommand = new StringBuilder("select * from Tab" + m_iTableId);
                dSet = DAL.ExecuteRead(lselectCommand);
                lselectCommand.Remove(0, lselectCommand.Length);
                lselectCommand = null;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }


            return dSet;
        }

        /// <summary>
        /// Creates the table for tabId on its first use, then queues one insert. Returns true only
        /// on the call whose batch transaction succeeds; a call that only queues returns false.
        /// </summary>
        internal bool AddPageOffsetToDataBase(int tabId, object key, object value)
        {
            bool bRetValue = false;
            try
            {
                String strTable = "create table Tab" + tabId + " (LocalKey Text,PageNumber int);";
                StringBuilder sBuild = new StringBuilder(strTable);
                // The id is recorded before the CREATE runs, and the CREATE result is not checked,
                // so a failed CREATE is not attempted again.
                if (!tableidCreated.Contains(tabId))
                {
                    tableidCreated.Add(tabId);
                    DAL.ExecuteQuery(sBuild);
                    IsTableIdSet = true;
                }
                sBuild.Remove(0, sBuild.Length);
                sBuild = null;
                // The key is quoted with its single quotes doubled; value is appended as its
                // ToString text without quotes, so it has to print as an integer for the
                // PageNumber column.
                strTable = "insert into Tab" + tabId + " values('" + key.ToString().Replace("'", "''") + "'," + value + ")";
                queryLst.Add(strTable);

                if (queryLst.Count == BatchSize)
                {
                    bRetValue = DAL.Run_TransAction(queryLst);
                    queryLst.Clear();

                    if (!bRetValue)
                        throw new Exception("Error while running Transaction AddPageOffsetToDataBase");
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return bRetValue;
        }

        /// <summary>
        /// Runs any queued statements and ignores the result, then empties the queue and the
        /// created-id list. It has to be called after the last add, or up to a batch of statements
        /// never reach the database. Because tableidCreated is cleared, a later
        /// AddPageOffsetToDataBase for the same id issues its CREATE again.
        /// </summary>
        internal void CommitTransaction()
        {
            try
            {
                if (queryLst.Count > 0)
                    DAL.Run_TransAction(queryLst);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                queryLst.Clear();
                tableidCreated.Clear();
            }
        }

        /// <summary>
        /// Looks up message offset rows whose Id equals the escaped key; returns null if the read
        /// threw.
        /// </summary>
        internal DataSet GetMessageOffsetById(string key)
        {
            DataSet dSet = null;
            try
            {
                String strSelectCommand = "select * from EDBMESSAGEOFFSET where Id = '" + EscapeSqlText(key) + "'";
                StringBuilder lselectCommand = new StringBuilder(strSelectCommand);
                dSet = DAL.ExecuteRead(lselectCommand);
                lselectCommand.Remove(0, lselectCommand.Length);
                lselectCommand = null;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return dSet;
        }

        /// <summary>
        /// Same lookup as GetMessageOffsetById, against the attachment offset table.
        /// </summary>
        internal DataSet GetAttachmentOffsetById(string key)
        {
            DataSet dSet = null;
            try
            {
                String strSelectCommand = "select * from ATTACHMENTOFFSET where Id = '" + EscapeSqlText(key) + "'";
                StringBuilder lselectCommand = new StringBuilder(strSelectCommand);
                dSet = DAL.ExecuteRead(lselectCommand);
                lselectCommand.Remove(0, lselectCommand.Length);
                lselectCommand = null;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return dSet;
        }

        /// <summary>
        /// Creates the named offset table the first time the name is seen, ignoring case, then
        /// queues an insert built from the runtime type of value.
        /// </summary>
        internal bool AddAttachmentNdMessageOfsetToDB(object key, Object value, string m_TableName)
        {
            bool bRetValue = false;
            string strQuery = null;
            try
            {
                //Create Table if not done
                if (!tableAttachmntNdMsg.Contains(m_TableName.ToUpper()))
                {
                    tableAttachmntNdMsg.Add(m_TableName.ToUpper());
                    // Only ATTACHMENTOFFSET and EDBMESSAGEOFFSET have CREATE text; for any other
                    // name strQuery stays null.
                    if (!string.IsNullOrEmpty(m_TableName))
                        switch (m_TableName.ToUpper())
                        {
                            case "ATTACHMENTOFFSET":
                                strQuery = "create table ATTACHMENTOFFSET (Id Text,MessageId Text,TableName Text)";
                                break;
                            case "EDBMESSAGEOFFSET":
                                strQuery = "create table EDBMESSAGEOFFSET (Id Text,MessageType Text,PageNumber int,RecOffset int,RecSize int, TableName Text, ValFlag int )";
                                break;
                        }
                    bRetValue = DAL.ExecuteQuery(new StringBuilder(strQuery));
                }

                String strInsert = InsertQueryToAtchmentNdMsgTable(key, value, m_TableName);
                queryLst.Add(strInsert);

                // Uses greater-than, so a batch here holds 101 statements.
                if (queryLst.Count > BatchSize)
                {
                    bRetValue = DAL.Run_TransAction(queryLst);
                    queryLst.Clear();

                    if (!bRetValue)
                        throw new Exception("Error while running Transaction AddAttachmentNdMessageOfsetToDB");
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            // When no batch ran, this holds the CREATE result from this call, or false if the
            // table already existed.
            return bRetValue;
        }

        /// <summary>
        /// Chooses the statement by the upper-cased runtime type name of value, which matches the
        /// table names. For a null value or any other type it returns null, and the caller queues
        /// that null as it is.
        /// </summary>
        private string InsertQueryToAtchmentNdMsgTable(object key, Object value, string m_TableName)
        {
            String strInsert = null;
            try
            {
                AttachmentOffset obj_att;
                EdbMessageOffset obj_msg;
                if (value != null)
                    switch (value.GetType().Name.ToString().ToUpper())
                    {
                        case "ATTACHMENTOFFSET":
                            obj_att = (value as AttachmentOffset);
                            if (obj_att != null)
                            {
                                strInsert = "insert into ATTACHMENTOFFSET values('" + key.ToString().Replace("'", "''") + "','" + EscapeSqlText(obj_att.m_messageId) + "','" + EscapeSqlText(obj_att.m_TableName) + "')";
                            }
                            break;
                        case "EDBMESSAGEOFFSET":
                            obj_msg = (value as EdbMessageOffset);
                            if (obj_msg != null)
                            {
                                strInsert = "insert into EDBMESSAGEOFFSET values('" + key.ToString().Replace("'", "''") + "','" + EscapeSqlText(obj_msg.m_MessageType) + "'," + obj_msg.m_PageNo + "," + obj_msg.m_recOffset + "," + obj_msg.m_recSize + ",'" + EscapeSqlText(obj_msg.m_TableName) + "'," + obj_msg.m_valFlag + ")";
                            }
                            break;
                    }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return strInsert;
        }

        /// <summary>
        /// Queries Id1 because getCreateFolderTableQuery appends "1" to every column name, so this
        /// is the DataTable column named Id.
        /// </summary>
        internal System.Data.DataSet getRowFromDB(string m_strFolderID, string p_strMessageIndex)
        {
            DataSet dSet = null;
            try
            {
                String strSelectCommand = "select * from Tab" + m_strFolderID + " where Id1 = '" + EscapeSqlText(p_strMessageIndex) + "'";
                StringBuilder lselectCommand = new StringBuilder(strSelectCommand);
                dSet = DAL.ExecuteRead(lselectCommand);
                lselectCommand.Remove(0, lselectCommand.Length);
                lselectCommand = null;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return dSet;
        }

        /// <summary>
        /// Convert.ToString turns a null object into an empty string; single quotes are doubled, so
        /// O'Brien becomes O''Brien.
        /// </summary>
        private static string EscapeSqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Compares against the Type.Name values from getDTField: Int32 returns true, while Decimal
        /// or Double returns false and the column is stored as Text.
        /// </summary>
        private static bool IsIntegerColType(string colType)
        {
            switch (colType.ToUpper())
            {
                case "INT16":
                case "INT32":
                case "INT64":
                case "UINT16":
                case "UINT32":
                case "UINT64":
                case "BYTE":
                case "SBYTE":
                    return true;
            }
            return false;
        }
    }
}
