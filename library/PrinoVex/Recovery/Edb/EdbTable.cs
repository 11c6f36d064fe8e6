namespace PrinoVex.Recovery.Edb
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using log4net;
    using log4net.Config;

    [Serializable]
    partial class EdbTable
    {
        // Name of the table
        internal string m_strTableName;

        // Template table name
        internal string m_strTemplateTabName;

        // Unique id value of the table
        internal int m_i32TableId;

        // count of columns in the table
        internal int m_intColCnt;

        // count of variable columns in the table
        internal int m_i32VarColCnt;

        // count of tagged columns in the table
        internal int m_i32TagColCnt;

        // Page number of Root page of the table
        internal int m_i32RootPgNo;

        // Root page number of the long values header
        internal int m_i32LongValueRoot;

        // Unique id of the long value of the table.
        internal int m_i32LongValueId;

        // ArrayList to contain information of all columns in the table
        internal ArrayList m_arlColumns;

        // ArrayList of all variable columns in the table
        internal ArrayList m_arlVarColumns;

        // ArrayList of indices of ordinary columns
        internal ArrayList m_arlColIdx;

        // ArrayList of indices of variable columns
        internal ArrayList m_arlVarColIdx;

        // Hashtable for storing columnName - EdbColumn object mapping
        internal Hashtable m_hshAllColumns;

        // Hashtable for storing variable column id - edbcolumn mapping
        internal Hashtable m_hshVarColumns;

        // Hashtable for storing tagged column id - EdbColumn object mapping
        internal Hashtable m_hshTaggedColumns;

        // Hashtable for storing ( Long Value Id - ArrayList of LeafPages) mapping
        internal Hashtable m_hshLongValLeafPages;

        // List of leaf pages
        internal ArrayList m_arlPages;

        // Instance to record information about the current conversion option
        internal MsgParam m_objParam;

        // count of messages written
        private int m_intItemCount;

        // index of column flags
        private int m_iColumnFlagId;

        /// <summary>
        /// Shared application state
        /// </summary>
        public EdbEngine.ApplicationVariables m_appVariables;

        /// <summary>
        /// MailboxId to determine the version
        /// </summary>
        public string m_strMailboxIdFor2013;
        public string strMailboxIdFor2013
        {
            get { return m_strMailboxIdFor2013; }
            set { m_strMailboxIdFor2013 = value; }
        }

        /// <summary>
        /// Initializes the class
        /// </summary>
        /// <return>none</return>
        internal EdbTable(EdbEngine.ApplicationVariables p_appVariables)
        {
            m_intItemCount = 0;
            m_appVariables = p_appVariables;
       
            m_strTableName = null;            
            m_strTemplateTabName = null;
            m_i32TableId = 0;
            m_intColCnt = 0;
            m_i32VarColCnt = 0;
            m_i32TagColCnt = 0;

            m_arlColumns = null;
            m_arlVarColumns = null;
            // Created empty here, unlike the other collections, which stay null until they are
            // filled.
            m_hshLongValLeafPages = new Hashtable();
            m_arlPages = null;

            // Loads the log4net settings from the application configuration. This runs on every
            // construction of a table.
            XmlConfigurator.Configure();
        }


        /// <summary>
        /// stores the list of leaf pages of the table.
        /// </summary>
        /// <param name="p_objLeafPgLst">EdbLeafPage ArrayList</param>
        /// <return>bool</return>
        internal bool Init(ArrayList p_objLeafPgLst)
        {
            bool bRes = false;

            try
            {
                // Keeps the caller's list as the table's leaf pages.
                m_arlPages = p_objLeafPgLst;
                bRes = true;
            }
            catch (Exception e) { }

            return bRes;
        }
        internal bool GetProperties_2013(byte[] p_btData, string p_strMailboxId, out string p_MessageClass)
        {
            bool bRes = false;
            MemoryStream objMemStream = new MemoryStream(p_btData);
            BinaryReader objBinReader = new BinaryReader(objMemStream);

            ushort TagMapLength_word = 0;
            uint tag_lValue = 0;
            ushort tagType = 0;
            ushort tagMapType = 0;
            ulong readLong8 = 0;
            UInt32 readLong4 = 0;
            DateTime ItemCreationDate = DateTime.MinValue;
            string ReadStr = "";
            ushort uiPos = 0;
            double dfnum = 0.0;
            // Stays empty unless an entry maps to one of the message class ids.
            p_MessageClass = string.Empty;
            try
            {
                // If the mailbox id is not in the table, nothing is parsed and p_MessageClass
                // stays empty.
                EdbMailbox edbMailbox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (edbMailbox != null)
                {
                    // Skip the 6-byte record header; the 2-byte count of tag entries comes right
                    // after it.
                    objMemStream.Position += 6;
                    TagMapLength_word = objBinReader.ReadUInt16();
                    // Each entry is 8 bytes: 2-byte type, 2-byte map id and a 4-byte field. The
                    // walk stops early when fewer than 8 bytes remain, so a short record ends the
                    // loop.
                    while (TagMapLength_word > 0)
                    {
                        if (objBinReader.BaseStream.Length - objBinReader.BaseStream.Position < 8)
                            break;
                        try
                        {
                            tagType = objBinReader.ReadUInt16();
                            tagMapType = objBinReader.ReadUInt16();
                            tag_lValue = objBinReader.ReadUInt32();
                            
                            // For these types the 4-byte field is the value itself. The
                            // offset-based types below treat it as a position inside p_btData.
                            if (tagType == 0x1818 || tagType == 0x0808)
                                readLong4 = tag_lValue;
                            else if (tagType == 0x3838)
                            {
                                // Save where the entry walk stands, because reading the value
                                // moves the stream to another offset. The position is restored
                                // afterwards so the next 8-byte entry is read in order.
                                uiPos = (ushort)objBinReader.BaseStream.Position;
                                ItemCreationDate = DateTime.MinValue;
                                // The value starts one byte past the stored offset. For an offset
                                // of 0x40, the 8 bytes are read from position 0x41.
                                objBinReader.BaseStream.Position = tag_lValue + 1;
                                if (objBinReader.BaseStream.Length - objBinReader.BaseStream.Position >= 8)
                                {
                                    readLong8 = objBinReader.ReadUInt64();
                                    try
                                    {
                                        // FromFileTime throws for values outside the DateTime
                                        // range. In that case ItemCreationDate stays
                                        // DateTime.MinValue.
                                        ItemCreationDate = DateTime.FromFileTime((long)readLong8);
                                    }
                                    catch (Exception ex) { }
                                }
                                objBinReader.BaseStream.Position = uiPos;
                            }
                            else if (tagType == 0xC8C8) // multivalued data
                                m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, tag_lValue, out ReadStr);
                            else if (tagType == 0x4848) // single value data
                                m_appVariables.m_objHelper.ReadRecord(p_btData, tag_lValue, Encoding.UTF8.CodePage, out ReadStr);
                            else if (tagType == 0x5050)
                                m_appVariables.m_objHelper.ReadRecord(p_btData, tag_lValue, Encoding.UTF8.CodePage, out ReadStr);
                            else if (tagType == 0x3030)
                            {
                                
                                //to read datetime
                                uiPos = (ushort)objBinReader.BaseStream.Position;
                                readLong4 = 0;
                                // As with the 8-byte value, the double is read one byte past the
                                // offset, then the walk position is restored.
                                objBinReader.BaseStream.Position = tag_lValue + 1;

                                if (objBinReader.BaseStream.Length - objBinReader.BaseStream.Position >= 8)
                                    dfnum = objBinReader.ReadDouble();
                                objBinReader.BaseStream.Position = uiPos;
                            }

                            // The mapping is keyed by the decimal string of the map id. A hit
                            // replaces the id with the mapped number, so the switch below sees the
                            // mapped id. An entry that isn't a number is ignored and the raw id is
                            // kept.
                            if (edbMailbox.m_extendedPropertyNameMapping != null && edbMailbox.m_extendedPropertyNameMapping.ContainsKey(tagMapType.ToString()))
                            {
                                try
                                {
                                    string tagmap = edbMailbox.m_extendedPropertyNameMapping[tagMapType.ToString()] as string;
                                    if (!string.IsNullOrEmpty(tagmap))
                                        tagMapType = Convert.ToUInt16(tagmap);
                                }
                                catch (Exception ex) {}
                            }

                            // Both ids take the message class from ReadStr, the string most
                            // recently read by this walk.
                            switch (tagMapType)
                            {
                                case 0x1A:
                                    p_MessageClass = this.validateMessageClass(ReadStr);
                                    break;
                                case 0x85D8:
                                    p_MessageClass = this.validateMessageClass(ReadStr);
                                    break;
                            }
                            
                            TagMapLength_word--;
                        }
                        catch (Exception ex)
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Error("in loop");
                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }
            return bRes;
        }
        private string validateMessageClass(string f_strData)
        {
            String strmsgclass = "IPM.Note";
            try
            {
                // An embedded NUL means the bytes did not decode to a readable class name, so the
                // plain note type is used instead. A null input throws here, is logged, and also
                // returns the plain note type.
                if (f_strData.Contains("\x00")) return strmsgclass;
                return f_strData;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return strmsgclass;
        }
    }
}
