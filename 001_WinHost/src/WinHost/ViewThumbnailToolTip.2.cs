/*
 * Shows a tooltip holding a thumbnail of a View at a fixed size. The constructor builds the
 * content once: a bordered grid with the image and, when the thumbnail is at least 128 pixels on
 * both sides, a rounded title box over the lower part of the image. Each time the tooltip opens,
 * updateThumbnail renders the view again through ViewToRTB and refreshes the title text, so the
 * picture shows the view as it is at that moment.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace WinHost
{

    internal sealed class ViewThumbnailToolTip : ToolTip
    {
        private View m_View;

        private Size m_Size;

        private Image m_ThumbnailImage;
        private TextBlock m_NameText;

        private bool m_bShowTitleRect;

        protected sealed override void OnOpened(RoutedEventArgs e)
        {
            updateThumbnail();
            base.OnOpened(e);
        }

        protected void createContent()
        {
            var m_ContentBorder = new Border();
            var titleBorder = new Border();
            m_ContentBorder.Margin = new Thickness(5, 5, 5, 5);
            m_ContentBorder.Padding = new Thickness(3, 3, 3, 3);
            m_ContentBorder.BorderThickness = new Thickness(1, 1, 1, 1);
            m_ContentBorder.BorderBrush = Brushes.Black;

            // TT image
            var gridPanel = new Grid();
            // The image takes its size from m_Size, so the thumbnail keeps the size given to the
            // constructor.
            m_ThumbnailImage = new Image { Name = "TTImg", Width = m_Size.Width, Height = m_Size.Height };
            // The title block below is added only when both sides are at least 128; smaller
            // thumbnails show the image alone, and m_NameText stays null.
            gridPanel.Children.Add(m_ThumbnailImage);

            // Change title factor and font size for big images          
            if (m_Size.Width >= 128.0 && m_Size.Height >= 128.0)
            {
                double titleFactor = System.Math.Min(m_Size.Width, m_Size.Height);

                // draw the title
                m_NameText = new TextBlock();
                // Font size grows by one point per 60 pixels of the shorter side: a 256 by 192
                // thumbnail gives floor(192/60)+12 = 15, and the same value serves as the side
                // margins.
                double titleFontSize = System.Math.Floor(titleFactor / 60) + 12;
                m_NameText.FontSize = titleFontSize;
                m_NameText.Margin = new Thickness(titleFontSize, 2, titleFontSize, 2);
                // Text wraps within 85% of the thumbnail width and is capped at half its height.
                m_NameText.MaxWidth = m_Size.Width * .85;
                m_NameText.MaxHeight = m_Size.Height * .5;
                m_NameText.TextWrapping = TextWrapping.Wrap;
                m_NameText.TextAlignment = TextAlignment.Center;

                m_NameText.Foreground = SystemColors.ActiveCaptionTextBrush;
                m_NameText.Text = m_View.ShortTitle;

                var titleContentControl = new Grid();

                // title rectangle
                var m_RectTitle = new Rectangle
                {
                    Stroke = SystemColors.ActiveBorderBrush,
                    StrokeThickness = 1,
                    Fill = SystemColors.GradientActiveCaptionBrush,
                    RadiusX = 12,
                    RadiusY = 12,
                    Effect = WpfApp.Instance.findResource("ELRORIAVisualToolTipDropShadow") as Effect
                };

                titleContentControl.Children.Add(m_RectTitle);
                titleContentControl.Children.Add(m_NameText);

                // add content to border and add border to main grid
                titleBorder.Margin = new Thickness(0, 0, 0, m_Size.Height * .25);
                titleBorder.HorizontalAlignment = HorizontalAlignment.Center;
                // Bottom alignment plus a bottom margin of a quarter of the height places the
                // title box in the lower part of the image, e.g. 48 pixels up on a 192-high
                // thumbnail.
                titleBorder.VerticalAlignment = VerticalAlignment.Bottom;
                titleBorder.Child = titleContentControl;
                gridPanel.Children.Add(titleBorder);
            }

            m_ContentBorder.Child = gridPanel;
            Content = m_ContentBorder;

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
            var toRtb = new ViewToRTB();
            // ViewToRTB receives the view as the value and the size as its parameter, and the
            // result is cast to RenderTargetBitmap.
            var image = (RenderTargetBitmap)toRtb.Convert(m_View, null, m_Size, null);
            m_ThumbnailImage.Source = image;
            // m_NameText exists only for thumbnails large enough to show a title.
            if (m_NameText != null)
            {
                m_NameText.Text = m_View.ShortTitle;
            }
        }
    }

}
