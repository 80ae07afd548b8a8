namespace WinHost
{
    using System;
    using System.Windows;

    internal sealed partial class TipView
    {
        public TipView() : base(false)
        {
            throw new NotImplementedException("tip view: building the tip of the day panel");
        }

        private static void loadTips()
        {
            throw new NotImplementedException("tip view: loading the tips of the day");
        }

        protected void showCurrentTip()
        {
            throw new NotImplementedException("tip view: showing the current tip");
        }

        protected void onShowTipsAtStartup(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException("tip view: the show-at-startup preference");
        }

        protected void onCloseButton(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
