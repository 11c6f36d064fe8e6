using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.SysReader2Helper
{
    /// <summary>
    /// The item kinds that a scan or a folder listing raises events for. Every kind is on until
    /// the host's list narrows it.
    /// </summary>
    [Serializable]
    public class scanObject
    {
        public bool m_bMail = true;
        public bool m_bCalendar = true;
        public bool m_bContact = true;
        public bool m_bDistList = true;
        public bool m_bTask = true;
        public bool m_bNote = true;
        public bool m_bJournal = true;
    }

    /// <summary>
    /// The work that every engine shares: the host's filters, recurrence and time zone of the
    /// items read, and .ics files.
    /// </summary>
    public class SysReader2CommanMethods
    {
        /// <summary>
        /// Turns the host's list of item kinds into the scan object's flags: the kinds listed are
        /// on and the others off. With no list every kind stays on.
        /// </summary>
        public void GetScanObject(List<MailItemType> p_lstItemTypes, ref scanObject p_objScanObject)
        {
            if (null == p_lstItemTypes)
                return;
            p_objScanObject.m_bMail = p_lstItemTypes.Contains(MailItemType.Mail);
            p_objScanObject.m_bCalendar = p_lstItemTypes.Contains(MailItemType.Calendar);
            p_objScanObject.m_bContact = p_lstItemTypes.Contains(MailItemType.Contact);
            p_objScanObject.m_bDistList = p_lstItemTypes.Contains(MailItemType.DistList);
            p_objScanObject.m_bTask = p_lstItemTypes.Contains(MailItemType.Task);
            p_objScanObject.m_bNote = p_lstItemTypes.Contains(MailItemType.Note);
            p_objScanObject.m_bJournal = p_lstItemTypes.Contains(MailItemType.Journal);
        }

        /// <summary>
        /// Sets p_bPass when the item's kind is one that the GetParams' item filter asks for, or
        /// when there is no item filter.
        /// </summary>
        public void applyFilter(ref bool p_bPass, GetParams p_objGetParams, object p_objItem, MailItemType p_objItemType)
        {
            ObjectFilterOptions objFilter = null == p_objGetParams ? null : p_objGetParams.ObjectFilter;
            p_bPass = null != p_objItem && (null == objFilter || !objFilter.bIsEmailFilter
                || (null != objFilter.ObjChkItemType && objFilter.ObjChkItemType.Contains(p_objItemType)));
        }

        /// <summary>
        /// Reads the recurrence pattern kept in the appointment's RecurrenceState (the hex of the
        /// stored pattern) into its recurrence type and its first and last dates.
        /// </summary>
        public void setRecuurence(AppointmentItem p_objItem)
        {
            int iType;
            DateTime dtStart, dtEnd;
            if (ReadPattern(p_objItem.RecurrenceState, out iType, out dtStart, out dtEnd))
            {
                p_objItem.IsRecurring = true;
                p_objItem.RecurrenceType = iType;
                p_objItem.ClipStart = dtStart;
                p_objItem.ClipEnd = dtEnd;
            }
        }

        /// <summary>
        /// Reads the recurrence pattern kept in the task's RecurrenceState into its recurrence
        /// type.
        /// </summary>
        public void setRecuurence(TaskItem p_objItem)
        {
            int iType;
            DateTime dtStart, dtEnd;
            if (ReadPattern(p_objItem.RecurrenceState, out iType, out dtStart, out dtEnd))
            {
                p_objItem.IsRecurring = true;
                p_objItem.RecurrenceType = iType;
            }
        }

        /// <summary>
        /// The stored pattern starts with two version words, the frequency word (0x200A daily,
        /// 0x200B weekly, 0x200C monthly, 0x200D yearly) and the pattern type; the pattern's first
        /// and last dates are the two minute counts (from 1601) that follow the exception lists.
        /// The type given back is 0 daily, 1 weekly, 2 monthly or 5 yearly.
        /// </summary>
        private static bool ReadPattern(string p_strHex, out int p_iType, out DateTime p_dtStart, out DateTime p_dtEnd)
        {
            p_iType = -1;
            p_dtStart = p_dtEnd = DateTime.MinValue;
            if (string.IsNullOrEmpty(p_strHex) || p_strHex.Length % 2 != 0)
                return false;
            try
            {
                using (BinaryReader objReader = new BinaryReader(new MemoryStream(Convert.FromHexString(p_strHex))))
                {
                    objReader.ReadUInt32();
                    ushort usFrequency = objReader.ReadUInt16();
                    ushort usPatternType = objReader.ReadUInt16();
                    objReader.ReadUInt16();
                    objReader.ReadUInt32();
                    objReader.ReadUInt32();
                    objReader.ReadUInt32();
                    if (usPatternType >= 1 && usPatternType <= 4 || usPatternType == 0xA || usPatternType == 0xB || usPatternType == 0xC)
                        objReader.ReadUInt32();
                    if (usPatternType == 3 || usPatternType == 0xB)
                        objReader.ReadUInt32();
                    objReader.ReadUInt32();
                    objReader.ReadUInt32();
                    objReader.ReadUInt32();
                    uint uiDeleted = objReader.ReadUInt32();
                    objReader.BaseStream.Position += 4 * uiDeleted;
                    uint uiModified = objReader.ReadUInt32();
                    objReader.BaseStream.Position += 4 * uiModified;
                    p_dtStart = new DateTime(1601, 1, 1).AddMinutes(objReader.ReadUInt32());
                    p_dtEnd = new DateTime(1601, 1, 1).AddMinutes(objReader.ReadUInt32());
                    switch (usFrequency)
                    {
                        case 0x200A: p_iType = 0; break;
                        case 0x200B: p_iType = 1; break;
                        case 0x200C: p_iType = 2; break;
                        case 0x200D: p_iType = 5; break;
                    }
                }
                return p_iType >= 0;
            }
            catch (EndOfStreamException)
            {
                return false;
            }
        }

        /// <summary>
        /// An appointment whose time zones were not read is taken to be in this machine's zone;
        /// a missing start or end zone takes the other one.
        /// </summary>
        public void setTimeZone(ref AppointmentItem p_objItem)
        {
            if (string.IsNullOrEmpty(p_objItem.TimeZone))
                p_objItem.TimeZone = !string.IsNullOrEmpty(p_objItem.StartTimeZone) ? p_objItem.StartTimeZone : TimeZoneInfo.Local.Id;
            if (string.IsNullOrEmpty(p_objItem.StartTimeZone))
                p_objItem.StartTimeZone = p_objItem.TimeZone;
            if (string.IsNullOrEmpty(p_objItem.EndTimeZone))
                p_objItem.EndTimeZone = p_objItem.StartTimeZone;
        }

        /// <summary>
        /// Writes the appointment as an iCalendar file in the folder, named after its id.
        /// </summary>
        public void CreateIcsFile(ref AppointmentItem p_objItem, string p_strFolder)
        {
            string strId = null != p_objItem.Appointment_ID && !string.IsNullOrEmpty(p_objItem.Appointment_ID.strCalendarID)
                ? p_objItem.Appointment_ID.strCalendarID : Guid.NewGuid().ToString("N");
            StringBuilder sbIcs = new StringBuilder();
            sbIcs.Append("BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//EdbEngine//EN\r\nBEGIN:VEVENT\r\n");
            sbIcs.Append("UID:").Append(strId).Append("\r\n");
            sbIcs.Append("DTSTAMP:").Append(IcsDate(p_objItem.SentOn == DateTime.MinValue ? p_objItem.Start : p_objItem.SentOn)).Append("\r\n");
            sbIcs.Append("DTSTART:").Append(IcsDate(p_objItem.Start)).Append("\r\n");
            sbIcs.Append("DTEND:").Append(IcsDate(p_objItem.End)).Append("\r\n");
            sbIcs.Append("SUMMARY:").Append(IcsText(p_objItem.Subject)).Append("\r\n");
            if (!string.IsNullOrEmpty(p_objItem.Location))
                sbIcs.Append("LOCATION:").Append(IcsText(p_objItem.Location)).Append("\r\n");
            if (!string.IsNullOrEmpty(p_objItem.Organizer))
                sbIcs.Append("ORGANIZER;CN=").Append(IcsText(p_objItem.Organizer)).Append(":MAILTO:").Append(p_objItem.SenderEmailAddress).Append("\r\n");
            if (!string.IsNullOrEmpty(p_objItem.Body))
                sbIcs.Append("DESCRIPTION:").Append(IcsText(p_objItem.Body)).Append("\r\n");
            sbIcs.Append("END:VEVENT\r\nEND:VCALENDAR\r\n");
            Directory.CreateDirectory(p_strFolder);
            File.WriteAllText(Path.Combine(p_strFolder, strId + ".ics"), sbIcs.ToString());
        }

        private static string IcsDate(DateTime p_dtValue)
        {
            return p_dtValue.ToString("yyyyMMdd'T'HHmmss");
        }

        private static string IcsText(string p_strValue)
        {
            return (p_strValue ?? "").Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");
        }
    }
}
