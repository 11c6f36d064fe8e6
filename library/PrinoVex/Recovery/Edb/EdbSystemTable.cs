namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// The root pages of the database's system tables.
    /// </summary>
    class EdbSystemTable
    {
        internal enum EDB_SYSTABLE
        {
            // The catalog (MSysObjects) B+tree starts at page 24, as the other engines read it.
            MSYS_OBJECTS = 24
        }
    }

    /// <summary>
    /// Error codes of a database whose mailbox or folder table cannot be found.
    /// </summary>
    enum ExchangeErrors : uint
    {
        EDB_MAILBOX_REPOS = EdbErrorCodes.MAILBOX_TABLE_NOT_FOUND,
        EDB_FOLDER_REPOS = EdbErrorCodes.FOLDER_TABLE_NOT_FOUND
    }
}
