namespace Talnonex.AccuMarkUtils
{
    /// <summary>
    /// Splits storage-area and destination paths; both \ and / separate.
    /// </summary>
    public class StorageAreas
    {
        private static readonly char[] Separators = { '\\', '/' };

        /// <summary>
        /// SD is the folder that holds the area, SA the area's own name.
        /// </summary>
        public static StorageArea SplitStorageArea(string path)
        {
            string area = GetWorkingStorageArea(path);
            int index = area.LastIndexOfAny(Separators);
            StorageArea result;
            result.SD = index < 0 ? string.Empty : area.Substring(0, index);
            result.SA = area.Substring(index + 1);
            return result;
        }

        /// <summary>
        /// SD is the drive, such as "C:", or "" when the path has none; SA is the rest.
        /// </summary>
        public static StorageArea SplitDosPath(string path)
        {
            bool hasDrive = path.Length >= 2 && path[1] == ':';
            StorageArea result;
            result.SD = hasDrive ? path.Substring(0, 2) : string.Empty;
            result.SA = hasDrive ? path.Substring(2) : path;
            return result;
        }

        /// <summary>
        /// The area's full path without a trailing separator.
        /// </summary>
        public static string GetWorkingStorageArea(string path)
        {
            return path.TrimEnd(Separators);
        }
    }
}
