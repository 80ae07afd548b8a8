/*
 * Shows a tooltip that previews a View as a rendered thumbnail of fixed size, optionally with the
 * view's short title on a rounded bar. The constructor stores the view and size and builds the
 * element tree once. Each time the tooltip opens, updateThumbnail renders the view again through
 * ViewToRTB and refreshes the title, so the preview follows the view's current state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using static System.Math;

namespace WinHost
{
    sealed class ViewThumbnailToolTip : ToolTip
    {
        View m_View;
        Size m_Size;
        bool m_bShowTitleRect;

        Image m_ThumbnailImage;
        TextBlock m_NameText;

        protected sealed override void OnOpened(RoutedEventArgs e)
        {
            updateThumbnail();
            base.OnOpened(e);
        }

        protected void createContent()
        {
            Style = WpfApp.Instance.findStyle(typeof(ToolTip));

            var border = new Border();
            border.Margin = new Thickness(3);
            border.BorderThickness = new Thickness(1);
            border.SetResourceReference(Border.BorderBrushProperty, "ToolTipBorderBrush");
            border.SetResourceReference(Border.CornerRadiusProperty, "ControlCornerRadius");


            var maingrid = new Grid();
            {
                m_ThumbnailImage = new Image();
                m_ThumbnailImage.Name = "TTImg";
                m_ThumbnailImage.Width = m_Size.Width;
                m_ThumbnailImage.Height = m_Size.Height;
                maingrid.Children.Add(m_ThumbnailImage);



                // The title bar is built only when both sides are at least 128. Smaller thumbnails
                // leave m_NameText null, which updateThumbnail checks for.
                if (m_Size.Width >= 128 && m_Size.Height >= 128)
                {
                    double minsize = Min(m_Size.Width, m_Size.Height);
                    var rect = new Rectangle();
                    rect.SetResourceReference(Shape.StrokeProperty, "ListBoxItemSelectedBorderThemeBrush");
                    rect.StrokeThickness = 1.0f;
                    rect.SetResourceReference(Shape.FillProperty, "ListBoxItemSelectedBackgroundThemeBrush");
                    rect.RadiusX = WpfApp.Instance.findDouble("ControlCornerRadiusValue");
                    rect.RadiusY = WpfApp.Instance.findDouble("ControlCornerRadiusValue");

                    m_NameText = new TextBlock();
                    // The font grows one point per 60 units of the shorter side. A 300 x 200
                    // thumbnail gives Floor(200/60) + 12 = 15, which is also used as the side
                    // margin, and the text is capped at 255 wide and 100 high.
                    double fsize = Floor(minsize / 60.0f) + 12;
                    m_NameText.FontSize = fsize;
                    m_NameText.Margin = new Thickness(fsize, 2, fsize, 2);
                    m_NameText.MaxWidth = m_Size.Width * 0.85;
                    m_NameText.MaxHeight = m_Size.Height * 0.5f;
                    m_NameText.TextWrapping = TextWrapping.Wrap;
                    m_NameText.TextAlignment = TextAlignment.Center;
                    m_NameText.SetResourceReference(TextBlock.ForegroundProperty, "ListBoxItemSelectedForegroundThemeBrush");
                    m_NameText.Text = m_View.ShortTitle;

                    var smallgrid = new Grid();
                    smallgrid.Children.Add(rect);
                    smallgrid.Children.Add(m_NameText);

                    var namebar = new Border();
                    // The bottom margin lifts the bar a quarter of the height off the bottom edge,
                    // for example 50 for a height of 200.
                    namebar.Margin = new Thickness(0, 0, 0, m_Size.Height * 0.25f);
                    namebar.HorizontalAlignment = HorizontalAlignment.Center;
                    namebar.VerticalAlignment = VerticalAlignment.Bottom;
                    namebar.Child = smallgrid;

                    maingrid.Children.Add(namebar);
                }
            }

            border.Child = maingrid;
            Content = border;
        }

        public ViewThumbnailToolTip(View view, Size size, bool bShowTitleRect)
        {
            m_View = view;
            m_Size = size;
            m_bShowTitleRect = bShowTitleRect;
            createContent();
        }

        public void updateThumbnail()
        {
            var converter = new ViewToRTB();

            // The converter receives the view as the value and the size as the parameter. Its
            // result is cast to RenderTargetBitmap, so it has to return one.
            m_ThumbnailImage.Source = (RenderTargetBitmap)converter.Convert(m_View, null, m_Size, null);
            if (m_NameText != null)
                m_NameText.Text = m_View.ShortTitle;
        }
    }

    sealed partial class ViewToRTB : System.Windows.Data.IValueConverter
    {
    }
}
