namespace Talnonex.Utils
{
    /// <summary>
    /// One entry of a LogReport; it carries what a native _NET_LogItem carries.
    /// </summary>
    public class LogItem
    {
        /// <summary>
        /// What the item stands for. OUTFILE, MODEL and PIECE are older names of the same values.
        /// </summary>
        public enum Type
        {
            File,
            FileRuleTable,
            GarmentPattern,
            Piece,
            Plot,
            Info,
            Warning,
            Error,
            OUTFILE = File,
            MODEL = GarmentPattern,
            PIECE = Piece
        }

        /// <summary>
        /// Processing status. SUCCEEDED and EXISTS are older names of the same values.
        /// </summary>
        public enum Status
        {
            None,
            Success,
            Exists,
            SUCCEEDED = Success,
            EXISTS = Exists
        }

        /// <summary>
        /// Whether the item's output was saved.
        /// </summary>
        public enum Saved
        {
            None,
            NotSaved,
            Saved,
            Passed,
            Error
        }

        /// <summary>
        /// One-based number of the item in its report.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// ID of the item this one is nested under; 0 for a top-level item.
        /// </summary>
        public int ParentID { get; set; }

        /// <summary>
        /// What the item stands for.
        /// </summary>
        public Type ItemType { get; set; }

        /// <summary>
        /// Processing status of the item.
        /// </summary>
        public Status ItemStatus { get; set; }

        /// <summary>
        /// Saved state of the item.
        /// </summary>
        public Saved ItemSaved { get; set; }

        /// <summary>
        /// Errors reported under this item.
        /// </summary>
        public int Errors { get; set; }

        /// <summary>
        /// Warnings reported under this item.
        /// </summary>
        public int Warnings { get; set; }

        /// <summary>
        /// Item name or message text.
        /// </summary>
        public string Message { get; set; }
    }
}
