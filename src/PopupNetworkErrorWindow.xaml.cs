/*
 * Blocking notice shown by SendDID when the DID does not answer; SendDID returns false only after
 * the user closes it with Confirm.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace SelleFen
{
    /// <summary>
    /// PopupNetworkErrorWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PopupNetworkErrorWindow : Window
    {
        public PopupNetworkErrorWindow()
        {
            InitializeComponent();
            // No Owner is set here, unlike the close and delete popups.
            this.Loaded += new RoutedEventHandler(PopupWindow_Loaded);
        }

        private void PopupWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LabelConfirm.MouseLeftButtonUp += LabelConfirm_MouseLeftButtonUp;
            }
            catch (Exception ex)
            {

            }
        }

        private void LabelConfirm_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Closing ends the ShowDialog call inside SendDID.
                this.Close();
            }
            catch (Exception ex)
            {

            }
        }
    }
}
