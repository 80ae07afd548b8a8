/*
 * Turns the collected categories into an XML-like text report. Each category writes its opening
 * tag with the name attribute, each item's own ToXml output on its own line, and a closing tag.
 * The collection extension wraps all categories in a categories element. Text is built by plain
 * string concatenation.
 */
using System.Collections.ObjectModel;
using System.Collections;
using System.Text;
using System.Linq;

namespace ELRORIA.InstallInfo
{
    // Extensions methods for ToXml methods
    static class MyExtensions
    {
        internal static string ToXml(this Collection<Category> catCollection)
        {
            StringBuilder builderXmlOutput = new StringBuilder();

            builderXmlOutput.Append("<categories>\n");
            foreach (Category category in catCollection)
            {
                builderXmlOutput.Append(category.ToXml() + "\n");
            }
            builderXmlOutput.Append("</categories>\n");

            return builderXmlOutput.ToString();
        }

    }//end class MyExtensions

    class Category
    {
        /// <summary>
        /// Both constructors create Items, so the list is never null. The parameterless one leaves
        /// Name null.
        /// </summary>
        internal Category() { Items = new ArrayList(); }
        internal Category(string name) { Items = new ArrayList(); Name = name; }

        internal string ToXml()
        {

            StringBuilder builderXmlItem = new StringBuilder();
            builderXmlItem.Append("<category name=\"" + this.Name + "\">\n");

            foreach (Item item in Items)
            {
                builderXmlItem.Append(item.ToXml() + "\n");
            }

            builderXmlItem.Append("</category>\n");

            return builderXmlItem.ToString();
        }

        /// <summary>
        /// Get-only, so the list instance is fixed while callers add entries to it directly.
        /// </summary>
        internal ArrayList Items { get; }
        internal string Name { get; set; }

    }//end class Category
}//end namespace
