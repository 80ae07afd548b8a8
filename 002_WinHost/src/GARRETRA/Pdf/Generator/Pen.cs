using System.Windows.Media;

namespace GARRETRA.Pdf.Generator
{
    /// <summary>
    /// Use this class to to provide pen information.
    /// </summary>
    public class Pen
    {
        /// <summary>
        /// Defaults apply only to fields that the constructor does not set; width and color are
        /// always overwritten by the constructor.
        /// </summary>
        private double width = 1d;
        /// <summary>
        /// A miter limit of 10 matches the default used by the PDF graphics state.
        /// </summary>
        private double miterLimit = 10d;
        private Color color = Colors.Black;
        /// <summary>
        /// Join and caps default to the first value of their WPF enums until they are set.
        /// </summary>
        private PenLineJoin lineJoin;
        private PenLineCap endCap;
        private PenLineCap startCap;
        private WFDashStyle dashStyle;
        private double dashOffset;
        /// <summary>
        /// Null until set; callers reading DashPattern must allow for a null array.
        /// </summary>
        private double[] dashPattern;

        /// <summary>
        /// Instantiate an instance of Pen. according to the specified <see cref="Color"/> and width.
        /// </summary>
        /// <param name="color">color.</param>
        /// <param name="width">width.</param>
        public Pen(Color color, double width)
        {
            // No validation: a zero or negative width is stored as given.
            this.color = color;
            this.width = width;
        }

        /// <summary>
        /// Gets the width
        /// </summary>
        public double Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }

        /// <summary>
        /// Gets the miter limit, which is the maximum length of the miter to the line width ratio.
        /// </summary>
        public double MiterLimit
        {
            get
            {
                return miterLimit;
            }
            set
            {
                miterLimit = value;
            }
        }


        /// <summary>
        /// Gets or sets the <see cref="System.Windows.Media.PenLineJoin"/> that specifies how two connected lines are joined.
        /// </summary>
        public PenLineJoin LineJoin
        {
            get 
            {
                return lineJoin;
            }
            set
            {
                lineJoin = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="System.Windows.Media.PenLineCap"/> used at the end of both dashes in a dashed line.
        /// </summary>
        public PenLineCap EndCap
        {
            get
            {
                return endCap;
            }
            set
            {
                endCap = value;
            }
        }


        /// <summary>
        /// Gets the <see cref="System.Windows.Media.PenLineCap"/> used at the beginning of a line and all the dashes in a dashed line.
        /// </summary>
        public PenLineCap StartCap
        {
            get
            {
                return startCap;
            }
            set
            {
                startCap = value;
            }
        }

        /// <summary>
        /// Gets or sets the style used for the dashes in a dashed line.
        /// </summary>
        public WFDashStyle DashStyle
        {
            get
            {
                return dashStyle;
            }
            set
            {
                dashStyle = value;
            }
        }


        /// <summary>
        /// Gets or sets a value specifying the distance in dash patterns to start the dash.
        /// </summary>
        public double DashOffset
        {
            get
            {
                return dashOffset;
            }
            set
            {
                dashOffset = value;
            }
        }

        /// <summary>
        /// Gets or sets an array of custom dashes and spaces.
        /// </summary>
        public double[] DashPattern
        {
            get
            {
                return dashPattern;
            }
            set
            {
                dashPattern = value;
            }
        }


        /// <summary>
        /// Gets the color
        /// </summary>
        public Color Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }
    }
}
