/*
 * Turns the collected report into XML-shaped text. The extension method on the category collection
 * wraps each Category's output in a categories element. Each Category in turn wraps its items'
 * ToXml output in a category element that carries its Name. Every element is followed by a
 * newline.
 */
using System.Collections.ObjectModel;
using System.Text;
using System.Collections;
using System.Windows.Forms;

namespace GARRETRA.ELRORIA.InstallInfo
{
    static class MyExtensions
    {
        /// <summary>
        /// Output a document of categories into a pretty string.
        /// </summary>
        /// <param name="catCollection">A collection of categories of information to output.</param>
        internal static string ToXml( this Collection<Category> catCollection )
        {
            StringBuilder sb = new StringBuilder();
            sb.Append( "<categories>\n" );

            foreach ( Category c in catCollection )
                sb.Append( c.ToXml() + "\n" );

            sb.Append( "</categories>\n" );

            return sb.ToString();
        }
    }

    class Category
    {
        internal Category()
        {
            Items = new ArrayList();
        }

        internal Category( string name )
        {
            Items = new ArrayList();
            Name = name;
        }

        internal string ToXml()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append( "<category name=\"" + Name + "\">\n" );

            foreach ( Item i in Items )
                sb.Append( i.ToXml() + "\n" );

            sb.Append( "</category>\n" );

            return sb.ToString();
        }

        /// <summary>
        /// Items is an untyped ArrayList that ToXml reads back as Item, so adding anything else to
        /// it makes that loop throw InvalidCastException.
        /// </summary>
        internal ArrayList Items { get; }
        internal string Name { get; set; }
    }
}
