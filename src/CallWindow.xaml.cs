/*
 * A WPF keypad window where image elements act as buttons. Pressing the left mouse button on a
 * digit or delete image swaps in a pressed-state picture and edits the number in LabelCallNumber,
 * which holds at most four characters. Releasing the button swaps the normal picture back.
 * Releasing on the call image passes the label text to the callback given to the constructor, and
 * any exception on that path shows a modal network error window. Mouse handlers are attached when
 * the window is loaded and removed when it is unloaded, so these two lists must stay in step.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace SelleFen
{
    /// <summary>
    /// Interaction logic for CallWindow.xaml
    /// </summary>
    public partial class CallWindow : Window
    {
        /// <summary>
        /// Set once by the constructor and invoked only from the call image's release handler, with
        /// the current label text. There is no null check, so a null delegate throws when invoked;
        /// the catch there turns that into the network error dialog.
        /// </summary>
        MainWindow.DIDCallCallback didCallCallback;
        public CallWindow(MainWindow.DIDCallCallback _didCallCallback)
        {
            // Runs first so that the named elements from the XAML exist before any handler refers
            // to them.
            InitializeComponent();
            didCallCallback = _didCallCallback;
            // Mouse handlers are not wired here but on Loaded, and are removed on Unloaded, so
            // each load/unload cycle adds and removes exactly one set.
            this.Loaded += CallWindow_Loaded;
            this.Unloaded += CallWindow_Unloaded;

        }
        
        /// <summary>
        /// Attaches release handlers to twelve images and press handlers to thirteen. ImageCall's
        /// press and release handlers are the two added separately. The empty catch means a throw
        /// part-way stops the remaining subscriptions without any notice.
        /// </summary>
        private void CallWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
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
                

                // Press handlers do the real work for digits and delete, editing the number on
                // mouse down. The matching release handlers only restore pictures, except for the
                // close and call images.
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
                ImageCall.MouseLeftButtonDown += ImageCall_MouseLeftButtonDown;

                ImageCall.MouseLeftButtonUp += ImageCall_MouseLeftButtonUp;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Restores the call image's normal picture first, then hands the number to the callback.
        /// Any exception in this block shows the error window, whether it comes from loading the
        /// picture, reading the label or the callback itself. ShowDialog blocks until the user
        /// closes that window.
        /// </summary>
        private void ImageCall_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator.png", UriKind.Relative);

                ImageCall.Source = new BitmapImage(uri);

                // Content is converted with ToString, so a null Content throws here and lands in
                // the error path. An empty label is passed on as an empty string, with no length
                // or emptiness check.
                didCallCallback(LabelCallNumber.Content.ToString());
            }
            catch (Exception) {
                PopupNetworkErrorWindow popupNetworkErrorWindow = new PopupNetworkErrorWindow();
                popupNetworkErrorWindow.ShowDialog();
            }

        }

        /// <summary>
        /// Only swaps the picture. The number is sent on release, not on press.
        /// </summary>
        private void ImageCall_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator (2).png", UriKind.Relative);

                ImageCall.Source = new BitmapImage(uri);
            }
            catch (Exception) { }
        }



        /// <summary>
        /// Removes exactly the handlers Loaded added. Without this, a second Loaded would subscribe
        /// again and every press would fire twice, appending each digit two times.
        /// </summary>
        private void CallWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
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
                ImageCall.MouseLeftButtonDown -= ImageCall_MouseLeftButtonDown;

                ImageCall.MouseLeftButtonUp -= ImageCall_MouseLeftButtonUp;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Edits the label text by one step. An argument of -1 deletes the last character, and any
        /// other value is appended as its decimal text. Only 0 to 9 and -1 are passed by the
        /// handlers. Trace: "123" with 4 gives "1234", then 5 leaves "1234" unchanged, and -1 gives
        /// "123". Exceptions are swallowed, so a failed edit leaves the label as it was.
        /// </summary>
        private void SetNumber(int number)
        {
            try
            {
                if(number == -1)
                {
                    // On empty text a delete does nothing, instead of calling Substring with
                    // length -1.
                    if (LabelCallNumber.Content.ToString() == "")
                        return;

                    // The length is at least one here, so Substring(0, Length - 1) drops just the
                    // final character.
                    LabelCallNumber.Content = LabelCallNumber.Content.ToString().Substring(0, LabelCallNumber.Content.ToString().Length - 1);
                }
                else
                {
                    // The limit is an equality check. It holds because each accepted single digit
                    // adds exactly one character, so the length can only step through 0 to 4 and
                    // never skip past 4.
                    if (LabelCallNumber.Content.ToString().Length == 4)
                        return;

                    LabelCallNumber.Content = LabelCallNumber.Content.ToString() + number.ToString();
                }
            }
            catch (Exception) { }

        }

        /// <summary>
        /// Each press handler swaps in the pressed variant of its own image, whose file name ends
        /// in " (2)", then edits the number. The file numbering does not follow the digit order:
        /// digit 0 uses file 11, and 1 to 9 use files 08, 09, 10, 05, 06, 07, 02, 03, 04. Any
        /// change must keep each press file paired with its release file.
        /// </summary>
        private void Image0_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-11 (2).png", UriKind.Relative);

                Image0.Source = new BitmapImage(uri);
                // The digit is appended on press, so it is entered even if the mouse is then
                // released elsewhere. In that case this element's release handler does not run and
                // the pressed picture stays.
                SetNumber(0);
            }
            catch (Exception) { }
        }
        private void Image1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-08 (2).png", UriKind.Relative);

                Image1.Source = new BitmapImage(uri);
                SetNumber(1);
            }
            catch (Exception) { }
        }
        private void Image2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-09 (2).png", UriKind.Relative);

                Image2.Source = new BitmapImage(uri);
                SetNumber(2);
            }
            catch (Exception) { }
        }
        private void Image3_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-10 (2).png", UriKind.Relative);

                Image3.Source = new BitmapImage(uri);
                SetNumber(3);
            }
            catch (Exception) { }
        }
        private void Image4_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-05 (2).png", UriKind.Relative);

                Image4.Source = new BitmapImage(uri);

                // The image is set before SetNumber, so an exception from the picture assignment
                // skips the digit as well.
                SetNumber(4);
            }
            catch (Exception) { }
        }
        private void Image5_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-06 (2).png", UriKind.Relative);

                Image5.Source = new BitmapImage(uri);

                SetNumber(5);
            }
            catch (Exception) { }
        }
        private void Image6_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-07 (2).png", UriKind.Relative);

                Image6.Source = new BitmapImage(uri);

                SetNumber(6);
            }
            catch (Exception) { }
        }
        private void Image7_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-02 (2).png", UriKind.Relative);

                Image7.Source = new BitmapImage(uri);
                SetNumber(7);
            }
            catch (Exception) { }
        }
        private void Image8_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-03 (2).png", UriKind.Relative);

                Image8.Source = new BitmapImage(uri);
                SetNumber(8);
            }
            catch (Exception) { }
        }
        private void Image9_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-04 (2).png", UriKind.Relative);

                Image9.Source = new BitmapImage(uri);
                SetNumber(9);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Delete shares SetNumber, using -1 as its marker. On an empty number only the picture
        /// changes.
        /// </summary>
        private void ImageDel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-12 (2).png", UriKind.Relative);

                ImageDel.Source = new BitmapImage(uri);
                SetNumber(-1);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Unlike the other keys, pressing close only changes the picture. The window closes in the
        /// release handler.
        /// </summary>
        private void ImageClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-13 (2).png", UriKind.Relative);

                ImageClose.Source = new BitmapImage(uri);
            }
            catch (Exception) { }
        }


        #region CELL
        /// <summary>
        /// Each release handler here restores the normal picture, the same file name as the press
        /// handler without the " (2)" suffix. None of these touch the number, so the close key is
        /// the only release handler in this region with any other effect.
        /// </summary>
        private void Image0_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-11.png", UriKind.Relative);

                Image0.Source = new BitmapImage(uri);
            }
            catch (Exception) { }
        }
        private void Image1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-08.png", UriKind.Relative);

                Image1.Source = new BitmapImage(uri);
            }
            catch (Exception) { }
        }
        private void Image2_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-09.png", UriKind.Relative);

                Image2.Source = new BitmapImage(uri);
            }
            catch (Exception) { }
        }
        private void Image3_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-10.png", UriKind.Relative);

                Image3.Source = new BitmapImage(uri);
            }
            catch (Exception) { }
        }
        private void Image4_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-05.png", UriKind.Relative);

                Image4.Source = new BitmapImage(uri);
            }
            catch (Exception) { }
        }
        private void Image5_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-06.png", UriKind.Relative);

                Image5.Source = new BitmapImage(uri);
            }
            catch (Exception) { }
        }
        private void Image6_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-07.png", UriKind.Relative);

                Image6.Source = new BitmapImage(uri);
            }
            catch (Exception) { }
        }
        private void Image7_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-02.png", UriKind.Relative);

                Image7.Source = new BitmapImage(uri);
            }
            catch (Exception) { }
        }
        private void Image8_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-03.png", UriKind.Relative);

                Image8.Source = new BitmapImage(uri);
            }
            catch (Exception) { }
        }
        private void Image9_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-04.png", UriKind.Relative);

                Image9.Source = new BitmapImage(uri);
            }
            catch (Exception) { }
        }
        private void ImageDel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-12.png", UriKind.Relative);

                ImageDel.Source = new BitmapImage(uri);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Restores the picture before closing, which takes the window away. The callback is not
        /// invoked, so the typed number is dropped.
        /// </summary>
        private void ImageClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Uri uri = new Uri("Resources/btn_calculator-13.png", UriKind.Relative);

                ImageClose.Source = new BitmapImage(uri);
                // Close runs inside the try, so an exception while restoring the picture skips
                // closing and the window stays open.
                this.Close();
            }
            catch (Exception) { }
        }
        #endregion

    }
}
