using System;
using System.IO;

namespace Talnonex.AccuMarkUtils
{
    /// <summary>
    /// Looks up items in a storage area: a folder holding one file per item, named as the item.
    /// </summary>
    public class DataInterface
    {
        /// <summary>
        /// The name of the area's rule table that matches name ignoring case; "" when there is none.
        /// </summary>
        public static string GetDefaultRuleTable(string storageArea, string name)
        {
            return FindItem(storageArea, name);
        }

        /// <summary>
        /// The name of the area's annotation table that matches name ignoring case; "" when there is
        /// none.
        /// </summary>
        public static string GetDefaultAnnotation(string storageArea, string name)
        {
            return FindItem(storageArea, name);
        }

        private static string FindItem(string storageArea, string name)
        {
            string folder = StorageAreas.GetWorkingStorageArea(storageArea);
            if (!Directory.Exists(folder))
                return string.Empty;
            foreach (string file in Directory.GetFiles(folder))
            {
                string item = Path.GetFileName(file);
                if (string.Equals(item, name, StringComparison.OrdinalIgnoreCase))
                    return item;
            }
            return string.Empty;
        }
    }
}
