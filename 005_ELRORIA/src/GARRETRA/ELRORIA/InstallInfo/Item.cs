/*
 * Represents one report line as a name, a value and a severity, with optional extra text and a
 * preformatted flag. It converts the line to and from an item XML element, and ToXml writes the
 * form that LoadFromXml reads back. The Is* properties are derived from State, which only the
 * constructors set.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml;

namespace GARRETRA.ELRORIA.InstallInfo
{
    /// <summary>
    /// A name/value pair.
    /// </summary>
    public class Item
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public ItemState State { get; private set; }
        public string NameExtra { get; set; }
        public string ValueExtra { get; set; }
        public bool IsNormal { get { return State == ItemState.Normal; } }
        public bool IsError { get { return State == ItemState.Error; } }
        public bool IsWarning { get { return State == ItemState.Warning; } }
        public bool IsInformation { get { return State == ItemState.Information; } }
        public bool IsPreformatted { get; set; }

        public Item() { State = ItemState.Normal; }
        public Item(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }
        public Item(string name, string value, ItemState state)
        {
            this.Name = name;
            this.Value = value;
            this.State = state;
        }

        public string ToXml()
        {
            StringBuilder xml = new StringBuilder();

            // Name, Value, State and the extras are HTML-encoded.
            xml.Append("<item name=\"" + HttpUtility.HtmlEncode(this.Name) + "\" value=\"" + HttpUtility.HtmlEncode(this.Value) + "\"");

            // Attributes are written only when they differ from the defaults: state when not
            // Normal, the extras when non-empty, and pre only when true. LoadFromXml's defaults
            // then restore the omitted values.
            if (!IsNormal) {
                xml.Append(" state=\"");
                xml.Append(HttpUtility.HtmlEncode(Enum.Format(typeof(ItemState), this.State, "G")));
                xml.Append("\"");
            }

            if (!String.IsNullOrEmpty(this.NameExtra)) {
                xml.Append(" nameextra=\"");
                xml.Append(HttpUtility.HtmlEncode(this.NameExtra));
                xml.Append("\"");
            }

            if (!String.IsNullOrEmpty(this.ValueExtra)) {
                xml.Append(" valueextra=\"");
                xml.Append(HttpUtility.HtmlEncode(this.ValueExtra));
                xml.Append("\"");
            }

            if (this.IsPreformatted)
                xml.Append(" pre=\"true\"");

            xml.Append("/>");

            return xml.ToString();
        }

        internal static Item LoadFromXml(XmlTextReader reader)
        {
            ItemState state = ItemState.Normal;
            string stateString = reader.GetAttribute("state");
            if (stateString != null) {
                try {
                    // Enum.Parse is case-sensitive here; a missing or unrecognized state leaves
                    // the item Normal.
                    state = (ItemState)Enum.Parse(typeof(ItemState), HttpUtility.HtmlDecode(stateString));
                } catch (Exception) { }
            }

            Item item = new Item(reader.GetAttribute("name"), reader.GetAttribute("value"), state);

            string nameExtra = reader.GetAttribute("nameextra");
            // The extras are not HTML-decoded here, as with value, since the XML reader already
            // expands entities.
            if (nameExtra != null)
                item.NameExtra = nameExtra;

            string valueExtra = reader.GetAttribute("valueextra");
            if (valueExtra != null)
                item.ValueExtra = valueExtra;

            bool preFormatted;
            // TryParse fails on a missing attribute, which leaves IsPreformatted false.
            if (Boolean.TryParse(reader.GetAttribute("pre"), out preFormatted))
                item.IsPreformatted = preFormatted;

            return item;
        }
    }
}
