/*
 * Implements an on-screen keypad that builds a short number in LabelCallNumber and hands it to the
 * active MainWindow to place a call. Each key is an Image. Pressing the left button swaps in a
 * pressed-look bitmap and, for the digit and delete keys, edits the label through SetNumber.
 * Releasing the button swaps the normal bitmap back. Releasing the call key reads the label and
 * calls MainWindow.CallDIDByManual, and shows PopupNetworkErrorWindow if anything in that step
 * throws. The key handlers are attached when the control loads and detached when it unloads, so
 * they stay balanced across repeated loads.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace SelleFen
{
    /// <summary>
    /// CallManualWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class CallManualWindow : UserControl
    {
        /// <summary>
        /// The constructor subscribes only to Loaded and Unloaded, once per instance. The per-key
        /// handlers are attached in CallManualWindow_Loaded instead, so each attach is paired with
        /// the removal done on Unloaded.
        /// </summary>
        public CallManualWindow()
        {
            InitializeComponent();
            // WPF can raise Unloaded when the control leaves the visual tree and Loaded again when
            // it returns, so one instance may go through several attach and detach cycles.
            Loaded += CallManualWindow_Loaded;
            Unloaded += CallManualWindow_Unloaded;
        }

        /// <summary>
        /// This must remove exactly the handlers CallManualWindow_Loaded adds. A handler left
        /// attached after a reload would fire twice per press.
        /// </summary>
        private void CallManualWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            // The empty catch swallows any exception, so a failure partway through silently skips
            // the remaining removals.
            try
            {
                //mouse up
                Image0.MouseLeftButtonUp -= Image0_MouseLeftButtonUp;
                Image1.MouseLeftButtonUp -= Image1_MouseLeftButtonUp;
                Image2.MouseLeftButtonUp -= Image2_MouseLeftButtonUp;
                Image3.MouseLeftButtonUp -= Image3_MouseLeftButtonUp;
                Image4.MouseLeftButtonUp -= Image4_MouseLeftButtonUp;
                Image5.MouseLeftButtonUp -= Image5_MouseLeftButtonUp;
                Image6.MouseLeftButtonUp -= Image6_MouseLeftButtonUp;
                Image7.MouseLeftButtonUp -= Image7_MouseLeftButtonUp;
                Image8.MouseLeftButtonUp -= Image8_MouseLeftButtonUp;
                Image9.MouseLeftButtonUp -= Image9_MouseLeftButtonUp;
                ImageDel.MouseLeftButtonUp -= ImageDel_MouseLeftButtonUp;
                ImageClose.MouseLeftButtonUp -= ImageClose_MouseLeftButtonUp;

                //mouse down
                Image0.MouseLeftButtonDown -= Image0_MouseLeftButtonDown;
                Image1.MouseLeftButtonDown -= Image1_MouseLeftButtonDown;
                Image2.MouseLeftButtonDown -= Image2_MouseLeftButtonDown;
                Image3.MouseLeftButtonDown -= Image3_MouseLeftButtonDown;
                Image4.MouseLeftButtonDown -= Image4_MouseLeftButtonDown;
                Image5.MouseLeftButtonDown -= Image5_MouseLeftButtonDown;
                Image6.MouseLeftButtonDown -= Image6_MouseLeftButtonDown;
                Image7.MouseLeftButtonDown -= Image7_MouseLeftButtonDown;
                Image8.MouseLeftButtonDown -= Image8_MouseLeftButtonDown;
                Image9.MouseLeftButtonDown -= Image9_MouseLeftButtonDown;
                ImageDel.MouseLeftButtonDown -= ImageDel_MouseLeftButtonDown;
                ImageClose.MouseLeftButtonDown -= ImageClose_MouseLeftButtonDown;
                // ImageCall has both its down and up handlers removed here at the end, while every
                // other key is split across the two groups above.
                ImageCall.MouseLeftButtonDown -= ImageCall_MouseLeftButtonDown;
                ImageCall.MouseLeftButtonUp -= ImageCall_MouseLeftButtonUp;

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Any handler added here needs a matching removal in CallManualWindow_Unloaded.
        /// </summary>
        private void CallManualWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // As in Unloaded, an exception here silently ends the attaching, and the keys after
            // the failing line are left without handlers.
            try
            {
                //mouse up
                Image0.MouseLeftButtonUp += Image0_MouseLeftButtonUp;
                Image1.MouseLeftButtonUp += Image1_MouseLeftButtonUp;
                Image2.MouseLeftButtonUp += Image2_MouseLeftButtonUp;
                Image3.MouseLeftButtonUp += Image3_MouseLeftButtonUp;
                Image4.MouseLeftButtonUp += Image4_MouseLeftButtonUp;
                Image5.MouseLeftButtonUp += Image5_MouseLeftButtonUp;
                Image6.MouseLeftButtonUp += Image6_MouseLeftButtonUp;
                Image7.MouseLeftButtonUp += Image7_MouseLeftButtonUp;
                Image8.MouseLeftButtonUp += Image8_MouseLeftButtonUp;
                Image9.MouseLeftButtonUp += Image9_MouseLeftButtonUp;
                ImageDel.MouseLeftButtonUp += ImageDel_MouseLeftButtonUp;
                ImageClose.MouseLeftButtonUp += ImageClose_MouseLeftButtonUp;

                //mouse down
                Image0.MouseLeftButtonDown += Image0_MouseLeftButtonDown;
                Image1.MouseLeftButtonDown += Image1_MouseLeftButtonDown;
                Image2.MouseLeftButtonDown += Image2_MouseLeftButtonDown;
                Image3.MouseLeftButtonDown += Image3_MouseLeftButtonDown;
                Image4.MouseLeftButtonDown += Image4_MouseLeftButtonDown;
                Image5.MouseLeftButtonDown += Image5_MouseLeftButtonDown;
                Image6.MouseLeftButtonDown += Image6_MouseLeftButtonDown;
                Image7.MouseLeftButtonDown += Image7_MouseLeftButtonDown;
                Image8.MouseLeftButtonDown += Image8_MouseLeftButtonDown;
                Image9.MouseLeftButtonDown += Image9_MouseLeftButtonDown;
                ImageDel.MouseLeftButtonDown += ImageDel_MouseLeftButtonDown;
                ImageClose.MouseLeftButtonDown += ImageClose_MouseLeftButtonDown;
                // The call key gets a down handler that only shows its pressed image and an up
                // handler that places the call.
                ImageCall.MouseLeftButtonDown += ImageCall_MouseLeftButtonDown;
                ImageCall.MouseLeftButtonUp += ImageCall_MouseLeftButtonUp;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// The call is placed on release rather than on press, and the first step restores the
        /// normal image that ImageCall_MouseLeftButtonDown replaced.
        /// </summary>
        private void ImageCall_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The image is reset before the call is attempted, so the key returns to its
                // normal look even when the call fails.
                Uri resourceUri = new Uri(@"Resources/btn_calculator.png", UriKind.Relative);
                ImageCall.Source = new BitmapImage(resourceUri);
                // Looks for the MainWindow that is currently active. SingleOrDefault returns null
                // when none is active and throws when more than one is. Both cases end in the
                // catch below; the null case gets there through the next line.
                var mainWindow = (Application.Current.Windows.OfType<MainWindow>()).SingleOrDefault(x => x.IsActive);
                // Passes whatever text the label holds, which SetNumber keeps between zero and
                // three digits.
                mainWindow.CallDIDByManual(LabelCallNumber.Content.ToString());
            }
            catch (Exception)
            {
                // Every exception in the block, whatever its cause, is reported with this same
                // popup, and ShowDialog blocks until the user closes it.
                var window = new PopupNetworkErrorWindow();
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Only changes the call key's image; it does not touch the number.
        /// </summary>
        private void ImageCall_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator (2).png", UriKind.Relative);
                ImageCall.Source = new BitmapImage(resourceUri);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Edits the number held in LabelCallNumber. A value of -1 deletes the last character; any
        /// other value is appended as its decimal text. The label is both the display and the only
        /// storage of the number, read back through Content.ToString() each time. Any exception,
        /// such as a null Content, is swallowed and leaves the label unchanged.
        /// </summary>
        private void SetNumber(int number)
        {
            try
            {
                if (number == -1)
                {
                    // Delete on an empty label does nothing, which also keeps Substring from being
                    // given a length of -1.
                    if (LabelCallNumber.Content.ToString() == "") return;

                    // Drops the last character; for example, "125" becomes "12".
                    LabelCallNumber.Content = LabelCallNumber.Content.ToString().Substring(0, LabelCallNumber.Content.ToString().Length - 1);
                }
                else
                {
                    // Caps the number at three characters: with "125" shown, pressing 7 leaves it
                    // unchanged. The check uses equality, and it holds because the key handlers
                    // only ever pass 0 to 9, so each append adds exactly one character.
                    if (LabelCallNumber.Content.ToString().Length == 3) return;

                    LabelCallNumber.Content = LabelCallNumber.Content.ToString() + number.ToString();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each digit key's press shows its pressed bitmap, whose file name is the normal one plus
        /// " (2)", and then adds its digit. The digit is entered on press, not on release.
        /// </summary>
        private void Image0_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-11 (2).png", UriKind.Relative);
                Image0.Source = new BitmapImage(resourceUri);
                // Runs after the image change. If building the bitmap throws, the empty catch
                // skips this call and no digit is added.
                SetNumber(0);
            }
            catch (Exception)
            {
            }
        }

        private void Image1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-08 (2).png", UriKind.Relative);
                Image1.Source = new BitmapImage(resourceUri);
                // The digit comes from this literal, not from the control or image name, so each
                // handler must pass its own key's value.
                SetNumber(1);
            }
            catch (Exception)
            {
            }
        }

        private void Image2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-09 (2).png", UriKind.Relative);
                Image2.Source = new BitmapImage(resourceUri);
                SetNumber(2);
            }
            catch (Exception)
            {
            }
        }

        private void Image3_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-10 (2).png", UriKind.Relative);
                Image3.Source = new BitmapImage(resourceUri);
                SetNumber(3);
            }
            catch (Exception)
            {
            }
        }

        private void Image4_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-05 (2).png", UriKind.Relative);
                Image4.Source = new BitmapImage(resourceUri);
                SetNumber(4);
            }
            catch (Exception)
            {
            }
        }

        private void Image5_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-06 (2).png", UriKind.Relative);
                Image5.Source = new BitmapImage(resourceUri);
                // Key 5 follows the same pattern; the image file numbers do not match the digit
                // values, so each pairing is set by hand in both the press and release handlers.
                SetNumber(5);
            }
            catch (Exception)
            {
            }
        }

        private void Image6_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-07 (2).png", UriKind.Relative);
                Image6.Source = new BitmapImage(resourceUri);
                SetNumber(6);
            }
            catch (Exception)
            {
            }
        }

        private void Image7_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-02 (2).png", UriKind.Relative);
                Image7.Source = new BitmapImage(resourceUri);
                SetNumber(7);
            }
            catch (Exception)
            {
            }
        }

        private void Image8_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-03 (2).png", UriKind.Relative);
                Image8.Source = new BitmapImage(resourceUri);
                SetNumber(8);
            }
            catch (Exception)
            {
            }
        }

        private void Image9_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-04 (2).png", UriKind.Relative);
                Image9.Source = new BitmapImage(resourceUri);
                SetNumber(9);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The delete key follows the digit keys' pattern but passes -1, the value SetNumber treats
        /// as "remove the last character".
        /// </summary>
        private void ImageDel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-12 (2).png", UriKind.Relative);
                ImageDel.Source = new BitmapImage(resourceUri);
                SetNumber(-1);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This handler and its release counterpart only swap images; neither one closes the
        /// control or clears the number.
        /// </summary>
        private void ImageClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-13 (2).png", UriKind.Relative);
                ImageClose.Source = new BitmapImage(resourceUri);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each release handler restores its key's normal bitmap, which is the pressed file name
        /// without " (2)".
        /// </summary>
        private void Image0_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-11.png", UriKind.Relative);
                Image0.Source = new BitmapImage(resourceUri);
            }
            catch (Exception)
            {
            }
        }

        private void Image1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-08.png", UriKind.Relative);
                Image1.Source = new BitmapImage(resourceUri);
            }
            catch (Exception)
            {
            }
        }

        private void Image2_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-09.png", UriKind.Relative);
                Image2.Source = new BitmapImage(resourceUri);
            }
            catch (Exception)
            {
            }
        }

        private void Image3_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-10.png", UriKind.Relative);
                Image3.Source = new BitmapImage(resourceUri);
            }
            catch (Exception)
            {
            }
        }

        private void Image4_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-05.png", UriKind.Relative);
                Image4.Source = new BitmapImage(resourceUri);
            }
            catch (Exception)
            {
            }
        }

        private void Image5_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-06.png", UriKind.Relative);
                Image5.Source = new BitmapImage(resourceUri);
            }
            catch (Exception)
            {
            }
        }

        private void Image6_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-07.png", UriKind.Relative);
                Image6.Source = new BitmapImage(resourceUri);
            }
            catch (Exception)
            {
            }
        }

        private void Image7_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-02.png", UriKind.Relative);
                Image7.Source = new BitmapImage(resourceUri);
            }
            catch (Exception)
            {
            }
        }

        private void Image8_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-03.png", UriKind.Relative);
                Image8.Source = new BitmapImage(resourceUri);
            }
            catch (Exception)
            {
            }
        }

        private void Image9_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Key 9's release restores image 04, the counterpart of the pressed file set in
                // Image9_MouseLeftButtonDown, so the two names must be changed together.
                Uri resourceUri = new Uri(@"Resources/btn_calculator-04.png", UriKind.Relative);
                Image9.Source = new BitmapImage(resourceUri);
            }
            catch (Exception)
            {
            }
        }

        private void ImageDel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-12.png", UriKind.Relative);
                ImageDel.Source = new BitmapImage(resourceUri);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Restores the close key's normal image; like its press handler, it does nothing else.
        /// </summary>
        private void ImageClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri resourceUri = new Uri(@"Resources/btn_calculator-13.png", UriKind.Relative);
                ImageClose.Source = new BitmapImage(resourceUri);
            }
            catch (Exception)
            {
            }
        }
    }
}
