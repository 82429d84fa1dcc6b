namespace Synoro.Products.Validation
{
    /// <summary>
    /// A row of user data as read from a spreadsheet table: where it came from, how it is checked
    /// and what makes it unique within its table.
    /// </summary>
    public abstract class UIData
    {
        /// <summary>
        /// Sheet name and table name, separated by "|".
        /// </summary>
        public string TableName { get; set; }

        public int Row { get; set; }

        /// <summary>
        /// Checks the row; on failure gives the message and the column to blame.
        /// </summary>
        public abstract bool IsValid(out string errorMessage, out int column);

        /// <summary>
        /// The value that must not occur twice in a table, or null if rows need not be unique.
        /// </summary>
        public virtual string GetUniqueKey()
        {
            return null;
        }

        /// <summary>
        /// The name of the unique value, for messages.
        /// </summary>
        public virtual string GetUniqueIdentifier()
        {
            return null;
        }
    }
}
