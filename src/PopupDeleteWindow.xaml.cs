/*
 * Confirms a release: ShowDialog returns true only when Yes is clicked, which
 * ButtonReleaseAll_MouseLeftButtonUp requires before it calls the DID.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace SelleFen
{
    /// <summary>
    /// PopupDeleteWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PopupDeleteWindow : Window
    {
        public PopupDeleteWindow()
        {
            InitializeComponent();
            // Owned by the main window, so it stays in front of the order board.
            this.Owner = Application.Current.MainWindow;
            this.Loaded += new RoutedEventHandler(PopupWindow_Loaded);
        }

        private void PopupWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LabelYes.MouseLeftButtonUp += LabelYes_MouseLeftButtonUp;
                LabelNo.MouseLeftButtonUp += LabelNo_MouseLeftButtonUp;
            }
            catch (Exception ex)
            {

            }
        }

        private void LabelNo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Closing without setting DialogResult makes ShowDialog return false, so the
                // caller changes nothing.
                this.Close();
            }
            catch (Exception ex)
            {

            }
        }

        private void LabelYes_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Setting DialogResult on a modal window also closes it, so no separate Close call
                // is needed.
                this.DialogResult = true;
            }
            catch (Exception ex)
            {

            }
        }
    }
}
