/*
 * Asks whether to quit the program: Yes ends the whole application, No only closes this popup.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace SelleFen
{
    /// <summary>
    /// PopupCloseWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PopupCloseWindow : Window
    {
        public PopupCloseWindow()
        {
            InitializeComponent();
            // Owned by the application's main window, so the popup stays in front of it and closes
            // with it.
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
                // Closing here leaves the application running and changes no shared state.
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
                // Clears the shared isRun flag first, then shuts down the whole application, not
                // just this window.
                Common.ConstantsValue.isRun = false;
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {

            }
        }
    }
}
