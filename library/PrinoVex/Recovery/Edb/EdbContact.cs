#define DEBUG


using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;

using System.Runtime.InteropServices;



using SysMessagingItems=TORTEZA.SysMessagingItems;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Holds the parse state for one record. Each parse method writes into the same m_oContact,
    /// m_oDistList, attachment-offset list and scratch properties, so parsing a second record with
    /// the same instance mixes values from both records.
    /// </summary>
    [Serializable()]
    public class EdbContact
    {

        /// <summary>
        /// Shared application state passed to the constructor. The parse methods reach the helper
        /// object m_objHelper, the page size m_intPageSize, the isPublicFolderScan flag, the
        /// mailbox table hshMailbox and the folder table map hshFidDatatableMap through it, so it
        /// must be set before any of them runs.
        /// </summary>
        EdbEngine.ApplicationVariables m_appVariables = null;
        /// <summary>
        /// The contact built by a parse call. SetMessageTableFields and its _2010 and _2013
        /// variants create a fresh ContactItem here whenever they do not take the distribution-list
        /// path, and most cases in their column loops write through it.
        /// </summary>
        public SysMessagingItems.ContactItem m_oContact = null;
        /// <summary>
        /// The distribution list built when a parse call takes the list path. SetDistListProps and
        /// the 2013 list methods write through it, and SetDistListProps copies m_strDistItems into
        /// its Members once its column loop ends.
        /// </summary>
        public SysMessagingItems.DistListItem m_oDistList = null;
        internal EdbEngine.EdbMessageOffset m_edbMessageOffset;

        /// <summary>
        /// Identifier of the record being parsed. This class only reads it: it goes into every
        /// AttachmentOffset, and on the 2013 paths it becomes the item ID when a MessageId column
        /// is present, so it has to be assigned before parsing starts.
        /// </summary>
        internal string m_messageID;
        /// <summary>
        /// Offsets of the attachments just parsed: one AttachmentOffset for each attachment added
        /// to the item's Attachments list, in the same order, so index n in one matches index n in
        /// the other. It is replaced by a new list each time an attachment-ID column yields IDs.
        /// </summary>
        internal ArrayList m_attachOffsetList;
        /// <summary>
        /// Static, so a single table is shared by every EdbContact in the process rather than held
        /// per record.
        /// </summary>
        internal static Hashtable m_hshContactMap = new Hashtable();
        

        public EdbAttachment[] objContactAttachment;
      
        string m_strContactAccount;

        /// <summary>
        /// Left at default(DateTime), which is DateTime.MinValue; the parse methods store birthdays
        /// on m_oContact.Birthday, not here.
        /// </summary>
        DateTime m_Birthday;
        string m_strDLName;
        /// <summary>
        /// Members produced by ParseDistListMembers. Each member column replaces it with a new list
        /// through the out parameter, so when several member columns are present the one processed
        /// last supplies the members.
        /// </summary>
        ArrayList m_strDistItems;

        string m_strBillingInformation;
        string m_strBusinesssFaxNumber;
        string m_strChildren;
        String m_strLanguage;
        String m_strGender;

        string m_strCategories;
        string m_strComputerNetworkName;
        string m_strCompanies;
        string m_strFileAs;
        string m_strLocation;
        string m_strMileage;

      

         //Phone   
        string m_strCallbackTelephoneNumber;
        string m_strPrimaryTelephoneNumber;
        string m_strMobileTelephoneNumber;
        string m_strOrganizationalIDNumber;
        string m_strRadioTelephoneNumber;

        string m_strRTFBody;
        /// <summary>
        /// Key into hshFidDatatableMap, taken from the Q6748 column. The constructor leaves it
        /// null, so a record without that column makes AddItemToGlobalHash look up its folder table
        /// with a null key.
        /// </summary>
        string m_strFolderId;

        /// <summary>
        /// Scratch holder for body text: the body cases decode into strHtmlBody, copy the text to
        /// the item, and most of them reset it to null afterwards.
        /// </summary>
        string m_strHtmlBody;
        byte[] m_btContactBody = null;


        /// <summary>
        /// Starts at 1 from the constructor; the L26 and Importance columns write the item's
        /// Importance, not this field.
        /// </summary>
        int m_iImportance;
        /// <summary>
        /// Set to -1 by the constructor. The parse methods store code pages on the item's
        /// InternetCodepage instead, so this keeps -1 unless a caller sets it.
        /// </summary>
        int m_intInternetCodePageID;
        /// <summary>
        /// Filled from the N67b0 column and copied into the folder row by SetDatatableValues.
        /// </summary>
        string m_strContactId;
        /// <summary>
        /// The S1a column goes to strType and to the item's MessageClass, so this field keeps the
        /// empty string set by the constructor.
        /// </summary>
        string m_strMessageClass;
        string m_strTitle;
        string m_strSuffix;
        /// <summary>
        /// Filled from the Se1d column; SetDatatableValues writes it into the Display Name column.
        /// </summary>
        string m_strDisplayName;
        string m_strReferredBy;
        string m_strSpouseName;
        string m_strFullName;
        /// <summary>
        /// FirstName, strMiddleName, strLastName and Companies serve as scratch in the name and
        /// company cases: the value is cleaned into the property, copied to the item, and the
        /// property is then set back to null.
        /// </summary>
        string m_strFirstName;
        string m_strMiddleName;
        string m_strNickName;
        string m_strLastName;
        string m_strUser1;
        string m_strUser2;
        string m_strUser3;
        string m_strUser4;
        string m_strPersonalHomePage;
        string m_strCompanyPhone;
        string m_strBusinessPhone;
        string m_strBusinessPhone2;
        string m_strHomePhone;
        string m_strHomePhone2;
        string m_strHomeAddressStreet;
        string m_strHomeAddressCity;
        string m_strHomeAddressCountry;
        string m_strHomeAddressPostalCode;
        string m_strHomeAddressState;
        string m_strHomeAddress;
        string m_strOtherAddressCity;
        string m_strOtherAddressCountry;
        string m_strOtherAddressPostalCode;
        string m_strOtherAddressState;
        string m_strContacts;
        string m_strOtherAddressStreet;
        string m_strBody;
        string m_strCountryOrRegion;
        string m_strBusinessAddressCountry;
        string m_strBusinessAddressPostOfficeBox;
        string m_strBusinessAddressCity;
        string m_strBusinessAddressPostalCode;
        string m_strBusinessAddressState;
        string m_strBusinessAddressStreet;
        string m_strDepartment;
        /// <summary>
        /// Receives the S3a19 column in the column-keyed parse methods; no item field is set from
        /// that column.
        /// </summary>
        string m_strOffice;
        string m_strProfession;
        string m_strJobTitle;
        string m_strAssistantName;
        string m_strAssistantPhone;
        string m_strManagerName;
        string m_strPager;
        string m_strCarPhoneNumber;
        string m_strOtherPhoneNumber;

        /// <summary>
        /// Set together with the item's ISDNNumber by the S3a2d case in SetMessageTableFields.
        /// </summary>
        string m_strISDN;
        string m_strIFBR;
        string m_strHomeFax;
        string m_strTelexNumber;
        string m_strBusinessAddress;
        string m_strOtherFax;
        string m_strWebPageAddress1;
        /// <summary>
        /// Working copy of the first e-mail address. In SetMessageTableFields the e-mail cases
        /// compare new candidates against this property, not against the item, to decide whether a
        /// candidate may replace the stored one; SetDatatableValues writes it to the Email Address
        /// 1 column.
        /// </summary>
        string m_strEmail1Address;
        string m_strEmail2Address;
        string m_strEmail3Address;
        string m_strEmailAddress2DisplayAs;
        string m_strEmailAddress3DisplayAs;
        /// <summary>
        /// Filled from S1a together with the item's MessageClass and written to the Type column of
        /// the folder row.
        /// </summary>
        string m_strType;
        /// <summary>
        /// Local-time text of the T39 file time, formatted by DateTime.ToString with the current
        /// culture; it stays at its previous value when T39 is missing or cannot be converted.
        /// </summary>
        string m_strDate;
        string m_strAnniversaryDate;
        string m_strIMAddress;
        string m_strHobby;
        string m_strTTYTDDTelephoneNumber;
        string m_strZIPorPostalCode;




        /// <summary>
        /// Stores the shared application state and sets most string fields to empty strings so
        /// their properties read as empty rather than null; fields not listed, such as the folder
        /// ID, full name, companies, categories and several phone numbers, stay null. NoInlining,
        /// here and on every member, stops the JIT from inlining the method, so it keeps its own
        /// frame in the stack traces the catch blocks log.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public EdbContact(EdbEngine.ApplicationVariables p_appVariables)
        {
            m_appVariables = null;
            m_oContact = null;
            m_oDistList = null;


            m_strContactId = "";
            m_strMessageClass = "";
            m_strTitle = "";
            m_strSuffix = "";
            m_strDisplayName = "";
            m_strReferredBy = "";
            m_strSpouseName = "";
            m_strFirstName = "";
            m_strMiddleName = "";
            m_strNickName = "";
            m_strLastName = "";

            m_strCompanyPhone = "";
            m_strBusinessPhone = "";
            m_strBusinessPhone2 = "";
            m_strHomePhone = "";
            m_strHomePhone2 = "";

            m_strHomeAddressStreet = "";
            m_strHomeAddressCity = "";
            m_strHomeAddressCountry = "";
            m_strHomeAddressPostalCode = "";
            m_strHomeAddressState = "";
            m_strHomeAddress = "";

            m_strOtherAddressCity = "";
            m_strOtherAddressCountry = "";
            m_strOtherAddressPostalCode = "";
            m_strOtherAddressState = "";
            m_strContacts = "";
            m_strOtherAddressStreet = "";
            m_strBody = "";
            m_strCountryOrRegion = "";
            m_strBusinessAddressCountry = "";


            m_strBusinessAddressCity = "";
            m_strBusinessAddressPostalCode = "";
            m_strBusinessAddressState = "";
            m_strBusinessAddressStreet = "";

            m_strDepartment = "";
            m_strOffice = "";
            m_strProfession = "";
            m_strJobTitle = "";
            m_strAssistantName = "";
            m_strAssistantPhone = "";
            m_strManagerName = "";
            m_strPager = "";
            m_strCarPhoneNumber = "";
            m_strOtherPhoneNumber = "";



            m_strISDN = "";
            m_strIFBR = "";
            m_strHomeFax = "";

            m_strOtherFax = "";
            m_strWebPageAddress1 = "";
            m_strEmail1Address = "";
            m_strEmail2Address = "";
            m_strEmail3Address = "";
            m_strEmailAddress2DisplayAs = "";
            m_strEmailAddress3DisplayAs = "";
            m_strType = "";
            m_strDate = "";
            m_strAnniversaryDate = "";






            // The parse methods reach the helper, page size and mailbox tables through this
            // reference, so a null argument makes their work fail inside their catch blocks.
            m_appVariables = p_appVariables;
            // Importance starts at 1 and InternetCodePageID at -1; both go through their property
            // setters rather than the fields.
            Importance = 1;
            InternetCodePageID = -1;


        }


        #region PublicMethods

        /// <summary>
        /// The properties below are public to read. Most setters are internal, so code outside this
        /// assembly can only read what parsing stored, while strRTFBody, strHtmlBody, btContactBody
        /// and Importance can be set from anywhere.
        /// </summary>
        public string ContactAccount
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strContactAccount; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strContactAccount = value; }
        }



        public DateTime Birthday
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_Birthday; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_Birthday = value; }
        }
        /// <summary>
        /// Nothing here writes the list name to this property; the name read from the columns or
        /// the blob goes to m_oDistList.DLName.
        /// </summary>
        public string DLName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_strDLName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strDLName = value; }
        }
        /// <summary>
        /// Returns the list last produced by ParseDistListMembers, or null when no member column
        /// was parsed on this instance.
        /// </summary>
        public ArrayList DistItems
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_strDistItems; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strDistItems = value; }
        }


        public string BillingInformation
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strBillingInformation; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strBillingInformation = value; }
        }
        public string BusinesssFaxNumber
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strBusinesssFaxNumber; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strBusinesssFaxNumber = value; }
        }
        public string Children
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strChildren; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strChildren = value; }
        }
        public string Language
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strLanguage; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strLanguage = value; }
        }
        public string Gender
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strGender; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strGender = value; }
        }
        public string Categories
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strCategories; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strCategories = value; }
        }
        public string ComputerNetworkName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strComputerNetworkName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strComputerNetworkName = value; }
        }

        public string Companies
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strCompanies; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strCompanies = value; }
        }


        public string FileAs
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strFileAs; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strFileAs = value; }
        }
        public string Location
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strLocation; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strLocation = value; }
        }
        public string Mileage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strMileage; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strMileage = value; }
        }
        public string CallbackTelephoneNumber
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strCallbackTelephoneNumber; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strCallbackTelephoneNumber = value; }
        }
        public string PrimaryTelephoneNumber
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strPrimaryTelephoneNumber; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strPrimaryTelephoneNumber = value; }
        }
        public string MobileTelephoneNumber
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strMobileTelephoneNumber; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strMobileTelephoneNumber = value; }
        }
        public string OrganizationalIDNumber
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strOrganizationalIDNumber; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strOrganizationalIDNumber = value; }
        }
        public string RadioTelephoneNumber
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strRadioTelephoneNumber; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strRadioTelephoneNumber = value; }
        }
        /// <summary>
        /// No parse method writes this; RTF text decoded from N1009 or from the body blob goes to
        /// the item's RTFBody.
        /// </summary>
        public string strRTFBody
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_strRTFBody; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_strRTFBody = value; }
        }
        public string strFolderId
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_strFolderId; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { m_strFolderId = value; }
        }


        public string strHtmlBody
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_strHtmlBody; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_strHtmlBody = value; }
        }
        /// <summary>
        /// Starts null and is not written by the parse methods.
        /// </summary>
        public byte[] btContactBody
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_btContactBody; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_btContactBody = value; }
        }

        public int Importance
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_iImportance; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this.m_iImportance = value; }
        }
        public int InternetCodePageID
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_intInternetCodePageID; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_intInternetCodePageID = value; }
        }
        public string strContactId
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strContactId; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strContactId = value; }
        }
        public string strMessageClass
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strMessageClass; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strMessageClass = value; }
        }
        public string Title
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strTitle; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strTitle = value; }
        }
        public string Suffix
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strSuffix; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strSuffix = value; }
        }
        /// <summary>
        /// Holds the raw Se1d value; the item receives no display name from that column.
        /// </summary>
        public string strDisplayName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strDisplayName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strDisplayName = value; }
        }
        public string ReferredBy
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strReferredBy; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strReferredBy = value; }
        }
        public string strSpouseName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strSpouseName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strSpouseName = value; }
        }
        /// <summary>
        /// Not written by parsing; full names go to the item's FullName, from S3001 or from the
        /// property blob.
        /// </summary>
        public string FullName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_strFullName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strFullName = value; }

        }
        public string FirstName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strFirstName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strFirstName = value; }
        }
        public string strMiddleName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strMiddleName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strMiddleName = value; }
        }
        public string strNickName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strNickName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strNickName = value; }
        }
        public string strLastName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strLastName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strLastName = value; }
        }
        public string User1
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strUser1; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strUser1 = value; }
        }
        public string User2
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strUser2; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strUser2 = value; }
        }
        public string User3
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strUser3; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strUser3 = value; }
        }
        public string User4
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strUser4; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strUser4 = value; }
        }
        public string PersonalHomePage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strPersonalHomePage; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strPersonalHomePage = value; }
        }
        public string strCompanyPhone
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strCompanyPhone; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strCompanyPhone = value; }
        }
        public string strBusinessPhone
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strBusinessPhone; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strBusinessPhone = value; }
        }
        public string strBusinessPhone2
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strBusinessPhone2; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strBusinessPhone2 = value; }
        }
        public string strHomePhone
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strHomePhone; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strHomePhone = value; }
        }
        public string strHomePhone2
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strHomePhone2; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strHomePhone2 = value; }
        }
        public string strHomeAddressStreet
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strHomeAddressStreet; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strHomeAddressStreet = value; }
        }
        public string strHomeAddressCity
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strHomeAddressCity; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strHomeAddressCity = value; }
        }
        public string strHomeAddressCountry
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strHomeAddressCountry; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strHomeAddressCountry = value; }
        }
        public string HomeAddressPostalCode
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strHomeAddressPostalCode; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strHomeAddressPostalCode = value; }
        }
        public string strHomeAddressState
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strHomeAddressState; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strHomeAddressState = value; }
        }
        public string strHomeAddress
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strHomeAddress; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strHomeAddress = value; }
        }
        public string strOtherAddressCity
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strOtherAddressCity; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strOtherAddressCity = value; }
        }
        public string strOtherAddressCountry
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strOtherAddressCountry; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strOtherAddressCountry = value; }
        }
        public string OtherAddressPostalCode
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strOtherAddressPostalCode; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strOtherAddressPostalCode = value; }
        }
        public string strOtherAddressState
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strOtherAddressState; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strOtherAddressState = value; }
        }
        public string Contacts
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strContacts; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strContacts = value; }
        }
        public string strOtherAddressStreet
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strOtherAddressStreet; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strOtherAddressStreet = value; }
        }
        public string strBody
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strBody; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strBody = value; }
        }
        /// <summary>
        /// Receives S3a26 in SetMessageTableFields, which also puts the same value into the item's
        /// BusinessAddressCountry.
        /// </summary>
        public string CountryOrRegion
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strCountryOrRegion; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strCountryOrRegion = value; }
        }
        public string BusinessAddressCountry
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strBusinessAddressCountry; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strBusinessAddressCountry = value; }
        }
        public string BusinessAddressPostOfficeBox
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strBusinessAddressPostOfficeBox; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strBusinessAddressPostOfficeBox = value; }
        }
        public string strBusinessAddressCity
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strBusinessAddressCity; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strBusinessAddressCity = value; }
        }
        public string BusinessAddressPostalCode
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strBusinessAddressPostalCode; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strBusinessAddressPostalCode = value; }
        }
        public string strBusinessAddressState
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strBusinessAddressState; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strBusinessAddressState = value; }
        }
        public string strBusinessAddressStreet
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strBusinessAddressStreet; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strBusinessAddressStreet = value; }
        }
        public string strDepartment
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strDepartment; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strDepartment = value; }
        }
        public string strOffice
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strOffice; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strOffice = value; }
        }
        public string strProfession
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strProfession; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strProfession = value; }
        }
        public string strJobTitle
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strJobTitle; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strJobTitle = value; }
        }
        public string strAssistantName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strAssistantName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strAssistantName = value; }
        }
        public string strAssistantPhone
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strAssistantPhone; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strAssistantPhone = value; }
        }
        public string strManagerName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strManagerName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strManagerName = value; }
        }
        public string strPager
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strPager; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strPager = value; }
        }
        public string strCarPhoneNumber
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strCarPhoneNumber; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strCarPhoneNumber = value; }
        }
        public string strOtherPhoneNumber
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strOtherPhoneNumber; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strOtherPhoneNumber = value; }
        }
        public string strISDN
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strISDN; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strISDN = value; }
        }
        public string strIFBR
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strIFBR; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strIFBR = value; }
        }
        public string strHomeFax
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strHomeFax; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strHomeFax = value; }
        }
        public string TelexNumber
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strTelexNumber; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strTelexNumber = value; }
        }
        public string strBusinessAddress
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strBusinessAddress; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strBusinessAddress = value; }
        }
        public string strOtherFax
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strOtherFax; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strOtherFax = value; }
        }
        public string strWebPageAddress1
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strWebPageAddress1; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strWebPageAddress1 = value; }
        }
        public string Email1Address
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strEmail1Address; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strEmail1Address = value; }
        }
        public string Email2Address
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strEmail2Address; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strEmail2Address = value; }
        }
        public string Email3Address
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strEmail3Address; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strEmail3Address = value; }
        }
        public string strEmailAddress2DisplayAs
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strEmailAddress2DisplayAs; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strEmailAddress2DisplayAs = value; }
        }
        public string strEmailAddress3DisplayAs
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strEmailAddress3DisplayAs; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strEmailAddress3DisplayAs = value; }
        }
        public string strType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strType; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strType = value; }
        }
        public string strDate
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strDate; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strDate = value; }
        }
        public string strAnniversaryDate
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strAnniversaryDate; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strAnniversaryDate = value; }
        }
        public string IMAddress
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strIMAddress; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strIMAddress = value; }
        }
        public string Hobby
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strHobby; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strHobby = value; }
        }
        public string TTYTDDTelephoneNumber
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strTTYTDDTelephoneNumber; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strTTYTDDTelephoneNumber = value; }
        }
        public string ZIPorPostalCode
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.m_strZIPorPostalCode; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set { this.m_strZIPorPostalCode = value; }
        }


        #endregion

        #region PrivateMethods
        /// <summary>
        /// Encodes the text with ASCIIEncoding, which puts '?' for characters above 0x7F, turns the
        /// bytes into one uppercase hex string without dashes, and returns true when a regex built
        /// from the byte count finds no match in it. The pattern is the text 63 with the count as a
        /// quantifier, and a regex quantifier binds only to the final 3: for "ab" the hex is 6162
        /// and the pattern 63{2} needs a 6 followed by 33, so the result is true. A null argument
        /// makes GetBytes throw, which is logged, and false is returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        bool IsUnicodeEncoding(string p_strText)
        {
            bool blRetVal = false;
            System.Text.ASCIIEncoding objAssci = new System.Text.ASCIIEncoding();
            try
            {
                byte[] btEncoded = objAssci.GetBytes(p_strText);
                string strHex = BitConverter.ToString(btEncoded);
                strHex = strHex.Replace("-", "");
                // For an empty string the pattern is 63{0}, which matches any single 6; the hex
                // string is empty, so nothing matches and the result is true.
                string pattern = "63{" + btEncoded.Length.ToString() + "}";
                if (!System.Text.RegularExpressions.Regex.IsMatch(strHex, pattern))
                    blRetVal = true;
            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }

            return blRetVal;
        }
        /// <summary>
        /// Encodes the text as little-endian UTF-16 and returns true when the high bytes of its
        /// first two characters are zero, that is when both lie between U+0000 and U+00FF; with a
        /// single character only that one is tested. "AB" gives 41 00 42 00 and true, while a first
        /// character U+20AC gives AC 20 and false. An empty string yields no bytes and false; null
        /// throws inside GetBytes, is logged, and gives false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        bool IsUnicodeEncodingAlternate(string p_strText)
        {
            bool blRetVal = false;
            System.Text.UnicodeEncoding objUnicode = new System.Text.UnicodeEncoding();
            try
            {
                byte[] btEncoded = objUnicode.GetBytes(p_strText);
                // UTF-16 output always has an even length, so the second test only ever sees two
                // bytes, that is one character.
                if (btEncoded.Length >= 4 && btEncoded[1] == 0 && btEncoded[3] == 0)
                    return true;
                else if (btEncoded.Length < 4 && btEncoded.Length >= 1 && btEncoded[1] == 0)
                    return true;

            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }

            return blRetVal;

        }
        /// <summary>
        /// Takes the UTF-16 bytes of the input and decodes them as ASCII, so every character turns
        /// into two: its low byte, or '?' when that byte is above 0x7F, followed by the character
        /// for its high byte, which is a NUL for Latin text. "Hi" becomes H, NUL, i, NUL, twice the
        /// input length. Null input throws in GetBytes, is logged, and the empty string is
        /// returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        string ConvertAssciStringFromUnicode(string strUnicode)
        {
            string strRetVal = "";
            System.Text.UnicodeEncoding uni = new System.Text.UnicodeEncoding();
            System.Text.ASCIIEncoding assci = new System.Text.ASCIIEncoding();
            try
            {
                byte[] btUnicode = uni.GetBytes(strUnicode);
                strRetVal = assci.GetString(btUnicode);
            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }


            return strRetVal;
        }
        /// <summary>
        /// Appends one line, made of the column name, a space and the value, to a text file named
        /// after f_strFileName inside a fixed folder, creating the file first when it is absent.
        /// Each call opens and closes the file, and nothing here catches errors, so a missing
        /// folder or a locked file raises its exception to the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void addColValues(string f_strFileName, string colName, string p_strValue)
        {
            StreamWriter sw = null;
            if (!File.Exists(@"D:\Column  Information\" + f_strFileName + ".txt"))
            {
                sw = File.CreateText(@"D:\Column  Information\" + f_strFileName + ".txt");
                sw.Close();
            }

            // AppendText opens the file at its end, so lines written by earlier calls are kept.
            using (sw = File.AppendText(@"D:\Column  Information\" + f_strFileName + ".txt"))
            {
                sw.Write(colName + " ");
                sw.WriteLine(p_strValue);
                sw.Close();
            }

        }

        /// <summary>
        /// This method parses DistList members from the multivalued member field and returns the members as a collection of DistListEntry objects
        /// in the output variable p_allRecords. 
        /// </summary>
        /// <param name="p_btData">A byte array containing the raw data extracted from the record set of a DistList.</param>
        /// <param name="p_allRecords">Output variable. An ArrayList containing all members of the DistList in the full form.</param>

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void ParseDistListMembers(ref byte[] p_btData, out ArrayList p_allRecords)
        {
            string strData = null;
            int iCount = 0;
            string strFirstName;
            string strType;
            string strEmail;
            SysMessagingItems.DistListEntry objDistEntry;
            MemoryStream mStrm = null;
            BinaryReader bReader = null;
            StringBuilder sbTemp = null;
            short shData = 0;
            long iBaseOffset = 0;
            int noOfMembers = 0;
            // Created before the try, so the caller always gets a list, empty when the data cannot
            // be read; a member is added only after its three strings were all read.
            p_allRecords = new ArrayList();
            try
            {

                objDistEntry = new SysMessagingItems.DistListEntry();
                sbTemp = new StringBuilder();
               
                strData = BitConverter.ToString(p_btData).Replace("-", "");
                mStrm = new MemoryStream(p_btData);
                bReader = new BinaryReader(mStrm);
                // Read as an unsigned byte, 0 to 255. The member count derived from it drops any
                // odd remainder, so 7 gives 3 members, and 0 or 1 gives none, leaving the list
                // empty.
                noOfMembers = bReader.ReadByte();
                iCount = noOfMembers / 2;//Size of the multivalued size is twice the no of members in the DL
                // The first member starts at that byte value plus 24 from the start of the data:
                // with a leading 6, three members are read and reading begins at offset 30.
                bReader.BaseStream.Position = noOfMembers + 24;
                iBaseOffset = bReader.BaseStream.Position;
                // Each member is three strings of 16-bit units, each ended by a zero unit, in the
                // order name, type, address. A failure inside one member is logged with the marker
                // "in loop" and the loop goes on with the next index; after an end-of-stream
                // failure the reader stays at the end, so the remaining indexes fail the same way.
                for (int i = 0; i < iCount; i++)
                {
                    try
                    {
                      
                          // The builder is shared by all three strings and all members, so it is
                          // emptied before each string is collected.
                          sbTemp.Remove(0, sbTemp.Length);
                          objDistEntry = new SysMessagingItems.DistListEntry();
                          objDistEntry.Type = null;
                          objDistEntry.Name = null;
                          objDistEntry.EmailID = null;

                        //reading name
                        shData = bReader.ReadInt16();
                        // A zero unit ends the string. BinaryReader reads little-endian, so bytes
                        // 41 00 give 'A'; running out of bytes before a zero unit appears makes
                        // ReadInt16 throw EndOfStreamException, which the per-member handler
                        // catches.
                        while (shData != 0)
                        {
                            // Each 16-bit unit is taken as one UTF-16 character.
                            sbTemp.Append((char)shData);
                            shData = bReader.ReadInt16();
                        }
                        strFirstName = sbTemp.ToString();
                        objDistEntry.Name = strFirstName;

                        //reading dl type
                        sbTemp.Remove(0, sbTemp.Length);
                        shData = bReader.ReadInt16();
                        while (shData != 0)
                        {
                            sbTemp.Append((char)shData);
                            shData = bReader.ReadInt16();
                        }
                        strType = sbTemp.ToString();
                        objDistEntry.Type = strType;
                        // reading mailid
                        sbTemp.Remove(0, sbTemp.Length);
                        shData = bReader.ReadInt16();
                        while (shData != 0)
                        {
                            sbTemp.Append((char)shData);
                            shData = bReader.ReadInt16();
                        }
                        strEmail = sbTemp.ToString();
                        objDistEntry.EmailID = strEmail;

                        // The entry is added even when some strings are empty, for example when
                        // two zero units follow each other, so a member may have an empty name,
                        // type or address.
                        p_allRecords.Add(objDistEntry);
                        // Between members 24 bytes are skipped; after the last member nothing is
                        // skipped, so data following it is ignored. With 3 members the reader
                        // skips twice.
                        if (i != (iCount-1))
                        {
                            bReader.BaseStream.Position = bReader.BaseStream.Position + 24;
                        }
                    }
                    catch (Exception e)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error("in loop");
                        EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);

                    }
                    
                    
               }
            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
   
            }
            
        }

        /// <summary>
        /// Identifys the Mailbox message is a contact or Distlist and parses it into the contact or Distlist object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool SetMessageTableFields(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName, SysMessagingItems.IPMClassType p_classType)
        {
            // Stays false unless the contact path reaches its end; the list paths return true
            // straight after SetDistListProps, and any exception outside the per-column handler
            // leaves it false.
            bool blRetVal = false;


            ArrayList lstColVal;

            EdbContact objContact = null;

            try
            {
                // A record is a distribution list when MN81ac, or failing that MN81cb, is present
                // with a non-null first value; when the key chosen holds null the record becomes a
                // contact even if the other key has data. Without either key the caller's class
                // type decides. A null dictionary reaches the class-type branch; as a contact it
                // then fails at the column loop and the method returns false.
                if (p_dictColVal != null && (p_dictColVal.ContainsKey("MN81ac")
                    || p_dictColVal.ContainsKey("MN81cb") ))
                {
                    ArrayList lstDlColVal = null;
                    if (p_dictColVal.ContainsKey("MN81ac"))
                        lstDlColVal = p_dictColVal["MN81ac"];
                    else if (p_dictColVal.ContainsKey("MN81cb"))
                        lstDlColVal = p_dictColVal["MN81cb"];
                    // On an empty list lstDlColVal[0] throws ArgumentOutOfRangeException; the
                    // outer catch logs it and the method returns false before any new item is
                    // created.
                    if (lstDlColVal != null && lstDlColVal[0] != null)
                    {
                        m_oDistList = new SysMessagingItems.DistListItem();
                        m_oDistList.m_objIPMClassType = SysMessagingItems.IPMClassType.eDISTLIST;
                        // SetDistListProps walks the same dictionary for list fields and members;
                        // the contact loop below is skipped entirely on this path.
                        SetDistListProps(p_dictColVal, ref p_strTableName);
                        return true;
                    }
                    else
                        m_oContact = new SysMessagingItems.ContactItem();
                }
                else
                {
                    if (p_classType == SysMessagingItems.IPMClassType.eDISTLIST)
                    {
                        m_oDistList = new SysMessagingItems.DistListItem();
                        m_oDistList.m_objIPMClassType = SysMessagingItems.IPMClassType.eDISTLIST;
                        SetDistListProps(p_dictColVal, ref p_strTableName);
                        return true;
                    }
                    else
                        m_oContact = new SysMessagingItems.ContactItem();
                }
                // From here the record is a contact. Each column is handled inside its own try, so
                // a bad value only loses that column.
                m_oContact.m_objIPMClassType = SysMessagingItems.IPMClassType.eCONTACT;
                

                // Dictionary enumeration order is not defined, so where several keys write the
                // same item field, as S80c0, S3a27, S8044, S8097 and S804C all write
                // BusinessAddressCity, the key enumerated last decides the result.
                foreach (string strColMap in p_dictColVal.Keys)
                {
                    lstColVal = (ArrayList)p_dictColVal[strColMap];
                    try
                    {
                        // Only the first element of each list is used; an empty list throws on
                        // lstColVal[0], which the per-column catch logs.
                        if (lstColVal != null && lstColVal[0] != null)
                        {
                            // Binary values are left alone. Every other value is replaced in the
                            // caller's list by its Validate result, so NUL, CR and LF are gone
                            // before any case sees it, and the dictionary itself is changed for
                            // later readers, including the attachment and body cases that look
                            // their key up again.
                            if (lstColVal[0].GetType().ToString().ToLower() != "system.byte[]")
                            {
                                //Validating all the Columns.
                                if (lstColVal[0] != null)
                                    if (null != lstColVal[0])
                                        lstColVal[0] = Validate(lstColVal[0].ToString());
                            }

                            switch (strColMap)
                            {
                                // The categories are copied to the item, every character returned
                                // by Path.GetInvalidPathChars is replaced with a space, and the
                                // result is trimmed; a tab survives Validate, so a tab b becomes a
                                // b.
                                case "MS8008":
                                    {
                                        this.m_oContact.Categories = lstColVal[0].ToString();
                                        char[] invalids = Path.GetInvalidPathChars();

                                        for (int i = 0; i < invalids.Length; i++)
                                        {
                                            char blah = invalids[i];
                                            m_oContact.Categories = m_oContact.Categories.Replace(blah, ' ');
                                        }
                                        m_oContact.Categories = m_oContact.Categories.Trim();
                                    }
                                    break;
                                // Member keys can also reach the contact path, for example when
                                // MN81ac held null but MN81cb has data; the parsed members then go
                                // to m_strDistItems and nothing on this path attaches them to the
                                // contact.
                                case "MN81ac":
                                    // Dist List Members
                                    {
                                        string strData = lstColVal[0].ToString();
                                        // The validated column text is hex; HexStringToByteArray
                                        // turns it back into bytes for ParseDistListMembers.
                                        byte[] btData = m_appVariables.m_objHelper.HexStringToByteArray(strData);
                                        ParseDistListMembers(ref btData, out m_strDistItems);

                                    }
                                    break;
                                case "MN81cb":
                                    // Dist List Members
                                    {
                                        string strData = lstColVal[0].ToString();
                                        byte[] btData = m_appVariables.m_objHelper.HexStringToByteArray(strData);
                                        ParseDistListMembers(ref btData, out m_strDistItems);

                                    }
                                    break;
                                // Page size and scan kind choose which column supplies an address:
                                // S8029 counts as the business address only on 8192-byte pages
                                // during a public-folder scan, S8095 as the home address only on
                                // 4096-byte pages, and S800f as the home address only on 8192-byte
                                // pages outside such a scan.
                                case "S8029":
                                    {
                                        if (m_appVariables.m_intPageSize == 8192 && m_appVariables.isPublicFolderScan)
                                            m_oContact.BusinessAddress = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S8095":
                                    {
                                        if (m_appVariables.m_intPageSize == 4096)
                                            m_oContact.HomeAddress = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S800f":
                                    {
                                        if (m_appVariables.m_intPageSize == 8192 && !m_appVariables.isPublicFolderScan)
                                            m_oContact.HomeAddress = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a2b":
                                    {
                                        // The PO box is set outright here; the public-folder
                                        // fallback after the loop may later replace it from S80e2.
                                        m_oContact.BusinessAddressPostOfficeBox = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S80c0":
                                    {
                                        m_oContact.BusinessAddressCity = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S816e":
                                    {
                                        // State is written by S816e, S3a28, S802a, S8045, S80a5
                                        // and S804E, each under its own page-size rule, so the
                                        // value left is the last applicable key enumerated.
                                        m_oContact.BusinessAddressState = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a28":
                                    {
                                        // Only on 8192-byte pages outside a public-folder scan;
                                        // elsewhere S3a28 is ignored and the state comes from the
                                        // other state keys.
                                        if (m_appVariables.m_intPageSize == 8192 && !m_appVariables.isPublicFolderScan)
                                            m_oContact.BusinessAddressState = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a27":
                                    {
                                        m_oContact.BusinessAddressCity = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3001":
                                    {
                                        // Keeps the first non-empty full name; a later S3001 value
                                        // cannot replace it.
                                        if (string.IsNullOrEmpty(m_oContact.FullName))
                                            m_oContact.FullName = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S81c2":
                                case "S81c5":
                                case "S8016":
                                    {
                                        // Three keys share the FileAs assignment, so the one
                                        // enumerated last wins.
                                        m_oContact.FileAs = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S8043":
                                    {
                                        m_oContact.BusinessAddressCountry = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S800d":
                                    {
                                        // Setting the composed business address directly keeps the
                                        // assembly step after the loop from running, since that
                                        // step only runs while BusinessAddress is empty.
                                        m_oContact.BusinessAddress = lstColVal[0].ToString();

                                    }
                                    break;



                                case "S8044":
                                    {
                                        m_oContact.BusinessAddressCity = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S802a":
                                    {
                                        // Taken only when the page size is not 8192, the reverse
                                        // of the S3a28 rule.
                                        if (m_appVariables.m_intPageSize != 8192)
                                            m_oContact.BusinessAddressState = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S8045":
                                    {
                                        m_oContact.BusinessAddressState = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S8046":
                                    {
                                        // Postal code comes from S8046, S3a2a, S804D or S809e, and
                                        // the key enumerated last wins.
                                        m_oContact.BusinessAddressPostalCode = lstColVal[0].ToString();

                                    }
                                    break;
                                case "L26":
                                    {
                                        try
                                        {
                                            // The stored importance is one more than the column
                                            // value, so 0 becomes 1 and 2 becomes 3. Text that is
                                            // not an integer is logged at Info level and leaves
                                            // the item's importance as it was, since int.Parse
                                            // throws before the assignment.
                                            m_oContact.Importance = int.Parse(lstColVal[0].ToString());
                                            m_oContact.Importance = m_oContact.Importance + 1;
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                        finally
                                        {
                                        }

                                    }
                                    break;


                                case "S3a50":
                                    {
                                        m_oContact.PersonalHomePage = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a1a":
                                    {
                                        m_oContact.PrimaryTelephoneNumber = lstColVal[0].ToString();

                                    }
                                    break;
                                case "L3fde":
                                    {
                                        // int.Parse failures here are not caught locally; they
                                        // reach the per-column catch and are logged at Error
                                        // level.
                                        m_oContact.InternetCodepage = int.Parse(lstColVal[0].ToString());

                                    }
                                    break;
                                case "MS3a58":
                                    {
                                        // Rebuilds the children list from its text: the UTF-8
                                        // bytes before the first 0x1A byte are read as lengths,
                                        // the bytes after it are cut into pieces of those lengths,
                                        // and the pieces and the remainder are joined with commas.
                                        // Any failure is swallowed, and then this object's
                                        // Children holds whatever was built so far while the item
                                        // gets no Children value.
                                        MemoryStream mStrm = null;
                                        BinaryReader bReader = null;
                                        byte[] btData = null;
                                        try
                                        {
                                            Children = lstColVal[0].ToString();
                                            btData = Encoding.UTF8.GetBytes(Children);
                                            int i = 0;
                                            // IndexOf works on the hex text, two characters per
                                            // byte, so halving gives the byte index. When 1A is
                                            // absent IndexOf returns -1 and -1 / 2 truncates to 0,
                                            // so absence and a 1A in the first byte both take the
                                            // break below.
                                            int iCount = BitConverter.ToString(btData).Replace("-", "").IndexOf("1A", StringComparison.OrdinalIgnoreCase) / 2;
                                            if (iCount == -1 || iCount == 0)
                                            {
                                                // This break leaves the switch, since no loop has
                                                // started yet, so the column ends with Children
                                                // holding the raw text and the item untouched.
                                                break;
                                            }
                                            mStrm = new MemoryStream(btData);
                                            bReader = new BinaryReader(mStrm);
                                            // Reading starts right after the 1A byte, which sits
                                            // at index iCount.
                                            bReader.BaseStream.Position = iCount + 1;
                                            Children = "";
                                            int iMacLen = 0;
                                            int iPrevLen = 0;
                                            for (i = 0; i < iCount; i++)
                                            {
                                                if (i != 0)
                                                {
                                                    // The byte's hexadecimal digits are parsed as a
                                                    // decimal number, so 0x12 gives 12, while a byte
                                                    // with a hex letter, such as 0x0B giving b, throws
                                                    // FormatException and ends the column. Each later
                                                    // entry has the previous piece's length subtracted,
                                                    // and a negative result makes ReadBytes throw
                                                    // ArgumentOutOfRangeException.
                                                    iMacLen = int.Parse(btData[i].ToString("x"));
                                                    iMacLen = iMacLen - iPrevLen;
                                                }
                                                else
                                                {
                                                    // The first entry is reduced by one. Worked example:
                                                    // bytes 05 1A followed by abcdef give iCount 1, a
                                                    // first piece of 4 bytes, abcd, and the remainder
                                                    // ef, so Children becomes abcd,ef.
                                                    iMacLen = int.Parse(btData[i].ToString("x")) - 1;
                                                }
                                                Children = Children + Encoding.UTF8.GetString(bReader.ReadBytes(iMacLen));
                                                Children = Children + ",";
                                                iPrevLen = iMacLen;
                                            }
                                            // Whatever follows the last piece is appended without
                                            // a trailing comma; ReadBytes returns fewer bytes
                                            // rather than throwing when the data ends early.
                                            int iLen = (int)bReader.BaseStream.Position;
                                            Children = Children + Encoding.UTF8.GetString(bReader.ReadBytes(btData.Length - iLen));
                                            m_oContact.Children = Children;
                                        }
                                        catch(Exception e)
                                        {
                                        }
                                    }
                                    break;
                                case "S814a":
                                    {
                                        // S814a and S8125 both fill Mileage, and S808b and S800b
                                        // both fill BillingInformation, so in each pair the key
                                        // enumerated later wins.
                                        m_oContact.Mileage = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a0d":
                                    {
                                        m_oContact.Location = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S8125":
                                    {
                                        m_oContact.Mileage = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a49":
                                    {
                                        m_oContact.ComputerNetworkName = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S808b":
                                    {
                                        m_oContact.BillingInformation = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S800b":
                                    {
                                        m_oContact.BillingInformation = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a00":
                                    {
                                        m_oContact.ContactAccount = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a45":
                                    {
                                        m_oContact.Title = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a05":
                                    {
                                        m_oContact.Suffix = lstColVal[0].ToString();

                                    }
                                    break;
                                case "Se1d":
                                    {
                                        // The display name goes only to this object's
                                        // strDisplayName, which SetDatatableValues puts into the
                                        // Display Name column; the item gets no display name from
                                        // this column.
                                        strDisplayName = lstColVal[0].ToString();
                                        byte[] bytes = Encoding.UTF8.GetBytes(strDisplayName);
                                        string hex = BitConverter.ToString(bytes);
                                        bytes = null;

                                    }
                                    break;
                                case "S3a06":
                                    {                                        
                                        // The first-name text loses every <, ; and ? before it is
                                        // stored on the item, so a<b;c? becomes abc. S8091 below
                                        // does the same, and whichever of the two is enumerated
                                        // last supplies the name.
                                        FirstName = lstColVal[0].ToString();
                                        FirstName = FirstName.Replace("<", "");
                                        FirstName = FirstName.Replace(";", "");
                                        FirstName = FirstName.Replace("?", "");
                                        m_oContact.FirstName = FirstName;
                                        FirstName = null;
                                    }
                                    break;
                                case "S8091":
                                    {
                                            FirstName = lstColVal[0].ToString();
                                            FirstName = FirstName.Replace("<", "");
                                            FirstName = FirstName.Replace(";", "");
                                            FirstName = FirstName.Replace("?", "");
                                            m_oContact.FirstName = FirstName;
                                            FirstName = null;
                                    }
                                    break;

                                case "S3a48":
                                    {
                                        m_oContact.Spouse = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a44":
                                    {
                                        // Same cleaning as the first name, applied to the middle
                                        // name; strMiddleName is null again afterwards.
                                        strMiddleName = lstColVal[0].ToString();
                                        strMiddleName = strMiddleName.Replace("<", "");
                                        strMiddleName = strMiddleName.Replace(";", "");
                                        strMiddleName = strMiddleName.Replace("?", "");
                                        m_oContact.MiddleName = strMiddleName;
                                        strMiddleName = null;


                                    }
                                    break;
                                case "S3a4f":
                                    {
                                        m_oContact.NickName = lstColVal[0].ToString();

                                    }
                                    break;

                                // The telephone keys each map to one item field and are stored as
                                // they are after Validate, with no character cleaning.
                                case "S3a1d":
                                    {
                                        m_oContact.RadioTelephoneNumber = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a11":
                                    {
                                        // Same cleaning of <, ; and ? for the last name before it
                                        // is stored on the item.
                                        strLastName = lstColVal[0].ToString();
                                        strLastName = strLastName.Replace("<", "");
                                        strLastName = strLastName.Replace(";", "");
                                        strLastName = strLastName.Replace("?", "");
                                        m_oContact.LastName = strLastName;
                                        strLastName = null;
                                    }
                                    break;
                                case "S3a1c":
                                    {
                                        m_oContact.MobileTelephoneNumber = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a08":
                                    {
                                        m_oContact.BusinessTelephoneNumber = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a1b":
                                    {
                                        m_oContact.Business2TelephoneNumber = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a09":
                                    {
                                        m_oContact.HomeTelephoneNumber = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a2f":
                                    {
                                        m_oContact.Home2TelephoneNumber = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a59":
                                    {
                                        m_oContact.HomeAddressCity = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a5a":
                                    {
                                        m_oContact.HomeAddressCountry = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a5b":
                                    {
                                        m_oContact.HomeAddressPostalCode = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a5c":
                                    {
                                        m_oContact.HomeAddressState = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a5d":
                                    {
                                        m_oContact.HomeAddressStreet = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a5f":
                                    {
                                        // Both S3a5f and S3a60 write OtherAddressCity in this
                                        // method; SetMessageTableFields_2010 maps S3a60 to
                                        // OtherAddressCountry instead.
                                        m_oContact.OtherAddressCity = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a60":
                                    {
                                        m_oContact.OtherAddressCity = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a61":
                                    {
                                        m_oContact.OtherAddressPostalCode = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a62":
                                    {
                                        m_oContact.OtherAddressState = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a63":
                                    {
                                        m_oContact.OtherAddressStreet = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S808d":
                                    {
                                        m_oContact.BusinessAddressCountry = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S804B":
                                    {
                                        m_oContact.BusinessAddressCountry = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a26":
                                    {
                                        // added for .EDB..
                                        CountryOrRegion = lstColVal[0].ToString();
                                        // The same value goes to this object's CountryOrRegion and
                                        // to the item's BusinessAddressCountry, so it competes
                                        // with S8043, S808d and S804B for that item field.
                                        m_oContact.BusinessAddressCountry = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S8097":
                                    {
                                        m_oContact.BusinessAddressCity = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S804C":
                                    {
                                        m_oContact.BusinessAddressCity = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a2a":
                                    {
                                        m_oContact.BusinessAddressPostalCode = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S804D":
                                    {
                                        m_oContact.BusinessAddressPostalCode = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S809e":
                                    {
                                        m_oContact.BusinessAddressPostalCode = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S80a5":
                                    {
                                        m_oContact.BusinessAddressState = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S804E":
                                    {
                                        m_oContact.BusinessAddressState = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S80a6":
                                case "S3a29":
                                    {
                                        // S80a6 and S3a29 share one street assignment; S804F also
                                        // writes the street, so enumeration order settles which
                                        // value stays.
                                        m_oContact.BusinessAddressStreet = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S804F":
                                    {
                                        m_oContact.BusinessAddressStreet = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a16":
                                    {
                                        // The cleaned company text is stored twice, as Companies
                                        // and as CompanyName, so both item fields carry the same
                                        // value.
                                        Companies = lstColVal[0].ToString();
                                        Companies = Companies.Replace("<", "");
                                        Companies = Companies.Replace(";", "");
                                        Companies = Companies.Replace("?", "");
                                        m_oContact.Companies = Companies;
                                        m_oContact.CompanyName = m_oContact.Companies;
                                        Companies = null;
                                    }
                                    break;
                                case "S3a57":
                                    {
                                        m_oContact.CompanyMainTelephoneNumber = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a18":
                                    {
                                        m_oContact.Department = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a19":
                                    {
                                        // The office goes only to this object's strOffice; no item
                                        // field is set from it.
                                        strOffice = lstColVal[0].ToString();

                                    }
                                    break;
                                case "I3a4d":
                                    {
                                        // Gender is stored as an integer; a non-numeric value
                                        // throws FormatException, caught and logged by the
                                        // per-column handler.
                                        m_oContact.Gender = int.Parse(lstColVal[0].ToString());

                                    }
                                    break;
                                case "S3a46":
                                    {
                                        m_oContact.Profession = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a17":
                                    {
                                        m_oContact.JobTitle = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a30":
                                    {
                                        // S3a30 and S3a2e both write AssistantName here, while
                                        // SetMessageTableFields_2010 maps S3a2e to
                                        // AssistantTelephoneNumber.
                                        m_oContact.AssistantName = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a2e":
                                    {
                                        m_oContact.AssistantName = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a4e":
                                    {
                                        m_oContact.ManagerName = lstColVal[0].ToString();

                                    }
                                    break;
                             
                                case "S3a21":
                                    {
                                        m_oContact.PagerNumber = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a1e":
                                    {
                                        m_oContact.CarTelephoneNumber = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a1f":
                                    {
                                        m_oContact.OtherTelephoneNumber = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a2d":
                                    {
                                        strISDN = lstColVal[0].ToString();
                                        m_oContact.ISDNNumber = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S8106":
                                    {
                                        m_oContact.InternetFreeBusyAddress = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a25":
                                    {
                                        m_oContact.HomeFaxNumber = lstColVal[0].ToString();

                                    }
                                    break;


                                case "S3a24":
                                    {
                                        m_oContact.BusinessFaxNumber = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a23":
                                    {
                                        m_oContact.OtherFaxNumber = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a51":
                                    {
                                        m_oContact.WebPage = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S81b2":
                                    {
                                        if (m_appVariables.m_intPageSize != 8192) {
                                            if ((Email1Address != null && !Email1Address.Contains("@")) || string.IsNullOrEmpty(Email1Address))
                                            {
                                                Email1Address = lstColVal[0].ToString();
                                                m_oContact.Email1Address = lstColVal[0].ToString();
                                            }
                                        }
                                    }
                                    break;
                                case "S81ae":
                                    {
                                        if (m_appVariables.m_intPageSize != 8192)
                                        {
                                            if ((Email1Address != null && !Email1Address.Contains("@")) || string.IsNullOrEmpty(Email1Address))
                                            {
                                                Email1Address = lstColVal[0].ToString();
                                                m_oContact.Email1Address = lstColVal[0].ToString();
                                            }
                                        }

                                    }
                                    break;
                                case "S81af":
                                    {
                                        if (m_appVariables.m_intPageSize != 8192)
                                        {
                                            if ((Email1Address != null && !Email1Address.Contains("@")) || string.IsNullOrEmpty(Email1Address))
                                            {
                                                Email1Address = lstColVal[0].ToString();
                                                m_oContact.Email1Address = lstColVal[0].ToString();
                                            }
                                        }

                                    }
                                    break;
                                case "S81b0":
                                    {
                                        if (m_appVariables.m_intPageSize != 8192)
                                        {
                                            if ((Email1Address != null && !Email1Address.Contains("@")) || string.IsNullOrEmpty(Email1Address))
                                            {
                                                Email1Address = lstColVal[0].ToString();
                                                m_oContact.Email1Address = lstColVal[0].ToString();
                                            }
                                        }
                                    }
                                    break;
                                case "S81b1":
                                    {
                                        // Same @ rule as the candidates above, without the
                                        // page-size limit.
                                        if ((Email1Address != null && !Email1Address.Contains("@")) || string.IsNullOrEmpty(Email1Address))
                                        {
                                            Email1Address = lstColVal[0].ToString();
                                            m_oContact.Email1Address = lstColVal[0].ToString();
                                          }

                                    }
                                    break;
                                case "S801f":
                                {
                                    // S801f replaces the first address unconditionally, and it is
                                    // applied once more after the loop, so it wins over every
                                    // other first-address key whatever the enumeration order.
                                    Email1Address = lstColVal[0].ToString();
                                        m_oContact.Email1Address = lstColVal[0].ToString();
                                }
                                break;
                                case "S8014":
                                    {
                                        // The second and third addresses follow the same @ rule,
                                        // checked against this object's Email2Address and
                                        // Email3Address.
                                        if ((Email2Address != null && !Email2Address.Contains("@")) || string.IsNullOrEmpty(Email2Address))
                                        {
                                            Email2Address = lstColVal[0].ToString();
                                            m_oContact.Email2Address = lstColVal[0].ToString();
                                        }
                                    }
                                    break;
                                case "S8013":
                                    {
                                        // S8013 feeds the first address here, while
                                        // SetMessageTableFields_2010 treats the same key as the
                                        // home address.
                                        if ((Email1Address != null && !Email1Address.Contains("@")) || string.IsNullOrEmpty(Email1Address))
                                        {
                                            Email1Address = lstColVal[0].ToString();
                                            m_oContact.Email1Address = lstColVal[0].ToString();
                                        }
                                    }
                                    break;
                                case "S8015":
                                    {
                                        if ((Email3Address != null && !Email3Address.Contains("@")) || string.IsNullOrEmpty(Email3Address))
                                        {
                                            Email3Address = lstColVal[0].ToString();
                                            m_oContact.Email3Address = lstColVal[0].ToString();
                                        }

                                    }
                                    break;
                                
                                case "S81b8":
                                    {
                                        if ((Email1Address != null && !Email1Address.Contains("@")) || string.IsNullOrEmpty(Email1Address))
                                        {
                                            Email1Address = lstColVal[0].ToString();
                                            m_oContact.Email1Address = lstColVal[0].ToString();
                                        }

                                    }
                                    break;
                                case "S81b7":
                                    {
                                        if (m_appVariables.m_intPageSize != 8192)
                                        {
                                            if ((Email2Address != null && !Email2Address.Contains("@")) || string.IsNullOrEmpty(Email2Address))
                                            {
                                                Email2Address = lstColVal[0].ToString();
                                                m_oContact.Email2Address = lstColVal[0].ToString();
                                            }
                                        }
                                    }
                                    break;
                                case "S81b5":
                                    {
                                        if ((Email2Address != null && !Email2Address.Contains("@")) || string.IsNullOrEmpty(Email2Address))
                                        {
                                            Email2Address = lstColVal[0].ToString();
                                            m_oContact.Email2Address = lstColVal[0].ToString();
                                        }

                                    }
                                    break;
                                case "S81b6":
                                    {
                                        if ((Email2Address != null && !Email2Address.Contains("@")) || string.IsNullOrEmpty(Email2Address))
                                        {
                                            Email2Address = lstColVal[0].ToString();
                                            m_oContact.Email2Address = lstColVal[0].ToString();
                                        }

                                    }
                                    break;
                                case "S8011":
                                    {
                                        if ((Email2Address != null && !Email2Address.Contains("@")) || string.IsNullOrEmpty(Email2Address))
                                        {
                                            Email2Address = lstColVal[0].ToString();
                                            m_oContact.Email2Address = lstColVal[0].ToString();
                                        }

                                    }
                                    break;
                                case "S81bc":
                                    {
                                        if ((Email3Address != null && !Email3Address.Contains("@")) || string.IsNullOrEmpty(Email3Address))
                                        {
                                            Email3Address = lstColVal[0].ToString();
                                            m_oContact.Email3Address = lstColVal[0].ToString();
                                        }

                                    }
                                    break;
                                case "S81ba":
                                    {
                                        if ((Email3Address != null && !Email3Address.Contains("@")) || string.IsNullOrEmpty(Email3Address))
                                        {
                                            Email3Address = lstColVal[0].ToString();
                                            m_oContact.Email3Address = lstColVal[0].ToString();
                                        }

                                    }
                                    break;
                                case "S81bb":
                                    {
                                        if ((Email3Address != null && !Email3Address.Contains("@")) || string.IsNullOrEmpty(Email3Address))
                                        {
                                            Email3Address = lstColVal[0].ToString();
                                            m_oContact.Email3Address = lstColVal[0].ToString();
                                        }

                                    }
                                    break;
                                case "S8012":
                                    {
                                        // For S8012, S802c, S802d and S802e the @ test applies
                                        // only on 8192-byte pages; on other page sizes a value is
                                        // taken only while the slot is null or empty. A stored abc
                                        // is therefore replaced on an 8192-byte page and kept
                                        // elsewhere.
                                        if ((m_appVariables.m_intPageSize == 8192 && Email3Address != null && !Email3Address.Contains("@")) || string.IsNullOrEmpty(Email3Address))
                                        {
                                            Email3Address = lstColVal[0].ToString();
                                            m_oContact.Email3Address = lstColVal[0].ToString();
                                        }

                                    }
                                    break;
                                case "S802c":
                                    {
                                        if ((m_appVariables.m_intPageSize == 8192 && Email1Address != null && !Email1Address.Contains("@")) || string.IsNullOrEmpty(Email1Address))
                                        {
                                            Email1Address = lstColVal[0].ToString();
                                            m_oContact.Email1Address = lstColVal[0].ToString();
                                        }
                                    }
                                    break;
                                case "S802d":
                                    {
                                        if ((m_appVariables.m_intPageSize == 8192 && Email2Address != null && !Email2Address.Contains("@")) || string.IsNullOrEmpty(Email2Address))
                                        {
                                            Email2Address = lstColVal[0].ToString();
                                            m_oContact.Email2Address = lstColVal[0].ToString();
                                        }
                                    }
                                    break;
                                case "S802e":
                                    {
                                        if ((m_appVariables.m_intPageSize == 8192 && Email3Address != null && !Email3Address.Contains("@")) || string.IsNullOrEmpty(Email3Address))
                                        {
                                            Email3Address = lstColVal[0].ToString();
                                            m_oContact.Email3Address = lstColVal[0].ToString();
                                        }
                                    }
                                    break;
                                case "S81b4":
                                    {
                                        // The display names for the second and third addresses are
                                        // copied as they are, with no @ test.
                                        m_oContact.Email2DisplayName = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S81b9":
                                    {
                                        m_oContact.Email3DisplayName = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S8022":
                                    {
                                        // S8022 and S8276 both write IMAddress, so the one
                                        // enumerated later wins.
                                        m_oContact.IMAddress = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S8276":
                                    {
                                        m_oContact.IMAddress = lstColVal[0].ToString();

                                    }
                                    break;
                                //Added Parsing For Folder Id
                                case "Q6748":
                                    {
                                        // The folder ID becomes the key AddItemToGlobalHash uses
                                        // to find or create this folder's DataTable.
                                        strFolderId = lstColVal[0].ToString();

                                    }
                                    break;
                                //Added Parsing For Contact Id
                                case "N67b0":
                                    {
                                        // Copied into the folder row by SetDatatableValues.
                                        strContactId = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S1a":
                                    {
                                        // The message class is kept twice, in this object's
                                        // strType for the Type column and in the item's
                                        // MessageClass.
                                        strType = lstColVal[0].ToString();
                                        m_oContact.MessageClass = lstColVal[0].ToString();

                                    }
                                    break;
                                case "T39":
                                    {
                                        try
                                        {
                                            // The value is a Windows file time;
                                            // DateTime.FromFileTime turns it into local time, and
                                            // ToString formats it with the current culture, so the
                                            // same record gives different Date text on differently
                                            // configured machines. Non-numeric text throws
                                            // FormatException and negative or out-of-range values
                                            // ArgumentOutOfRangeException, both logged at Info
                                            // level, and strDate keeps its earlier value.
                                            Int64 inFileTime = Convert.ToInt64(lstColVal[0].ToString());
                                            DateTime dt = DateTime.FromFileTime(inFileTime);
                                            strDate = dt.ToString();
                                        }
                                        catch (Exception e)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(e.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(e.StackTrace);
                                        }
                                    }
                                    break;
                                case "T3008":
                                    {
                                        try
                                        {
                                            // Birthday comes from T3008 only on 4096-byte pages,
                                            // while T3a42 sets it on any page; with both present
                                            // on such a page the key enumerated later wins.
                                            if (m_appVariables.m_intPageSize == 4096)
                                            {
                                                Int64 inFileTime = Convert.ToInt64(lstColVal[0].ToString());
                                                m_oContact.Birthday = DateTime.FromFileTime(inFileTime);
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(e.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(e.StackTrace);
                                        }
                                    }
                                    break;
                                case "T3a42":
                                    {
                                        try
                                        {
                                            // An unreadable file time is logged at Info level and
                                            // leaves the item's birthday as it was.
                                            Int64 inFileTime = Convert.ToInt64(lstColVal[0].ToString());
                                            m_oContact.Birthday = DateTime.FromFileTime(inFileTime);

                                        }
                                        catch (Exception e)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(e.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(e.StackTrace);
                                        }
                                    }
                                    break;
                                case "S3a2c"://Telex Number for 2003
                                    {
                                        m_oContact.TelexNumber = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a02":
                                    {
                                        m_oContact.CallbackTelephoneNumber = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a4b":
                                    {
                                        m_oContact.TTYTDDTelephoneNumber = lstColVal[0].ToString();
                                    }
                                    break;
                                case "T3a41":
                                    {
                                        try
                                        {
                                            // Same conversion as the birthday keys; an unreadable
                                            // time leaves the anniversary unchanged.
                                            Int64 inFileTime = Convert.ToInt64(lstColVal[0].ToString());
                                            m_oContact.Anniversary = DateTime.FromFileTime(inFileTime);

                                        }
                                        catch (Exception e)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(e.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(e.StackTrace);
                                        }
                                    }
                                    break;
                                //Parsing Attachments
                                case "N67b3":
                                    {


                                        ArrayList lstTemp = null;
                                        string strData = null;
                                        string[] strAttachmentIDs = null;
                                        TORTEZA.SysMessagingItems.Attachment objAttachment = null;
                                        try
                                        {
                                            // Reads the attachment-ID column straight from the
                                            // dictionary; binary values become an uppercase hex
                                            // string without dashes, and other values arrive
                                            // already passed through Validate.
                                            lstTemp = (ArrayList)p_dictColVal["N67b3"];
                                            if (lstTemp[0] != null)
                                            {
                                                if (lstTemp[0].GetType().ToString().ToLower().Equals("system.byte[]"))
                                                    strData = System.BitConverter.ToString(((byte[])lstTemp[0])).Replace("-", "");
                                                else
                                                    strData = lstTemp[0].ToString();
                                                strAttachmentIDs = null;
                                                // GetAttachmentIds splits that text into IDs; a
                                                // false result or a null array leaves the item's
                                                // Attachments as it was.
                                                if (EdbAttachment.GetAttachmentIds(strData, out strAttachmentIDs))
                                                {
                                                    if (strAttachmentIDs != null)
                                                    {
                                                        // Both lists start empty here, and each kept
                                                        // attachment is added to both, so position n in
                                                        // Attachments matches position n in
                                                        // m_attachOffsetList.
                                                        m_attachOffsetList = new ArrayList();
                                                        m_oContact.Attachments = new ArrayList();
                                                        for (int j = 0; j < strAttachmentIDs.Length; j++)
                                                        {
                                                            objAttachment = null;
                                                            // GetAttachment looks up one attachment by ID in the
                                                            // table named by p_strTableName and reports it
                                                            // through the out parameter; a null result is only
                                                            // logged at Info level.
                                                            EdbAttachment.GetAttachment(strAttachmentIDs[j], false, p_strTableName, out objAttachment, m_appVariables);
                                                            if (objAttachment != null)
                                                            {
                                                                bool blIsBlank = false;
                                                                // An attachment with no bytes, no file name, no
                                                                // extension, zero size and not embedded counts as
                                                                // blank and is dropped; any one of those set keeps
                                                                // it.
                                                                if (objAttachment.AsArray == null && string.IsNullOrEmpty(objAttachment.FileName) &&
                                                                    string.IsNullOrEmpty(objAttachment.Extension) && objAttachment.FileSize == 0 &&
                                                                    !objAttachment.IsEmbeded)
                                                                    blIsBlank = true;
                                                                if (!blIsBlank)
                                                                {
                                                                    // The ID object carries only the attachment ID, as
                                                                    // its last argument; the other four parts are empty
                                                                    // strings.
                                                                    objAttachment.Attachment_ID = new TORTEZA.SysMessagingItems.AttachmentID("", "", "", "", strAttachmentIDs[j]);
                                                                    m_oContact.Attachments.Add(objAttachment);
                                                                    // The offset records the table name, the attachment
                                                                    // ID, this record's m_messageID and the file name of
                                                                    // the attachment just kept.
                                                                    EdbEngine.AttachmentOffset objAttachemntOffset = new EdbEngine.AttachmentOffset(p_strTableName, strAttachmentIDs[j], m_messageID, objAttachment.FileName);
                                                                    m_attachOffsetList.Add(objAttachemntOffset);
                                                                }
                                                            }
                                                            else
                                                                EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                        catch (Exception e)
                                        {
                                        }
                                        finally
                                        {
                                            // An exception in the block above is dropped without
                                            // logging, so the lists keep the attachments added
                                            // before it.
                                            lstTemp = null;
                                            strData = null;
                                            strAttachmentIDs = null;
                                            objAttachment = null;
                                        }

                                    }
                                    break;
                                case "N1013":
                                    {
                                        try
                                        {
                                            string strTemp = "";
                                            objContact = new EdbContact(m_appVariables);

                                            ArrayList lstTemp = null;
                                            lstTemp = (ArrayList)p_dictColVal["N1013"];
                                            if (lstTemp[0] != null)
                                            {
                                                if (lstColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    
                                                    // Decoded as UTF-8.
                                                    // A body containing "</html>" is treated as HTML;
                                                    // anything else goes to plain Body.
                                                    strHtmlBody = new System.Text.UTF8Encoding().GetString((byte[])lstTemp[0]);
                                                }
                                                else
                                                    strHtmlBody = lstTemp[0].ToString();
                                                // The </html> test is case-sensitive, so a body
                                                // ending in </HTML> goes to Body; string values
                                                // reaching this point have already lost their CR and
                                                // LF characters to Validate.
                                                if (strHtmlBody.Contains("</html>"))
                                                    m_oContact.HTMLBody = strHtmlBody;
                                                else
                                                    m_oContact.Body = strHtmlBody;

                                                strHtmlBody = null;

                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    break;
                                case "S1000":
                                    {
                                        try
                                        {
                                            ArrayList lstTemp = null;
                                            lstTemp = (ArrayList)p_dictColVal["S1000"];
                                            if (lstTemp[0] != null)
                                            {
                                                if (lstColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    // Binary values are decoded as ASCII, so bytes above
                                                    // 0x7F become '?'; the </html> test then sends the
                                                    // text to HTMLBody or Body as for N1013.
                                                    strHtmlBody = new System.Text.ASCIIEncoding().GetString((byte[])lstTemp[0]);
                                                }
                                                else
                                                    strHtmlBody = lstTemp[0].ToString();
                                                if (strHtmlBody.Contains("</html>"))
                                                    m_oContact.HTMLBody = strHtmlBody;
                                                else
                                                    m_oContact.Body = strHtmlBody;
                                               
                                                strHtmlBody = null;

                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    break;
                                case "N827b":
                                    {
                                        try
                                        {
                                            ArrayList lstTemp = null;
                                            lstTemp = (ArrayList)p_dictColVal["N827b"];
                                            if (lstTemp[0] != null)
                                            {
                                                byte[] btData = null;
                                                try
                                                {
                                                    // Binary values are used directly; other values are
                                                    // read as hex text and converted back to bytes, then
                                                    // decoded as ASCII.
                                                    if (lstColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                    {
                                                        btData = (byte[])lstColVal[0];
                                                    }
                                                    else
                                                        btData = m_appVariables.m_objHelper.HexStringToByteArray(lstTemp[0].ToString());

                                                    if (btData != null)
                                                        strHtmlBody = new System.Text.ASCIIEncoding().GetString(btData);

                                                    if (strHtmlBody.Contains("</html>"))
                                                        m_oContact.HTMLBody = strHtmlBody;
                                                    else
                                                        m_oContact.Body = strHtmlBody;
                                                    strHtmlBody = null;

                                                }
                                                catch (Exception e)
                                                {
                                                    e.ToString();
                                                }
                                                btData = null;

                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    break;
                                case "N1009":
                                    {
                                        try
                                        {
                                            ArrayList lstTemp = null;
                                            lstTemp = (ArrayList)p_dictColVal["N1009"];
                                            if (lstTemp[0] != null)
                                            {

                                                try
                                                {
                                                    byte[] btData = null;
                                                    string strRtf = null;
                                                    if (lstColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                    {
                                                        btData = (byte[])lstTemp[0] ;
                                                    }
                                                    else
                                                        btData = m_appVariables.m_objHelper.HexStringToByteArray(lstTemp[0].ToString());
                                                    // The helper's LzfuDecoderVersion2 decodes the
                                                    // bytes; only on a true result does its text become
                                                    // the item's RTFBody, otherwise RTFBody is left as
                                                    // it was.
                                                    if (btData != null && m_appVariables.m_objHelper.LzfuDecoderVersion2(btData, out strRtf))
                                                    {
                                                        m_oContact.RTFBody = strRtf;
                                                    }
                                                    strRtf = null;
                                                }
                                                catch (Exception e)
                                                {
                                                    e.ToString();
                                                }

                                            }
                                        }
                                        catch
                                        {
                                        }

                                    }
                                    break;


                                // Keys with no case here are skipped without any log entry.
                                default:
                                    break;
                            }

                        }
                    }
                    catch (Exception e)
                    {
                        // An error in one column is logged at Error level and the loop continues
                        // with the next key.
                        EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
                    }

                }


                if (m_appVariables.m_intPageSize == 8192 && !m_appVariables.isPublicFolderScan)
                {
                    lstColVal = null;
                    if (null == BusinessAddressPostOfficeBox && "" == BusinessAddressPostOfficeBox && p_dictColVal.TryGetValue("S80c7", out lstColVal))
                    {
                        m_oContact.BusinessAddressPostOfficeBox = lstColVal[0].ToString();
                    }
                  
                    if (null == BusinessAddressPostalCode && "" == BusinessAddressPostalCode && p_dictColVal.TryGetValue("S80c6", out lstColVal))
                    {
                        m_oContact.BusinessAddressPostalCode = lstColVal[0].ToString();
                    }
                   
                    if (null == strBusinessAddressState && "" == strBusinessAddressState && p_dictColVal.TryGetValue("S80cd", out lstColVal))
                    {
                        m_oContact.BusinessAddressState = lstColVal[0].ToString();
                    }
                }
                // On 8192-byte pages during a public-folder scan, four extra columns act as
                // fallbacks for business city, postal code, PO box and state. Each check reads
                // this object's own property, not the item's, and a key whose list is empty is
                // skipped by the Count test instead of throwing.
                if (m_appVariables.m_intPageSize == 8192 && m_appVariables.isPublicFolderScan)
                {
                    lstColVal = new ArrayList();
                    if ((null == strBusinessAddressCity || "" == strBusinessAddressCity ) && p_dictColVal.TryGetValue("S80db", out lstColVal))
                    {
                        if (0 == lstColVal.Count)
                        {
                            //Nothing
                        }
                        else
                        {
                            m_oContact.BusinessAddressCity = lstColVal[0].ToString();
                        }
                    }

                    if ((null == BusinessAddressPostalCode || "" == BusinessAddressPostalCode) && p_dictColVal.TryGetValue("S80e1", out lstColVal))
                    {
                        if (0 == lstColVal.Count)
                        {
                            //Nothing
                        }
                        else
                        {
                            m_oContact.BusinessAddressPostalCode = lstColVal[0].ToString();
                        }
                    }

                    if ((null == BusinessAddressPostOfficeBox || "" == BusinessAddressPostOfficeBox) && p_dictColVal.TryGetValue("S80e2", out lstColVal))
                    {
                        if (0 == lstColVal.Count)
                        {
                            //Nothing
                        }
                        else
                        {
                            m_oContact.BusinessAddressPostOfficeBox = lstColVal[0].ToString();
                        }
                    }
                    if ((null == strBusinessAddressState || "" == strBusinessAddressState) && p_dictColVal.TryGetValue("S80e8", out lstColVal))
                    {
                        if (0 == lstColVal.Count)
                        {
                            //Nothing
                        }
                        else
                        {
                            m_oContact.BusinessAddressState = lstColVal[0].ToString();
                        }
                    }
                }
                try
                {
                    lstColVal = null;
                    // S801f is applied again after the loop so it decides the first address
                    // wherever it fell in the enumeration; a missing key or a null value leaves
                    // the address unchanged, and any error here is swallowed.
                    if (p_dictColVal.TryGetValue("S801f", out lstColVal))
                    {
                        if (lstColVal[0] != null)
                        {
                            Email1Address = lstColVal[0].ToString();
                            m_oContact.Email1Address = lstColVal[0].ToString();
                        }
                    }
                }
                catch
                {
                }
                // When no business address column was found, one is assembled from street, city,
                // state, postal code and country, each followed by a comma, and the final comma is
                // removed: street S, city C and country N give S,C,N. With none of the parts
                // present BusinessAddress stays empty.
                if(string.IsNullOrEmpty(m_oContact.BusinessAddress))
                {
                    if(!string.IsNullOrEmpty(m_oContact.BusinessAddressStreet))
                        m_oContact.BusinessAddress = m_oContact.BusinessAddress + m_oContact.BusinessAddressStreet+",";
                    if(!string.IsNullOrEmpty(m_oContact.BusinessAddressCity))
                        m_oContact.BusinessAddress = m_oContact.BusinessAddress + m_oContact.BusinessAddressCity + ",";
                    if(!string.IsNullOrEmpty(m_oContact.BusinessAddressState))
                        m_oContact.BusinessAddress = m_oContact.BusinessAddress + m_oContact.BusinessAddressState + ",";
                    if(!string.IsNullOrEmpty(m_oContact.BusinessAddressPostalCode))
                        m_oContact.BusinessAddress = m_oContact.BusinessAddress + m_oContact.BusinessAddressPostalCode + ",";
                    if(!string.IsNullOrEmpty(m_oContact.BusinessAddressCountry))
                        m_oContact.BusinessAddress = m_oContact.BusinessAddress + m_oContact.BusinessAddressCountry + ",";
                    // Only the last comma is removed; commas inside the parts themselves stay.
                    if(!string.IsNullOrEmpty(m_oContact.BusinessAddress))
                        m_oContact.BusinessAddress = m_oContact.BusinessAddress.Remove(m_oContact.BusinessAddress.LastIndexOf(","), 1);
                }
                            
                // Reached even when some columns failed; true means the contact exists, not that
                // every field was read.
                blRetVal = true;
            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }



            return blRetVal;
        }

        /// <summary>
        /// Sets the properties of a Dist List item from the passed object.
        /// </summary>
        /// <param name="p_dictColVal">A Dictionary object containing the objects required to parse a DistList.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void SetDistListProps(Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // A null dictionary skips the column loop; the members copy at the end still runs.
            if (p_dictColVal != null)
            {

                ArrayList lstColVal;
                foreach (string strColMap in p_dictColVal.Keys)
                {
                    lstColVal = (ArrayList)p_dictColVal[strColMap];
                    try
                    {
                        // Values go through the same Validate step as in the contact path, so
                        // string values in the caller's lists are cleaned in place.
                        if (lstColVal != null && lstColVal[0] != null)
                        {
                            if (lstColVal[0].GetType().ToString().ToLower() != "system.byte[]")
                            {
                                //Validating all the Columns.
                                if (lstColVal[0] != null)
                                    if (null != lstColVal[0])
                                        lstColVal[0] = Validate(lstColVal[0].ToString());
                            }
                            switch (strColMap)
                            {
                                case "S1035":
                                    {
                                        string strDLName = lstColVal[0].ToString();
                                    }
                                    break;
                                // Seven member keys all parse into m_strDistItems; each call
                                // replaces the list, so with several present the one enumerated
                                // last supplies the members.
                                case "MN81ac":
                                case "MN81a7":
                                    {
                                        string strData = lstColVal[0].ToString();
                                        byte[] btData = m_appVariables.m_objHelper.HexStringToByteArray(strData);
                                        ParseDistListMembers(ref btData, out m_strDistItems);
                                    }
                                    break;
                                case "MN81cb":
                                    {
                                        string strData = lstColVal[0].ToString();
                                        byte[] btData = m_appVariables.m_objHelper.HexStringToByteArray(strData);
                                        ParseDistListMembers(ref btData, out m_strDistItems);
                                    }
                                    break;
                                case "MN811c":
                                case "MN810a":
                                case "MN810b":
                                    {
                                        string strData = lstColVal[0].ToString();
                                        byte[] btData = m_appVariables.m_objHelper.HexStringToByteArray(strData);
                                        ParseDistListMembers(ref btData, out m_strDistItems);
                                    }
                                    break;
                                case "MN80f4":
                                    {
                                        string strData = lstColVal[0].ToString();
                                        byte[] btData = m_appVariables.m_objHelper.HexStringToByteArray(strData);
                                        ParseDistListMembers(ref btData, out m_strDistItems);
                                    }
                                    break;
                                case "S3001":
                                    {

                                        // S3001, S81c5 and S70 each fill DLName only while it is
                                        // empty, so the first non-empty one enumerated wins; S3001
                                        // also sets Subject every time it is seen.
                                        if (string.IsNullOrEmpty(m_oDistList.DLName))
                                            m_oDistList.DLName = lstColVal[0].ToString();
                                        m_oDistList.Subject = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S81c5":
                                    {
                                        if (string.IsNullOrEmpty(m_oDistList.DLName))
                                            m_oDistList.DLName = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S70":
                                    {
                                        if (string.IsNullOrEmpty(m_oDistList.DLName))
                                            m_oDistList.DLName = lstColVal[0].ToString();
                                    }
                                    break;
                                case "L26":
                                    {
                                        try
                                        {
                                            // As in the contact path, the importance stored is the
                                            // column value plus one, and a bad value is logged at
                                            // Info level.
                                            m_oDistList.Importance = int.Parse(lstColVal[0].ToString());
                                            m_oDistList.Importance = m_oDistList.Importance + 1;
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                        finally
                                        {
                                        }

                                    }
                                    break;
                                case "L3fde":
                                    {
                                        // An unparsable code page throws here and is logged by the
                                        // per-column catch.
                                        m_oDistList.InternetCodepage = int.Parse(lstColVal[0].ToString());

                                    }
                                    break;
                                case "S814a":
                                    {
                                        // S814a and S8125 share Mileage, and S808b and S800b share
                                        // BillingInformation, so the later key of each pair wins.
                                        m_oDistList.Mileage = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a0d":
                                    {
                                        m_oDistList.Location = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S8125":
                                    {
                                        m_oDistList.Mileage = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S808b":
                                    {
                                        m_oDistList.BillingInformation = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S800b":
                                    {
                                        m_oDistList.BillingInformation = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a45":
                                    {
                                        m_oDistList.Title = lstColVal[0].ToString();

                                    }
                                    break;



                                case "S3a16":
                                    {
                                        // Cleaned like the contact company text but stored only in
                                        // Companies; list items get no CompanyName here.
                                        Companies = lstColVal[0].ToString();
                                        Companies = Companies.Replace("<", "");
                                        Companies = Companies.Replace(";", "");
                                        Companies = Companies.Replace("?", "");
                                        m_oDistList.Companies = Companies;
                                        Companies = null;

                                    }
                                    break;

                                case "S3a18":
                                    {
                                        m_oDistList.Department = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a19":
                                    {
                                        // The office goes only to this object's strOffice.
                                        strOffice = lstColVal[0].ToString();

                                    }
                                    break;

                                case "S8022":
                                    {
                                        m_oDistList.IMAddress = lstColVal[0].ToString();

                                    }
                                    break;
                                //Added Parsing For Folder Id
                                case "Q6748":
                                    {
                                        // The folder ID is kept on this object for
                                        // AddItemToGlobalHash, as in the contact path.
                                        strFolderId = lstColVal[0].ToString();

                                    }
                                    break;
                                //Added Parsing For Contact Id
                                case "N67b0":
                                    {
                                        strContactId = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S1a":
                                    {
                                        strType = lstColVal[0].ToString();
                                        m_oDistList.MessageClass = lstColVal[0].ToString();

                                    }
                                    break;
                                case "T39":
                                    {
                                        try
                                        {
                                            // Same file-time conversion as in the contact path;
                                            // failures are logged at Info level and strDate keeps
                                            // its earlier value.
                                            Int64 inFileTime = Convert.ToInt64(lstColVal[0].ToString());
                                            DateTime dt = DateTime.FromFileTime(inFileTime);
                                            strDate = dt.ToString();
                                        }
                                        catch (Exception e)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(e.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(e.StackTrace);
                                        }
                                    }
                                    break;
                                //Parsing Attachments
                                case "N67b3":
                                    {


                                        // Same attachment handling as the contact path, writing
                                        // into m_oDistList.Attachments and m_attachOffsetList side
                                        // by side.
                                        ArrayList lstTemp = null;
                                        string strData = null;
                                        string[] strAttachmentIDs = null;
                                        TORTEZA.SysMessagingItems.Attachment objAttachment = null;
                                        try
                                        {
                                            lstTemp = (ArrayList)p_dictColVal["N67b3"];
                                            if (lstTemp[0] != null)
                                            {
                                                if (lstTemp[0].GetType().ToString().ToLower().Equals("system.byte[]"))
                                                    strData = System.BitConverter.ToString(((byte[])lstTemp[0])).Replace("-", "");
                                                else
                                                    strData = lstTemp[0].ToString();
                                                strAttachmentIDs = null;
                                                if (EdbAttachment.GetAttachmentIds(strData, out strAttachmentIDs))
                                                {
                                                    if (strAttachmentIDs != null)
                                                    {
                                                        m_attachOffsetList = new ArrayList();
                                                        m_oDistList.Attachments = new ArrayList();
                                                        for (int j = 0; j < strAttachmentIDs.Length; j++)
                                                        {
                                                            objAttachment = null;
                                                            EdbAttachment.GetAttachment(strAttachmentIDs[j], false, p_strTableName, out objAttachment, m_appVariables);
                                                            if (objAttachment != null)
                                                            {
                                                                bool blIsBlank = false;
                                                                if (objAttachment.AsArray == null && string.IsNullOrEmpty(objAttachment.FileName) &&
                                                                    string.IsNullOrEmpty(objAttachment.Extension) && objAttachment.FileSize == 0 &&
                                                                    !objAttachment.IsEmbeded)
                                                                    blIsBlank = true;

                                                                if (!blIsBlank)
                                                                {
                                                                    objAttachment.Attachment_ID = new TORTEZA.SysMessagingItems.AttachmentID("", "", "", "", strAttachmentIDs[j]);
                                                                    m_oDistList.Attachments.Add(objAttachment);
                                                                    EdbEngine.AttachmentOffset objAttachemntOffset = new EdbEngine.AttachmentOffset(p_strTableName, strAttachmentIDs[j], m_messageID, objAttachment.FileName);
                                                                    m_attachOffsetList.Add(objAttachemntOffset);
                                                                }
                                                            }
                                                            else
                                                                EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                        catch (Exception e)
                                        {
                                        }
                                        finally
                                        {
                                            lstTemp = null;
                                            strData = null;
                                            strAttachmentIDs = null;
                                            objAttachment = null;
                                        }

                                    }
                                    break;
                                case "N1013":
                                    {
                                        try
                                        {
                                            string strTemp = "";

                                            ArrayList lstTemp = null;
                                            lstTemp = (ArrayList)p_dictColVal["N1013"];
                                            if (lstTemp[0] != null)
                                            {
                                                // List bodies skip the </html> test: whatever the
                                                // decoding gives becomes HTMLBody.
                                                if (lstColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    strHtmlBody = new System.Text.UTF8Encoding().GetString((byte[])lstTemp[0]);
                                                }
                                                else
                                                    strHtmlBody = lstTemp[0].ToString();

                                                m_oDistList.HTMLBody = strHtmlBody;
                                                strHtmlBody = null;

                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    break;
                                case "S1000":
                                    {
                                        try
                                        {
                                            ArrayList lstTemp = null;
                                            lstTemp = (ArrayList)p_dictColVal["S1000"];
                                            if (lstTemp[0] != null)
                                            {
                                                // Binary values are decoded as ASCII, turning bytes
                                                // above 0x7F into '?', and stored as HTMLBody;
                                                // string values are stored as they are.
                                                if (lstColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    m_oDistList.HTMLBody = new System.Text.ASCIIEncoding().GetString((byte[])lstTemp[0]);
                                                }
                                                else
                                                    m_oDistList.HTMLBody = lstTemp[0].ToString();

                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    break;
                                case "N827b":
                                    {
                                        try
                                        {
                                            ArrayList lstTemp = null;
                                            lstTemp = (ArrayList)p_dictColVal["N827b"];
                                            if (lstTemp[0] != null)
                                            {
                                                byte[] btData = null;
                                                try
                                                {
                                                    // Unlike the contact path, strHtmlBody is not reset
                                                    // after the copy, so the decoded text stays on this
                                                    // object.
                                                    if (lstColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                    {
                                                        btData = (byte[])lstColVal[0];
                                                    }
                                                    else
                                                        btData = m_appVariables.m_objHelper.HexStringToByteArray(lstTemp[0].ToString());
                                                    if (btData != null)
                                                        strHtmlBody = new System.Text.ASCIIEncoding().GetString(btData);
                                                    m_oDistList.HTMLBody = strHtmlBody;
                                                }
                                                catch (Exception e)
                                                {
                                                    e.ToString();
                                                }
                                                btData = null;

                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    break;

                                case "N1009":
                                    {
                                        try
                                        {
                                            ArrayList lstTemp = null;
                                            lstTemp = (ArrayList)p_dictColVal["N1009"];
                                            if (lstTemp[0] != null)
                                            {

                                                try
                                                {
                                                    byte[] btData = null;
                                                    string strRtf = null;
                                                    if (lstColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                    {
                                                        btData = (byte[])lstTemp[0];
                                                    }
                                                    else
                                                        btData = m_appVariables.m_objHelper.HexStringToByteArray(lstTemp[0].ToString());
                                                    // RTFBody is set only when LzfuDecoderVersion2
                                                    // reports success; otherwise the list's RTFBody is
                                                    // left unchanged.
                                                    if (btData != null && m_appVariables.m_objHelper.LzfuDecoderVersion2(btData, out strRtf))
                                                        m_oDistList.RTFBody = strRtf;
                                                    strRtf = null;
                                                }
                                                catch (Exception e)
                                                {
                                                    e.ToString();
                                                }

                                            }
                                        }
                                        catch
                                        {
                                        }

                                    }
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
                    }

                }

            }
            // Members are attached once after the loop, from whichever member key was parsed last;
            // with no member key, Members is left as the item has it.
            if (m_oDistList != null)
            {
                if (m_strDistItems != null)
                {
                    m_oDistList.Members = m_strDistItems;
                }
            }
           
        }
       
        /// <summary>
        /// This method identifys contact items from Outlook 2010 mailbox and parses it into the contact item and DistList
        /// item respectively.
        /// </summary>
        /// <param name="p_dictColVal">A Dictionary object containing raw data extracted from the record-set of a Contact.</param>
        /// <param name="p_strTableName">The short term of the file path of the source file.</param>
        /// <param name="p_classType">An IPMClassType enum identifying whether the object is a contact or DistList.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool SetMessageTableFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName, 
            SysMessagingItems.IPMClassType p_classType)
        {
            // Works like SetMessageTableFields with its own key map: MN811c or MN80f4 decide the
            // list path, many address cases only fill a field while it is empty, and there is no
            // after-loop fallback, no S801f re-application and no business address assembly.
            // Returns true once the contact loop completes or the list path runs.
            bool blRetVal = false;
            EdbContact objContact = null;

            // Logged at Error level on every call, so each record parsed this way adds a line to
            // the error log.
            EdbEngine.ObjectHolder.m_objLogFile.Error("In SetMessageTableFields_2010");
            ArrayList lstColVal;

            try
            {
                // MN811c is preferred over MN80f4; as in SetMessageTableFields, a null first value
                // on the preferred key sends the record down the contact path.
                if (p_dictColVal != null && ((p_dictColVal.ContainsKey("MN811c"))/*DistList Member */
                    || p_dictColVal.ContainsKey("MN80f4")))
                {

                    // if null or no ids avialbe then donot make Distlist object
                    ArrayList lstDlColVal = null;
                    if (p_dictColVal.ContainsKey("MN811c"))
                        lstDlColVal = p_dictColVal["MN811c"];
                    else if (p_dictColVal.ContainsKey("MN80f4"))
                        lstDlColVal = p_dictColVal["MN80f4"];
                    if (lstDlColVal!=null && lstDlColVal[0] != null) 
                    {
                        m_oDistList = new SysMessagingItems.DistListItem();
                        m_oDistList.m_objIPMClassType = SysMessagingItems.IPMClassType.eDISTLIST;
                        SetDistListProps(p_dictColVal, ref p_strTableName);
                        return true;
                    }
                    else
                        m_oContact = new SysMessagingItems.ContactItem();

                }
                else
                {

                    if (p_classType == SysMessagingItems.IPMClassType.eDISTLIST)
                    {
                        m_oDistList = new SysMessagingItems.DistListItem();
                        m_oDistList.m_objIPMClassType = SysMessagingItems.IPMClassType.eDISTLIST;
                        SetDistListProps(p_dictColVal, ref p_strTableName);
                        return true;
                    }
                    else
                        m_oContact = new SysMessagingItems.ContactItem();
                }
                m_oContact.m_objIPMClassType = SysMessagingItems.IPMClassType.eCONTACT;
                foreach (string strColMap in p_dictColVal.Keys)
                {
                    lstColVal = (ArrayList)p_dictColVal[strColMap];
                    try
                    {
                        // Only non-null first values are validated and dispatched, and binary
                        // values skip Validate.
                        if (lstColVal != null && lstColVal[0] != null)
                            if (lstColVal[0].GetType().ToString().ToLower() != "system.byte[]")
                            {
                                //Validating all the Columns.
                                if (lstColVal[0] != null)
                                    if (null != lstColVal[0])
                                        lstColVal[0] = Validate(lstColVal[0].ToString());
                            }
                        if (lstColVal != null && lstColVal[0] != null)
                        {

                            switch (strColMap)
                            {
                                case "MN811c":
                                    {
                                        // Dist List Members
                                        string strData = lstColVal[0].ToString();
                                        // Members parsed on the contact path stay in
                                        // m_strDistItems and are not attached to the contact.
                                        byte[] btData = m_appVariables.m_objHelper.HexStringToByteArray(strData);
                                        ParseDistListMembers(ref btData, out m_strDistItems);
                                     }
                                    break;
                                case "MN80f4":
                                    {
                                        // Dist List Members
                                        string strData = lstColVal[0].ToString();
                                        byte[] btData = m_appVariables.m_objHelper.HexStringToByteArray(strData);
                                        ParseDistListMembers(ref btData, out m_strDistItems);
                                    }
                                    break;
                                case "S800a":
                                    {
                                        // S800a is the home address in this method regardless of
                                        // page size.
                                        m_oContact.HomeAddress = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S8013":
                                    {
                                        // S8013 is the home address only during a public-folder
                                        // scan and is ignored otherwise.
                                        if (m_appVariables.isPublicFolderScan)
                                            m_oContact.HomeAddress = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S8037":
                                case "S8028":
                                    {
                                        // S8037 and S8028 overwrite the first address outright and
                                        // also set this object's Email1Address, which the S8017
                                        // check further down reads.
                                        Email1Address = lstColVal[0].ToString();
                                        m_oContact.Email1Address = lstColVal[0].ToString();
                                    }
                                    break;
                                case "I3a4d":
                                    {
                                        try
                                        {
                                            // Parse failures for gender are swallowed here without
                                            // logging.
                                            m_oContact.Gender = int.Parse(lstColVal[0].ToString());
                                        }
                                        catch (Exception ex)
                                        {
                                        }
                                    }
                                    break;
                                case "S3a0c":
                                    {
                                        // The language text is stored as read after Validate.
                                        m_oContact.Language = lstColVal[0].ToString();

                                    }
                                    break;

                                case "S802b":
                                    {
                                        m_oContact.Email1DisplayName = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S800e":
                                    {
                                        // Sets only the item's first address; this object's
                                        // Email1Address is left alone.
                                        m_oContact.Email1Address = lstColVal[0].ToString();
                                    }
                                    break;
                                case "MS3a58":
                                    {
                                        MemoryStream mStrm = null;
                                        BinaryReader bReader = null;
                                        byte[] btData = null;

                                        try
                                        {

                                            // Same children decoding as in SetMessageTableFields,
                                            // with the same swallowed failures.
                                            Children = lstColVal[0].ToString();
                                            btData = Encoding.UTF8.GetBytes(Children);
                                            int i = 0;
                                            int iCount = BitConverter.ToString(btData).Replace("-", "").IndexOf("1A", StringComparison.OrdinalIgnoreCase) / 2;
                                            if (iCount == -1 || iCount == 0)
                                            {
                                                break;
                                            }
                                            mStrm = new MemoryStream(btData);
                                            bReader = new BinaryReader(mStrm);
                                            bReader.BaseStream.Position = iCount + 1;
                                            Children = "";
                                            int iMacLen = 0;
                                            int iPrevLen = 0;
                                            for (i = 0; i < iCount; i++)
                                            {
                                                if (i != 0)
                                                {
                                                    iMacLen = int.Parse(btData[i].ToString("x"));
                                                    iMacLen = iMacLen - iPrevLen;
                                                }
                                                else
                                                {
                                                    iMacLen = int.Parse(btData[i].ToString("x")) - 1;
                                                }
                                                Children = Children + Encoding.UTF8.GetString(bReader.ReadBytes(iMacLen));
                                                Children = Children + ",";
                                                iPrevLen = iMacLen;
                                            }
                                            int iLen = (int)bReader.BaseStream.Position;
                                            Children = Children + Encoding.UTF8.GetString(bReader.ReadBytes(btData.Length - iLen));
                                            m_oContact.Children = Children;
                                        }
                                        catch (Exception e)
                                        {
                                        }

                                    }
                                    break;
                                case "N1009":
                                    {
                                        ArrayList lstTemp = null;
                                        byte[] btData = null;
                                        string strRtf = null;
                                        try
                                        {
                                            lstTemp = (ArrayList)p_dictColVal["N1009"];
                                            if (lstTemp[0] != null)
                                            {

                                                if (lstColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    btData = (byte[])lstTemp[0];
                                                }
                                                else
                                                    btData = m_appVariables.m_objHelper.HexStringToByteArray(lstTemp[0].ToString());
                                                // RTFBody is set only when the helper's decoder
                                                // reports success.
                                                if (btData != null && m_appVariables.m_objHelper.LzfuDecoderVersion2(btData, out strRtf))
                                                {
                                                    m_oContact.RTFBody = strRtf;
                                                }
                                            }

                                        }
                                        catch
                                        {
                                        }


                                    }
                                    break;
                                case "L26":
                                    {
                                        string strValue = null;
                                        ArrayList lstTemp = null;
                                        try
                                        {
                                            lstTemp = null;
                                            // Looks the key up again, skips an empty value and
                                            // stores the value plus one, so 1 becomes 2; parse
                                            // errors are dropped without logging.
                                            if (p_dictColVal.TryGetValue("L26", out lstTemp))
                                            {
                                                strValue = lstTemp[0].ToString();
                                                if (null != strValue && "" != strValue)
                                                {
                                                    m_oContact.Importance = int.Parse(strValue);
                                                    m_oContact.Importance = m_oContact.Importance + 1;

                                                }
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                        }
                                        finally
                                        {
                                            lstTemp = null;
                                        }
                                    }
                                    break;
                                case "N1013":
                                    {
                                        string strValue = null;
                                        ArrayList lstTemp = null;
                                        try
                                        {
                                            strValue = "";
                                            objContact = new EdbContact(m_appVariables);

                                            lstTemp = null;
                                            lstTemp = (ArrayList)p_dictColVal["N1013"];
                                            if (lstTemp[0] != null)
                                            {
                                                // Binary values are decoded as UTF-8; string values
                                                // go in as they are after Validate. Either way the
                                                // text becomes HTMLBody, with no </html> test as in
                                                // SetMessageTableFields.
                                                if (lstColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    strHtmlBody = new System.Text.UTF8Encoding().GetString((byte[])lstTemp[0]);
                                                    m_oContact.HTMLBody = strHtmlBody;
                                                    strHtmlBody = null;
                                                }
                                                else
                                                    m_oContact.HTMLBody = lstColVal[0].ToString();
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        finally
                                        {
                                            lstTemp = null;
                                        }
                                    }
                                    break;
                                case "N67b0":
                                    {
                                        strContactId = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S802c":
                                    {
                                        // Only this object's Email1Address is set, and only while
                                        // the item's first address is empty; the item itself is
                                        // not changed by this key.
                                        if (string.IsNullOrEmpty(m_oContact.Email1Address)) Email1Address = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S800f":
                                    {
                                        // S800f is the second address here, while
                                        // SetMessageTableFields uses the same key for the home
                                        // address.
                                        Email2Address = lstColVal[0].ToString();
                                        m_oContact.Email2Address = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S80f7":
                                    {
                                        // The fill-if-empty address keys keep the first non-empty
                                        // value enumerated, unlike the plain assignments, where
                                        // the last wins. S80f7, S80af, S8093, S80e4, S811d, S80f5,
                                        // S80c6, S80de and S8159 all compete for
                                        // BusinessAddressCity this way.
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity)) m_oContact.BusinessAddressCity = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S80af":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity)) m_oContact.BusinessAddressCity = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S8093":
                                    {

                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity)) m_oContact.BusinessAddressCity = lstColVal[0].ToString();



                                    }
                                    break;
                                case "S80f9":
                                    {
                                        // Postal code is filled only while empty, from S80f9,
                                        // S80b1 or S3a2a.
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressPostalCode)) m_oContact.BusinessAddressPostalCode = lstColVal[0].ToString();
                                    }
                                    break;

                                case "S80b1":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressPostalCode)) m_oContact.BusinessAddressPostalCode = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a29":
                                    {
                                        // S3a29, S8092, S8122, S80f4, S80c5, S80e2, S80e3 and
                                        // S8158 all fill BusinessAddressStreet only while it is
                                        // empty.
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet)) m_oContact.BusinessAddressStreet = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S8092":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet)) m_oContact.BusinessAddressStreet = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a2b":
                                    {
                                        // S3a2b sets the PO box outright while S3a26, S80ca and
                                        // S815b only fill an empty one, so S3a2b wins whenever it
                                        // is present.
                                        m_oContact.BusinessAddressPostOfficeBox = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a26":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressPostOfficeBox)) m_oContact.BusinessAddressPostOfficeBox = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S8011":
                                    {

                                        // The mailing address keeps the first non-empty S8011
                                        // value.
                                        if (string.IsNullOrEmpty(m_oContact.MailingAddress)) m_oContact.MailingAddress = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a15":
                                    {
                                        // BusinessAddress is taken from S3a15 only while still
                                        // empty.
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddress)) m_oContact.BusinessAddress = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S80e4":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity)) m_oContact.BusinessAddressCity = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S811d":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity)) m_oContact.BusinessAddressCity = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S8121":
                                    {
                                        // State is filled only while empty from S8121, S80f8,
                                        // S80f6, S80c9, S80e5 and S815a; S80e1 further down
                                        // overwrites it outright.
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressState)) m_oContact.BusinessAddressState = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S8122":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet)) m_oContact.BusinessAddressStreet = lstColVal[0].ToString();

                                    }
                                    break;
                                case "N67b3":
                                    {

                                        ArrayList lstTemp = null;
                                        string strData = null;
                                        string[] strAttachmentIDs = null;
                                        TORTEZA.SysMessagingItems.Attachment objAttachment = null;
                                        try
                                        {
                                            // Same attachment-ID handling as in
                                            // SetMessageTableFields, filling the contact's
                                            // Attachments and m_attachOffsetList in step.
                                            lstTemp = (ArrayList)p_dictColVal["N67b3"];
                                            if (lstTemp[0] != null)
                                            {
                                                strData = null;
                                                if (lstTemp[0].GetType().ToString().ToLower().Equals("system.byte[]"))
                                                    strData = System.BitConverter.ToString(((byte[])lstTemp[0])).Replace("-", "");
                                                else
                                                    strData = lstTemp[0].ToString();
                                                strAttachmentIDs = null;
                                                if (EdbAttachment.GetAttachmentIds(strData, out strAttachmentIDs))
                                                {
                                                    if (strAttachmentIDs != null)
                                                    {
                                                        m_oContact.Attachments = new ArrayList();
                                                        m_attachOffsetList = new ArrayList();
                                                        for (int j = 0; j < strAttachmentIDs.Length; j++)
                                                        {
                                                            objAttachment = null;
                                                            EdbAttachment.GetAttachment(strAttachmentIDs[j], false, p_strTableName, out objAttachment, m_appVariables);
                                                            if (objAttachment != null)
                                                            {
                                                                bool blIsBlank = false;
                                                                if (objAttachment.AsArray == null && string.IsNullOrEmpty(objAttachment.FileName) &&
                                                                    string.IsNullOrEmpty(objAttachment.Extension) && objAttachment.FileSize == 0 &&
                                                                    !objAttachment.IsEmbeded)
                                                                    blIsBlank = true;

                                                                if (!blIsBlank)
                                                                {
                                                                    objAttachment.Attachment_ID = new TORTEZA.SysMessagingItems.AttachmentID("", "", "", "", strAttachmentIDs[j]);
                                                                    m_oContact.Attachments.Add(objAttachment);
                                                                    EdbEngine.AttachmentOffset objAttachemntOffset = new EdbEngine.AttachmentOffset(p_strTableName, strAttachmentIDs[j], m_messageID, objAttachment.FileName);
                                                                    m_attachOffsetList.Add(objAttachemntOffset);
                                                                }
                                                            }
                                                            else
                                                                EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                        catch (Exception e)
                                        {
                                        }
                                        finally
                                        {
                                            lstTemp = null;
                                            strData = null;
                                            strAttachmentIDs = null;
                                            objAttachment = null;
                                        }

                                    }
                                    break;
                                case "N827b":
                                    {
                                        try
                                        {
                                            ArrayList lstTemp = null;
                                            lstTemp = (ArrayList)p_dictColVal["N827b"];
                                            if (lstTemp[0] != null)
                                            {

                                                try
                                                {
                                                    // Binary values are decoded as ASCII into HTMLBody;
                                                    // string values go in unchanged rather than being
                                                    // read as hex as in SetMessageTableFields.
                                                    if (lstColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                    {
                                                        m_oContact.HTMLBody = new System.Text.ASCIIEncoding().GetString((byte[])lstTemp[0]);
                                                    }
                                                    else
                                                        m_oContact.HTMLBody = lstColVal[0].ToString();

                                                    strHtmlBody = null;
                                                }
                                                catch (Exception e)
                                                {
                                                }

                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    break;
                                case "S3a00":
                                    {

                                        m_oContact.ContactAccount = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a05":
                                    {
                                        m_oContact.Suffix = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a10":
                                    {
                                        // The organizational ID is copied as read.
                                        m_oContact.OrganizationalIDNumber = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a0d":
                                    {
                                        m_oContact.Location = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3001":
                                    {
                                        // Sets FullName outright, unlike SetMessageTableFields,
                                        // which keeps the first non-empty value.
                                        m_oContact.FullName = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a06":
                                    {
                                        // First name is cleaned of <, ; and ? as in
                                        // SetMessageTableFields; S8091 further down does the same,
                                        // and the later key enumerated wins.
                                        FirstName = lstColVal[0].ToString();
                                        FirstName = FirstName.Replace("<", "");
                                        FirstName = FirstName.Replace(";", "");
                                        FirstName = FirstName.Replace("?", "");
                                        m_oContact.FirstName = FirstName;
                                        FirstName = null;
                                    }
                                    break;
                                case "S3a08":
                                    {
                                        m_oContact.BusinessTelephoneNumber = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a09":
                                    {
                                        m_oContact.HomeTelephoneNumber = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a16":
                                    {
                                        Companies = lstColVal[0].ToString();
                                        Companies = Companies.Replace("<", "");
                                        Companies = Companies.Replace(";", "");
                                        Companies = Companies.Replace("?", "");
                                        // Only Companies is set here; this method leaves
                                        // CompanyName untouched.
                                        m_oContact.Companies = Companies;
                                        Companies = null;
                                    }
                                    break;
                                case "S3a17":
                                    {
                                        m_oContact.JobTitle = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a18":
                                    {
                                        m_oContact.Department = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a19":
                                    {
                                        strOffice = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a02":
                                    {
                                        m_oContact.CallbackTelephoneNumber = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a1a":
                                    {
                                        m_oContact.PrimaryTelephoneNumber = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a1c":
                                    {
                                        m_oContact.MobileTelephoneNumber = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a1d":
                                    {
                                        m_oContact.RadioTelephoneNumber = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a2c":
                                    {
                                        m_oContact.TelexNumber = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a23":
                                    {
                                        m_oContact.OtherFaxNumber = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a24":
                                    {
                                        m_oContact.BusinessFaxNumber = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a25":
                                    {
                                        m_oContact.HomeFaxNumber = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a30":
                                    {
                                        m_oContact.AssistantName = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a43":
                                    {
                                        // Hobby is copied as read; the blob path fills it only
                                        // while empty.
                                        m_oContact.Hobby = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a44":
                                    {
                                        strMiddleName = lstColVal[0].ToString();
                                        strMiddleName = strMiddleName.Replace("<", "");
                                        strMiddleName = strMiddleName.Replace(";", "");
                                        strMiddleName = strMiddleName.Replace("?", "");
                                        m_oContact.MiddleName = strMiddleName;
                                        strMiddleName = null;
                                    }
                                    break;
                                case "S3a45":
                                    {
                                        m_oContact.Title = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a46":
                                    {
                                        m_oContact.Profession = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a47":
                                    {

                                        // ReferredBy is set only by this method among the
                                        // column-keyed paths.
                                        m_oContact.ReferredBy = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a48":
                                    {

                                        m_oContact.Spouse = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a49":
                                    {
                                        m_oContact.ComputerNetworkName = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S3a50":
                                    {
                                        m_oContact.PersonalHomePage = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a4b":
                                    {
                                        m_oContact.TTYTDDTelephoneNumber = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a57":
                                    {
                                        m_oContact.CompanyMainTelephoneNumber = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a59":
                                    {
                                        m_oContact.HomeAddressCity = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a60":
                                    {
                                        // S3a60 is the other-address country here, not the city.
                                        m_oContact.OtherAddressCountry = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a61":
                                    {
                                        m_oContact.OtherAddressPostalCode = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a62":
                                    {
                                        m_oContact.OtherAddressState = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a63":
                                    {
                                        m_oContact.OtherAddressStreet = lstColVal[0].ToString();
                                    }
                                    break;

                                case "S3a11":
                                    {
                                        strLastName = lstColVal[0].ToString();
                                        strLastName = strLastName.Replace("<", "");
                                        strLastName = strLastName.Replace(";", "");
                                        strLastName = strLastName.Replace("?", "");
                                        m_oContact.LastName = strLastName;
                                        strLastName = null;
                                    }
                                    break;
                                case "S3a1b":
                                    {
                                        m_oContact.Business2TelephoneNumber = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a2f":
                                    {
                                        m_oContact.Home2TelephoneNumber = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a4f":
                                    {
                                        m_oContact.NickName = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a5a":
                                    {
                                        m_oContact.HomeAddressCountry = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a5b":
                                    {
                                        m_oContact.HomeAddressPostalCode = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a5c":
                                    {
                                        m_oContact.HomeAddressState = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a5d":
                                    {
                                        m_oContact.HomeAddressStreet = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a5f":
                                    {
                                        m_oContact.OtherAddressCity = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S80f5":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity)) m_oContact.BusinessAddressCity = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S80c6":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity)) m_oContact.BusinessAddressCity = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S80de":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity)) m_oContact.BusinessAddressCity = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S80c7":
                                    {
                                        // Country is filled only while empty, from S80c7, S80df or
                                        // S815c.
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCountry)) m_oContact.BusinessAddressCountry = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S80df":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCountry)) m_oContact.BusinessAddressCountry = lstColVal[0].ToString();
                                    }
                                    break;

                                case "S3a2a":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressPostalCode)) m_oContact.BusinessAddressPostalCode = lstColVal[0].ToString();
                                    }
                                    break;

                                case "S80f8":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressState)) m_oContact.BusinessAddressState = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S80f6":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressState)) m_oContact.BusinessAddressState = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S80c9":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressState)) m_oContact.BusinessAddressState = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S80e1":
                                    {
                                        // S80e1 overwrites the state outright, so it wins over the
                                        // fill-if-empty state keys whatever the order.
                                        m_oContact.BusinessAddressState = lstColVal[0].ToString();
                                    }
                                    break;

                                case "S80f4":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet)) m_oContact.BusinessAddressStreet = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S80c5":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet)) m_oContact.BusinessAddressStreet = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S80e2":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet)) m_oContact.BusinessAddressStreet = lstColVal[0].ToString();
                                    }
                                    break;

                                case "S80ca":
                                    {
                                        // The PO box is filled only while empty from S80ca or
                                        // S815b, after S3a2b and S3a26 had their chance.
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressPostOfficeBox)) m_oContact.BusinessAddressPostOfficeBox = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a2e":
                                    {
                                        // S3a2e is the assistant's telephone number in this
                                        // method.
                                        m_oContact.AssistantTelephoneNumber = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a4e":
                                    {
                                        m_oContact.ManagerName = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a21":
                                    {
                                        m_oContact.PagerNumber = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a1e":
                                    {
                                        m_oContact.CarTelephoneNumber = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a1f":
                                    {
                                        m_oContact.OtherTelephoneNumber = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a2d":
                                    {
                                        m_oContact.ISDNNumber = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S8006":
                                    {
                                        // S8006 holds the billing information here.
                                        m_oContact.BillingInformation = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S8091":
                                    {
                                        FirstName = lstColVal[0].ToString();
                                        FirstName = FirstName.Replace("<", "");
                                        FirstName = FirstName.Replace(";", "");
                                        FirstName = FirstName.Replace("?", "");
                                        m_oContact.FirstName = FirstName;
                                        FirstName = null;
                                    }
                                    break;
                                case "S8106":
                                    {
                                        m_oContact.InternetFreeBusyAddress = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S8012":
                                    {
                                        // S8012 is the file-as text here, whereas
                                        // SetMessageTableFields treats it as a third-address
                                        // candidate.
                                        m_oContact.FileAs = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S3a51":
                                    {
                                        m_oContact.WebPage = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S8046":
                                    {
                                        // S8046 and S3a51 both set WebPage; the later one
                                        // enumerated wins. SetMessageTableFields uses S8046 for
                                        // the postal code.
                                        m_oContact.WebPage = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S81ae":
                                    {
                                        // The first address is cleaned of <, ; and ? before it is
                                        // stored; this object's Email1Address serves as scratch
                                        // and ends null.
                                        Email1Address = lstColVal[0].ToString();
                                        Email1Address = Email1Address.Replace("<", "");
                                        Email1Address = Email1Address.Replace(";", "");
                                        Email1Address = Email1Address.Replace("?", "");
                                        m_oContact.Email1Address = Email1Address;
                                        Email1Address = null;
                                    }
                                    break;
                                case "S801a":
                                    {
                                        // Accepted only when it contains @; S801b applies the same
                                        // test to the second address.
                                        if (lstColVal[0].ToString().Contains("@"))
                                        {
                                            m_oContact.Email1Address = lstColVal[0].ToString();
                                        }
                                     }
                                    break;
                                case "S801b":
                                    {
                                        if (lstColVal[0].ToString().Contains("@"))
                                            m_oContact.Email2Address = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S81b1":
                                    {
                                        // The outright first-address keys S81b1, S8034, S801c,
                                        // S81b8, S8037 and S8028 replace whatever is there, so
                                        // among them the one enumerated last wins, and they
                                        // override the fill-if-empty S8042.
                                        m_oContact.Email1Address = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S8010":
                                    {
                                        m_oContact.Email3Address = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S8159":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity)) m_oContact.BusinessAddressCity = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S815c":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCountry)) m_oContact.BusinessAddressCountry = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S80e5":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressState)) m_oContact.BusinessAddressState = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S815a":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressState)) m_oContact.BusinessAddressState = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S80e3":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet)) m_oContact.BusinessAddressStreet = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S8158":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet)) m_oContact.BusinessAddressStreet = lstColVal[0].ToString();


                                    }
                                    break;
                                case "S815b":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressPostOfficeBox)) m_oContact.BusinessAddressPostOfficeBox = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S8017":
                                    {
                                        // S8017, S8018 and S8019 fill the item's first, second and
                                        // third addresses only while this object's matching
                                        // property is empty; in this method that property is
                                        // written for the first address by S8037, S8028 and S802c
                                        // and for the second by S800f.
                                        if (string.IsNullOrEmpty(Email1Address))
                                        {
                                            m_oContact.Email1Address = lstColVal[0].ToString();
                                        }
                                    }
                                    break;
                                case "S8018":
                                    {
                                        if (string.IsNullOrEmpty(Email2Address))
                                        {
                                            m_oContact.Email2Address = lstColVal[0].ToString();
                                        }
                                    }
                                    break;
                                case "S8019":
                                    {
                                        if (string.IsNullOrEmpty(Email3Address))
                                        {
                                            m_oContact.Email3Address = lstColVal[0].ToString();
                                        }
                                    }
                                    break;
                                case "S8034":
                                    {
                                        m_oContact.Email1Address = lstColVal[0].ToString();
                                    }
                                    break;
                               
                                case "S8042":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.Email1Address)) m_oContact.Email1Address = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S8024":
                                    {
                                       
                                            // S8024 and S800c and S81b6 all overwrite the second
                                            // address; S8025, S8010 and S81bb do the same for the
                                            // third.
                                            m_oContact.Email2Address = lstColVal[0].ToString();
                                   
                                    }
                                    break;
                                case "S8025":
                                    {
                                        m_oContact.Email3Address = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S801c":
                                    {
                                        m_oContact.Email1Address = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S81b8":
                                    {
                                        m_oContact.Email1Address = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S800c":
                                    {
                                        m_oContact.Email2Address = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S81b6":
                                    {
                                        m_oContact.Email2Address = lstColVal[0].ToString();
                                    }
                                    break;

                                case "S81bb":
                                    {
                                        m_oContact.Email3Address = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S81b4":
                                    {
                                        // Display names for the second and third addresses are
                                        // copied as read.
                                        m_oContact.Email2DisplayName = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S81b9":
                                    {
                                        m_oContact.Email3DisplayName = lstColVal[0].ToString();
                                    }
                                    break;
                                case "S801d":
                                    {
                                        m_oContact.IMAddress = lstColVal[0].ToString();
                                    }
                                    break;
                                case "Se1d":
                                    {
                                        // Only this object's strDisplayName receives the display
                                        // name.
                                        strDisplayName = lstColVal[0].ToString();
                                    }
                                    break;
                                case "Q6748":
                                    {
                                        strFolderId = lstColVal[0].ToString();

                                    }
                                    break;
                                case "S1a":
                                    {
                                        strType = lstColVal[0].ToString();
                                        m_oContact.MessageClass = lstColVal[0].ToString();

                                    }
                                    break;
                                case "T39":
                                    {
                                        try
                                        {
                                            // Same file-time conversion as elsewhere; failures are
                                            // logged at Info level.
                                            Int64 inFileTime = Convert.ToInt64(lstColVal[0].ToString());
                                            DateTime dt = DateTime.FromFileTime(inFileTime);
                                            strDate = dt.ToString();
                                        }
                                        catch (Exception e)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(e.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(e.StackTrace);
                                        }
                                    }
                                    break;
                                case "Te06":
                                    {
                                        try
                                        {

                                            // Te06 and T3a42 both set Birthday, and T3007 and
                                            // T3a41 both set Anniversary, so each pair keeps the
                                            // key enumerated last.
                                            Int64 inFileTime = Convert.ToInt64(lstColVal[0].ToString());
                                            m_oContact.Birthday = DateTime.FromFileTime(inFileTime);
                                        }
                                        catch (Exception e)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(e.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(e.StackTrace);
                                        }
                                    }
                                    break;
                                case "T3a42":
                                    {
                                        try
                                        {
                                            Int64 inFileTime = Convert.ToInt64(lstColVal[0].ToString());
                                            m_oContact.Birthday = DateTime.FromFileTime(inFileTime);

                                        }
                                        catch (Exception e)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(e.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(e.StackTrace);
                                        }
                                    }
                                    break;
                                case "T3007":
                                case "T3a41":
                                    {
                                        try
                                        {
                                            Int64 inFileTime = Convert.ToInt64(lstColVal[0].ToString());
                                            m_oContact.Anniversary = DateTime.FromFileTime(inFileTime);

                                        }
                                        catch (Exception e)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(e.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(e.StackTrace);
                                        }
                                    }
                                    break;
                                case "S1000":
                                    {
                                        try
                                        {
                                            ArrayList lstTemp = null;
                                            lstTemp = (ArrayList)p_dictColVal["S1000"];
                                            if (lstTemp[0] != null)
                                            {
                                             
                                                // Binary values are decoded with Encoding.ASCII,
                                                // replacing bytes above 0x7F with '?', and stored as
                                                // HTMLBody; string values are stored as they are.
                                                if (lstColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    byte[] response = (byte[])lstColVal[0];
                                                    if (response != null)
                                                        this.m_oContact.HTMLBody = System.Text.Encoding.ASCII.GetString(response);
                                                }
                                                else
                                                    this.m_oContact.HTMLBody = lstTemp[0].ToString();


                                            }
                                        }
                                        catch
                                        {
                                        }


                                    }
                                    break;


                                default:
                                    break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
                    }
                }
                // Set once the loop ends, whatever individual columns did.
                blRetVal = true;
               

            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }



            return blRetVal;
        }

        /// <summary>
        /// This method returns a String value after removing the escape sequences (\0,\r,\n) from the passed string
        /// </summary>
        /// <param name="p_strValidate">A string whose value needs to be made escape sequence free.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        string Validate(string p_strValidate)
        {
            // Null and empty both give an empty string, so callers never get null back. Otherwise
            // every NUL, CR and LF is removed: a CR LF b NUL gives ab. The Contains checks only
            // skip a Replace when the character is absent.
            if (p_strValidate == null || p_strValidate == "")
                return "";



            string strText = p_strValidate;
            try
            {
                if (strText.Contains("\0"))
                    strText=strText.Replace("\0", "");
                if (strText.Contains("\r"))
                    strText = strText.Replace("\r", "");
                if (strText.Contains("\n"))
                    strText=strText.Replace("\n", "");
            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }

            return strText;
        }
        /// <summary>
        /// Adds one row describing this record to the DataTable kept for its folder in
        /// m_appVariables.hshFidDatatableMap, creating and registering a table with the standard
        /// columns on the folder's first record. It reads only this object's own properties, so it
        /// must follow a parse call that filled them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool AddItemToGlobalHash()
        {
            bool blRetVal = false;
            DataTable dtCurFolderItems = null;
            try
            {
                if (m_appVariables.hshFidDatatableMap.Contains(strFolderId))
                {
                    dtCurFolderItems = (DataTable)m_appVariables.hshFidDatatableMap[strFolderId];
                    blRetVal = SetDatatableValues(ref dtCurFolderItems);
                    if (blRetVal)
                        m_appVariables.hshFidDatatableMap[strFolderId] = dtCurFolderItems;

                }
                else
                {
                    dtCurFolderItems = new DataTable();
                    // A new table is stored only when both the column setup and the row succeed,
                    // so a failure leaves no empty table registered for the folder.
                    blRetVal = InitializeDatatable(ref dtCurFolderItems);
                    if (blRetVal)
                        blRetVal = SetDatatableValues(ref dtCurFolderItems);
                    if (blRetVal)
                        m_appVariables.hshFidDatatableMap[strFolderId] = dtCurFolderItems;
                }
            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace.ToString());
            }
            return blRetVal;

        }
        /// <summary>
        /// Adds eleven columns by name, each with the default string type, in the order Id, Type,
        /// Date, Display Name, First Name, Middle Name, Last Name, Email Address 1, Company,
        /// Profession, FolderID. Calling it twice on one table throws DuplicateNameException at the
        /// first repeated name, which is logged, and false is returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool InitializeDatatable(ref DataTable p_dtabFolderItems)
        {
            bool blRetVal = false;
            try
            {
                p_dtabFolderItems.Columns.Add("Id");
                p_dtabFolderItems.Columns.Add("Type");
                p_dtabFolderItems.Columns.Add("Date");
                p_dtabFolderItems.Columns.Add("Display Name");
                p_dtabFolderItems.Columns.Add("First Name");
                p_dtabFolderItems.Columns.Add("Middle Name");
                p_dtabFolderItems.Columns.Add("Last Name");
                p_dtabFolderItems.Columns.Add("Email Address 1");
                p_dtabFolderItems.Columns.Add("Company");
                p_dtabFolderItems.Columns.Add("Profession");
                p_dtabFolderItems.Columns.Add("FolderID");
                blRetVal = true;

            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }

            return blRetVal;
        }

        /// <summary>
        /// Builds one row from this object's properties and adds it to the table, so the table must
        /// already have the columns InitializeDatatable creates; a missing column name makes the
        /// row indexer throw ArgumentException, which is logged, and false is returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        bool SetDatatableValues(ref DataTable p_dtabFolderItems)
        {
            bool blRetVal = false;
            try
            {
                DataRow drNew = p_dtabFolderItems.NewRow();
                drNew["Display Name"] = strDisplayName;
                drNew["First Name"] = FirstName;
                drNew["Middle Name"] = strMiddleName;
                drNew["Last Name"] = strLastName;
                drNew["Email Address 1"] = Email1Address;
                drNew["Company"] = Companies;
                drNew["Profession"] = strProfession;
                drNew["Id"] = strContactId;
                drNew["FolderID"] = strContactId;
                // Date is filled only when strDate is not null; the constructor sets it to an
                // empty string, so it is normally written.
                if (strDate != null)
                    drNew["Date"] = strDate;

                drNew["Type"] = strType;
                p_dtabFolderItems.Rows.Add(drNew);
                blRetVal = true;
            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }
            return blRetVal;
        }
        /// <summary>
        /// This method identifys contact items from Outlook 2013 mailbox and parses it into the contact item or DistList
        /// item respectively.
        /// </summary>
        /// <param name="p_dictColVal">A Dictionary object containing raw data extracted from the record-set of a contact or distribution list.</param>
        /// <param name="p_strMailBoxID">The ID of the mailbox.In this case it's the cosolidated tablename.</param>
        /// <param name="p_classType">An IPMClassType enum identifying whether the object is a contact or a DistList.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool SetMessageTableFields_2013(ref Dictionary<string, ArrayList> p_dictColVal, 
            string p_strMailBoxID, SysMessagingItems.IPMClassType p_classType)
        {
            // Parses a record made of named columns plus binary property blobs. Lists go straight
            // to SetMessageTableFields_2013_DISTLIST; for contacts the code page and body type are
            // read first, then PropertyBlob and OffPagePropertyBlob are decoded into the item, and
            // only then are the named columns applied, so columns such as DateSent replace what
            // the blobs set and the HasPicture flag from the blob is known when attachments are
            // checked.
            bool blRetVal = false;
            SysMessagingItems.ContactID objContactId = new SysMessagingItems.ContactID();
            SysMessagingItems.FolderID objFolderID = new SysMessagingItems.FolderID();

            // Code page 1252 is the fallback when the record has none or it does not parse;
            // iPidTagInternetCodepage starts equal to it and is replaced by what the property blob
            // reports.
            int iCodePage = 1252;
            int iPidTagInternetCodepage = 1252;
            // 3 is the default body format, which the body switch below treats as HTML; any larger
            // value is also clamped to 3.
            int iBodyFormat = 3;
            byte[] btTempData = null;

            ArrayList lstTemp;

            try
            {
                if (p_classType == SysMessagingItems.IPMClassType.eDISTLIST)
                {
                    return SetMessageTableFields_2013_DISTLIST(ref p_dictColVal, p_strMailBoxID);
                }

                m_oContact = new SysMessagingItems.ContactItem();
                m_oContact.m_objIPMClassType = SysMessagingItems.IPMClassType.eCONTACT;

                // The Dictionary indexer throws KeyNotFoundException when CodePage is absent,
                // which the outer catch turns into a false result; the key must exist, though its
                // list may be null.
                lstTemp = (ArrayList)p_dictColVal["CodePage"];
                if (lstTemp != null)
                {
                    try
                    {
                        // A non-numeric value, or an empty list that makes lstTemp[0] throw, falls
                        // back to 1252 through the catch.
                        iCodePage = Convert.ToInt32(lstTemp[0].ToString());
                    }
                    catch (Exception ex)
                    {
                        iCodePage = 1252;
                    }
                    m_oContact.InternetCodepage = iCodePage;
                    iPidTagInternetCodepage = iCodePage;
                }
                // BodyType must also be present as a key. A value of 5 is clamped to 3, while 0 or
                // a negative number passes through and later selects HTML by default.
                lstTemp = (ArrayList)p_dictColVal["BodyType"];
                if (lstTemp != null)
                {
                    try
                    {
                        iBodyFormat = Convert.ToInt32(lstTemp[0].ToString());
                        if (iBodyFormat > 3)
                            iBodyFormat = 3;
                    }
                    catch (Exception ex)
                    {
                        iBodyFormat = 3;
                    }
                    // Only set when the BodyType list exists; otherwise the item keeps its own
                    // default body format.
                    m_oContact.BodyFormat = iBodyFormat;
                }

                if (p_dictColVal.ContainsKey("PropertyBlob"))
                {
                    lstTemp = (ArrayList)p_dictColVal["PropertyBlob"];
                    if (lstTemp[0] != null)
                    {
                        // ToString on a byte array gives System.Byte[], which is how binary values
                        // are told apart from hex text; anything else is converted from hex with
                        // HexStringToByteArray.
                        if (lstTemp[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            btTempData = (byte[])lstTemp[0];
                        else
                            btTempData = m_appVariables.m_objHelper.HexStringToByteArray(lstTemp[0].ToString());
                    }
                    // SetProperties_2013 fills item fields from the blob and reports the code page
                    // it found, which is later used to decode the body.
                    if (btTempData != null)
                        SetProperties_2013(ref btTempData, p_strMailBoxID, out iPidTagInternetCodepage);
                }
                if (p_dictColVal.ContainsKey("OffPagePropertyBlob"))
                {
                    lstTemp = (ArrayList)p_dictColVal["OffPagePropertyBlob"];
                    if (lstTemp[0] != null)
                    {
                        if (lstTemp[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            btTempData = (byte[])lstTemp[0];
                        else
                            btTempData = m_appVariables.m_objHelper.HexStringToByteArray(lstTemp[0].ToString());
                    }
                    // The code page reported by the off-page blob is discarded, so the body is
                    // decoded with the PropertyBlob value, although this pass can still change the
                    // item's InternetCodepage directly.
                    int iNotUsed = 0;
                    if (btTempData != null)
                        SetProperties_2013(ref btTempData, p_strMailBoxID, out iNotUsed);
                }

                // Each column is handled inside its own try; values that are null, the text NULL
                // in any letter case, or empty are skipped before the switch.
                foreach (string strColMap in p_dictColVal.Keys)
            {
                    lstTemp = (ArrayList)p_dictColVal[strColMap];

                    try
                    {
                        if (lstTemp != null && lstTemp.Count > 0 && lstTemp[0] != null && lstTemp[0].ToString().ToUpper() != "NULL" && !string.IsNullOrEmpty(lstTemp[0].ToString()))
                        {
                            switch (strColMap)
                            {
                                #region Column switch cases

                                case "DateSent":
                                    // DateTime.Parse uses the current culture, so the text must
                                    // match the machine's date format; a failure is logged by the
                                    // per-column catch. These assignments replace SentOn and
                                    // ReceivedTime set from the blob.
                                    m_oContact.SentOn = DateTime.Parse(lstTemp[0].ToString());
                                    break;
                                case "DateReceived":
                                    m_oContact.ReceivedTime = DateTime.Parse(lstTemp[0].ToString());
                                    break;
                                case "IsRead":
                                    // Only the text true, in any letter case, marks the item as
                                    // read; every other value, including 1, marks it unread.
                                    if (lstTemp[0].ToString().ToLower().Equals("true"))
                                    {
                                        m_oContact.UnRead = false;
                                        break;
                                    }
                                    m_oContact.UnRead = true;
                                    break;
                                case "MessageId":
                                    // The item ID comes from m_messageID, not from this column's
                                    // value; the column only has to be present and non-empty.
                                    objContactId.strContactID = m_messageID;
                                    break;
                                case "FolderId":
                                    // The folder ID is attached to the contact ID object, which is
                                    // stored on the item after the loop.
                                    objFolderID.m_strFolderID = lstTemp[0].ToString();
                                    objContactId.m_objFolderID = objFolderID;
                                    break;
                                case "Size":
                                    m_oContact.Size = int.Parse(lstTemp[0].ToString());
                                    break;
                                case "Importance":
                                    // Stored as read, without the plus one that the L26 cases of
                                    // the older paths add.
                                    m_oContact.Importance = int.Parse(lstTemp[0].ToString());
                                    break;
                                case "MessageClass":
                                    m_oContact.MessageClass = lstTemp[0].ToString();
                                    break;
                                case "Content":
                                case "NativeBody":
                                    // Both body columns share this decoding: data that
                                    // isLzfuDecoderVersion2Data accepts is decoded by
                                    // LzfuDecoderVersion2 with the blob's code page; data whose
                                    // first byte is 0x18 goes through DecompressWin2k3 and is kept
                                    // as the hex text of the result; otherwise UTF-16 is used when
                                    // the helper's IsUnicode says so, else the code page's
                                    // encoding. If both columns are present, the one enumerated
                                    // later decides the body.
                                    string strImageTempData = "";
                                    btTempData = null;
                                    if (lstTemp[0] != null)
                                    {
                                        if (lstTemp[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            btTempData = (byte[])lstTemp[0];
                                        else
                                            btTempData = m_appVariables.m_objHelper.HexStringToByteArray(lstTemp[0].ToString());
                                    }
                                    if (btTempData != null)
                                    {
                                        if (m_appVariables.m_objHelper.isLzfuDecoderVersion2Data(btTempData))
                                            m_appVariables.m_objHelper.LzfuDecoderVersion2(btTempData, iPidTagInternetCodepage, out strImageTempData);
                                        else
                                        {
                                            if (btTempData[0] == 0x18)
                                            {
                                                byte[] DecompData = null;
                                                m_appVariables.m_objHelper.DecompressWin2k3(ref btTempData, out DecompData);
                                                if (DecompData != null)
                                                    strImageTempData = BitConverter.ToString(DecompData).Replace("-", "");
                                            }

                                            else
                                            {
                                                if (m_appVariables.m_objHelper.IsUnicode(ref btTempData))
                                                {
                                                    System.Text.UnicodeEncoding ue = new System.Text.UnicodeEncoding();
                                                    strImageTempData = ue.GetString(btTempData);
                                                }
                                                else
                                                {
                                                    // Encoding.GetEncoding throws for a code page the
                                                    // runtime does not know; the per-column catch logs
                                                    // that and the body stays unset.
                                                    System.Text.Encoding enc = System.Text.Encoding.GetEncoding(iPidTagInternetCodepage);
                                                    if (enc != null)
                                                        strImageTempData = enc.GetString(btTempData);
                                                }
                                            }
                                        }
                                    }
                                    // BodyFormat 1 stores the text as Body, 2 as RTFBody, and
                                    // anything else, including the default 3, as HTMLBody.
                                    switch (m_oContact.BodyFormat)
                                    {
                                        case 1:
                                            m_oContact.Body = strImageTempData;
                                            break;
                                        case 2:
                                            m_oContact.RTFBody = strImageTempData;
                                            break;
                                        default:
                                            m_oContact.HTMLBody = strImageTempData;
                                            break;
                                    }
                                    break;


                                    #endregion

                                // Attachments for this record: the blob is turned into hex text,
                                // GetAttachmentIds_2013 extracts IDs, and each ID is looked up in
                                // the table named Attachment_ followed by the mailbox ID.
                                case "SubobjectsBlob":
                                    {
                                        ArrayList lstTemp1 = null;
                                        string strData = null;
                                        string[] strAttachmentIDs = null;
                                        TORTEZA.SysMessagingItems.Attachment objAttachment = null;
                                        try
                                        {
                                            lstTemp1 = (ArrayList)p_dictColVal["SubobjectsBlob"];
                                            if (lstTemp1[0] != null)
                                            {
                                                strData = string.Empty;
                                                if (lstTemp1[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                    strData = BitConverter.ToString(((byte[])lstTemp1[0])).Replace("-", "");
                                                else
                                                    strData = lstTemp1[0].ToString();
                                                strAttachmentIDs = null;
                                                // An empty blob text skips ID extraction, leaving
                                                // strAttachmentIDs null and the item's Attachments
                                                // untouched.
                                                if (!String.IsNullOrEmpty(strData))
                                                    EdbAttachment.GetAttachmentIds_2013(strData, out strAttachmentIDs,
                                                        m_appVariables);

                                                if (strAttachmentIDs != null)
                                                {
                                                    m_oContact.Attachments = new ArrayList();
                                                    m_attachOffsetList = new ArrayList();

                                                    for (int j = 0; j < strAttachmentIDs.Length; j++)
                                                    {
                                                        objAttachment = null;
                                                        string strAttachmentTableName = "Attachment_" + p_strMailBoxID;
                                                        EdbAttachment.GetAttachment_2013(strAttachmentIDs[j], 
                                                         p_strMailBoxID, false, strAttachmentTableName, out objAttachment, m_appVariables);

                                                        //If contact has a Contact Picture it's saved as an attachment in Outlook 2013.
                                                        //Need to identify it as an Contact Picture Attachment along with other attachments.
                                                        if (objAttachment != null)
                                                        {
                                                            // HasPicture comes from the property blob parsed
                                                            // before this loop; when it is set, any attachment
                                                            // whose file name contains CONTACTPICTURE in any
                                                            // letter case is flagged as the contact photo, so
                                                            // Contactpicture.jpg is flagged too.
                                                            if (m_oContact.HasPicture)
                                                            {
                                                                if (!string.IsNullOrEmpty(objAttachment.FileName) &&
                                                                    objAttachment.FileName.ToUpper().Contains("CONTACTPICTURE"))
                                                                {
                                                                    objAttachment.AttachmentContactPhoto = true;
                                                                }
                                                            }

                                                            bool blIsBlank = false;

                                                            //To save ole attachments as .ole when extension is null or empty
                                                            if (objAttachment.AsArray != null && string.IsNullOrEmpty(objAttachment.Extension))
                                                                if (m_appVariables.m_objHelper.CheckIfOLEFile(objAttachment.AsArray))
                                                                {
                                                                    // File name Picture becomes Picture.ole, and a null
                                                                    // name becomes .ole because concatenation treats
                                                                    // null as empty; this renaming happens before the
                                                                    // blank test, so a renamed attachment is never
                                                                    // blank.
                                                                    objAttachment.Extension = ".ole";
                                                                    objAttachment.FileName = objAttachment.FileName +
                                                                                             ".ole";
                                                                }

                                                            // Same blank test as in the older paths: no bytes,
                                                            // no name, no extension, zero size and not embedded.
                                                            if (objAttachment.AsArray == null && string.IsNullOrEmpty(objAttachment.FileName) &&
                                                                string.IsNullOrEmpty(objAttachment.Extension) && objAttachment.FileSize == 0 && !objAttachment.IsEmbeded)
                                                                blIsBlank = true;

                                                            if (!blIsBlank)
                                                            {
                                                                objAttachment.Attachment_ID = new TORTEZA.SysMessagingItems.AttachmentID(
                                                                    "", "", "", "", strAttachmentIDs[j]);
                                                                m_oContact.Attachments.Add(objAttachment);
                                                                // Offsets here carry the Attachment_ table name used
                                                                // for the lookup rather than a table name from the
                                                                // caller.
                                                                EdbEngine.AttachmentOffset objAttachOffset =
                                                                    new EdbEngine.AttachmentOffset(strAttachmentTableName, strAttachmentIDs[j],
                                                                                                   m_messageID,
                                                                                                   objAttachment.FileName);
                                                                m_attachOffsetList.Add(objAttachOffset);
                                                            }
                                                        }
                                                        else
                                                            EdbEngine.ObjectHolder.m_objLogFile.Info(
                                                                "Attachment object null");
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                        }
                                        finally
                                        {
                                            lstTemp1 = null;
                                            strData = null;
                                            strAttachmentIDs = null;
                                            objAttachment = null;
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }

                        }

                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                }
                
                // The ID object is stored even when no MessageId or FolderId column was seen, in
                // which case it holds whatever ContactID's constructor left.
                m_oContact.Contact_ID = objContactId;
                blRetVal = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return blRetVal;
        }

        /// <summary>
        /// Sets the DistList members of a DistList item after parsing from the Outlook 2013 mailbox set.
        /// </summary>
        /// <param name="p_dictColVal">A Dictionary object containing the raw data extracted from the record-set of a distribution list.</param>
        /// <param name="p_strMailBoxID">The ID of the mailbox.In this case it's the cosolidated tablename.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool SetMessageTableFields_2013_DISTLIST(ref Dictionary<string, ArrayList> p_dictColVal,
            string p_strMailBoxID)
        {
            // Mirror of SetMessageTableFields_2013 for distribution lists: the same code-page,
            // body-type and blob steps, then the same column switch writing into m_oDistList,
            // ending with a DistributionListID stored on the list. Members come from the property
            // blob through SetProperties_2013_DISTLIST rather than from member columns.
            bool blRetVal = false;
            SysMessagingItems.DistributionListID objDLId = new SysMessagingItems.DistributionListID();
            SysMessagingItems.FolderID objFolderID = new SysMessagingItems.FolderID();
            int iCodePage = 1252;
            int iPidTagInternetCodepage = 1252;
            int iBodyFormat = 3;
            byte[] btTempData = null;

            ArrayList lstTemp;

            try
            {
                m_oDistList = new SysMessagingItems.DistListItem();
                m_oDistList.m_objIPMClassType = SysMessagingItems.IPMClassType.eDISTLIST;

                // As on the contact path, CodePage and BodyType must exist as keys, or the indexer
                // throws and the method returns false.
                lstTemp = (ArrayList)p_dictColVal["CodePage"];
                if (lstTemp != null)
                {
                    try
                    {
                        iCodePage = Convert.ToInt32(lstTemp[0].ToString());
                    }
                    catch (Exception ex)
                    {
                        iCodePage = 1252;
                    }
                    m_oDistList.InternetCodepage = iCodePage;
                    iPidTagInternetCodepage = iCodePage;
                }
                lstTemp = (ArrayList)p_dictColVal["BodyType"];
                if (lstTemp != null)
                {
                    try
                    {
                        iBodyFormat = Convert.ToInt32(lstTemp[0].ToString());
                        if (iBodyFormat > 3)
                            iBodyFormat = 3;
                    }
                    catch (Exception ex)
                    {
                        iBodyFormat = 3;
                    }
                    m_oDistList.BodyFormat = iBodyFormat;
                }

                if (p_dictColVal.ContainsKey("PropertyBlob"))
                {
                    lstTemp = (ArrayList)p_dictColVal["PropertyBlob"];
                    if (lstTemp[0] != null)
                    {
                        if (lstTemp[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            btTempData = (byte[])lstTemp[0];
                        else
                            btTempData = m_appVariables.m_objHelper.HexStringToByteArray(lstTemp[0].ToString());
                    }
                    // SetProperties_2013_DISTLIST fills list fields and members from the blob and
                    // reports the code page it found.
                    if (btTempData != null)
                        SetProperties_2013_DISTLIST(ref btTempData, p_strMailBoxID, out iPidTagInternetCodepage);
                }
                if (p_dictColVal.ContainsKey("OffPagePropertyBlob"))
                {
                    lstTemp = (ArrayList)p_dictColVal["OffPagePropertyBlob"];
                    if (lstTemp[0] != null)
                    {
                        if (lstTemp[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            btTempData = (byte[])lstTemp[0];
                        else
                            btTempData = m_appVariables.m_objHelper.HexStringToByteArray(lstTemp[0].ToString());
                    }
                    // The off-page blob's code page is discarded, as on the contact path.
                    int iNotUsed = 0;
                    if (btTempData != null)
                        SetProperties_2013_DISTLIST(ref btTempData, p_strMailBoxID, out iNotUsed);
                }

                foreach (string strColMap in p_dictColVal.Keys)
                {
                    lstTemp = (ArrayList)p_dictColVal[strColMap];

                    try
                    {
                        // Values that are null, the text NULL in any case, or empty are skipped
                        // before the switch.
                        if (lstTemp != null && lstTemp.Count > 0 && lstTemp[0] != null && lstTemp[0].ToString().ToUpper() != "NULL" && !string.IsNullOrEmpty(lstTemp[0].ToString()))
                        {
                            switch (strColMap)
                            {
                                #region Column switch cases

                                case "DateSent":
                                    // Column dates replace those set from the blob, parsed with
                                    // the current culture.
                                    m_oDistList.SentOn = DateTime.Parse(lstTemp[0].ToString());
                                    break;
                                case "DateReceived":
                                    m_oDistList.ReceivedTime = DateTime.Parse(lstTemp[0].ToString());
                                    break;
                                case "IsRead":
                                    if (lstTemp[0].ToString().ToLower().Equals("true"))
                                    {
                                        m_oDistList.UnRead = false;
                                        break;
                                    }
                                    m_oDistList.UnRead = true;
                                    break;
                                case "MessageId":
                                    // The list ID comes from m_messageID, not from the column
                                    // value.
                                    objDLId.strDistributionListID = m_messageID;
                                    break;
                                case "FolderId":
                                    objFolderID.m_strFolderID = lstTemp[0].ToString();
                                    objDLId.m_objFolderID = objFolderID;
                                    break;
                                case "Size":
                                    m_oDistList.Size = int.Parse(lstTemp[0].ToString());
                                    break;
                                case "Importance":
                                    m_oDistList.Importance = int.Parse(lstTemp[0].ToString());
                                    break;
                                case "MessageClass":
                                    m_oDistList.MessageClass = lstTemp[0].ToString();
                                    break;
                                case "Content":
                                case "NativeBody":
                                    string strImageTempData = "";
                                    btTempData = null;
                                    if (lstTemp[0] != null)
                                    {
                                        if (lstTemp[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            btTempData = (byte[])lstTemp[0];
                                        else
                                            btTempData = m_appVariables.m_objHelper.HexStringToByteArray(lstTemp[0].ToString());
                                    }
                                    if (btTempData != null)
                                    {
                                        if (m_appVariables.m_objHelper.isLzfuDecoderVersion2Data(btTempData))
                                            m_appVariables.m_objHelper.LzfuDecoderVersion2(btTempData, iPidTagInternetCodepage, out strImageTempData);
                                        else
                                        {
                                            if (btTempData[0] == 0x18)
                                            {
                                                byte[] DecompData = null;
                                                m_appVariables.m_objHelper.DecompressWin2k3(ref btTempData, out DecompData);
                                                if (DecompData != null)
                                                    strImageTempData = BitConverter.ToString(DecompData).Replace("-", "");
                                            }

                                            else
                                            {
                                                // Unlike the contact path there is no UTF-16 check,
                                                // and the encoding comes from the CodePage column
                                                // value iCodePage, while decoder-accepted data still
                                                // uses the code page the blob reported.
                                                System.Text.Encoding enc = System.Text.Encoding.GetEncoding(iCodePage);
                                                if (enc != null)
                                                    strImageTempData = enc.GetString(btTempData);
                                            }
                                        }
                                    }
                                    // Body format 1 gives Body, 2 gives RTFBody, anything else
                                    // HTMLBody.
                                    switch (m_oDistList.BodyFormat)
                                    {
                                        case 1:
                                            m_oDistList.Body = strImageTempData;
                                            break;
                                        case 2:
                                            m_oDistList.RTFBody = strImageTempData;
                                            break;
                                        default:
                                            m_oDistList.HTMLBody = strImageTempData;
                                            break;
                                    }
                                    break;


                                    #endregion

                                // Same attachment handling as for contacts, without the
                                // contact-photo flag or the .ole renaming.
                                case "SubobjectsBlob":
                                    {
                                        ArrayList lstTemp1 = null;
                                        string strData = null;
                                        string[] strAttachmentIDs = null;
                                        TORTEZA.SysMessagingItems.Attachment objAttachment = null;
                                        try
                                        {
                                            lstTemp1 = (ArrayList)p_dictColVal["SubobjectsBlob"];
                                            if (lstTemp1[0] != null)
                                            {
                                                strData = string.Empty;
                                                if (lstTemp1[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                    strData = BitConverter.ToString(((byte[])lstTemp1[0])).Replace("-", "");
                                                else
                                                    strData = lstTemp1[0].ToString();
                                                strAttachmentIDs = null;
                                                if (!String.IsNullOrEmpty(strData))
                                                    EdbAttachment.GetAttachmentIds_2013(strData, out strAttachmentIDs,
                                                        m_appVariables);

                                                if (strAttachmentIDs != null)
                                                {
                                                    m_oDistList.Attachments = new ArrayList();
                                                    m_attachOffsetList = new ArrayList();

                                                    for (int j = 0; j < strAttachmentIDs.Length; j++)
                                                    {
                                                        objAttachment = null;
                                                        string strAttachmentTableName = "Attachment_" + p_strMailBoxID;
                                                        EdbAttachment.GetAttachment_2013(strAttachmentIDs[j],
                                                         p_strMailBoxID, false, strAttachmentTableName, out objAttachment, m_appVariables);

                                                        if (objAttachment != null)
                                                        {
                                                            bool blIsBlank = false;

                                                            if (objAttachment.AsArray == null && string.IsNullOrEmpty(objAttachment.FileName) &&
                                                                string.IsNullOrEmpty(objAttachment.Extension) && objAttachment.FileSize == 0 && !objAttachment.IsEmbeded)
                                                                blIsBlank = true;

                                                            if (!blIsBlank)
                                                            {
                                                                objAttachment.Attachment_ID = new TORTEZA.SysMessagingItems.AttachmentID(
                                                                    "", "", "", "", strAttachmentIDs[j]);
                                                                m_oDistList.Attachments.Add(objAttachment);
                                                                EdbEngine.AttachmentOffset objAttachOffset =
                                                                    new EdbEngine.AttachmentOffset(strAttachmentTableName, strAttachmentIDs[j],
                                                                                                   m_messageID,
                                                                                                   objAttachment.FileName);
                                                                m_attachOffsetList.Add(objAttachOffset);
                                                            }
                                                        }
                                                        else
                                                            EdbEngine.ObjectHolder.m_objLogFile.Info(
                                                                "Attachment object null");
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                        }
                                        finally
                                        {
                                            lstTemp1 = null;
                                            strData = null;
                                            strAttachmentIDs = null;
                                            objAttachment = null;
                                        }
                                    }
                                        break;
                                default:
                                    break;
                            }

                        }

                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                }


                // The list ID is stored even when no MessageId or FolderId column was seen.
                m_oDistList.DistList_ID = objDLId;
                blRetVal = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return blRetVal;
        }

        /// <summary>
        /// Identifys the PropertyBlob and parses each record based on the record signature to fill the different fields of 
        /// the Contact Item.
        /// </summary>
        /// <param name="p_btData">A byte array containing the raw data extracted from the records of the record-set of a contact.</param>
        /// <param name="p_strMailboxId">The ID of the mailbox.In this case it's the cosolidated tablename.</param>
        /// <param name="p_PidTagInternetCodepage">An output parameter giving the internet code page which is required during decompression
        /// of fields like body text.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool SetProperties_2013(ref byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            // Returns false in every path; the callers here ignore the result, and the work shows
            // only in the item's fields and the code page out parameter.
            bool blRetVal = false;
            // The reader wraps the caller's array directly; offsets read from the headers are
            // positions in this same array, which is passed on to the helper readers.
            MemoryStream msTempData = new MemoryStream(p_btData);
            BinaryReader brTempData = new BinaryReader(msTempData);
            UInt16 iNoOfProps = 0;
            UInt32 iOffset = 0;
            UInt16 iFlag = 0;
            UInt16 iDataType = 0;
            UInt32 iDataSize = 0;
            UInt64 iFileTime = 0;//To read long field
            UInt16 iTemp = 0;
            DateTime dtConvertedDate = DateTime.MinValue;
            string strTemp = "";
            // The out value starts as the item's current code page, so it comes back unchanged
            // when no 16350 record is present; m_oContact must already exist, since this line runs
            // outside the try.
            p_PidTagInternetCodepage = m_oContact.InternetCodepage;

            try
            {
                // When the lookup yields no EdbMailbox, since the as cast gives null for a missing
                // or different entry, the blob is skipped entirely.
                EdbMailbox objCurrentMailbox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (objCurrentMailbox != null)
                {
                    // Layout as read here: 6 bytes skipped, a 16-bit property count, then one
                    // 8-byte header per property holding a 16-bit flag, a 16-bit type and a 32-bit
                    // size or offset, all little-endian.
                    msTempData.Position = msTempData.Position + 6;
                    iNoOfProps = brTempData.ReadUInt16();

                    // The loop stops after the stated count or when fewer than 8 bytes remain, so
                    // a count larger than the data cannot read past the end: a count of 3 with
                    // room for only two headers processes two.
                    while (iNoOfProps > 0 && (brTempData.BaseStream.Length - brTempData.BaseStream.Position) >= 8)
                    {
                        iFlag = brTempData.ReadUInt16();
                        iDataType = brTempData.ReadUInt16();
                        iDataSize = brTempData.ReadUInt32();

                        if (iFlag == 6168 || iFlag == 2056)//For TNEF Block
                        {
                            // For these flags the value itself sits in the size field; it is kept
                            // in iOffset, which the code-page case reads.
                            iOffset = iDataSize;
                        }
                        else if (iFlag == 14392)//For Date
                        {
                            // The header position is saved so reading can resume after the jump to
                            // the date. The eight bytes of the file time start one byte past the
                            // offset in iDataSize, and if fewer than eight remain the date stays
                            // MinValue.
                            iTemp = (ushort)brTempData.BaseStream.Position;
                            dtConvertedDate = DateTime.MinValue;
                            brTempData.BaseStream.Position = iDataSize + 1;
                            if ((brTempData.BaseStream.Length - brTempData.BaseStream.Position) >= 8)
                            {
                                iFileTime = brTempData.ReadUInt64();
                                try
                                {
                                    // FromFileTime converts to local time; a value it rejects
                                    // leaves dtConvertedDate at MinValue, and the exception is
                                    // dropped.
                                    dtConvertedDate = DateTime.FromFileTime((Int64)iFileTime);
                                }
                                catch (Exception e)
                                {
                                }
                            }

                            brTempData.BaseStream.Position = iTemp;
                            
                        }
                        else if (iFlag == 51400)
                        {
                            // Multi-valued and string records are read by helpers from the offset
                            // in iDataSize into strTemp; the string readers use the item's current
                            // code page.
                            m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, iDataSize, out strTemp);
                        }
                        else if (iFlag == 18504)
                        {
                            m_appVariables.m_objHelper.ReadRecord(p_btData, iDataSize, m_oContact.InternetCodepage, out strTemp);

                        }
                        else if (iFlag == 20560)
                        {
                            m_appVariables.m_objHelper.ReadRecord(p_btData, iDataSize, m_oContact.InternetCodepage, out strTemp);
                        }
                        //--Additions for Extended Property ID's
                        if (objCurrentMailbox.m_extendedPropertyNameMapping != null &&
                            objCurrentMailbox.m_extendedPropertyNameMapping.ContainsKey(iDataType.ToString()))
                        {
                            try
                            {
                                // When the mailbox maps this type, the mapped text is parsed as a
                                // decimal number and replaces iDataType, so one switch serves both
                                // fixed and mailbox-specific types; a mapping that does not parse
                                // keeps the original type.
                                string strGUIDPropName = objCurrentMailbox.m_extendedPropertyNameMapping[iDataType.ToString()] as string;
                                if (!string.IsNullOrEmpty(strGUIDPropName))
                                    iDataType = Convert.ToUInt16(strGUIDPropName);
                            }
                            catch (Exception e)
                            {
                            }
                        }
                        // strTemp, dtConvertedDate and iOffset are refreshed only by the flag
                        // branch that matches, so a case reads whatever the most recent matching
                        // record left in them.
                        switch (iDataType)
                        {
                            case 55:
                                // This case re-reads its record as UTF-8 regardless of the flag
                                // branch above; case 3613 does the same only while no subject is
                                // set.
                                m_appVariables.m_objHelper.ReadRecord(p_btData, iDataSize, Encoding.UTF8.CodePage, out strTemp);
                                m_oContact.Subject = strTemp;
                                break;
                            case 57:
                                // Only a MinValue SentOn is filled, so the first date for it wins
                                // within the blob; a DateSent column applied later still replaces
                                // it.
                                if (System.DateTime.MinValue == m_oContact.SentOn)
                                    m_oContact.SentOn = dtConvertedDate;
                                break;
                            case 3098:
                                m_oContact.SenderName = strTemp;
                                break;
                            case 3102:
                                m_oContact.SenderEmailType = strTemp;
                                break;
                            case 3103:
                                m_oContact.SenderEmailAddress = strTemp;
                                break;
                            case 3590:
                                if (DateTime.MinValue == m_oContact.ReceivedTime)
                                    m_oContact.ReceivedTime = dtConvertedDate;
                                break;
                            case 3613:
                                if (string.IsNullOrEmpty(m_oContact.Subject))
                                {
                                    m_appVariables.m_objHelper.ReadRecord(p_btData, iDataSize, Encoding.UTF8.CodePage, out strTemp);
                                    m_oContact.Subject = strTemp;
                                }
                                break;
                            case 12289:
                                m_oContact.FullName = strTemp;
                                break;
                            case 14850:
                                m_oContact.CallbackTelephoneNumber = strTemp;
                                break;
                            case 14853:
                                m_oContact.Suffix = strTemp;
                                break;
                            case 14854:
                                m_oContact.FirstName = strTemp;
                                break;
                            case 14856:
                                m_oContact.BusinessTelephoneNumber = strTemp;
                                break;
                            case 14857:
                                m_oContact.HomeTelephoneNumber = strTemp;
                                break;
                            case 14858:
                                m_oContact.Initials = strTemp;
                                break;
                            case 14861:
                                m_oContact.Location = strTemp;
                                break;
                            case 14865:
                                m_oContact.LastName = strTemp;
                                break;
                            case 14870:
                                m_oContact.Companies = strTemp;
                                // Company text goes to both Companies and CompanyName; case 33150
                                // fills them only while Companies is still empty.
                                m_oContact.CompanyName = strTemp;
                                break;
                            case 14871:
                                m_oContact.JobTitle = strTemp;
                                break;
                            case 14872:
                                m_oContact.Department = strTemp;
                                break;
                            case 14873:
                                m_oContact.OfficeLocation = strTemp;
                                break;
                            case 14874:
                                m_oContact.PrimaryTelephoneNumber = strTemp;
                                break;
                            case 14875:
                                m_oContact.Business2TelephoneNumber = strTemp;
                                break;
                            case 14876:
                                m_oContact.MobileTelephoneNumber = strTemp;
                                break;
                            case 14877:
                                m_oContact.RadioTelephoneNumber = strTemp;
                                break;
                            case 14878:
                                m_oContact.CarTelephoneNumber = strTemp;
                                break;
                            case 14879:
                                m_oContact.OtherTelephoneNumber = strTemp;
                                break;
                            case 14881:
                                m_oContact.PagerNumber = strTemp;
                                break;
                            case 14883:
                                m_oContact.OtherFaxNumber = strTemp;
                                break;
                            case 14884:
                                m_oContact.BusinessFaxNumber = strTemp;
                                break;
                            case 14885:
                                m_oContact.HomeFaxNumber = strTemp;
                                break;
                            case 14892:
                                m_oContact.TelexNumber = strTemp;
                                break;
                            case 14894:
                                m_oContact.AssistantTelephoneNumber = strTemp;
                                break;
                            case 14895:
                                m_oContact.Home2TelephoneNumber = strTemp;
                                break;
                            case 14896:
                                m_oContact.AssistantName = strTemp;
                                break;
                            case 14913:
                                // Anniversary and birthday take the last date read, which is
                                // MinValue when that date could not be read.
                                m_oContact.Anniversary = dtConvertedDate;
                                break;
                            case 14914:
                                m_oContact.Birthday = dtConvertedDate;
                                break;
                            case 14915:
                                // Hobby and PersonalHomePage are filled only while empty, so the
                                // first value in the blob wins for them.
                                if (string.IsNullOrEmpty(m_oContact.Hobby)) m_oContact.Hobby = strTemp;
                                break;
                            case 14916:
                                m_oContact.MiddleName = strTemp;
                                break;
                            case 14917:
                                m_oContact.Title = strTemp;
                                break;
                            case 14918:
                                m_oContact.Profession = strTemp;
                                break;
                            case 14920:
                                m_oContact.Spouse = strTemp;
                                break;
                            case 14923:
                                m_oContact.TTYTDDTelephoneNumber = strTemp;
                                break;
                            case 14926:
                                m_oContact.ManagerName = strTemp;
                                break;
                            case 14927:
                                m_oContact.NickName = strTemp;
                                break;
                            case 14928:
                                if(string.IsNullOrEmpty(m_oContact.PersonalHomePage))
                                    m_oContact.PersonalHomePage = strTemp;
                                break;
                            case 14929:
                                m_oContact.WebPage = strTemp;
                                break;
                            case 14935:
                                m_oContact.CompanyMainTelephoneNumber = strTemp;
                                break;
                            case 14937:
                                m_oContact.HomeAddressCity = strTemp;
                                break;
                            case 14938:
                                m_oContact.HomeAddressCountry = strTemp;
                                break;
                            case 14939:
                                m_oContact.HomeAddressPostalCode = strTemp;
                                break;
                            case 14940:
                                m_oContact.HomeAddressState = strTemp;
                                break;
                            case 14941:
                                m_oContact.HomeAddressStreet = strTemp;
                                break;
                            case 14942:
                                m_oContact.HomeAddressPostOfficeBox = strTemp;
                                break;
                            case 14943:
                                m_oContact.OtherAddressCity = strTemp;
                                break;
                            case 14944:
                                m_oContact.OtherAddressCountry = strTemp;
                                break;
                            case 14945:
                                m_oContact.OtherAddressPostalCode = strTemp;
                                break;
                            case 14946:
                                m_oContact.OtherAddressState = strTemp;
                                break;
                            case 14947:
                                m_oContact.OtherAddressStreet = strTemp;
                                break;
                            case 14948:
                                m_oContact.OtherAddressPostOfficeBox = strTemp;
                                break;
                            case 16350:
                                // The code page is the inline value of the last inline record,
                                // returned through the out parameter so the caller decodes the
                                // body with it.
                                p_PidTagInternetCodepage = (int)iOffset;
                                m_oContact.InternetCodepage = p_PidTagInternetCodepage;
                                break;
                            case 32773:
                                m_oContact.FileAs = strTemp;
                                break;
                            case 32789:
                                // HasPicture is true only when the inline value equals 1; any
                                // other value, including other nonzero numbers, clears it.
                                if (iDataSize == 1)
                                    m_oContact.HasPicture = true;
                                else
                                    m_oContact.HasPicture = false;
                                break;
                            case 32837:
                                m_oContact.BusinessAddressStreet = strTemp;
                                break;
                            case 32838:
                                m_oContact.BusinessAddressCity = strTemp;
                                break;
                            case 32839:
                                m_oContact.BusinessAddressState = strTemp;
                                break;
                            case 32840:
                                m_oContact.BusinessAddressPostalCode = strTemp;
                                break;
                            case 32841:
                                m_oContact.BusinessAddressCountry = strTemp;
                                break;
                            case 32866:
                                m_oContact.IMAddress = strTemp;
                                break;
                            case 32896:
                                m_oContact.Email1DisplayName = strTemp; //Complete Email 1
                                break;
                            case 32898:
                                m_oContact.Email1AddressType = strTemp;
                                break;
                            case 32899:
                                // The address slots take strTemp as it is, with no @ test or
                                // character cleaning as in the column-keyed paths.
                                m_oContact.Email1Address = strTemp;
                                break;
                            case 32912:
                                m_oContact.Email2DisplayName = strTemp; //Complete Email 2
                                break;
                            case 32914:// Email 2 Type
                                m_oContact.Email2AddressType = strTemp;
                                break;
                            case 32915:
                                m_oContact.Email2Address = strTemp;
                                break;
                            case 32928:
                                m_oContact.Email3DisplayName = strTemp; //Complete Email 3
                                break;
                            case 32930:
                                m_oContact.Email3AddressType = strTemp;
                                break;
                            case 32931:
                                m_oContact.Email3Address = strTemp;
                                break;
                            case 32984:
                                m_oContact.InternetFreeBusyAddress = strTemp;
                                break;
                            case 33106:
                                m_oContact.BillingInformation = strTemp;
                                break;
                            case 33149:
                                m_oContact.Mileage = strTemp;
                                break;
                            case 33150:
                                if (string.IsNullOrEmpty(m_oContact.Companies))
                                {
                                    m_oContact.Companies = strTemp;
                                    m_oContact.CompanyName = strTemp;
                                }
                                break;
                            default:
                                break;

                        }
                        // The count drops by one per header; the result is cast back to ushort
                        // because arithmetic on UInt16 yields int.
                        iNoOfProps = (ushort)(iNoOfProps - 1);
                    }
                }
            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }

            return blRetVal;
        }

        /// <summary>
        /// Identifys the PropertyBlob and parses each record based on the record signature to fill the different fields of 
        /// the Distribution List Item.
        /// </summary>
        /// <param name="p_btData">A byte array containing the raw data extracted from the records of the record-set of a distribution list.</param>
        /// <param name="p_strMailboxId">The ID of the mailbox.In this case it's the cosolidated tablename.</param>
        /// <param name="p_PidTagInternetCodepage">An output parameter giving the internet code page which is required during decompression
        /// of fields like body text.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool SetProperties_2013_DISTLIST(ref byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            // Same blob walk as SetProperties_2013, writing into m_oDistList, with one extra flag
            // branch for member lists; it also returns false in every path.
            bool blRetVal = false;
            MemoryStream msTempData = new MemoryStream(p_btData);
            BinaryReader brTempData = new BinaryReader(msTempData);
            UInt16 iNoOfProps = 0;
            UInt32 iOffset = 0;
            UInt16 iFlag = 0;
            UInt16 iDataType = 0;
            UInt32 iDataSize = 0;
            UInt64 iFileTime = 0;//To read long field
            UInt16 iTemp = 0;
            DateTime dtConvertedDate = DateTime.MinValue;
            string strTemp = "";
            // Members read by the 53456 branch are held here until a record of type 32852 attaches
            // them, which can be the same record since the flag branch runs before the type
            // switch.
            System.Collections.ArrayList alDLMembers = null;
            p_PidTagInternetCodepage = m_oDistList.InternetCodepage;

            try
            {
                EdbMailbox objCurrentMailbox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (objCurrentMailbox != null)
                {
                    msTempData.Position = msTempData.Position + 6;
                    iNoOfProps = brTempData.ReadUInt16();

                    while (iNoOfProps > 0 && (brTempData.BaseStream.Length - brTempData.BaseStream.Position) >= 8)
                    {
                        iFlag = brTempData.ReadUInt16();
                        iDataType = brTempData.ReadUInt16();
                        iDataSize = brTempData.ReadUInt32();

                        if (iFlag == 6168 || iFlag == 2056)//For TNEF Block
                        {
                            iOffset = iDataSize;
                        }
                        else if (iFlag == 14392)//For Date
                        {
                            iTemp = (ushort)brTempData.BaseStream.Position;
                            dtConvertedDate = DateTime.MinValue;
                            brTempData.BaseStream.Position = iDataSize + 1;
                            if ((brTempData.BaseStream.Length - brTempData.BaseStream.Position) >= 8)
                            {
                                iFileTime = brTempData.ReadUInt64();
                                try
                                {
                                    dtConvertedDate = DateTime.FromFileTime((Int64)iFileTime);
                                }
                                catch (Exception e)
                                {
                                }
                            }

                            brTempData.BaseStream.Position = iTemp;

                        }
                        else if (iFlag == 51400)
                        {
                            m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, iDataSize, out strTemp);
                        }
                        else if (iFlag == 18504)
                        {
                            m_appVariables.m_objHelper.ReadRecord(p_btData, iDataSize, m_oDistList.InternetCodepage, out strTemp);

                        }
                        else if (iFlag == 20560)
                        {
                            m_appVariables.m_objHelper.ReadRecord(p_btData, iDataSize, m_oDistList.InternetCodepage, out strTemp);
                        }
                        else if (iFlag == 53456)
                        {
                            // ReadDistListMembers builds the member list from the offset in
                            // iDataSize using the list's code page.
                            m_appVariables.m_objHelper.ReadDistListMembers(p_btData, iDataSize, m_oDistList.InternetCodepage,
                                                                            out alDLMembers);

                        }
                        //--Additions for Extended Property ID's
                        if (objCurrentMailbox.m_extendedPropertyNameMapping != null &&
                            objCurrentMailbox.m_extendedPropertyNameMapping.ContainsKey(iDataType.ToString()))
                        {
                            try
                            {
                                string strGUIDPropName =
                                    objCurrentMailbox.m_extendedPropertyNameMapping[iDataType.ToString()] as string;
                                if (!string.IsNullOrEmpty(strGUIDPropName))
                                    iDataType = Convert.ToUInt16(strGUIDPropName);
                            }
                            catch (Exception e)
                            {
                            }
                        }
                        switch (iDataType)
                        {
                            case 55:
                                m_appVariables.m_objHelper.ReadRecord(p_btData, iDataSize, Encoding.UTF8.CodePage, out strTemp);
                                m_oDistList.Subject = strTemp;
                                break;
                            case 57:
                                if (System.DateTime.MinValue == m_oDistList.SentOn)
                                    m_oDistList.SentOn = dtConvertedDate;
                                break;
                            case 3098:
                                m_oDistList.SenderName = strTemp;
                                break;
                            case 3102:
                                m_oDistList.SenderEmailType = strTemp;
                                break;
                            case 3103:
                                m_oDistList.SenderEmailAddress = strTemp;
                                break;
                            case 3590:
                                if (System.DateTime.MinValue == m_oDistList.ReceivedTime)
                                    m_oDistList.ReceivedTime = dtConvertedDate;
                                break;
                            case 3613:
                                if (string.IsNullOrEmpty(m_oDistList.Subject))
                                {
                                    m_appVariables.m_objHelper.ReadRecord(p_btData, iDataSize, Encoding.UTF8.CodePage, out strTemp);
                                    m_oDistList.Subject = strTemp;
                                }
                                break;
                            case 14861:
                                m_oDistList.Location = strTemp;
                                break;
                            case 14870:
                                // Companies only; list items get no CompanyName assignment here.
                                m_oDistList.Companies = strTemp;
                                break;
                            case 14872:
                                m_oDistList.Department = strTemp;
                                break;
                            case 14917:
                                m_oDistList.Title = strTemp;
                                break;
                            case 16350:
                                p_PidTagInternetCodepage = (int)iOffset;
                                // The code page comes from the last inline record, as for
                                // contacts.
                                m_oDistList.InternetCodepage = p_PidTagInternetCodepage;
                                break;
                            case 32773:
                                m_oDistList.FileAs = strTemp;
                                break;
                            case 32851:
                                // The list name from the blob replaces any earlier value outright.
                                m_oDistList.DLName = strTemp;
                                break;
                            case 32852:
                                // Only a non-empty member list is attached, with MemberCount set
                                // to its size; an empty or missing list leaves the item's members
                                // as they were.
                                if (null != alDLMembers && alDLMembers.Count > 0)
                                {
                                    m_oDistList.MemberCount = alDLMembers.Count;
                                    m_oDistList.Members = alDLMembers;
                                }
                                break;
                            case 32866:
                                m_oDistList.IMAddress = strTemp;
                                break;
                            case 33106:
                                m_oDistList.BillingInformation = strTemp;
                                break;
                            case 33149:
                                m_oDistList.Mileage = strTemp;
                                break;
                            case 33150:
                                if (string.IsNullOrEmpty(m_oDistList.Companies)) m_oDistList.Companies = strTemp;
                                break;


                            default:
                                break;
                        }
                        // Decremented per header, cast back to ushort as in SetProperties_2013.
                        iNoOfProps = (ushort)(iNoOfProps - 1);
                    }
                }
            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }

            return blRetVal;
        }

        #endregion


    }//End of Contact Class 

}
