namespace Talnonex.AccuMarkUtils
{
    /// <summary>
    /// A path split into its storage device (SD) and storage area (SA) parts.
    /// </summary>
    public struct StorageArea
    {
        /// <summary>
        /// The storage device: the folder or drive that holds the area.
        /// </summary>
        public string SD;

        /// <summary>
        /// The storage area: the rest of the path.
        /// </summary>
        public string SA;
    }
}
