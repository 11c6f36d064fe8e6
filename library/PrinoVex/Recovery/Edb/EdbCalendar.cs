using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using TORTEZA.SysReader2Helper;
using TORTEZA.SysMessagingItems;
using System.Collections;
using System.Data;
using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Marked Serializable, so a formatter such as BinaryFormatter walks every instance field,
    /// including m_appVariables, the AppointmentItem and the ArrayLists, and fails if any of their
    /// types is not serializable; the static m_hshCalendarMap is not written with an instance. An
    /// instance is created through the internal constructor and is then filled by a
    /// SetMessageTableFields_* reader, each of which replaces m_oCalendar with a new
    /// AppointmentItem.
    /// </summary>
    [Serializable]
    public class EdbCalendar
    {

        
        /// <summary>
        /// Shared context handed in through the constructor. The readers use its m_objHelper for
        /// hex conversion, LZFU and other decoding, hshMailbox to find the mailbox in the 2013
        /// path, hshFidDatatableMap for folder tables, and isReaderDemo and m_formatVersion to
        /// choose behaviour. With a null value those calls throw, and the surrounding catch blocks
        /// log the error.
        /// </summary>
        private ApplicationVariables m_appVariables;
        /// <summary>
        /// Appointment object 
        /// </summary>
        public AppointmentItem m_oCalendar;
        /// <summary>
        /// Contains all EDB Message Offsets required to decrypt item
        /// </summary>
        internal EdbMessageOffset m_edbMessageOffset;
        /// <summary>
        /// Contains message id (appointment ID) of the item
        /// </summary>
        internal string m_messageID;
        /// <summary>
        /// Contains all attatchemts for attachment offset details
        /// </summary>
        internal ArrayList m_attachOffsetList;
        /// <summary>
        /// Variable for multui threading purpose on server version
        /// </summary>
        internal static Hashtable m_hshCalendarMap = new Hashtable();
        /// <summary>
        /// Contains array of calender attachements
        /// </summary>
        public EdbAttachment[] objCalenderAttachments;
        /// <summary>
        /// Contains calendar attachment array
        /// </summary>
        public EdbAttachment[] Attachments
        {
            // Attachments and the public field objCalenderAttachments read and write the same
            // array. Attachments found while reading columns are added to m_oCalendar.Attachments,
            // an ArrayList on the AppointmentItem, which is separate storage from this array.
            get
            {
                return objCalenderAttachments;
            }
            internal set
            {
                objCalenderAttachments = value;
            }
        }
        /// <summary>
        /// Retrieve calendar appointment id of this object
        /// </summary>
        //Holds appoinment id
        private string m_strAppointmentId;

        /// <summary>
        /// Filled from the N67b0 column by the 2003, 2007 and 2010 readers, and written by
        /// SetDatatableValues into the Id cell of the folder table. The 2013 reader leaves it as it
        /// is.
        /// </summary>
        public string strAppointmentId
        {
            get
            {
                return m_strAppointmentId;
            }
            internal set
            {
                m_strAppointmentId = value;
            }
        }
        /// <summary>
        /// Retrieve calendar mailbox id of this object
        /// </summary>
        //Holds Mailbox id
        private string m_mailBoxID;

        /// <summary>
        /// Assigned only through the internal setter; SetMessageTableFields_2013 takes its mailbox
        /// id as a parameter rather than reading this property.
        /// </summary>
        public string strMailBoxID
        {
            get
            {
                return m_mailBoxID;
            }
            internal set
            {
                m_mailBoxID = value;
            }
        }
        //Holds Folder ID
        private string m_strFolderId;
        /// <summary>
        /// Retrieve calendar foldder id of this object
        /// </summary>
        public string strFolderId
        {
            // Filled from the Q6748 column by the 2003, 2007 and 2010 readers. AddItemToGlobalHash
            // uses it as the key into hshFidDatatableMap and does nothing but return false while
            // it is null.
            get
            {
                return m_strFolderId;
            }
            internal set
            {
                m_strFolderId = value;
            }
        }
        /// <summary>
        /// Retrieve calendar subject of this object
        /// </summary>
        //Holds Subject
        private string m_strSubject;

        /// <summary>
        /// A plain field of this object, separate from m_oCalendar.Subject. The readers and
        /// SetPropertiesFromViewTable fill the AppointmentItem's subject, and SetDatatableValues
        /// reads that one, so setting this property changes neither of them.
        /// </summary>
        public string Subject
        {
            get
            {

                return m_strSubject;
            }
            set
            {
                m_strSubject = value;
            }
        }
        /// <summary>
        /// Retrieve calendar location of this object
        /// </summary>
        //Holds Location
        private string m_strLocation;

        /// <summary>
        /// Independent of m_oCalendar.Location, which receives the location columns: S810c or S8208
        /// for 2003, S8009 or S8019 for 2007, S8004 or S8048 for 2010, and property 0x8208 of the
        /// 2013 blob.
        /// </summary>
        public string Location
        {
            get
            {
                return m_strLocation;
            }
            internal set
            {
                m_strLocation = value;
            }
        }
        /// <summary>
        /// Retrieve calendar attendees of this object
        /// </summary>
        //Holds AllAttendees
        private string m_strAllAttendees;

        /// <summary>
        /// Receives the raw S8186 text in the 2003, 2007 and 2010 readers. It is not split or
        /// checked; the address list built from the attendee blob goes to m_oCalendar.To instead.
        /// </summary>
        public string AllAttendees
        {
            get
            {
                return m_strAllAttendees;
            }
            internal set
            {
                m_strAllAttendees = value;
            }
        }
        /// <summary>
        /// Retrieve calendar from address of this object
        /// </summary>
        //Holds From
        private string m_strFrom;

        public string From
        {
            get
            {
                return m_strFrom;
            }
            internal set
            {
                m_strFrom = value;
            }
        }
        /// <summary>
        /// Retrieve calendar start date of this object
        /// </summary>
        //Holds StartDate
        private DateTime m_StartDate;

        /// <summary>
        /// StartDate, EndDate, StartTime and EndTime are plain fields of this object. The readers
        /// put times into m_oCalendar.Start, End, ClipStart and ClipEnd instead, and the item's
        /// Start and End are what the folder table shows.
        /// </summary>
        public DateTime StartDate
        {

            get
            {

                return m_StartDate;
            }
            set
            {
                m_StartDate = value;
            }
        }
        /// <summary>
        /// Retrieve calendar end date of this object
        /// </summary>
        //Holds EndDate
        private DateTime m_EndDate;

        public DateTime EndDate
        {
            get
            {
                return m_EndDate;
            }
            set
            {
                m_EndDate = value;
            }
        }
        /// <summary>
        /// Retrieve calendar type of this object
        /// </summary>
        //Holds Type
        private string m_strType;

        /// <summary>
        /// Holds the S1a message class exactly as stored, trailing NUL characters included.
        /// SetDatatableValues strips the NULs, writes the result back here, and adds a folder-table
        /// row only for calendar, appointment or configuration classes. While it is null,
        /// SetDatatableValues throws and AddItemToGlobalHash returns false; the 2013 reader puts
        /// the message class on the item only and does not set this property.
        /// </summary>
        public string strType
        {
            get
            {
                return m_strType;
            }
            internal set
            {
                m_strType = value;
            }
        }
        /// <summary>
        /// Retrieve calendar body of this object
        /// </summary>
        //Holds Body
        private string m_strBody;

        /// <summary>
        /// Separate from m_oCalendar.Body, which the S1000 column and the 2013 body decoding set.
        /// </summary>
        public string Body
        {
            get
            {
                return m_strBody;
            }
            internal set
            {
                m_strBody = value;
            }
        }
        /// <summary>
         /// Retrieve calendar rtfbody of this object
         /// </summary>
        //Holds RtfBody
        private string m_strRtfBody;

        /// <summary>
        /// Set to null each time an N1009 column is handled, before the RTF is decoded. The decoded
        /// text goes only to m_oCalendar.RTFBody, so this property reads null after any N1009
        /// column.
        /// </summary>
        public string RTFBody
        {
            get
            {
                return m_strRtfBody;
            }
            internal set
            {
                m_strRtfBody = value;
            }
        }
        /// <summary>
        /// Retrieve calendar date of this object
        /// </summary>
        //Holds Date
        private string m_strDate;

        /// <summary>
        /// Copied into the Date cell by SetDatatableValues only when it is not null. None of the
        /// readers here assign it, so the cell stays empty unless a caller in the assembly sets it.
        /// </summary>
        public string strDate
        {
            get
            {
                return m_strDate;
            }
            internal set
            {
                m_strDate = value;
            }
        }
        /// <summary>
        /// Retrieve calendar receipient of this object
        /// </summary>
        //Holds To
        private EdbRecipient[] m_objTo;

        /// <summary>
        /// To, CC and BCC hold EdbRecipient arrays assigned from inside the assembly. The readers
        /// put recipient text on m_oCalendar.To, CC and BCC instead, with GetAttendees writing a
        /// semicolon-separated list of addresses to m_oCalendar.To.
        /// </summary>
        public EdbRecipient[] To
        {
            get
            {
                return m_objTo;
            }
            internal set
            {
                m_objTo = value;
            }
        }
        //Holds CC
        private EdbRecipient[] m_objCC;
        /// <summary>
        /// Retrieve calendar CC of this object
        /// </summary>
        public EdbRecipient[] CC
        {
            get
            {
                return m_objCC;
            }
            internal set
            {
                m_objCC = value;
            }
        }
        /// <summary>
        /// Retrieve calendar BCC of this object
        /// </summary>
        //Holds BCC
        private EdbRecipient[] m_objBCC;

        public EdbRecipient[] BCC
        {
            get
            {
                return m_objBCC;
            }
            internal set
            {
                m_objBCC = value;
            }
        }
        /// <summary>
        /// Retrieve catagories field of this object
        /// </summary>
        //Holds Categories
        private string m_strCategories;

        /// <summary>
        /// Set by the 2010 reader from MS8003, after it unwraps a prefixed UTF-16 form, and then
        /// copied to m_oCalendar.Categories. The other readers write categories to the
        /// AppointmentItem only.
        /// </summary>
        public string Categories
        {
            get
            {
                return m_strCategories;
            }
            internal set
            {
                m_strCategories = value;
            }
        }
        /// <summary>
        /// Retrieve importance field of this object
        /// </summary>
        //Holds Importance
        private int m_iImportance;

        /// <summary>
        /// Starts at 1 from the constructor and has a public setter. The L26 and Importance columns
        /// set m_oCalendar.Importance, not this value.
        /// </summary>
        public int Importance
        {
            get
            {
                return m_iImportance;
            }
            set
            {
                m_iImportance = value;
            }
        }
        /// <summary>
        /// Retrieve recuurrence type field of this object
        /// </summary>
        //Holds RecurrenceType
        private int m_iRecurrType;

        /// <summary>
        /// The 2003, 2007 and 2010 readers set this before their column loops from the first
        /// recurrence key they find. Values 1 to 4 are kept; anything else, or text that does not
        /// parse, gives -1. A key that is found with an empty list leaves the current value (0 on a
        /// fresh object). The value is then copied to m_oCalendar.RecurrenceType. The 2013 path
        /// writes m_oCalendar.RecurrenceType directly from property 0x8231 instead.
        /// </summary>
        public int RecurrenceType
        {
            get
            {
                return m_iRecurrType;
            }
            internal set
            {
                m_iRecurrType = value;
            }
        }
        /// <summary>
        /// Retrieve recuurrense pattern of this object
        /// </summary>
        //Holds RecurrencePattern
        private string m_strRecurrPattern;

        /// <summary>
        /// Takes the recurrence text from S81e6 or S81e9 (2003), S81fe (2007) or S8042 (2010); the
        /// same text is copied to m_oCalendar.RecurrenceString.
        /// </summary>
        public string RecurrencePattern
        {
            get
            {
                return m_strRecurrPattern;
            }
            internal set
            {
                m_strRecurrPattern = value;
            }
        }
        /// <summary>
        /// Retrieve recurrense state of this object
        /// </summary>
        //Holds RecurrenceState
        private string m_strRecurrState;

        /// <summary>
        /// The readers write recurrence state to m_oCalendar.RecurrenceState, not here. In the 2013
        /// path, a non-null RecurrenceState on the item is what makes SetProperties_2013 call
        /// setRecuurence.
        /// </summary>
        public string RecurrenceState
        {
            get
            {
                return m_strRecurrState;
            }
            internal set
            {
                m_strRecurrState = value;
            }
        }
        /// <summary>
        /// Retrieve timezone field of this object
        /// </summary>
        //Holds TimeZone
        private string m_strTimeZone;

        /// <summary>
        /// Time zone text from the S8201, S8215 and S8051 columns and from 2013 properties 0x8234
        /// and 0x8066 goes to m_oCalendar.TimeZone; this property is separate storage.
        /// </summary>
        public string TimeZone
        {
            get
            {
                return m_strTimeZone;
            }
            internal set
            {
                m_strTimeZone = value;
            }
        }
        /// <summary>
        /// Retrieve patter start data of this object
        /// </summary>
        //Holds PatternStartDate
        private DateTime m_patternStartDate;

        public DateTime PatternStartDate
        {
            get
            {
                return m_patternStartDate;
            }
            internal set
            {
                m_patternStartDate = value;
            }
        }
        /// <summary>
        /// Retrieve pattern of end date of this object
        /// </summary>
        //Holds PatternEndDate
        private DateTime m_patternEndDate;

        public DateTime PatternEndDate
        {
            get
            {
                return m_patternEndDate;
            }
            internal set
            {
                m_patternEndDate = value;
            }
        }
        /// <summary>
        /// Retrieve start time of this object
        /// </summary>
        //Holds StartTime
        private DateTime m_StartTime;

        public DateTime StartTime
        {
            get
            {
                return m_StartTime;
            }
            set
            {
                m_StartTime = value;
            }
        }
        /// <summary>
        /// Retrieve end time of this object
        /// </summary>
        //Holds EndTime
        private DateTime m_EndTime;

        public DateTime EndTime
        {
            get
            {
                return m_EndTime;
            }
            set
            {
                m_EndTime = value;
            }
        }
        /// <summary>
        /// Retrieve attendees of this calendar object
        /// </summary>
        //Holds arrAttendees
        private ArrayList m_arrAttendees;

        /// <summary>
        /// Read-only from outside. Handling an N67b4 column clears it to null. GetAttendees
        /// replaces it with a new empty ArrayList when the blob's first 16-bit count is positive.
        /// The 2010 reader falls back to a single Attendee built from S8058 when the list is still
        /// null or empty.
        /// </summary>
        public ArrayList Attendees
        {
            get
            {
                return m_arrAttendees;
            }
        }

        /// <summary>
        /// Parametarized constructor
        /// </summary>
        /// <param name="p_appVariables">Application Variables</param>
        internal EdbCalendar(ApplicationVariables p_appVariables)
        {
            // m_oCalendar stays null until a SetMessageTableFields_* call creates the
            // AppointmentItem. AddItemToGlobalHash, SetPropertiesFromViewTable and
            // SetProperties_2013 all read m_oCalendar, so they need that call first.
            m_appVariables = null;
            m_oCalendar = null;
            m_appVariables = p_appVariables;
            // This is the object's own Importance field, not m_oCalendar.Importance, which the
            // readers set from the L26 or Importance column.
            Importance = 1; //setting default importance level
        }
        /// <summary>
        /// Returns TRUE if encodeing contains unicode 
        /// </summary>
        /// <param name="p_strText">String whoose encoding is to be tested.</param>
        /// <returns></returns>
        private bool IsUnicodeEncodingAlternate(string p_strText)
        {
            // Returns true as soon as one character has a code above 255, that is, one that does
            // not fit in a single Latin-1 byte. Null or empty text returns false. Example: "café"
            // gives false because é is 233, while text containing any CJK character gives true.
            bool flag = false;
            try
            {
                if (null != p_strText)
                {
                    char[] arrChar = p_strText.ToCharArray();
                    foreach (Char sgChr in arrChar)
                    {
                        // Convert.ToInt32 on a char gives its UTF-16 code unit. Each half of a
                        // surrogate pair is above 255, so any character outside the Basic
                        // Multilingual Plane also makes the result true.
                        if (Convert.ToInt32(sgChr) > 255)
                        {
                            flag = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return flag;
        }
        /// <summary>
        /// Checks data for a run of question marks which indicates Unicode data
        /// </summary>
        /// <param name="p_objData">Data to be checked</param>
        /// <returns>Returns True if 10 consecutive question marks are found otherwise returns false</returns>
        private bool IsUnicode(ref byte[] p_objData)
        {
            // Looks for a run of ten consecutive bytes equal to 63 ('?') in an even-length array;
            // odd-length input returns false without scanning. Any other byte, including 0,
            // restarts the count. Example: twelve '?' bytes return true at the tenth, while nine
            // '?', one 'a' and nine more '?' return false. A null array throws at the Length
            // check, because nothing here catches exceptions.
            bool flag = false;
            int iCount = 0;
            //Checking length of string for even length	as length of actual string isalways even
            if (p_objData.Length % 2 == 0)
            {
                int iCheckLength = 0;
                if (p_objData.Length > 15)
                    iCheckLength = 15;
                else
                    iCheckLength = p_objData.Length;
                for (int i = 0; i < p_objData.Length; i++)
                {
                    if (p_objData[i] == 63) //Checking question marks
                    {
                        ++iCount;
                        if (iCount >= 10) //if I encounter 10 consecutive question marks then the string contains empty spaces which indicates Unicode
                        {
                            flag = true;
                            break;
                        }
                    }
                    else
                        iCount = 0;//Resetting count if the question marks are not consecutive
                }//End of for
            }//End if
            else
                flag = false; //Odd length data is not treated as Unicode
            return flag;
        }
        /// <summary>
        /// This function is used to convert unicode subject string into Assci format
        /// </summary>
        /// <param name="strUnicode">String passed for conversion which is in UNICODE format</param>
        /// <returns> Returs string of Assci format</returns>
        private string ConvertAssciStringFromUnicode(string strUnicode)
        {
            // The caller gets this empty string if encoding throws. A null argument makes
            // UnicodeEncoding.GetBytes throw, so a null input also comes back as "" after the
            // error is logged.
            string strReturnVal = "";
            UnicodeEncoding uniEncoding = new UnicodeEncoding();
            ASCIIEncoding assEncoding = new ASCIIEncoding();
            try
            {
                // The string is written out as UTF-16 bytes and decoded again with the same
                // encoding, so every character is kept as it is.
                byte[] bytUnicode = uniEncoding.GetBytes(strUnicode);
                strReturnVal = uniEncoding.GetString(bytUnicode); //Converting from Unicode to ASSCI format
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return strReturnVal;
        }
        /// <summary>
        /// Converts passed hex string into sutable byte arraay format
        /// </summary>
        /// <param name="text">String which is in hex format. Must come in set of two numbers</param>
        /// <param name="byteArray">Returned converted byte array</param>
        private static void ParseHexString(string text, out byte[] byteArray)
        {
            // Reads two hex digits per byte after dropping an optional "0x" or "0X" prefix. An odd
            // trailing digit is ignored because the length is halved with integer division.
            // Example: "0x1A2B3" becomes "1A2B3", div is 2, and the output is {0x1A, 0x2B}. An
            // empty text gives an empty array, not null.
            byteArray = null;
            if (text.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase))
            {
                text = text.Substring(2);
            }
            int div = text.Length / 2;
            byteArray = new byte[div];
            for (int i = 0; i < div; i++)
            {
                // byte.Parse with HexNumber throws FormatException for any pair that is not hex,
                // such as "G1", and a null text already throws at StartsWith. Nothing here catches
                // these exceptions, so the callers' try blocks decide what happens next.
                byteArray[i] = byte.Parse(text.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
            }
        }
        /// <summary>
        /// Returns TRUE if charactes are only from english set hence assci. Else returns false.
        /// </summary>
        /// <param name="value">string that is going to be checked for its encoding</param>
        /// <returns>False if string contains chars with some encoding other than uft8</returns>
        private static bool IsASCII(string value)
        {
            // ASCII encoding replaces non-ascii with question marks, so we use UTF8 to see if multi-byte sequences are there
            return Encoding.UTF8.GetByteCount(value) == value.Length;
        }
        /// <summary>
        /// This function checks chars in passed stream.
        /// If stream has first char of shorts array true, then it goes to next char in shorts array and checks it
        /// until it reaches the end of shorts array length
        /// </summary>
        /// <param name="p_memStrm">Stream passed from which data is to be checked</param>
        /// <param name="p_binRead">Memory binary reader waiting to read fromm given stream</param>
        /// <param name="p_searchParam">All search criteria holder</param>
        /// <returns>if all chars are matched as required then returns TRUE otherwise FALSE</returns>
        private static bool searchSpecifiedChars(ref Stream p_memStrm, ref BinaryReader p_binRead, ref SearchCriteria p_searchParam)
        {
            // Matches a sequence of characters, one after another, in a stream. Each position of
            // the parallel SearchCriteria arrays describes one character: its 16-bit value,
            // whether it is read as a two-byte little-endian unit or as a single byte, whether the
            // search runs forward, and whether the position is reset before it. Returns true only
            // when the last character in the sequence has matched. In either case, lPosfound
            // reports per character where the match began.
            bool bCharFound = false;
            #region Check for validity of stream objects
            if (p_memStrm == null && p_binRead == null && p_searchParam.bResetPos == null && p_searchParam.i16charsTosearch == null && p_searchParam.bsearchDir == null && p_searchParam.bIsUnicodeChar == null && p_searchParam.i16charsTosearch.Length != p_searchParam.bsearchDir.Length && p_searchParam.bsearchDir.Length != p_searchParam.bIsUnicodeChar.Length && p_searchParam.bIsUnicodeChar.Length != p_searchParam.bResetPos.Length)
            {
                return bCharFound;
            }
            #endregion
            // var is to get current position
            int i32Curr = 0;
            // temp var to get file read bytes
            int i32ActualRead = 0;
            // holder for chars read from stream
            short i16chars;
            // flag to handle reset position
            bool bPosReset = false;
            // lPosfound gets one slot per searched character, all starting at 0. A slot becomes
            // the byte offset where that character's match starts, or -1 after a failed
            // comparison. It stays 0 if the stream ends before the character is ever compared.
            p_searchParam.lPosfound = new long[p_searchParam.i16charsTosearch.Length];
            // Loop for all chars
            p_memStrm.Position = (long)i32Curr;
            while (i32Curr < p_searchParam.i16charsTosearch.Length)
            {
                #region Reset and relocate position for stream if it is to search from begining or end
                // Check for reset position and change position accordingly
                if (p_searchParam.bResetPos[i32Curr] && p_searchParam.bsearchDir[i32Curr])
                    p_memStrm.Position = 0;
                else if (p_searchParam.bResetPos[i32Curr] && !p_searchParam.bsearchDir[i32Curr] && !bPosReset)
                {
                    // A backward search with reset begins at the last two bytes. bPosReset stops
                    // this jump from repeating on later passes until a character has matched.
                    p_memStrm.Seek(-2, SeekOrigin.End);
                    bPosReset = true;
                }
                #endregion
                #region Set data from stream intochar holder
                // if current char is unicode then file read bytes is incremented by 2
                if (p_searchParam.bIsUnicodeChar[i32Curr] && p_memStrm.Position + 2 <= p_memStrm.Length)
                {
                    // Two-byte units are read little-endian and cast to short, so a value above
                    // 32767 compares as negative. Example: bytes 0x40 0x00 read as 64.
                    i16chars = (short)p_binRead.ReadUInt16();
                    i32ActualRead += 2;
                }
                // if current char is normal asci then file read bytes is incremented by 1
                else if (!p_searchParam.bIsUnicodeChar[i32Curr] && p_memStrm.Position + 1 < p_memStrm.Length)
                {
                    // The single-byte branch needs at least one more byte after the current
                    // position, so the final byte of the stream is never compared.
                    i16chars = p_binRead.ReadByte();
                    i32ActualRead += 1;
                }
                else
                {
                    // When no whole unit is left to read, the search ends with false, and the
                    // current character's slot keeps its last value.
                    bCharFound = false;
                    break;
                }
                #endregion
                // chack for currrent char if it is to be searched for first time or its held char value is -1
                if (i16chars == p_searchParam.i16charsTosearch[i32Curr])
                {
                    // The recorded offset is where the matched unit begins: two bytes back for a
                    // UTF-16 unit, one byte back for a single byte.
                    if (p_searchParam.bIsUnicodeChar[i32Curr])
                        p_searchParam.lPosfound[i32Curr] = p_memStrm.Position - 2;
                    else
                        p_searchParam.lPosfound[i32Curr] = p_memStrm.Position - 1;
                    bPosReset = false;
                    // A match of the last character ends the search with true. Otherwise the next
                    // character is compared starting from the current position, after the step
                    // adjustment below.
                    if (i32Curr + 1 == p_searchParam.i16charsTosearch.Length)
                    {
                        bCharFound = true;
                        break;
                    }
                    i32Curr += 1;
                }
                else
                    p_searchParam.lPosfound[i32Curr] = -1;
                // Check for end of stream /and break loop
                if (p_searchParam.bsearchDir[i32Curr] == false && p_memStrm.Position <= 3)
                {
                    // A backward search gives up once the position is at or below 3. The steps
                    // below make a UTF-16 search move one byte per pass: forward it reads two
                    // bytes and steps back one, backward it reads two and steps back three, so odd
                    // offsets are tried as well. Example: searching for 64 in bytes 61 00 40 00
                    // compares 0x0061 at 0, 0x4000 at 1 and 0x0040 at 2, then records offset 2.
                    break;
                }
                // increment position to next character in set if char is not found and is to e searched in either way -to or fro the start
                if (p_searchParam.bIsUnicodeChar[i32Curr] && p_searchParam.bsearchDir[i32Curr])
                    p_memStrm.Position -= 1;
                else if (p_searchParam.bIsUnicodeChar[i32Curr] && p_searchParam.bsearchDir[i32Curr] == false && p_memStrm.Position - 3 > 0)
                    p_memStrm.Position -= 3;
            }//End Of while loop
            return bCharFound;
        }
        /// <summary>
        /// Traverses record for Name and email. This function is used from subject field.
        /// </summary>
        /// <param name="p_btRec">Record that is to be operated on.</param>
        /// <param name="p_intFlag">Flag that specifies whether data is from subject or sender name.</param>
        /// <param name="p_strName">Holder for Recipient name(based on p_intFlag true or not recipient or senders name).</param>
        /// <param name="p_strEmail">Holder for recipient email(based on p_intFlag true or not recipient or senders name).</param>
        /// <returns>True on success.</returns>
        private static bool TraverseRecord(ref byte[] p_btRec, ref byte p_intFlag, out string p_strName, out string p_strEmail)
        {
            // variable to be returned
            bool ret = false;
            // Both outputs start empty, and they stay empty for any flag outside the two groups
            // below, which also return false. The record is read from its first byte. A null array
            // makes the MemoryStream constructor throw, and the outer catch turns that into false.
            p_strName = "";
            p_strEmail = "";
            try
            {
                Stream p_memstr = new MemoryStream(p_btRec);
                BinaryReader p_bin = new BinaryReader(p_memstr);
                StringBuilder p_strBld;
                byte p_btCh;
                short p_intCh;
                // loop for name
                if (p_intFlag == (byte)209 || p_intFlag == (byte)177 || p_intFlag == (byte)145)
                {
                    // Flags 209, 177 and 145: the record begins with a NUL-terminated single-byte
                    // name, in which each byte becomes the character with the same code (0xE9
                    // becomes é), followed by a zero-terminated UTF-16 copy of the name.
                    p_strBld = new StringBuilder();
                    p_btCh = p_bin.ReadByte();
                    while (p_btCh != 0 && p_memstr.Position < p_memstr.Length)
                    {
                        p_strBld.Append(Char.ConvertFromUtf32(p_btCh));
                        p_btCh = p_bin.ReadByte();
                    }
                    p_strName = p_strBld.ToString();
                    p_strBld.Length = 0;
                    //find name in unicode
                    p_intCh = p_bin.ReadInt16();
                    while (p_intCh != 0 && p_memstr.Position + 2 <= p_memstr.Length)
                    {
                        p_strBld.Append((char)p_intCh);
                        p_intCh = p_bin.ReadInt16();
                    }
                    String strCh = p_strBld.ToString();
                    if (IsASCII(strCh))
                    {
                        p_strName = strCh;
                    }
                   // Success is fixed once the name has been read. Any failure while looking for
                   // the address below is swallowed by the inner catch, and the method still
                   // returns true with whatever address was found so far.
                   ret = true;
                    //traversing again
                    try
                    {
                        // The position after the name is saved so the fallback below can count a
                        // fixed 7 bytes from it. If the next 16-bit value is not 12, the reader
                        // skips to the next zero unit and reads the unit after it, which is then
                        // tested for 12.
                        long p_lTemp = p_bin.BaseStream.Position;
                        p_intCh = p_bin.ReadInt16();
                        if (p_intCh != 12)
                        {
                            while (p_intCh != 0 && p_memstr.Position + 2 <= p_memstr.Length)
                            {
                                p_intCh = p_bin.ReadInt16();
                            }
                            p_intCh = p_bin.ReadInt16();
                        }
                        // When that value is 12, 9 bytes are skipped and a UTF-16 string is read.
                        // If it has no '@', the next UTF-16 string is tried instead. The result is
                        // lowercased, and it is set back to empty when it still has no '@'.
                        if (p_intCh == 12 && p_memstr.Position + 2 <= p_memstr.Length)
                        {
                            p_bin.BaseStream.Seek(9, SeekOrigin.Current);
                            p_strBld.Length = 0;
                            p_intCh = p_bin.ReadInt16();
                            while (p_intCh != 0 && p_memstr.Position + 2 <= p_memstr.Length)
                            {
                                p_strBld.Append((char)p_intCh);
                                p_intCh = p_bin.ReadInt16();
                            }
                            p_strEmail = p_strBld.ToString();
                            if (!p_strEmail.Contains("@"))
                            {
                                p_strBld.Length = 0;
                                p_intCh = p_bin.ReadInt16();
                                while (p_intCh != 0 && p_memstr.Position + 2 <= p_memstr.Length)
                                {
                                    p_strBld.Append((char)p_intCh);
                                    p_intCh = p_bin.ReadInt16();
                                }
                                p_strEmail = p_strBld.ToString();
                            }
                            p_strEmail = p_strEmail.ToLower();
                            if (!p_strEmail.Contains("@"))
                            {
                                p_strEmail = "";
                            }
                        }

                        // Fallback when no address was found. From the saved position plus 7, a
                        // 16-bit length is read and that many bytes are skipped; then a UTF-16
                        // string is read and kept only if it contains '@'. Example: saved position
                        // 40 reads the length from bytes 47 and 48, say 6, then skips from 49 to
                        // 55 and reads the address there.
                        if (p_strEmail == "" && p_memstr.Position + 2 <= p_memstr.Length)
                        {
                            p_bin.BaseStream.Position = p_lTemp;
                            p_bin.BaseStream.Position += 7;
                            int p_intCnt = p_bin.ReadInt16();
                            if (p_memstr.Position + p_intCnt - 2 <= p_memstr.Length)
                            {
                                p_bin.BaseStream.Position += p_intCnt;
                                p_intCh = p_bin.ReadInt16();
                                p_strBld.Length = 0;
                                while (p_intCh != 0 && p_memstr.Position + 2 <= p_memstr.Length)
                                {
                                    p_strBld.Append((char)p_intCh);
                                    p_intCh = p_bin.ReadInt16();
                                }
                                p_strEmail = p_strBld.ToString();
                                if (!p_strEmail.Contains("@"))
                                {
                                    p_strEmail = "";
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else if (p_intFlag == (byte)24 || p_intFlag == (byte)187 || p_intFlag == (byte)219
                   || p_intFlag == (byte)16 || p_intFlag == (byte)155)
                {
                    // Flags 24, 187, 219, 16 and 155: the record is first read from its start as a
                    // zero-terminated UTF-16 string and lowercased as the address. The start
                    // position is saved for a second attempt.
                    p_strBld = new StringBuilder();
                    long p_lngTemp = p_bin.BaseStream.Position;
                    p_intCh = p_bin.ReadInt16();
                    while (p_intCh != 0 && p_memstr.Position + 2 <= p_memstr.Length)
                    {
                        p_strBld.Append((char)p_intCh);
                        p_intCh = p_bin.ReadInt16();
                    }
                    p_strEmail = p_strBld.ToString();
                    p_strEmail = p_strEmail.ToLower();
                    // Two searches for 64 ('@') follow, one as a UTF-16 unit and one as a single
                    // byte. Each begins at byte 0 of the record, because searchSpecifiedChars
                    // always starts over from there.
                    SearchCriteria p_srchParamHold = new SearchCriteria();
                    p_srchParamHold.i16charsTosearch = new short[] { Convert.ToInt16(64) };
                    p_srchParamHold.bIsUnicodeChar = new bool[] { true };
                    p_srchParamHold.bsearchDir = new bool[] { true };
                    p_srchParamHold.bResetPos = new bool[] { false };
                    p_srchParamHold.lPosfound = null;
                    //Getting @ in unicode
                    searchSpecifiedChars(ref p_memstr, ref p_bin, ref p_srchParamHold);
                    SearchCriteria p_srchParam = new SearchCriteria
                    {
                        i16charsTosearch = new short[] { Convert.ToInt16(64) },
                        bIsUnicodeChar = new bool[] { false },
                        bsearchDir = new bool[] { true },
                        bResetPos = new bool[] { false },
                        lPosfound = null,
                    };
                    //Getting @ as single byte
                    searchSpecifiedChars(ref p_memstr, ref p_bin, ref p_srchParam);
                    // When the UTF-16 reading holds no '@' but both searches found one, the record
                    // is read again from its start as a NUL-terminated single-byte string and
                    // lowercased. If either search failed, the UTF-16 text stays as the address
                    // even without an '@'.
                    if(p_strEmail.Contains("@") == false && p_srchParamHold.lPosfound[0] != -1 && p_srchParam.lPosfound[0] != -1)
                    {
                        p_bin.BaseStream.Position = p_lngTemp;
                        p_strBld.Length = 0;
                        p_btCh = p_bin.ReadByte();
                        while (p_btCh != 0 && p_memstr.Position < p_memstr.Length)
                        {
                            p_strBld.Append(Char.ConvertFromUtf32(p_btCh));
                            p_btCh = p_bin.ReadByte();
                        }
                        p_strEmail = p_strBld.ToString();
                        p_strEmail = p_strEmail.ToLower();
                    }
                    // This group returns true even when the address is empty or has no '@'.
                    ret = true;
                }
            }
            catch (Exception)
            {
            }
            return ret;
        }
        /// <summary>
        /// This function calculates recepient if from Attendees record for 2007 and above and 2003 versions of pst
        /// </summary>
        /// <param name="p_btData">byte array record.</param>
        /// <returns>FaLSE on exceptions else TRUE</returns>
        /// Sample flags for recepient traverse
        //From		:
        //								111 F4 F9 FF FF FF - only sld name
        //								77	F4 F9 FF FF FF - only sld name
        //								219 F4 F9 FF FF FF - only email id
        //								16	F4 F9 FF FF FF - only recuv name
        //								209 F4 F9 FF FF FF - only emai id with new method name
        //								177 F4 F9 FF FF FF - only emai id with new method name
        //								145 F4 F9 FF FF FF - only emai id with new method name

        //Subject	:
        //								24  F5 F9 FF FF FF -Subject

        private bool GetAttendees(ref byte[] p_btData)
        {
            // Parses the attendee blob into a semicolon-separated address list on m_oCalendar.To.
            // Returns true once at least one entry gives a record that TraverseRecord accepts.
            // Exceptions are swallowed, and the result gathered so far is returned.
            bool flag = false;
            //Holds Attendees
            Attendee[] arrAttendees = null;
            try
            {
                Stream memStrm = new MemoryStream(p_btData);
                BinaryReader binRead = new BinaryReader(memStrm);
                // The first 16-bit value is the entry count. Zero or a negative value means the
                // loop below does not run, and m_oCalendar.To is set to an empty string.
                short temp = binRead.ReadInt16();
                short temp2 = binRead.ReadInt16();
                SearchCriteria p_searchParam = new SearchCriteria();
                // The search below looks for the 16-bit value 1252 anywhere in the blob, starting
                // at byte 0 and moving one byte offset at a time.
                p_searchParam.i16charsTosearch = new short[] { 1252 };
                p_searchParam.bIsUnicodeChar = new bool[] { true };
                p_searchParam.bsearchDir = new bool[] { bool.Parse( "true") };
                p_searchParam.bResetPos = new bool[] { false };
                p_searchParam.lPosfound = null;
                searchSpecifiedChars(ref memStrm, ref binRead, ref p_searchParam);
                int p_intOffset = 0;//Holds offset
                if (p_searchParam.lPosfound != null && p_searchParam.lPosfound[0] != -1)
                {
                    // Entries begin one byte before the match. Example: a match at offset 10 puts
                    // the reader at 9, where the first entry's leading byte is read. A match at
                    // offset 0 gives -1, the seek throws, and m_oCalendar.To is not set.
                    p_intOffset = (int)p_searchParam.lPosfound[0] - 1;
                    binRead.BaseStream.Seek(p_intOffset, SeekOrigin.Begin);
                }
                else if (p_searchParam.lPosfound != null && p_searchParam.lPosfound[0] == -1)
                {
                    // Without a match, the reader goes to offset 4, reads a 16-bit count n, and
                    // moves 4·n bytes past the end of that count. For example, n = 3 starts the
                    // entries at 6 + 12 = 18.
                    memStrm.Position = 4;
                    p_intOffset = (binRead.ReadInt16() * 4);
                    binRead.BaseStream.Seek(p_intOffset, SeekOrigin.Current);
                }
                if (temp > 0)
                {
                    m_arrAttendees = new ArrayList();
                    arrAttendees = new Attendee[temp];
                }
                string strHolder = "";
                // Each entry has one leading byte, two skipped bytes, a 16-bit length, and a flag
                // byte that selects how many more bytes to skip before the payload that is handed
                // to TraverseRecord.
                for (int i = 0; i < temp; i++)
                {
                    byte p_btTemp = binRead.ReadByte();
                    binRead.BaseStream.Seek(2, SeekOrigin.Current);
                    short p_sLen = binRead.ReadInt16();
                    byte p_btFlag = binRead.ReadByte();
                    byte[] p_btDt = null;
                    // Flags 209 and 177 skip 3 bytes and read length − 4 bytes; 187, 219, 16 and
                    // 155 skip 1 and read length − 2; 145 skips 2 and reads length − 3. Example:
                    // flag 209 with length 40 passes 36 bytes on.
                    if (p_btFlag == 209 || p_btFlag == 177)
                    {
                        binRead.BaseStream.Seek(3, SeekOrigin.Current);
                        p_btDt = binRead.ReadBytes(p_sLen - 3 - 1);
                    }
                    else if (p_btFlag == 187 || p_btFlag == 219 || p_btFlag == 16 || p_btFlag == 155)
                    {
                        binRead.BaseStream.Seek(1, SeekOrigin.Current);
                        p_btDt = binRead.ReadBytes(p_sLen - 1 - 1);
                    }
                    else if (p_btFlag == (byte)0x18)
                    {
                        // After flag 0x18, a NUL-terminated run of bytes follows. i3 counts its
                        // bytes including the NUL, and the payload is length − i3 − 1 bytes.
                        // Example: "ab\0" gives i3 = 3, so length 30 passes 26 bytes.
                        byte temp4 = binRead.ReadByte();
                        int i3 = 1;
                        while (temp4 != 0)
                        {
                            temp4 = binRead.ReadByte();
                            i3++;
                        }
                        p_btDt = binRead.ReadBytes(p_sLen - i3 - 1);
                    }
                    else if (p_btFlag == 145)
                    {
                        memStrm.Position += 2;
                        p_btDt = binRead.ReadBytes(p_sLen - 3);
                    }
                    else
                    {
                        // An unknown flag ends the loop, and the addresses gathered so far are
                        // still written to To. An exception instead, such as a negative count
                        // passed to ReadBytes or a read past the end, skips the assignment to
                        // m_oCalendar.To altogether.
                        break;
                    }
                    string p_strName = "";
                    string p_strEmail = "";
                    if (TraverseRecord(ref p_btDt, ref p_btFlag, out p_strName, out p_strEmail))
                    {
                        // Each accepted entry adds its address and a semicolon even when the
                        // address is empty, so two semicolons in a row can appear inside the list.
                        strHolder += p_strEmail + ";";
                        flag = true;
                    }
                }//End for
                if (strHolder.Length != 0)
                    strHolder = strHolder.TrimEnd(new char[] { ';' });
                // To is replaced, not added to, so a later N67b4 column overwrites the list from
                // an earlier one.
                m_oCalendar.To = strHolder;
            }
            catch (Exception)
            {
            }
            return flag;
        }
        /// <summary>
        /// Sets Message information from message table for 2003 version
        /// </summary>
        /// <param name="p_dictColVal">Column name and column data as key and value respectively</param>
        /// <param name="p_strTableName">Calendar table name</param>
        /// <returns>Returns True if successful</returns>
        internal bool SetMessageTableFields_2003(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // Fills a new AppointmentItem from a row in the 2003 layout. It reads the recurrence
            // type, makes one pass over all columns, and then repairs Start and End. The result is
            // true whenever the main try block completes, even if single columns failed and were
            // only logged.
            bool flag = false;
            ArrayList olColumnEntry = null;
            string strHolder = null;
            SysReader2CommanMethods obSet = null;
            #region Creating new emessage object
            // m_oCalendar is replaced before the try block. A second call on the same object
            // therefore drops everything the first call put on the item, while fields of this
            // object such as strType or Attendees keep their old values unless a column overwrites
            // them.
            m_oCalendar = new AppointmentItem();
            #endregion

            m_oCalendar.m_objIPMClassType = TORTEZA.SysMessagingItems.IPMClassType.ipmAppointment;
            #region Get recurrence type, if appointent is recuring then only we will proceed
            // The keys are tried in order and the first one present wins, even if its list is
            // empty. Example: with L81ea absent, L81eb = "2" and L8109 = "9", RecurrenceType
            // becomes 2.
            if (p_dictColVal.TryGetValue("L81ea", out olColumnEntry) || p_dictColVal.TryGetValue("L81eb", out olColumnEntry) || p_dictColVal.TryGetValue("L8109", out olColumnEntry) || p_dictColVal.TryGetValue("L81e8", out olColumnEntry))
            {
                if (olColumnEntry != null && olColumnEntry.Count > 0)
                {
                    try
                    {
                        // Example: "3" is kept as 3, "0" or "5" gives -1, and "x" throws inside
                        // Int32.Parse and also gives -1.
                        int iRecurType = Int32.Parse(olColumnEntry[0].ToString());
                        if (iRecurType >= 1 && iRecurType <= 4)
                            RecurrenceType = iRecurType;
                        else
                            RecurrenceType = -1;
                    }
                    catch (Exception)
                    {
                        RecurrenceType = -1;
                    }
                }
            }
            else
            {
                RecurrenceType = -1;
            }
            #endregion
            try
            {
                m_oCalendar.RecurrenceType = RecurrenceType;
                // Dictionary does not define its enumeration order. Where several columns feed the
                // same item field, the result depends on which of them comes last.
                foreach (string colName in p_dictColVal.Keys)
                {
                    #region Getting column data setting it in appropriate variable
                    olColumnEntry = p_dictColVal[colName];
                    try
                    {
                        // An empty list makes olColumnEntry[0] throw ArgumentOutOfRangeException.
                        // That is logged by the catch around this switch, and the loop moves on to
                        // the next column.
                        if (olColumnEntry != null && olColumnEntry[0] != null)
                        {
                            switch (colName)
                            {
                                case "B80fa":
                                    // The comparison ignores case, so "True" or "TRUE" sets
                                    // AllDayEvent; any other text, including "1", clears it.
                                    if (olColumnEntry[0].ToString().ToUpper() == "TRUE")
                                    {
                                        m_oCalendar.AllDayEvent = true;
                                        break;
                                    }
                                    m_oCalendar.AllDayEvent = false;
                                    break;
                                case "L26":
                                    #region Trying to get importance, if not then set no value
                                    try
                                    {
                                        // Example: a stored 2 becomes 3. Text that does not parse
                                        // leaves the item's Importance as it was and is only
                                        // logged.
                                        m_oCalendar.Importance = Int32.Parse(olColumnEntry[0].ToString());
                                        m_oCalendar.Importance += 1; //increment as imp enum vlaue is -1 for low , 0 for normal and 1 for high ..1 is default in emailitems
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    #endregion
                                    break;
                                case "MS80db":
                                    #region Trying to get categories, if not then setting empty value
                                    try
                                    {
                                        m_oCalendar.Categories = olColumnEntry[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    #endregion
                                    break;
                                case "N1009":
                                    #region Decoding RTF Body
                                    //compressed rtf; first convert hex string to byte array then byte array to decompressed byte array
                                    String strEmlbody = null;
                                    String strHexBody = null;
                                    byte[] bytHexData = null;
                                    try
                                    {
                                        // The runtime type name is compared in upper case to tell
                                        // a raw byte array from hex text. A byte array is turned
                                        // into hex here and back into bytes by ParseHexString, so
                                        // both forms reach the decoder as bytes.
                                        if (olColumnEntry[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            bytHexData = (byte[])(olColumnEntry[0]);
                                            if (bytHexData != null)
                                                strHexBody = BitConverter.ToString(bytHexData).Replace("-", "");
                                        }
                                        else
                                            strHexBody = olColumnEntry[0].ToString();
                                        strEmlbody = null;
                                        bytHexData = null;
                                        // Only this object's RTFBody is cleared; the item's
                                        // RTFBody keeps its previous value until decoding
                                        // succeeds.
                                        RTFBody = null;
                                        if (!string.IsNullOrEmpty(strHexBody))
                                        {
                                            // The bytes go to the helper's LZFU decoder and its
                                            // text output is stored on the item. Any exception,
                                            // including one from ParseHexString, is swallowed by
                                            // the empty catch below, so a failed column leaves
                                            // m_oCalendar.RTFBody unchanged.
                                            ParseHexString(strHexBody, out bytHexData);
                                            if (bytHexData != null)
                                                m_appVariables.m_objHelper.LzfuDecoderVersion2(bytHexData, out strEmlbody);
                                            m_oCalendar.RTFBody = strEmlbody;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    finally
                                    {
                                        strHexBody = null;
                                        strEmlbody = null;
                                        bytHexData = null;
                                    }
                                    #endregion
                                    break;
                                case "N1013":
                                    #region Decoding HTML body
                                    String strHtml = null;
                                    byte[] bytHtmlBytes = null;
                                    try
                                    {
                                        // A byte[] value is used as it is, while text is treated
                                        // as hex and converted by the helper. The bytes are then
                                        // decoded as UTF-8, where invalid sequences become U+FFFD.
                                        if (olColumnEntry[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            bytHtmlBytes = (byte[])(olColumnEntry[0]);
                                        }
                                        else
                                        {
                                            strHtml = olColumnEntry[0].ToString();
                                            bytHtmlBytes = m_appVariables.m_objHelper.HexStringToByteArray(strHtml);
                                        }
                                        UTF8Encoding enc = new UTF8Encoding();
                                        // When isReaderDemo is set, the decoded HTML goes through
                                        // the helper's AddStringsForDemoReader before it is
                                        // stored. The other readers in this class store the HTML
                                        // without this step.
                                        if (m_appVariables.isReaderDemo) m_oCalendar.HTMLBody = m_appVariables.m_objHelper.AddStringsForDemoReader(enc.GetString(bytHtmlBytes));
                                        else m_oCalendar.HTMLBody = enc.GetString(bytHtmlBytes);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    finally
                                    {
                                        strHtml = null;
                                        bytHtmlBytes = null;
                                    }
                                    #endregion
                                    break;
                                case "N67b0":
                                    strAppointmentId = olColumnEntry[0].ToString();
                                    break;
                                case "N67b3":
                                    #region Attachment Processing
                                    ArrayList arrAttchmntId = null;
                                    string strAttch = null;
                                    string[] arrAttchmntIDs = null;
                                    TORTEZA.SysMessagingItems.Attachment objAttach = null;
                                    try
                                    {
                                        // The list is fetched again by key; it is the same
                                        // ArrayList as olColumnEntry.
                                        arrAttchmntId = p_dictColVal["N67b3"];
                                        if (arrAttchmntId[0] != null)
                                        {
                                            strAttch = arrAttchmntId[0].ToString();
                                            arrAttchmntIDs = null;
                                            // GetAttachmentIds turns the column text into ids. The
                                            // item's Attachments and the offset list are created
                                            // only when ids come back, and they replace any
                                            // earlier lists.
                                            if (EdbAttachment.GetAttachmentIds(strAttch, out arrAttchmntIDs))
                                            {
                                                if (arrAttchmntIDs != null) //if there are attachemnts then process them
                                                {
                                                    m_oCalendar.Attachments = new ArrayList();
                                                    m_attachOffsetList = new ArrayList(); //list to record foffsetof attachemnt .. will be used at the time of detching attatchmented item/mail
                                                    for (int iCount = 0; iCount < arrAttchmntIDs.Length; iCount++)
                                                    {
                                                        objAttach = null;
                                                        EdbAttachment.GetAttachment(arrAttchmntIDs[iCount], false, p_strTableName, out objAttach, m_appVariables); //get all the attachments of item
                                                        if (objAttach != null) //check if attachemnt object is null  or not
                                                        {
                                                            bool bIsNoDetails = false;
                                                            // An attachment is dropped only when it has no
                                                            // content, no file name, no extension, zero size and
                                                            // is not embedded. Any one of these being present
                                                            // keeps it.
                                                            if (objAttach.AsArray == null && string.IsNullOrEmpty(objAttach.FileName) && string.IsNullOrEmpty(objAttach.Extension) && objAttach.FileSize == 0 && (!objAttach.IsEmbeded))
                                                                bIsNoDetails = true;
                                                            if (!bIsNoDetails)
                                                            {
                                                                // The id goes into the last AttachmentID slot with
                                                                // the other four slots empty. Each offset records
                                                                // the table name, the id, m_messageID as it is at
                                                                // this moment, and the file name, so m_messageID has
                                                                // to be set before this reader runs for the offsets
                                                                // to carry it.
                                                                objAttach.Attachment_ID = new AttachmentID("", "", "", "", arrAttchmntIDs[iCount]);
                                                                m_oCalendar.Attachments.Add(objAttach); 
                                                                //add attachmnt object to email itens attachemnt collection
                                                                AttachmentOffset offset = new AttachmentOffset(p_strTableName, arrAttchmntIDs[iCount], m_messageID, objAttach.FileName);    
                                                                //create new attchemnt offset object for record
                                                                m_attachOffsetList.Add(offset); 
                                                                //add attachement offset to  attatchemnt list
                                                            }
                                                        }
                                                        else
                                                            ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                    }//End for
                                                }//End if
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    #endregion
                                    break;
                                case "N67b4":
                                    #region Important to decript Appointment
                                    byte[] btCal = null;
                                    try
                                    {
                                        // strAttch was declared in the N67b3 section. A switch
                                        // block is a single scope, so this section can reuse it
                                        // once it has assigned it. The same holds for strHtml and
                                        // bytHtmlBytes in S1000, which come from N1013; removing
                                        // those earlier declarations breaks the later sections.
                                        strAttch = null;
                                        strAttch = olColumnEntry[0].ToString();
                                        // Attendees are cleared whenever an N67b4 column is
                                        // handled. A value starting with "0000" is not parsed,
                                        // which also leaves m_oCalendar.To untouched.
                                        m_arrAttendees = null;
                                        //if starts with 0000 the dont process as there is no attendee data
                                        if (!strAttch.StartsWith("0000"))
                                        {
                                            btCal = null;
                                            // ParseHexString throws on text that is not hex, and
                                            // the catch below logs it. An empty byte array skips
                                            // GetAttendees.
                                            ParseHexString(strAttch, out btCal);
                                            if ((btCal != null) && (btCal.Length > 0))
                                            {
                                                GetAttendees(ref btCal);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    #endregion
                                    break;
                                // N8136, N818d and N818b all write RecurrenceState. The one
                                // enumerated last wins.
                                case "N8136":
                                    try
                                    {
                                        strHolder = null;
                                        strHolder = olColumnEntry[0].ToString();
                                        if (strHolder != null)
                                        {
                                            m_oCalendar.RecurrenceState = strHolder;
                                            strHolder = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "N818d":
                                    try
                                    {
                                        strHolder = null;
                                        strHolder = olColumnEntry[0].ToString();
                                        if (strHolder != null)
                                        {
                                            m_oCalendar.RecurrenceState = strHolder;
                                            strHolder = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case ("N818b"):
                                    try
                                    {
                                        strHolder = null;
                                        strHolder = olColumnEntry[0].ToString();
                                        if (strHolder != null)
                                        {
                                            m_oCalendar.RecurrenceState = strHolder;
                                            strHolder = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "Q6748":
                                    strFolderId = olColumnEntry[0].ToString();
                                    break;
                                // The class text goes both to strType, which later decides whether
                                // a folder-table row is added, and to the item's MessageClass.
                                case "S1a":
                                    strType = olColumnEntry[0].ToString();
                                    m_oCalendar.MessageClass = (olColumnEntry[0].ToString());
                                    break;
                                case "S1000":
                                    #region If body is in unicode format then decoding it as string and setting it against body
                                    // A byte[] body is stored as hex text, not decoded: {0x48,
                                    // 0x69} becomes "4869". Any other value is stored as its
                                    // ToString text.
                                    if (olColumnEntry[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    {
                                        strHtml = null;
                                        bytHtmlBytes = null;
                                        bytHtmlBytes = (byte[])(olColumnEntry[0]);
                                        if (bytHtmlBytes != null)
                                            m_oCalendar.Body = BitConverter.ToString(bytHtmlBytes).Replace("-", "");
                                    }
                                    else
                                        m_oCalendar.Body = (olColumnEntry[0].ToString());
                                    #endregion
                                    break;
                                // Se1d and S70 both write the subject, so the one enumerated last
                                // wins.
                                case "Se1d":
                                    m_oCalendar.Subject = (olColumnEntry[0].ToString());
                                    break;
                                case "S70":
                                    m_oCalendar.Subject = (olColumnEntry[0].ToString());
                                    // Subjects whose characters all fit below 256 are passed
                                    // through ConvertAssciStringFromUnicode, which keeps every
                                    // character.
                                    if (!IsUnicodeEncodingAlternate(m_oCalendar.Subject))
                                    {
                                        m_oCalendar.Subject = ConvertAssciStringFromUnicode(olColumnEntry[0].ToString());
                                    }
                                    break;
                                case "S8068":
                                    m_oCalendar.SenderEmailAddress = (olColumnEntry[0].ToString());
                                    break;
                                // S810c and S8208 both write Location, so the last one enumerated
                                // wins.
                                case "S810c":
                                    m_oCalendar.Location = (olColumnEntry[0].ToString());
                                    break;
                                case "S8208":
                                    m_oCalendar.Location = (olColumnEntry[0].ToString());
                                    break;
                                case "S8186":
                                    AllAttendees = (olColumnEntry[0].ToString());
                                    break;
                                // Both recurrence pattern columns go to the same two fields, and
                                // the later one overwrites the earlier.
                                case "S81e6":
                                case "S81e9":
                                    try
                                    {
                                        RecurrencePattern = (olColumnEntry[0].ToString());
                                        m_oCalendar.RecurrenceString = olColumnEntry[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "S8201":
                                    try
                                    {
                                        m_oCalendar.TimeZone = olColumnEntry[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                // The column holds a Windows FILETIME, which FromFileTime turns
                                // into local time. Example: 116444736000000000 is 1970-01-01 00:00
                                // UTC, shown in local time. A negative or out-of-range value
                                // throws ArgumentOutOfRangeException, which is logged, and Start
                                // keeps its previous value.
                                case "T10c3":
                                    try
                                    {
                                        Int64 filetime = Convert.ToInt64(olColumnEntry[0].ToString());
                                        m_oCalendar.Start = DateTime.FromFileTime(filetime);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                // T10c3, T814e and T818a all set Start, and T10c4, T814d and T818f
                                // all set End. Each one overwrites, so the column enumerated last
                                // wins.
                                case "T814e":
                                    try
                                    {
                                        Int64 filetime = Convert.ToInt64(olColumnEntry[0].ToString());
                                        m_oCalendar.Start = DateTime.FromFileTime(filetime);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T10c4":
                                    try
                                    {
                                        Int64 filetime = System.Convert.ToInt64(olColumnEntry[0].ToString());
                                        m_oCalendar.End = System.DateTime.FromFileTime(filetime);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T814d":
                                    try
                                    {
                                        Int64 filetime = System.Convert.ToInt64(olColumnEntry[0].ToString());
                                        m_oCalendar.End = System.DateTime.FromFileTime(filetime);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                // T6709 and T39 both set SentOn, and the later one overwrites the
                                // earlier.
                                case "T6709":
                                    try
                                    {
                                        Int64 filetime = System.Convert.ToInt64(olColumnEntry[0].ToString());
                                        DateTime dtTemp = System.DateTime.FromFileTime(filetime);
                                        m_oCalendar.SentOn = dtTemp;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T39":
                                    try
                                    {
                                        Int64 filetime = Convert.ToInt64(olColumnEntry[0].ToString());
                                        DateTime dtTemp = DateTime.FromFileTime(filetime);
                                        m_oCalendar.SentOn = dtTemp;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T818a":
                                    try
                                    {
                                        strHolder = null;
                                        strHolder = olColumnEntry[0].ToString();
                                        m_oCalendar.Start = DateTime.FromFileTime(Int64.Parse(strHolder));
                                        strHolder = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T818f":
                                    try
                                    {
                                        strHolder = null;
                                        strHolder = olColumnEntry[0].ToString();
                                        m_oCalendar.End = DateTime.FromFileTime(Int64.Parse(strHolder));
                                        strHolder = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                // T8197 and T8196 fill ClipStart and ClipEnd with the same
                                // FILETIME conversion, overwriting any earlier value.
                                case "T8197":
                                    try
                                    {
                                        strHolder = null;
                                        strHolder = olColumnEntry[0].ToString();
                                        m_oCalendar.ClipStart = DateTime.FromFileTime(Int64.Parse(strHolder));
                                        strHolder = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T8196":
                                    try
                                    {
                                        strHolder = null;
                                        strHolder = olColumnEntry[0].ToString();
                                        m_oCalendar.ClipEnd = DateTime.FromFileTime(Int64.Parse(strHolder));
                                        strHolder = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                    #endregion
                }//End foreach
                #region Adjust Time on single object

                //if our utc dates are invalid, we should fix related loval dates
                if (m_oCalendar != null)
                {
                    // Repair for unusable times. A Start in year 9999 (DateTime.MaxValue's year)
                    // is replaced by End, and then an End in that year is replaced by Start.
                    // Because Start is handled first, when both are in that year they stay that
                    // way.
                    if (m_oCalendar.Start.Year < DateTime.MinValue.Year || m_oCalendar.Start.Year >= DateTime.MaxValue.Year)
                    {
                        m_oCalendar.Start = m_oCalendar.End;
                    }

                    if (m_oCalendar.End.Year < DateTime.MinValue.Year || m_oCalendar.End.Year >= DateTime.MaxValue.Year)
                    {
                        m_oCalendar.End = m_oCalendar.Start;
                    }
                }
                #endregion

                #region Handle Deleted items properly while fetching Time

                // When both times are set, that is not DateTime.MinValue, and End is earlier, End
                // is moved to Start. Example: Start 10:00 with End 09:00 gives End 10:00.
                if (m_oCalendar != null && m_oCalendar.Start != DateTime.MinValue && m_oCalendar.End != DateTime.MinValue &&
                         m_oCalendar.End.CompareTo(m_oCalendar.Start) < 0)
                {
                    m_oCalendar.End = m_oCalendar.Start;
                }
                #endregion

                // Reached even when single columns failed, because those failures are caught
                // inside the loop.
                flag = true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return flag;
        }
        /// <summary>
        /// Sets Message information from message table for 2007 version
        /// </summary>
        /// <param name="p_dictColVal">Column name and column data as key and value respectively</param>
        /// <param name="p_strTableName">Calendar table name</param>
        /// <returns>Returns True if successful</returns>
        internal bool SetMessageTableFields_2007(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // Same flow as the 2003 reader, using the 2007 column names. Apart from the keys, the
            // HTML body is decoded without the demo-reader step, and the N67b4 section clears its
            // locals in a finally block.
            bool flag = false;
            ArrayList olColumnEntry = null;
            SysReader2CommanMethods obSet = null;
            #region Create new emessage object
            m_oCalendar =new AppointmentItem();
            #endregion

            m_oCalendar.m_objIPMClassType = TORTEZA.SysMessagingItems.IPMClassType.ipmAppointment;
            #region Get recurrence type, if appointent is recuring then only we will proceed
            // L8200 is tried before L8208, and the first key found decides, even when its list is
            // empty.
            if (p_dictColVal.TryGetValue("L8200", out olColumnEntry) || p_dictColVal.TryGetValue("L8208", out olColumnEntry))
            {
                if (olColumnEntry != null && olColumnEntry.Count > 0)
                {
                    try
                    {
                        int iRecurType = Int32.Parse(olColumnEntry[0].ToString());
                        if (iRecurType >= 1 && iRecurType <= 4)
                            RecurrenceType = iRecurType;
                        else
                            RecurrenceType = -1;
                    }
                    catch (Exception)
                    {
                        RecurrenceType = -1;
                    }
                }
            }
            else
            {
                RecurrenceType = -1;
            }
            #endregion
            try
            {
                m_oCalendar.RecurrenceType = RecurrenceType;
                foreach (string colName in p_dictColVal.Keys)
                {
                    #region Getting column data setting it in appropriate variable
                    olColumnEntry = p_dictColVal[colName];
                    try
                    {
                        if (olColumnEntry != null && olColumnEntry[0] != null)
                        {
                            switch (colName)
                            {
                                // Text compared in upper case: only "TRUE" in any case sets
                                // AllDayEvent.
                                case "B8121":
                                    if (olColumnEntry[0].ToString().ToUpper() == "TRUE")
                                    {
                                        m_oCalendar.AllDayEvent = true;
                                        break;
                                    }
                                    m_oCalendar.AllDayEvent = false;
                                    break;
                                case "L26":
                                    #region Trying to get importance, if not then set no value
                                    try
                                    {
                                        m_oCalendar.Importance = Int32.Parse(olColumnEntry[0].ToString());
                                        m_oCalendar.Importance += 1;//increment as imp enum vlaue is -1 for low , 0 for normal and 1 for high ..1 is default in emailitems
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    #endregion
                                    break;
                                // Three category columns share this code, and the last one
                                // enumerated wins.
                                case "MS8003":
                                case "MS8025":
                                case "MS8008":
                                    #region Trying to get categories, if not then setting empty value
                                    try
                                    {
                                        m_oCalendar.Categories = olColumnEntry[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    #endregion
                                    break;
                                case "N1009":
                                    #region Decoding RTF Body
                                    //compressed rtf; first convert hex string to byte array then byte array to decompressed byte array
                                    String strEmlbody = null;
                                    String strHexBody = null;
                                    byte[] bytHexData = null;
                                    try
                                    {
                                        if (olColumnEntry[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            bytHexData = (byte[])(olColumnEntry[0]);
                                            if (bytHexData != null)
                                                strHexBody = BitConverter.ToString(bytHexData).Replace("-", "");
                                        }
                                        else
                                            strHexBody = olColumnEntry[0].ToString();
                                        strEmlbody = null;
                                        bytHexData = null;
                                        RTFBody = null;
                                        if (!string.IsNullOrEmpty(strHexBody))
                                        {
                                            ParseHexString(strHexBody, out bytHexData);
                                            if (bytHexData != null)
                                                m_appVariables.m_objHelper.LzfuDecoderVersion2(bytHexData, out strEmlbody);
                                            m_oCalendar.RTFBody = strEmlbody;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    finally
                                    {
                                        strHexBody = null;
                                        strEmlbody = null;
                                        bytHexData = null;
                                    } 
                                    #endregion
                                    break;
                                case "N1013":
                                    #region Decoding HTML body
                                    String strHtml = null;
                                    byte[] bytHtmlBytes = null;
                                    UTF8Encoding enc = null;
                                    try
                                    {
                                        if (olColumnEntry[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            bytHtmlBytes = (byte[])(olColumnEntry[0]);
                                        }
                                        else
                                        {
                                            strHtml = olColumnEntry[0].ToString();
                                            bytHtmlBytes = m_appVariables.m_objHelper.HexStringToByteArray(strHtml);
                                        }
                                        // A default UTF8Encoding replaces invalid byte sequences
                                        // with U+FFFD instead of throwing. A null array from the
                                        // helper makes GetString throw, which is logged, and the
                                        // item's HTMLBody keeps its previous value.
                                        enc = new UTF8Encoding();
                                        m_oCalendar.HTMLBody = enc.GetString(bytHtmlBytes);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    finally
                                    {
                                        strHtml = null;
                                        bytHtmlBytes = null;
                                        enc = null;
                                    }
                                    #endregion
                                    break;
                                case "N67b0":
                                    strAppointmentId = olColumnEntry[0].ToString();
                                    break;
                                case "N67b3":
                                    #region Attachment Processing
                                    ArrayList arrAttchmntId = null;
                                    string strAttch = null;
                                    string[] arrAttchmntIDs = null;
                                    TORTEZA.SysMessagingItems.Attachment objAttach = null;
                                    try
                                    {
                                        arrAttchmntId = null;
                                        arrAttchmntId = p_dictColVal["N67b3"];
                                        if (arrAttchmntId[0] != null)
                                        {
                                            strAttch = arrAttchmntId[0].ToString();
                                            arrAttchmntIDs = null;
                                            if (EdbAttachment.GetAttachmentIds(strAttch, out arrAttchmntIDs))
                                            {
                                                if (arrAttchmntIDs != null) //if there are attachemnts then process them
                                                {
                                                    m_oCalendar.Attachments = new ArrayList();
                                                    m_attachOffsetList = new ArrayList();//list to record foffsetof attachemnt .. will be used at the time of detching attatchmented item/mail
                                                    for (int iCount = 0; iCount < arrAttchmntIDs.Length; iCount++)
                                                    {
                                                        objAttach = null;
                                                        EdbAttachment.GetAttachment(arrAttchmntIDs[iCount], false, p_strTableName, out objAttach, m_appVariables); //get all the attachments of item
                                                        if (objAttach != null) //check if attachemnt object is null  or not
                                                        {
                                                            bool bIsNoDetails = false;
                                                            if (objAttach.AsArray == null && string.IsNullOrEmpty(objAttach.FileName) && string.IsNullOrEmpty(objAttach.Extension) && objAttach.FileSize == 0 && (!objAttach.IsEmbeded))
                                                                bIsNoDetails = true;
                                                            if (!bIsNoDetails)
                                                            {
                                                                objAttach.Attachment_ID = new AttachmentID("", "", "", "", arrAttchmntIDs[iCount]);
                                                                m_oCalendar.Attachments.Add(objAttach); 
                                                                //add attachmnt object to email itens attachemnt collection
                                                                AttachmentOffset offset = new AttachmentOffset(p_strTableName, arrAttchmntIDs[iCount], m_messageID, objAttach.FileName);
                                                                //create new attchemnt offset object for record
                                                                m_attachOffsetList.Add(offset); 
                                                                //add attachement offset to  attatchemnt list
                                                            }
                                                        }
                                                        else
                                                            ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                    }//End for
                                                }//End if
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    #endregion
                                    break;
                                case "N67b4":
                                    #region Important to decript Appointment
                                    byte[] btCal = null;
                                    try
                                    {
                                        strAttch = null;
                                        // strAttch comes from the N67b3 section of this switch
                                        // block and is reused here and in the time columns below
                                        // after being assigned.
                                        strAttch = olColumnEntry[0].ToString();
                                        m_arrAttendees = null;
                                        //if starts with 0000 the dont process as there is no attendee data
                                        if (!strAttch.StartsWith("0000"))
                                        {
                                            btCal = null;
                                            ParseHexString(strAttch, out btCal);
                                            if ((btCal != null) && (btCal.Length > 0))
                                            {
                                                GetAttendees(ref btCal);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    finally
                                    {
                                        btCal = null;
                                        strAttch = null;
                                    }
                                    #endregion
                                    break;
                                // N81ae, N8017 and N8172 all write RecurrenceState, and the one
                                // enumerated last wins.
                                case "N81ae":
                                    try
                                    {
                                        m_oCalendar.RecurrenceState = olColumnEntry[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "N8017":
                                    try
                                    {
                                        m_oCalendar.RecurrenceState = olColumnEntry[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "N8172":
                                    try
                                    {
                                        m_oCalendar.RecurrenceState = olColumnEntry[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "Q6748":
                                    strFolderId = olColumnEntry[0].ToString();
                                    break;
                                case "S1a":
                                    strType = olColumnEntry[0].ToString();
                                    m_oCalendar.MessageClass = (olColumnEntry[0].ToString());
                                    break;
                                case "S1000":
                                    #region If body is in unicode format then decoding it as string and setting it against body
                                    if (olColumnEntry[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    {
                                        strHtml = null;
                                        bytHtmlBytes = null;
                                        bytHtmlBytes = (byte[])(olColumnEntry[0]);
                                        if (bytHtmlBytes != null)
                                            m_oCalendar.Body = BitConverter.ToString(bytHtmlBytes).Replace("-", "");
                                    }
                                    else
                                        m_oCalendar.Body = (olColumnEntry[0].ToString());
                                    #endregion
                                    break;
                                case "Se1d":
                                    m_oCalendar.Subject = (olColumnEntry[0].ToString());
                                    break;
                                case "S70":
                                    m_oCalendar.Subject = (olColumnEntry[0].ToString());
                                    if (!IsUnicodeEncodingAlternate(m_oCalendar.Subject))
                                    {
                                        m_oCalendar.Subject = ConvertAssciStringFromUnicode(olColumnEntry[0].ToString());
                                    }
                                    break;
                                // S8009 and S8019 both write Location, and the later one wins.
                                case "S8009":
                                    m_oCalendar.Location = (olColumnEntry[0].ToString());
                                    break;
                                case "S8019":
                                    m_oCalendar.Location = (olColumnEntry[0].ToString());
                                    break;
                                case "S8068":
                                    m_oCalendar.SenderEmailAddress = (olColumnEntry[0].ToString());
                                    break;
                                case "S8186":
                                    AllAttendees = (olColumnEntry[0].ToString());
                                    break;
                                // The 2007 recurrence pattern column feeds both RecurrencePattern
                                // and the item's RecurrenceString.
                                case "S81fe":
                                    try
                                    {
                                        RecurrencePattern = (olColumnEntry[0].ToString());
                                        m_oCalendar.RecurrenceString = olColumnEntry[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                // The time zone text is stored as it is, without parsing.
                                case "S8215":
                                    try
                                    {
                                        m_oCalendar.TimeZone = olColumnEntry[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                // T10c3, T814e and T81b4 all set Start, and T10c4, T814d and T81ad
                                // all set End. Each overwrites, so the one enumerated last wins.
                                case "T10c3":
                                    try
                                    {
                                        Int64 filetime = Convert.ToInt64(olColumnEntry[0].ToString());
                                        m_oCalendar.Start = DateTime.FromFileTime(filetime);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T814e":
                                    try
                                    {
                                        Int64 filetime = Convert.ToInt64(olColumnEntry[0].ToString());
                                        m_oCalendar.Start = DateTime.FromFileTime(filetime);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T10c4":
                                    try
                                    {
                                        Int64 filetime = Convert.ToInt64(olColumnEntry[0].ToString());
                                        m_oCalendar.End = DateTime.FromFileTime(filetime);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T814d":
                                    try
                                    {
                                        Int64 filetime = Convert.ToInt64(olColumnEntry[0].ToString());
                                        m_oCalendar.End = DateTime.FromFileTime(filetime);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T6709":
                                    try
                                    {
                                        Int64 filetime = Convert.ToInt64(olColumnEntry[0].ToString());
                                        DateTime dtTemp = DateTime.FromFileTime(filetime);
                                        m_oCalendar.SentOn = dtTemp;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T39":
                                    try
                                    {
                                        Int64 filetime = Convert.ToInt64(olColumnEntry[0].ToString());
                                        DateTime dtTemp = DateTime.FromFileTime(filetime);
                                        m_oCalendar.SentOn = dtTemp;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T81b4":
                                    try
                                    {
                                        strAttch = null;
                                        strAttch = olColumnEntry[0].ToString();
                                        m_oCalendar.Start = DateTime.FromFileTime(Int64.Parse(strAttch));
                                        strAttch = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T81ad":
                                    try
                                    {
                                        strAttch = null;
                                        strAttch = olColumnEntry[0].ToString();
                                        m_oCalendar.End = DateTime.FromFileTime(Int64.Parse(strAttch));
                                        strAttch = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                // T81bd and T81bb fill ClipStart and ClipEnd from FILETIME values.
                                case "T81bd":
                                    try
                                    {
                                        strAttch = null;
                                        strAttch = olColumnEntry[0].ToString();
                                        m_oCalendar.ClipStart = DateTime.FromFileTime(Int64.Parse(strAttch));
                                        strAttch = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T81bb":
                                    try
                                    {
                                        strAttch = null;
                                        strAttch = olColumnEntry[0].ToString();
                                        m_oCalendar.ClipEnd = DateTime.FromFileTime(Int64.Parse(strAttch));
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                    #endregion
                }//End foreach
                #region Adjust Time on single object

                //if our utc dates are invalid, we should fix related loval dates
                if (m_oCalendar != null)
                {
                    // Same repair as in the other readers: a time in year 9999 is replaced by the
                    // other one, and then an End earlier than Start is moved up to Start.
                    if (m_oCalendar.Start.Year < DateTime.MinValue.Year || m_oCalendar.Start.Year >= DateTime.MaxValue.Year)
                    {
                        m_oCalendar.Start = m_oCalendar.End;
                    }

                    if (m_oCalendar.End.Year < DateTime.MinValue.Year || m_oCalendar.End.Year >= DateTime.MaxValue.Year)
                    {
                        m_oCalendar.End = m_oCalendar.Start;
                    }
                }
                #endregion

                #region Handle Deleted items properly while fetching Time

                if (m_oCalendar != null && m_oCalendar.Start != DateTime.MinValue && m_oCalendar.End != DateTime.MinValue &&
                         m_oCalendar.End.CompareTo(m_oCalendar.Start) < 0)
                {
                    m_oCalendar.End = m_oCalendar.Start;
                }
                #endregion

                flag = true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return flag;
        }

        private void addColValues(string colName, ref Dictionary<string, ArrayList> p_dictColVal)
        {
            // Appends one column's value to a CSV file named after the column in a fixed
            // directory, creating the file first when it does not exist. The value is read as a
            // FILETIME and written, after an empty line, as the local DateTime's ToString text. A
            // missing key or a null first value only creates the file. Int64.Parse and IO
            // exceptions reach the caller, because nothing here catches them.
            ArrayList olColumnEntry = null;
            StreamWriter writer = null;
            if (!File.Exists("D:\\Column  Information\\" + colName + ".csv"))
            {
                File.CreateText("D:\\Column  Information\\" + colName + ".csv").Close();
            }
            // sw and writer refer to the same StreamWriter. The Close inside the block and the
            // Dispose at its end both close it, and StreamWriter accepts being closed twice.
            using (StreamWriter sw = writer = File.AppendText("D:\\Column  Information\\" + colName + ".csv"))
            {
                string str;
                DateTime dTime;
                if (p_dictColVal.TryGetValue(colName, out olColumnEntry) && null != olColumnEntry[0])
                {
                    sw.WriteLine("");
                    str = olColumnEntry[0].ToString();
                    dTime = DateTime.FromFileTime(Int64.Parse(str));
                    sw.WriteLine(dTime.ToString());
                }
                writer.Close();
            }
        }
        /// <summary>
        /// Sets Message information from message table for 2010 version
        /// </summary>
        /// <param name="p_dictColVal">Column name and column data as key and value respectively</param>
        /// <param name="p_strTableName">Calendar table name</param>
        /// <returns>Returns True if successful</returns>
        internal bool SetMessageTableFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // Same overall flow as the other table readers, with three differences: most time
            // columns only fill a value that is still DateTime.MinValue, the categories text may
            // be unwrapped, and the attendee list can fall back to S8058.
            bool flag = false;
            ArrayList olColumnEntry = null;
            SysReader2CommanMethods obSet = null;
            #region Create new emessage object
            m_oCalendar = new TORTEZA.SysMessagingItems.AppointmentItem();
            #endregion

            m_oCalendar.m_objIPMClassType = TORTEZA.SysMessagingItems.IPMClassType.ipmAppointment;
            #region Get recurrence type, if appointent is recuring then only we will proceed
            // L8043 is tried before L8042, and the first key found decides the recurrence type.
            if (p_dictColVal.TryGetValue("L8043", out olColumnEntry) || p_dictColVal.TryGetValue("L8042", out olColumnEntry))
            {

                if (olColumnEntry != null && olColumnEntry.Count > 0)
                {
                    try
                    {
                        int iRecurType = Int32.Parse(olColumnEntry[0].ToString());
                        if (iRecurType >= 1 && iRecurType <= 4)
                            RecurrenceType = iRecurType;
                        else
                            RecurrenceType = -1;
                    }
                    catch (Exception)
                    {
                        RecurrenceType = -1;
                    }
                }
            }
            else
            {
                RecurrenceType = -1;
            }
            #endregion
            try
            {
                m_oCalendar.RecurrenceType = RecurrenceType;
                foreach (string colName in p_dictColVal.Keys)
                {
                    #region Getting column data setting it in appropriate variable
                    olColumnEntry = p_dictColVal[colName];
                    try
                    {
                        if (olColumnEntry != null && olColumnEntry[0] != null)
                        {
                            switch (colName)
                            {
                                // Only "TRUE" in any letter case sets AllDayEvent; any other text
                                // clears it.
                                case "B8045":
                                    if (olColumnEntry[0].ToString().ToUpper() == "TRUE")
                                    {
                                        m_oCalendar.AllDayEvent = true;
                                        break;
                                    }
                                    m_oCalendar.AllDayEvent = false;
                                    break;
                                case "L26":
                                    #region Trying to get importance, if not then set no value
                                    try
                                    {
                                        m_oCalendar.Importance =  Int32.Parse(olColumnEntry[0].ToString());
                                        m_oCalendar.Importance+= 1; //increment as imp enum vlaue is -1 for low , 0 for normal and 1 for high ..1 is default in emailitems
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    #endregion
                                    break;
                                case "MS8003":
                                    #region Trying to get categories, if not then setting empty value
                                    byte[] btTemp = null;
                                    string strTemp2 ="";
                                    MemoryStream memTemp = null;
                                    BinaryReader binTemp = null;
                                    try
                                    {
                                        
                                        // The raw column text goes into this object's Categories
                                        // first, so that text is kept if the unwrapping below
                                        // fails. It is turned into UTF-8 bytes and then hex only
                                        // to look at its leading bytes. Characters above 127 take
                                        // several UTF-8 bytes, so offsets count UTF-8 bytes, not
                                        // characters.
                                        Categories = olColumnEntry[0].ToString();
                                        btTemp = Encoding.UTF8.GetBytes(Categories);
                                         strTemp2 = BitConverter.ToString(btTemp);
                                         strTemp2 = strTemp2.Replace("-", "");
                                         // Only the leading bytes decide: text whose UTF-8 bytes
                                         // begin with 04 00 or 28 00 30 00 is unwrapped, and
                                         // anything else is used as it stands.
                                         if (strTemp2.StartsWith("0400") || strTemp2.StartsWith("28003000"))
                                        {
                                            //categories prefixed with special case string
                                            try
                                            {
                                            
                                                memTemp = new MemoryStream(btTemp);
                                                binTemp = new BinaryReader(memTemp);
                                                // The byte at index 2 is taken as the offset where
                                                // the UTF-16 categories text begins, and the bytes
                                                // from there to the end are decoded as UTF-16LE.
                                                // Example: bytes 04 00 04 00 41 00 give offset 4 and
                                                // the text "A".
                                                binTemp.BaseStream.Position += 2;
                                                //fetch position of "start" for actual categories
                                                short iStartAt = binTemp.ReadByte();
                                                binTemp.BaseStream.Position = 0;
                                                binTemp.BaseStream.Position = (long)iStartAt;
                                                btTemp = binTemp.ReadBytes(btTemp.Length - iStartAt);
                                                Categories = Encoding.Unicode.GetString(btTemp);
                                            }
                                            catch (Exception ex)
                                            {
                                                // An offset past the end makes ReadBytes get a
                                                // negative count. That is logged here, and
                                                // Categories keeps the raw column text, which is
                                                // still copied to the item below.
                                                ObjectHolder.m_objLogFile.Error("Error while reading categories with 0400 entry");
                                                ObjectHolder.m_objLogFile.Error(ex.Message);
                                                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                            }
                                        }
                                        m_oCalendar.Categories = Categories;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    finally
                                    {
                                        btTemp = null;
                                        strTemp2 = null;
                                        memTemp = null;
                                        binTemp = null;
                                    }
                                    #endregion
                                    break;
                                case "N1009":
                                    #region Decoding RTF Body
                                    //compressed rtf; first convert hex string to byte array then byte array to decompressed byte array
                                    String strEmlbody = null;
                                    String strHexBody = null;
                                    byte[] bytHexData = null;
                                    try
                                    {
                                        if (olColumnEntry[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            bytHexData = (byte[])(olColumnEntry[0]);
                                            if (bytHexData != null)
                                                strHexBody = BitConverter.ToString(bytHexData).Replace("-", "");
                                        }
                                        else
                                            strHexBody = olColumnEntry[0].ToString();
                                        strEmlbody = null;
                                        bytHexData = null;
                                        RTFBody = null;
                                        if (!string.IsNullOrEmpty(strHexBody))
                                        {
                                            ParseHexString(strHexBody, out bytHexData);
                                            if (bytHexData != null)
                                                m_appVariables.m_objHelper.LzfuDecoderVersion2(bytHexData, out strEmlbody);
                                            m_oCalendar.RTFBody = strEmlbody;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    finally
                                    {
                                        strHexBody = null;
                                        strEmlbody = null;
                                        bytHexData = null;
                                    }
                                    #endregion
                                    break;
                                case "N1013":
                                    #region Decoding HTML body
                                    String strHtml = null;
                                    byte[] bytHtmlBytes = null;
                                    UTF8Encoding enc = null;
                                    try
                                    {
                                        if (olColumnEntry[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            bytHtmlBytes = (byte[])(olColumnEntry[0]);
                                        }
                                        else
                                        {
                                            strHtml = olColumnEntry[0].ToString();
                                            bytHtmlBytes = m_appVariables.m_objHelper.HexStringToByteArray(strHtml);
                                        }
                                        enc = new UTF8Encoding();
                                        m_oCalendar.HTMLBody = enc.GetString(bytHtmlBytes);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    finally
                                    {
                                        strHtml = null;
                                        bytHtmlBytes = null;
                                        enc = null;
                                    }
                                    #endregion
                                    break;
                                case "N67b0":
                                    strAppointmentId = olColumnEntry[0].ToString();
                                    break;
                                case "N67b3":
                                    #region Attachment Processing
                                    ArrayList arrAttchmntId = null;
                                    string strAttch = null;
                                    string[] arrAttchmntIDs = null;
                                    TORTEZA.SysMessagingItems.Attachment objAttach = null;
                                    try
                                    {
                                        arrAttchmntId = p_dictColVal["N67b3"];
                                        if (arrAttchmntId[0] != null)
                                        {
                                            strAttch = arrAttchmntId[0].ToString();
                                            arrAttchmntIDs = null;
                                            if (EdbAttachment.GetAttachmentIds(strAttch, out arrAttchmntIDs))
                                            {
                                                if (arrAttchmntIDs != null) //if there are attachemnts then process them
                                                {
                                                    m_oCalendar.Attachments = new ArrayList();
                                                    m_attachOffsetList = new ArrayList(); 
                                                    //list to record foffsetof attachemnt .. will be used at the time of detching attatchmented item/mail
                                                    for (int iCount = 0; iCount < arrAttchmntIDs.Length; iCount++)
                                                    {
                                                        objAttach = null;
                                                        EdbAttachment.GetAttachment(arrAttchmntIDs[iCount], false, p_strTableName, out objAttach, m_appVariables); 
                                                        //get all the attachments of item
                                                        if (objAttach != null) //check if attachemnt object is null  or not
                                                        {
                                                            bool bIsNoDetails = false;
                                                            if (objAttach.AsArray == null && string.IsNullOrEmpty(objAttach.FileName) && string.IsNullOrEmpty(objAttach.Extension) && objAttach.FileSize == 0 && (!objAttach.IsEmbeded))
                                                                bIsNoDetails = true;
                                                            if (!bIsNoDetails)
                                                            {
                                                                objAttach.Attachment_ID = new AttachmentID("", "", "", "", arrAttchmntIDs[iCount]);
                                                                m_oCalendar.Attachments.Add(objAttach); 
                                                                //add attachmnt object to email itens attachemnt collection
                                                                AttachmentOffset offset = new AttachmentOffset(p_strTableName, arrAttchmntIDs[iCount], m_messageID, objAttach.FileName);
                                                                //create new attchemnt offset object for record
                                                                m_attachOffsetList.Add(offset); 
                                                                //add attachement offset to  attatchemnt list
                                                            }
                                                        }
                                                        else
                                                            ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                    }//End for
                                                }//End if
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    #endregion
                                    break;
                                case "N67b4":
                                    #region Important to decript Appointment
                                    // btTemp comes from the MS8003 section and strAttch from
                                    // N67b3; a switch block is one scope, so both are reused here
                                    // after being assigned.
                                    btTemp = null;
                                    ArrayList arrTemp = null;
                                    string strTemp = null, strHold = null;
                                    try
                                    {
                                        strAttch = null;
                                        strAttch = olColumnEntry[0].ToString();
                                        m_arrAttendees = null;
                                        Attendee att;
                                        Int32 iHolder;
                                        //if starts with 0000 the dont process as there is no attendee data
                                        if (!strAttch.StartsWith("0000"))
                                        {
                                            btTemp = null;
                                            ParseHexString(strAttch, out btTemp);
                                            if ((btTemp != null) && (btTemp.Length > 0))
                                            {
                                                GetAttendees(ref btTemp);
                                            }
                                        }
                                        // GetAttendees creates m_arrAttendees without adding to
                                        // it, so after it runs the count is zero and this block
                                        // decides the list. When S8058 is present, the list
                                        // becomes one Attendee named after the text following the
                                        // last '='.
                                        if (m_arrAttendees == null || m_arrAttendees.Count == 0)
                                        {
                                            //If allattendies does not have any email id then take values from S8058
                                            arrTemp = null;
                                            if (p_dictColVal.TryGetValue("S8058", out arrTemp))
                                            {
                                                if (arrTemp[0] != null)
                                                {
                                                    strHold = null;
                                                    strTemp = arrTemp[0].ToString(); //Need to extract from this string ..
                                                    //the name follows the last '=' of the distinguished name
                                                    iHolder = -1;
                                                    // Example: "/o=org/ou=group/cn=recipients/cn=user1"
                                                    // gives "user1". Text without '=' leaves Attendees
                                                    // as it was.
                                                    iHolder = strTemp.LastIndexOf("=");
                                                    if (iHolder != -1)
                                                    {
                                                        strHold = strTemp.Substring(iHolder + 1);
                                                        m_arrAttendees = new ArrayList(); att = new Attendee();
                                                        att.Name = strHold;
                                                        m_arrAttendees.Add(att);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    finally
                                    {
                                        arrTemp = null;
                                        strTemp = null;
                                        strHold = null;
                                        btTemp = null;
                                    }
                                    #endregion
                                    break;
                                // N8048 and N8047 both write RecurrenceState, and the one
                                // enumerated last wins.
                                case "N8048":
                                    try
                                    {
                                        m_oCalendar.RecurrenceState = olColumnEntry[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "N8047":
                                    try
                                    {
                                        m_oCalendar.RecurrenceState = olColumnEntry[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "Q6748":
                                    strFolderId = olColumnEntry[0].ToString();
                                    break;
                                case "S1a":
                                    strType = olColumnEntry[0].ToString();
                                    m_oCalendar.MessageClass = strType;
                                    break;
                                case "S1000":
                                    #region If body is in unicode format then decoding it as string and setting it against body
                                    if (olColumnEntry[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    {
                                        strHtml = null;
                                        bytHtmlBytes = null;
                                        bytHtmlBytes = (byte[])(olColumnEntry[0]);
                                        if (bytHtmlBytes != null)
                                            m_oCalendar.Body = BitConverter.ToString(bytHtmlBytes).Replace("-", "");
                                    }
                                    else
                                        m_oCalendar.Body = (olColumnEntry[0].ToString());
                                    #endregion
                                    break;
                                case "Se1d":
                                    m_oCalendar.Subject = (olColumnEntry[0].ToString());
                                    break;
                                case "S70":
                                    m_oCalendar.Subject = (olColumnEntry[0].ToString());
                                    if (!IsUnicodeEncodingAlternate(m_oCalendar.Subject))
                                    {
                                        m_oCalendar.Subject = ConvertAssciStringFromUnicode(olColumnEntry[0].ToString());
                                    }
                                    break;
                                // S8004 and S8048 both write Location, and the later one wins.
                                case "S8004":
                                    m_oCalendar.Location = (olColumnEntry[0].ToString());
                                    break;
                                case "S8048":
                                    m_oCalendar.Location = (olColumnEntry[0].ToString());
                                    break;
                                // The recurrence pattern text feeds both RecurrencePattern and the
                                // item's RecurrenceString.
                                case "S8042":
                                    try
                                    {
                                        RecurrencePattern = (olColumnEntry[0].ToString());
                                        m_oCalendar.RecurrenceString = olColumnEntry[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                // The time zone text is stored on the item as it is.
                                case "S8051":
                                    try
                                    {
                                        m_oCalendar.TimeZone = olColumnEntry[0].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "S8068":
                                    m_oCalendar.SenderEmailAddress = (olColumnEntry[0].ToString());
                                    break;
                                case "S8186":
                                    AllAttendees = (olColumnEntry[0].ToString());
                                    break;
                                // Unlike in the 2003 and 2007 readers, each time column here fills
                                // its target only while that target still equals
                                // DateTime.MinValue. Among T803d, T8032, T3007, T800b and T60, the
                                // first one enumerated with a valid FILETIME sets Start; the same
                                // holds for End with T803e, T808a, T3008, T803c and T61.
                                case "T803d":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.Start)
                                        {
                                            Int64 filetime = Convert.ToInt64(olColumnEntry[0].ToString());
                                            m_oCalendar.Start = DateTime.FromFileTime(filetime);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T803e":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.End)
                                        {
                                            Int64 filetime = Convert.ToInt64(olColumnEntry[0].ToString());
                                            m_oCalendar.End = DateTime.FromFileTime(filetime);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                // T6709 and T39 fill SentOn only while it is unset, so the first
                                // one enumerated wins.
                                case "T6709":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.SentOn)
                                        {
                                            Int64 filetime = Convert.ToInt64(olColumnEntry[0].ToString());
                                            m_oCalendar.SentOn = DateTime.FromFileTime(filetime);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T39":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.SentOn)
                                        {
                                            Int64 filetime = Convert.ToInt64(olColumnEntry[0].ToString());
                                            m_oCalendar.SentOn = DateTime.FromFileTime(filetime);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T8032":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.Start)
                                        {
                                            strAttch = null;
                                            strAttch = olColumnEntry[0].ToString();
                                            m_oCalendar.Start = DateTime.FromFileTime(Int64.Parse(strAttch));
                                            strAttch = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T808a":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.End)
                                        {
                                            strAttch = null;
                                            strAttch = olColumnEntry[0].ToString();
                                            m_oCalendar.End = DateTime.FromFileTime(Int64.Parse(strAttch));
                                            strAttch = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                // T8040 and T8041 fill ClipStart and ClipEnd only while those are
                                // still DateTime.MinValue.
                                case "T8040":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.ClipStart)
                                        {
                                            strAttch = null;
                                            strAttch = olColumnEntry[0].ToString();
                                            m_oCalendar.ClipStart = DateTime.FromFileTime(Int64.Parse(strAttch));
                                            strAttch = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T8041":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.ClipEnd)
                                        {
                                            strAttch = null;
                                            strAttch = olColumnEntry[0].ToString();
                                            m_oCalendar.ClipEnd = DateTime.FromFileTime(Int64.Parse(strAttch));
                                            strAttch = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T3007":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.Start)
                                        {
                                            strAttch = null;
                                            strAttch = olColumnEntry[0].ToString();
                                            m_oCalendar.Start = DateTime.FromFileTime(Int64.Parse(strAttch));
                                            strAttch = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T3008":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.End)
                                        {
                                            strAttch = null;
                                            strAttch = olColumnEntry[0].ToString();
                                            m_oCalendar.End = DateTime.FromFileTime(Int64.Parse(strAttch));
                                            strAttch = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T800b":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.Start)
                                        {
                                            strAttch = null;
                                            strAttch = olColumnEntry[0].ToString();
                                            m_oCalendar.Start = DateTime.FromFileTime(Int64.Parse(strAttch));
                                            strAttch = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T803c":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.End)
                                        {
                                            strAttch = null;
                                            strAttch = olColumnEntry[0].ToString();
                                            m_oCalendar.End = DateTime.FromFileTime(Int64.Parse(strAttch));
                                            strAttch = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T60":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.Start)
                                        {
                                            strAttch = null;
                                            strAttch = olColumnEntry[0].ToString();
                                            m_oCalendar.Start = DateTime.FromFileTime(Int64.Parse(strAttch));
                                            strAttch = null;
                                            ObjectHolder.m_objLogFile.Info("Value set 1");
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T61":
                                    try
                                    {
                                        if (DateTime.MinValue == m_oCalendar.End)
                                        {
                                            strAttch = null;
                                            strAttch = olColumnEntry[0].ToString();
                                            m_oCalendar.End = DateTime.FromFileTime(Int64.Parse(strAttch));
                                            strAttch = null;
                                            ObjectHolder.m_objLogFile.Info("Value set 2");
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                    #endregion
                }//End foreach

                #region Adjust Time on single object

                //if our utc dates are invalid, we should fix related loval dates
                if (m_oCalendar != null)
                {
                    // Same repair as in the other readers: a time in year 9999 is replaced by the
                    // other one, and then an End earlier than Start is moved up to Start.
                    if (m_oCalendar.Start.Year < DateTime.MinValue.Year || m_oCalendar.Start.Year >= DateTime.MaxValue.Year)
                    {
                        m_oCalendar.Start = m_oCalendar.End;
                    }

                    if (m_oCalendar.End.Year < DateTime.MinValue.Year || m_oCalendar.End.Year >= DateTime.MaxValue.Year)
                    {
                        m_oCalendar.End = m_oCalendar.Start;
                    }
                }
                #endregion

                #region Handle Deleted items properly while fetching Time

                if (m_oCalendar != null && m_oCalendar.Start != DateTime.MinValue && m_oCalendar.End != DateTime.MinValue &&
                         m_oCalendar.End.CompareTo(m_oCalendar.Start) < 0)
                {
                    m_oCalendar.End = m_oCalendar.Start;
                }
                #endregion
                // Reached even if single columns failed, because their exceptions are caught
                // inside the loop.
                flag = true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return flag;
        }
        /// <summary>
        /// This function adds object of corrssponding to item on each folder to generate folder list of individual folder
        /// </summary>
        /// <returns>True on success</returns>
        internal bool AddItemToGlobalHash()
        {
            // Adds this item to the folder table for strFolderId, creating and storing the table
            // the first time the folder is seen. The result is false when strFolderId is null or a
            // step fails. It is true when the item was handled, even if SetDatatableValues added
            // no row because the class did not match.
            bool flag = false;
            DataTable dtabFolderItems = null;
            try
            {
                if (strFolderId != null)
                {
                    // An existing table is changed in place; writing it back stores the same
                    // reference again.
                    if (m_appVariables.hshFidDatatableMap.Contains(strFolderId))
                    {
                        dtabFolderItems = (DataTable)m_appVariables.hshFidDatatableMap[strFolderId];
                        flag = SetDatatableValues(ref dtabFolderItems);
                        if (flag)
                            m_appVariables.hshFidDatatableMap[strFolderId] = dtabFolderItems;
                    }
                    else
                    {
                        // A folder seen for the first time gets a new table with seven columns.
                        // The table is stored only when both setup and row insertion succeed, so
                        // after a failure there is no entry and the next item for that folder
                        // starts over.
                        dtabFolderItems = new DataTable();
                        flag = InitializeDatatable(ref dtabFolderItems);
                        if (flag)
                            flag = SetDatatableValues(ref dtabFolderItems);
                        if (flag)
                            m_appVariables.hshFidDatatableMap[strFolderId] = dtabFolderItems;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return flag;
        }
        /// <summary>
        /// This function initializes data table
        /// </summary>
        /// <param name="p_dtabFolderItems">Data table to be initialized</param>
        /// <returns>True on success</returns>
        internal bool InitializeDatatable(ref DataTable p_dtabFolderItems)
        {
            bool flag = false;
            try
            {
                // Columns added by name are string-typed, so Start and End are stored as text. A
                // table that already has one of these names throws DuplicateNameException at that
                // column, keeps the columns added before it, and false is returned.
                p_dtabFolderItems.Columns.Add("Id");
                p_dtabFolderItems.Columns.Add("Date");
                p_dtabFolderItems.Columns.Add("Type");
                p_dtabFolderItems.Columns.Add("Folder Id");
                p_dtabFolderItems.Columns.Add("Subject");
                p_dtabFolderItems.Columns.Add("Start Time");
                p_dtabFolderItems.Columns.Add("End Time");
                flag = true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return flag;
        }
        /// <summary>
        /// This function sets values of item to datatable
        /// </summary>
        /// <param name="p_dtabFolderItems">Datatable to be updated</param>
        /// <returns>True on success</returns>
        private bool SetDatatableValues(ref DataTable p_dtabFolderItems)
        {
            bool flag = false;
            try
            {
                
                // A null strType throws here, which is logged and makes the method return false.
                // Otherwise NUL characters are removed and the cleaned text is written back to
                // strType.
                strType = strType.Replace("\0", "");
                // Trim is applied for the exact matches, but the Contains test runs on the
                // untrimmed text, so any class containing "IPM.Configuration" qualifies. Example:
                // "IPM.Appointment\0" becomes "IPM.Appointment" and matches, while "IPM.Note" adds
                // no row and still returns true.
                if (strType.Trim() == "IPM.Calendar" || strType.Trim() == "IPM.Appointment" || strType.Trim() == "IPM.Configuration.Calendar" || strType.Contains("IPM.Configuration"))
                {  
                    DataRow Row = p_dtabFolderItems.NewRow();
                
                    // Row values come from m_oCalendar, so a reader must have created it; a null
                    // m_oCalendar throws here and false is returned.
                    Row["Subject"] = m_oCalendar.Subject;
                    if(strDate != null)
                     Row["Date"] = strDate;
                    Row["Type"] = strType;
                    Row["Folder Id"] = m_strFolderId;
                    Row["Id"] = strAppointmentId;
                #region Get start time
                    Row["Start Time"] = m_oCalendar.Start;
                #endregion
                #region Get end time
                    Row["End Time"] = m_oCalendar.End;
                #endregion
                // One row is added per call, with no check for a row already present for the same
                // item.
                p_dtabFolderItems.Rows.Add(Row);
                }
                flag = true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return flag;
        }
        /// <summary>
        /// This function sets values to item object from fragmented recovery objects
        /// </summary>
        /// <param name="p_Row">Fragmented object holder</param>
        internal void SetPropertiesFromViewTable(ViewTableCalendarProperties p_Row)
        {
            // Runs after a reader has created m_oCalendar; with m_oCalendar null, the first
            // assignment throws and is logged. The repair that keeps End from falling before Start
            // is not repeated here, so a view row can leave End earlier than Start.
            try
            {

                // For every format except EXCHANGE2010, the row's start and end replace both the
                // item's Start and End and its ClipStart and ClipEnd, but only when they lie
                // strictly between DateTime.MinValue and MaxValue. For EXCHANGE2010, only the
                // subject is taken.
                if ((int)FormatVersion.EXCHANGE2010 != m_appVariables.m_formatVersion)
                {
                    //Add Start and Clip Start Time
                    if (DateTime.MinValue < p_Row.StartTime && p_Row.StartTime < DateTime.MaxValue)
                        m_oCalendar.Start = p_Row.StartTime;

                    if (DateTime.MinValue < p_Row.StartTime && p_Row.StartTime < DateTime.MaxValue)
                        m_oCalendar.ClipStart = p_Row.StartTime;

                    //Add End and Clip End Times
                    if (DateTime.MinValue < p_Row.EndTime && p_Row.EndTime < DateTime.MaxValue)
                        m_oCalendar.End = p_Row.EndTime;

                    if (DateTime.MinValue < p_Row.EndTime && p_Row.EndTime < DateTime.MaxValue)
                        m_oCalendar.ClipEnd = p_Row.EndTime;
                }
                // A null or empty subject in the row keeps the current one.
                if (!string.IsNullOrEmpty(p_Row.Subject))
                    m_oCalendar.Subject = p_Row.Subject;
                
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets Message information from message table for 2013 version
        /// </summary>
        /// <param name="p_dictColVal">Column name and column data as key and value respectively</param>
        /// <param name="p_strTableName">Calendar table name</param>
        /// <returns>Returns True if successful</returns>
        internal bool SetMessageTableFields_2013(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName, string p_strMailBoxID)
        {
            // Reads the 2013 layout in this order: the codepage and body format columns, then
            // PropertyBlob and OffPagePropertyBlob through SetProperties_2013, then the remaining
            // named columns, and finally the same time repair as the other readers. Unlike the
            // other readers, everything here, including the creation of m_oCalendar, sits inside
            // one try block. Attachments are read from the Attachment_ table of the given mailbox.
            bool flag = false;
            SysReader2CommanMethods obSet = null;
            AppointmentID objAppID = new AppointmentID();
            FolderID objFolderID = new FolderID();
            // Both codepages default to 1252. iInternetCodepage is the one body bytes are decoded
            // with; it can be replaced by the CodePage column and then by property 0x3FDE in the
            // property blob.
            int iPropCodepage = 1252;
            int iInternetCodepage = 1252; //set it to default ..value of PidTagInternetCodepage will overwrite this value when found
            // Body format defaults to 3 and is applied to the item only when a value is read. The
            // later switch on m_oCalendar.BodyFormat sends any value other than 0, 1 or 2 to
            // HTMLBody.
            int iBodyFormat = 3;
            byte[] bytHolder = null;
            ArrayList colValues;
            try
            {
                m_oCalendar = new AppointmentItem();
                m_oCalendar.m_objIPMClassType = TORTEZA.SysMessagingItems.IPMClassType.ipmAppointment;

                #region Get codepage and asble it emailItems
                colValues = null;
                if (p_dictColVal.ContainsKey("CodePage"))
                    colValues = p_dictColVal["CodePage"];

                if (colValues != null)
                {
                    try
                    {
                        // Example: "65001" gives 65001. Text that does not parse falls back to
                        // 1252. The value is stored on the item and used for decoding.
                        iPropCodepage = Convert.ToInt32(colValues[0].ToString());
                    }
                    catch(Exception)
                    {
                        iPropCodepage = 1252;
                    }
                    m_oCalendar.InternetCodepage = iPropCodepage;
                    iInternetCodepage = iPropCodepage;
                }
                #endregion

                #region Get bodyformat and asble it emailItems...later we can use it decide body and rtf and html
                if (p_dictColVal.ContainsKey("BodyType"))
                    colValues = p_dictColVal["BodyType"];

                if (colValues != null)
                {
                    try
                    {
                        // Values above 3 are cut down to 3, so "7" becomes 3; a parse failure also
                        // gives 3. Negative values are kept as they are.
                        iBodyFormat = Convert.ToInt32(colValues[0].ToString());
                        if (iBodyFormat > 3) iBodyFormat = 3;
                    }
                    catch (Exception)
                    {
                        iBodyFormat = 3;
                    }
                    m_oCalendar.BodyFormat = iBodyFormat;
                }
                #endregion

                #region Retrive extended property
                if (p_dictColVal.ContainsKey("PropertyBlob"))
                {
                    colValues = p_dictColVal["PropertyBlob"];
                    if (colValues[0] != null)
                    {
                        // Object.ToString on a byte[] returns its type name "System.Byte[]", so
                        // this test detects a raw byte array; any other value is treated as hex
                        // text.
                        if (colValues[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            bytHolder = (byte[])(colValues[0]);
                        else
                            bytHolder = m_appVariables.m_objHelper.HexStringToByteArray(colValues[0].ToString());
                    }
                    // SetProperties_2013 can overwrite iInternetCodepage from property 0x3FDE.
                    // Because it runs before the column loop, that codepage is the one the body
                    // decoding below uses.
                    if (bytHolder != null)
                        SetProperties_2013(ref bytHolder, p_strMailBoxID, out iInternetCodepage);
                }
                #endregion

                #region If attachment present then retrieve  offpagePRopertyblob
                if (p_dictColVal.ContainsKey("OffPagePropertyBlob"))
                {
                    colValues = p_dictColVal["OffPagePropertyBlob"];
                    if (colValues[0] != null)
                    {
                        if (colValues[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            bytHolder = (byte[])(colValues[0]);
                        else
                            bytHolder = m_appVariables.m_objHelper.HexStringToByteArray(colValues[0].ToString());
                    }
                    // The off-page blob is parsed the same way, but its codepage output goes into
                    // iHolder and is not used.
                    int iHolder = 0;
                    if (bytHolder != null)
                        SetProperties_2013(ref bytHolder, p_strMailBoxID, out iHolder);
                }
                #endregion

                //set remaining properties
                foreach (string colName in p_dictColVal.Keys)
                {
                    #region Getting column data setting it in appropriate variable
                    colValues = p_dictColVal[colName];
                    try
                    {
                        // A column is skipped when its list is empty, its first value is null or
                        // empty, or its text is "NULL" in any letter case.
                        if (colValues != null && colValues.Count > 0 && colValues[0] != null && colValues[0].ToString().ToUpper() != "NULL" && !string.IsNullOrEmpty(colValues[0].ToString()))
                        {
                            switch (colName)
                            {
                                case "DateSent":
                                    // DateTime.Parse uses the current culture, so the same text
                                    // can give a different date under other regional settings. A
                                    // parse failure is logged by the catch around the switch.
                                    m_oCalendar.SentOn = DateTime.Parse( colValues[0].ToString());
                                    break;
                                case "DateReceived":
                                    m_oCalendar.ReceivedTime = DateTime.Parse(colValues[0].ToString());
                                    break;
                                case "IsRead":
                                    // "true" in any letter case marks the item as read, and any
                                    // other text, such as "1", marks it as unread.
                                    if (colValues[0].ToString().ToLower().Equals(bool.TrueString.ToLower()))
                                    {
                                        m_oCalendar.UnRead = false;
                                        break;
                                    }
                                    m_oCalendar.UnRead = true;
                                    break;
                                case "MessageId":
                                    // The calendar id is taken from m_messageID, not from this
                                    // column's value, so it is whatever that field holds when this
                                    // reader runs.
                                    objAppID.strCalendarID = m_messageID;
                                    break;
                                case "FolderId":
                                    // The folder id only goes into the AppointmentID that is
                                    // attached to the item after the loop. This reader sets
                                    // neither strFolderId nor strType, so AddItemToGlobalHash
                                    // returns false for a 2013 item unless those are assigned by
                                    // other code.
                                    objFolderID.m_strFolderID = colValues[0].ToString();
                                    objAppID.m_objFolderID = objFolderID;
                                    break;
                                case "Size":
                                    m_oCalendar.Size = int.Parse(colValues[0].ToString());
                                    break;
                                case "Importance":
                                    // Importance is taken as stored, without the +1 that the older
                                    // readers add to the L26 column.
                                    m_oCalendar.Importance = int.Parse(colValues[0].ToString());
                                    break;
                                case "MessageClass":
                                    m_oCalendar.MessageClass = colValues[0].ToString();
                                    break;
                                // Content and NativeBody share this code. If both are present, the
                                // one enumerated later overwrites the body field it targets.
                                case "Content":
                                case "NativeBody":
                                    string strBody = "";
                                    bytHolder = null; //this value can be used for retrieving other column data as well ..eg: htmlbody
                                    if (colValues[0] != null)
                                    {
                                        if (colValues[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            //some columns are  returning in byte[] lets say htmlbody
                                            bytHolder = (byte[])(colValues[0]);
                                        else
                                            bytHolder = m_appVariables.m_objHelper.HexStringToByteArray(colValues[0].ToString());
                                    }
                                    if (bytHolder != null)
                                    {
                                        // Decoding order: data the helper recognises as LZFU is
                                        // decompressed using the current codepage; otherwise data
                                        // whose first byte is 0x18 goes through DecompressWin2k3
                                        // and the resulting header block is kept as hex text;
                                        // anything else is decoded with iInternetCodepage. An
                                        // empty array throws at the first-byte test, and the
                                        // column is logged and skipped.
                                        if (m_appVariables.m_objHelper.isLzfuDecoderVersion2Data(bytHolder))
                                        {
                                            m_appVariables.m_objHelper.LzfuDecoderVersion2(bytHolder, iInternetCodepage, out strBody);
                                        }
                                        else
                                        {
                                            if (bytHolder[0] == 0x18)
                                            {
                                                byte[] TempHeaderBlock;
                                                m_appVariables.m_objHelper.DecompressWin2k3(ref bytHolder, out TempHeaderBlock);
                                                if (TempHeaderBlock != null)
                                                    strBody = BitConverter.ToString(TempHeaderBlock).Replace("-", "");
                                            }
                                            else
                                            {
                                                //else convert byte array to string on the basis of internet codepage recorded in PidTagInternetCodepage
                                                Encoding objEncode = Encoding.GetEncoding(iInternetCodepage);
                                                // Encoding.GetEncoding throws for a codepage the
                                                // runtime does not know. The exception is logged by
                                                // the outer catch, and no body field is written for
                                                // this column.
                                                if (objEncode != null)
                                                    strBody = objEncode.GetString(bytHolder);
                                            }
                                        }
                                    }
                                    // When no bytes were read, strBody stays empty, and an empty
                                    // string is still written to the chosen body field.
                                    switch (m_oCalendar.BodyFormat) //0 represents html,1 represents plain text,2 represents rich text
                                    {
                                        case 0:
                                            //some body data might contain rtf in plain text at palces so we are making another check to ensure about pure html
                                            if (strBody.ToUpper().Contains("{\\RTF")) //escape secqence required for { ..we need to find out text too
                                            {
                                                m_oCalendar.RTFBody = strBody; //this check is added as we came across some scenarios where this conttent disnot beed decompress and contian RTF at the beigigning.
                                            }
                                            else
                                                m_oCalendar.HTMLBody = strBody;
                                            break;
                                        case 1:
                                            m_oCalendar.Body = strBody;
                                            break;
                                        case 2:
                                            m_oCalendar.RTFBody = strBody;
                                            break;
                                        default:
                                            m_oCalendar.HTMLBody = strBody;
                                            break;
                                    }
                                    break;
                                case "SubobjectsBlob":
                                    ArrayList arrAttchmntId = null;
                                    string strAttch = null;
                                    string[] arrAttchmntIDs = null;
                                    TORTEZA.SysMessagingItems.Attachment objAttach = null;
                                    try
                                    {
                                        arrAttchmntId = p_dictColVal["SubobjectsBlob"];
                                        if (arrAttchmntId[0] != null)
                                        {
                                            strAttch = string.Empty;
                                            // The same ToString test separates raw bytes from hex
                                            // text; raw bytes are turned into hex because
                                            // GetAttachmentIds_2013 takes text.
                                            if (arrAttchmntId[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                strAttch = BitConverter.ToString((byte[])(arrAttchmntId[0])).Replace("-", "");
                                            else
                                                strAttch = arrAttchmntId[0].ToString();
                                            arrAttchmntIDs = null;
                                            if (!string.IsNullOrEmpty(strAttch))
                                                EdbAttachment.GetAttachmentIds_2013(strAttch, out arrAttchmntIDs, m_appVariables);
                                            if (arrAttchmntIDs != null) //if there are attachemnts then process them
                                            {
                                                m_oCalendar.Attachments = new ArrayList();
                                                m_attachOffsetList = new ArrayList(); //list to record foffsetof attachemnt .. will be used at the time of detching attatchmented item/mail
                                                for (int iCount = 0; iCount < arrAttchmntIDs.Length; iCount++)
                                                {
                                                    objAttach = null;
                                                    // Attachments of a 2013 item live in a table named
                                                    // "Attachment_" followed by the mailbox id, and that
                                                    // name is what the offsets record. Example: mailbox
                                                    // id "101" gives "Attachment_101".
                                                    string strTableName = "Attachment_" + p_strMailBoxID;
                                                    EdbAttachment.GetAttachment_2013(arrAttchmntIDs[iCount], p_strMailBoxID, false, strTableName, out objAttach, m_appVariables); //get all the attachments of item
                                                    if (objAttach != null) //check if attachemnt object is null  or not
                                                    {
                                                        bool bIsNoDetails = false;
                                                        // Content that has no extension is passed to the
                                                        // helper's CheckIfOLEFile. When the helper accepts
                                                        // it, the extension becomes ".ole" and ".ole" is
                                                        // appended to the file name, so "data" becomes
                                                        // "data.ole".
                                                        if (objAttach.AsArray != null && string.IsNullOrEmpty(objAttach.Extension))
                                                            if (m_appVariables.m_objHelper.CheckIfOLEFile(objAttach.AsArray))
                                                            {
                                                                objAttach.Extension = ".ole";
                                                                objAttach.FileName = objAttach.FileName + ".ole";
                                                            }
                                                        // As in the other readers, an attachment is dropped
                                                        // only when it has no content, name, extension or
                                                        // size and is not embedded.
                                                        if (objAttach.AsArray == null && string.IsNullOrEmpty(objAttach.FileName) && string.IsNullOrEmpty(objAttach.Extension) && objAttach.FileSize == 0 && (!objAttach.IsEmbeded))
                                                            bIsNoDetails = true;
                                                        if (!bIsNoDetails)
                                                        {
                                                            objAttach.Attachment_ID = new AttachmentID("", "", "", "", arrAttchmntIDs[iCount]);
                                                            m_oCalendar.Attachments.Add(objAttach); //add attachmnt object to email itens attachemnt collection
                                                            AttachmentOffset offset = new AttachmentOffset(strTableName, arrAttchmntIDs[iCount], m_messageID, objAttach.FileName); //create new attchemnt offset object for record
                                                            m_attachOffsetList.Add(offset); //add attachement offset to  attatchemnt list
                                                        }
                                                    }
                                                    else
                                                        ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                }//End for
                                            }//End if
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Error(ex.Message);
                                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                    }
                                    break;
                                case "RecipientList":
                                    try
                                    {
                                        string strTo = null, strCC = null, strBCC = null;
                                        string strHolder = null;
                                        if (colValues[0] != null)
                                        {
                                            if (colValues[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                strHolder = BitConverter.ToString((byte[])(colValues[0])).Replace("-", "");
                                            else
                                                strHolder = colValues[0].ToString();
                                        }
                                        // GetRecepients fills the three lists from the hex text.
                                        // To, CC and BCC are assigned afterwards even when they
                                        // stay null, which replaces any earlier values.
                                        if (strHolder != null)
                                            EdbRecipient.GetRecepients(strHolder, ref strTo, ref strCC, ref strBCC, m_appVariables);
                                        m_oCalendar.To = strTo;
                                        m_oCalendar.CC = strCC;
                                        m_oCalendar.BCC = strBCC;
                                        strHolder = null;
                                        strTo = null;
                                        strCC = null;
                                        strBCC = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                default:
                                    break;

                            }//End Switch
                        }//End If
                    }//End try
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                    #endregion
                }//End foreach

                #region Set Local Time
                // The AppointmentID built from the MessageId and FolderId columns is attached even
                // when neither column was present.
                m_oCalendar.Appointment_ID = objAppID;
                if (m_oCalendar != null)
                {
                    // Same repair as in the other readers: a time in year 9999 is replaced by the
                    // other one, and then an End earlier than Start is moved up to Start.
                    if (m_oCalendar.Start.Year < DateTime.MinValue.Year || m_oCalendar.Start.Year >= DateTime.MaxValue.Year)
                    {
                        m_oCalendar.Start = m_oCalendar.End;
                    }

                    if (m_oCalendar.End.Year < DateTime.MinValue.Year || m_oCalendar.End.Year >= DateTime.MaxValue.Year)
                    {
                        m_oCalendar.End = m_oCalendar.Start;
                    }
                }

                if (m_oCalendar != null && m_oCalendar.Start != DateTime.MinValue && m_oCalendar.End != DateTime.MinValue &&
                         m_oCalendar.End.CompareTo(m_oCalendar.Start) < 0)
                {
                    m_oCalendar.End = m_oCalendar.Start;
                }
                #endregion
                // Reached even when single columns failed, because their exceptions are caught
                // inside the loop.
                flag = true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return flag;
        }
        /// <summary>
        /// This function sets extended proprty of edb message
        /// </summary>
        /// <param name="p_btData">EXTUENDED PROPERTy to be parsed</param>
        /// <param name="p_strMailboxId">Mailbox id corresponding to item</param>
        /// <param name="p_PidTagInternetCodepage">Variable to be set accordingly</param>
        /// <returns>True on success</returns>
        internal bool SetProperties_2013(ref byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            // Walks a packed property list. After a 6-byte header comes a 16-bit count, followed
            // by 8-byte entries, each with a 16-bit type, a 16-bit property id and a 32-bit value.
            // Depending on the type, the value is kept as a number, points to a FILETIME, or is an
            // offset into the same blob where the helper reads a string. The id, possibly remapped
            // through the mailbox's named-property map, selects which item field receives the
            // value.
            bool flag = false;
            bool p_blnRecurring = false;

            MemoryStream memStrm = new MemoryStream(p_btData);
            BinaryReader binRead = new BinaryReader(memStrm);
            UInt16 propCount = 0, PropId = 0, PropertyType = 0, i = 0;
            UInt32 dwValue = 0, dwIntValue = 0;
            UInt64 ddValue = 0;
            DateTime dtValue = DateTime.MinValue;
            Recurrence objRecurr = new Recurrence();
            SysReader2CommanMethods objCommon = null;
            Weekly objWly = new Weekly();
            Daily objDy = new Daily();
            Yearly objYly = new Yearly();
            String strHolder = "";
            byte[] HiddenRawData = null;

            // The codepage output starts as the item's current InternetCodepage and changes only
            // when property 0x3FDE appears. m_oCalendar must already exist, because this line is
            // outside the try block.
            p_PidTagInternetCodepage = m_oCalendar.InternetCodepage;
            EdbMailbox objMail;
            try
            {
                // The mailbox is looked up by id in hshMailbox. An unknown id gives null, and then
                // nothing is parsed.
                objMail = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (objMail != null)
                {
                    memStrm.Position += 6;// 2 bytes magic +4 bytes reser
                    propCount = binRead.ReadUInt16();

                    while (propCount > 0)
                    {
                        // The loop stops early when fewer than 8 bytes remain, so a count larger
                        // than the data ends at the last whole entry.
                        if (binRead.BaseStream.Length - binRead.BaseStream.Position < 8)
                        {
                            break;
                        }
                        try
                        {
                            // Example: the entry bytes 18 18 15 82 01 00 00 00 read as type
                            // 0x1818, id 0x8215 and value 1, which sets AllDayEvent to true.
                            PropertyType = binRead.ReadUInt16();
                            PropId = binRead.ReadUInt16();
                            dwValue = binRead.ReadUInt32();

                            if (PropertyType == 0x1818 || PropertyType == 0x0808) // i4=dw
                            {
                                // dwIntValue, strHolder and dtValue keep their values across
                                // entries, and each is replaced only when an entry of its own kind
                                // is read. An id whose type matched none of these branches is
                                // therefore handled with the last value of that kind.
                                dwIntValue = dwValue;
                            }
                            else if (PropertyType == 0xc8c8) // string
                            {
                                m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, dwValue, out strHolder);
                            }
                            else if (PropertyType == 0x3838) // a systemtime ..so convert it now!
                            {
                                // For a time value, the current position is saved, the 8-byte
                                // FILETIME is read from offset value + 1, and the position is
                                // restored. If fewer than 8 bytes are there, or FromFileTime
                                // rejects the value, dtValue stays DateTime.MinValue.
                                i = (UInt16)binRead.BaseStream.Position;

                                dtValue = DateTime.MinValue;
                                binRead.BaseStream.Position = dwValue + 1;
                                if (!(binRead.BaseStream.Length - binRead.BaseStream.Position < 8))
                                {
                                    ddValue = binRead.ReadUInt64();
                                    try
                                    {
                                        dtValue = System.DateTime.FromFileTime((long)ddValue);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                binRead.BaseStream.Position = (long)i;
                            }
                            else if (PropertyType == 0x4848)
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, dwValue, m_oCalendar.InternetCodepage, out strHolder);
                            }
                            else if (PropertyType == 0x5050)
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, dwValue, m_oCalendar.InternetCodepage, out strHolder);
                            }

                            // The id is looked up by its decimal text; for example, id 0x8215 is
                            // looked up as "33301". The mapped text is parsed as a decimal number,
                            // and a mapping that does not parse keeps the original id.
                            if (objMail.m_extendedPropertyNameMapping != null && objMail.m_extendedPropertyNameMapping.ContainsKey(PropId.ToString()))
                            {
                                //Get the mapped property id for the named property
                                try
                                {
                                    string key = objMail.m_extendedPropertyNameMapping[PropId.ToString()] as string;
                                    if (!string.IsNullOrEmpty(key))
                                        PropId = Convert.ToUInt16(key);
                                }
                                catch (Exception)
                                {
                                }
                            }

                            switch (PropId)
                            {
                                // The subject is read again from its record as UTF-8, whatever the
                                // codepage. Because 0x37 always overwrites and 0x0E1D only fills
                                // an empty subject, 0x37 wins whenever it is present.
                                case 0x37: //Holds subject
                                    m_appVariables.m_objHelper.ReadRecord(p_btData, dwValue, Encoding.UTF8.CodePage, out strHolder);
                                    m_oCalendar.Subject = strHolder;
                                    break;
                                case 0x0E1D: //Holds subject, used when subject is not set yet
                                    if (string.IsNullOrEmpty(m_oCalendar.Subject))
                                    {
                                        m_appVariables.m_objHelper.ReadRecord(p_btData, dwValue, Encoding.UTF8.CodePage, out strHolder);
                                        m_oCalendar.Subject = strHolder;
                                    }
                                    break;
                                // Property 0x39 sets SentOn only while it is still unset, but
                                // 0x8081 further down always overwrites it.
                                case 0x39:
                                    if (DateTime.MinValue == m_oCalendar.SentOn)
                                        m_oCalendar.SentOn = dtValue;
                                    break;
                                case 0x8208:
                                    m_oCalendar.Location = strHolder;
                                    break;
                                // Only the value 1 sets ResponseRequested; any other number clears
                                // it.
                                case 0x63:
                                    if (dwIntValue == 1)
                                        m_oCalendar.ResponseRequested = true;
                                    else
                                        m_oCalendar.ResponseRequested = false;
                                    break;
                                // These overwrite Start and End unconditionally, even with
                                // DateTime.MinValue when the time could not be read. The repair
                                // after the column loop then deals with the result.
                                case 0x0060:
                                    m_oCalendar.Start = dtValue;
                                    break;
                                case 0x0061:
                                    m_oCalendar.End = dtValue;
                                    break;
                                case 0x8235:
                                    m_oCalendar.ClipStart = dtValue;
                                    break;
                                case 0x8236:
                                    m_oCalendar.ClipEnd = dtValue;
                                    break;
                                case 0x0c1a:
                                    m_oCalendar.SenderName = strHolder;
                                    break;
                                case 0x0c1e:
                                    m_oCalendar.SenderEmailType = strHolder;
                                    break;
                                case 0x0c1f:
                                    m_oCalendar.SenderEmailAddress = strHolder;
                                    break;
                                case 0x3FF8:
                                    m_oCalendar.Organizer = strHolder;
                                    break;
                                case 0x823b:
                                    m_oCalendar.RequiredAttendees = strHolder;
                                    break;
                                case 0x4019:
                                    m_oCalendar.Flags = (Int32)dwIntValue;
                                    break;
                                case 0x8002:
                                    m_oCalendar.Categories = strHolder;
                                    break;
                                case 0x8205:
                                    m_oCalendar.BusyStatus = (Int32)dwIntValue;
                                    break;
                                case 0x8217:
                                    m_oCalendar.MeetingStatus = (Int32)dwIntValue;
                                    break;
                                case 0x8218:
                                    m_oCalendar.ResponseStatus = (Int32)dwIntValue;
                                    break;
                                case 0x8213:
                                    m_oCalendar.Duration = (Int32)dwIntValue;
                                    break;
                                case 0x8223:
                                    if (dwIntValue == 1)
                                        m_oCalendar.IsRecurring = true;
                                    else
                                        m_oCalendar.IsRecurring = false;
                                    break;
                                case 0x8215:
                                    if (dwIntValue == 1)
                                        m_oCalendar.AllDayEvent = true;
                                    else
                                        m_oCalendar.AllDayEvent = false;
                                    break;
                                // The item's codepage changes at once, so string properties that
                                // come later in the blob are decoded with the new codepage, while
                                // earlier ones used the previous one.
                                case 0x3FDE:
                                    p_PidTagInternetCodepage = (int)dwIntValue;
                                    m_oCalendar.InternetCodepage = p_PidTagInternetCodepage;
                                    break;
                                case 0x8234:
                                case 0x8066:
                                    m_oCalendar.TimeZone = strHolder;
                                    break;
                                // The raw number goes onto the item. Values 1 to 4 map to daily,
                                // weekly, monthly and yearly on the local Recurrence object, and
                                // any non-zero value marks the item as recurring.
                                case 0x8231:
                                    objRecurr.RecurreneType = dwIntValue.ToString();
                                    m_oCalendar.RecurrenceType = (int)dwIntValue;
                                    switch (dwIntValue)
                                    {
                                        case 1:
                                            objRecurr.RecurrencePattern = RecType.Daily;
                                            break;
                                        case 2:
                                            objRecurr.RecurrencePattern = RecType.Weekly;
                                            break;
                                        case 3:
                                            objRecurr.RecurrencePattern = RecType.Monthly;
                                            break;
                                        case 4:
                                            objRecurr.RecurrencePattern = RecType.Yearly;
                                            break;
                                    }
                                    if (dwIntValue != 0)
                                        m_oCalendar.IsRecurring = true;
                                    break;
                                // A recurrence start or end date alone is enough to mark the item
                                // as recurring.
                                case 0x8021:
                                    objRecurr.RecurrenceStartDate = dtValue;
                                    m_oCalendar.IsRecurring = true;
                                    break;
                                case 0x8075:
                                    objRecurr.RecurrenceEndDate = dtValue;
                                    m_oCalendar.IsRecurring = true;
                                    break;
                                // The raw bytes of the start and end time zone records are stored
                                // as hex text; for example, {0x01, 0xAB} becomes "01AB".
                                case 0x825E:
                                    HiddenRawData = null;
                                    m_appVariables.m_objHelper.ReadRecord(p_btData, dwValue, out HiddenRawData);
                                    if (HiddenRawData != null)
                                    {
                                        m_oCalendar.StartTimeZone = BitConverter.ToString(HiddenRawData).Replace("-", "");
                                    }
                                    break;
                                case 0x825F:
                                    HiddenRawData = null;
                                    m_appVariables.m_objHelper.ReadRecord(p_btData, dwValue, out HiddenRawData);
                                    if (HiddenRawData != null)
                                    {
                                        m_oCalendar.EndTimeZone = BitConverter.ToString(HiddenRawData).Replace("-", "");
                                    }
                                    break;
                                // The recurrence state is kept as hex text and marks the item as
                                // recurring. A non-null state later makes setRecuurence run.
                                case 0x8216:
                                    HiddenRawData = null;
                                    m_appVariables.m_objHelper.ReadRecord(p_btData, dwValue, out HiddenRawData);
                                    if (HiddenRawData != null)
                                    {
                                        m_oCalendar.RecurrenceState = BitConverter.ToString(HiddenRawData).Replace("-", "");
                                        m_oCalendar.IsRecurring = true; //set temp attribute as PidLidRecurring not avaliable for 2003 and 2007
                                    }
                                    break;                           
                                // ReceivedTime is set here only while it is unset. The
                                // DateReceived column, read after this blob, overwrites it.
                                case 0x0E06:
                                    if (DateTime.MinValue == m_oCalendar.ReceivedTime)
                                        m_oCalendar.ReceivedTime = dtValue;
                                    break;
                                case 0x8081:
                                    m_oCalendar.SentOn = dtValue;
                                    break;
                                // A reminder time or a minutes-before-start value each mark the
                                // reminder as set.
                                case 0x8502://Reminder Time
                                    m_oCalendar.ReminderTime = dtValue;
                                    m_oCalendar.ReminderSet = true;
                                    break;
                                case 0x8501://ReminderMinuteBeforeStart
                                    m_oCalendar.ReminderMinutesBeforeStart = (int)dwIntValue;
                                    m_oCalendar.ReminderSet = true;
                                    break;
                                case 0x8516://Held common start value for converted timezone to store recurring appoinemtn
                                    m_oCalendar.CommonStart = dtValue;
                                    break;
                                case 0x8517://Held common end value for converted timezone to store recurring appoinemtn
                                    m_oCalendar.CommonEnd = dtValue;
                                    break;
                                default:
                                    break;

                            }
                            // The count drops only after an entry has been handled without an
                            // exception. A failed entry is logged and the loop reads the next 8
                            // bytes, so failures do not use up the count.
                            propCount--;
                        }
                        catch (Exception exx)
                        {
                            ObjectHolder.m_objLogFile.Error("in loop");
                            ObjectHolder.m_objLogFile.Error(exx.Message);
                            ObjectHolder.m_objLogFile.Error(exx.StackTrace);
                        }
                    }//End While
                    objCommon = new SysReader2CommanMethods();
                    // setRecuurence runs once after the loop, using everything the blob has set on
                    // the item, and only when a recurrence state was found.
                    if (m_oCalendar.RecurrenceState != null)
                        objCommon.setRecuurence(m_oCalendar); //apply recurssion when recurr statte found..as it is last of extended properties
                }//End If
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return flag;
        }
        /// <summary>
        /// This function sets recurrence properties of EDB message
        /// </summary>
        /// <param name="p_objRecurrence">Recurrence object holder</param>
        /// <param name="p_btData">EXTENDED PROPERTY</param>
        /// <param name="p_intRecordLocation">OFFSET WHERE TO SEEK</param>
        private void SetRecurrence(ref Recurrence p_objRecurrence, byte[] p_btData, UInt16 p_intRecordLocation)
        {
            MemoryStream memStrm = new MemoryStream(p_btData);
            BinaryReader binRead = new BinaryReader(memStrm);

            short Len = 0, tag = 0;
            UInt32 tagStartRec = 0, typeStartRec = 0;
            try
            {
                // Reads a one-byte tag at the given offset. For tag 0x51 followed by a non-zero
                // length byte, it reads one 32-bit value 24 bytes after the offset and another 32
                // bytes after it. Example: offset 100 reads the values at 124 and 132.
                memStrm.Position = p_intRecordLocation;
                tag = binRead.ReadByte();
                if (tag == 0x51)
                {
                    Len = binRead.ReadByte();
                    if (Len > 0)
                    {
                        memStrm.Position += 22;
                        tagStartRec = binRead.ReadUInt32();

                        memStrm.Position += 4;
                        typeStartRec = binRead.ReadUInt32();
                    }
                }
            }
            catch (Exception ex)
            {
                // An offset near or past the end of the data throws EndOfStreamException, which is
                // logged here.
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }
    }
}
