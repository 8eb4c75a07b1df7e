namespace Talnonex.Utils
{
    /// <summary>
    /// XML text helpers.
    /// </summary>
    public class XMLUtils
    {
        /// <summary>
        /// Turns the XML escapes for &lt; &gt; &amp; &quot; and &apos; back into their characters.
        /// </summary>
        public static string RemoveAutoProtection(string text)
        {
            return text.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
        }
    }
}
