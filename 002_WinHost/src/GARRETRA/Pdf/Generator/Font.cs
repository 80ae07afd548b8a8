using WpfFontStyles = System.Windows.FontStyles;
using WpfFontWeights = System.Windows.FontWeights;

namespace GARRETRA.Pdf.Generator
{
    /// <summary>
    /// Use this class to to provide font information.
    /// </summary>
    public class Font
    {

        /// <summary>
        /// Size is a whole number; fractional font sizes cannot be expressed here.
        /// </summary>
        private int size;
        private string name;
        private bool bold;
        private bool italic;

        /// <summary>
        /// Instantiate an instance of Font with the specified name and size.
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="size">size</param>
        public Font(string name, int size)
        {
            // No checks are made here: a null name or a zero or negative size is stored as given.
            this.name = name;
            this.size = size;
        }

        /// <summary>
        /// Gets or sets the name
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating weather font bold or not.
        /// </summary>
        public bool Bold
        {
            get
            {
                return bold;
            }
            set
            {
                bold = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating weather font italic or not.
        /// </summary>
        public bool Italic
        {
            get
            {
                return italic;
            }
            set
            {
                italic = value;
            }
        }

        /// <summary>
        /// Gets or sets the size
        /// </summary>
        public int Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
            }
        }
    }
}
