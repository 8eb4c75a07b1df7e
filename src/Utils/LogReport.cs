using System.Collections.Generic;

namespace Talnonex.Utils
{
    /// <summary>
    /// A flat list of nested log items: OpenItem nests the following items under a new one until
    /// CloseItem returns to its parent.
    /// </summary>
    public class LogReport
    {
        private LogItem m_openItem;

        /// <summary>
        /// Every item in the order it was added.
        /// </summary>
        public List<LogItem> Items { get; } = new List<LogItem>();

        /// <summary>
        /// Adds an item under the open one and makes it the open item.
        /// </summary>
        public void OpenItem(string name, LogItem.Type type)
        {
            OpenItem(name, type, LogItem.Status.None, LogItem.Saved.None);
        }

        /// <summary>
        /// Adds an item with a status and saved state under the open one and makes it the open item.
        /// </summary>
        public void OpenItem(string name, LogItem.Type type, LogItem.Status status, LogItem.Saved saved)
        {
            m_openItem = AddItem(name, type);
            m_openItem.ItemStatus = status;
            m_openItem.ItemSaved = saved;
        }

        /// <summary>
        /// Makes the parent of the open item the open item; does nothing when no item is open.
        /// </summary>
        public void CloseItem()
        {
            if (m_openItem != null)
            {
                m_openItem = ParentOf(m_openItem);
            }
        }

        /// <summary>
        /// Adds an information message under the open item.
        /// </summary>
        public void Info(string text)
        {
            AddItem(text, LogItem.Type.Info);
        }

        /// <summary>
        /// Adds a warning under the open item and counts it on every open item above it.
        /// </summary>
        public void Warning(string text)
        {
            AddItem(text, LogItem.Type.Warning);
            for (LogItem item = m_openItem; item != null; item = ParentOf(item))
            {
                item.Warnings++;
            }
        }

        /// <summary>
        /// Adds an error under the open item and counts it on every open item above it.
        /// </summary>
        public void Error(string text)
        {
            AddItem(text, LogItem.Type.Error);
            for (LogItem item = m_openItem; item != null; item = ParentOf(item))
            {
                item.Errors++;
            }
        }

        private LogItem ParentOf(LogItem item)
        {
            return item.ParentID == 0 ? null : Items[item.ParentID - 1];
        }

        private LogItem AddItem(string text, LogItem.Type type)
        {
            LogItem item = new LogItem();
            item.ID = Items.Count + 1;
            item.ParentID = m_openItem == null ? 0 : m_openItem.ID;
            item.ItemType = type;
            item.Message = text;
            Items.Add(item);
            return item;
        }
    }
}
