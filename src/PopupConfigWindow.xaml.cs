/*
 * Edits and saves the shared settings: on load the boxes are filled from the config, and Save
 * checks the input, writes it back to the same config fields, persists it and closes. Any failed
 * check shows a message, focuses the box at fault and keeps the window open.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace SelleFen
{
    /// <summary>
    /// PopupConfigWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PopupConfigWindow : Window
    {
        public PopupConfigWindow()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(PopupConfigWindow_Loaded);
        }

        /// <summary>
        /// 초기화
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PopupConfigWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LabelSave.MouseLeftButtonUp += new MouseButtonEventHandler(LabelSave_MouseLeftButtonUp);
                // Shows the stored SERVER_IP; saving writes this box back into SERVER_IP.
                TextBoxPosIP.Text = Common.ConstantsValue.config.SERVER_IP;

                TextBoxDidIP.Text = Common.ConstantsValue.config.DID_IP;

                TextBoxFontSize.Text = Common.ConstantsValue.config.FONT_SIZE.ToString();

                cbxCallSort.Text = Common.ConstantsValue.config.ORDER_SORT;

                cbxMenuScroll.Text = Common.ConstantsValue.config.MENU_SCROLL;

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 저장
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LabelSave_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only the POS IP is required; an empty DID IP is accepted and saved as is.
                if (TextBoxPosIP.Text == "")
                {
                    MessageBox.Show("POS IP를 입력해주세요");
                    TextBoxPosIP.Focus();
                    return;
                }
                if (TextBoxFontSize.Text == "")
                {
                    MessageBox.Show("폰트크기를 입력해주세요");
                    TextBoxFontSize.Focus();
                    return;
                }
                // IsNumeric runs on the untrimmed text, so "20 " fails here even though the saved
                // value is trimmed later.
                if (!IsNumeric(TextBoxFontSize.Text))
                {
                    MessageBox.Show("숫자만 입력해주세요");
                    TextBoxFontSize.Focus();
                    return;
                }
                // IsNumeric also lets dots and minus signs through: "17.5" or "-" make
                // Convert.ToInt16 throw FormatException, and "99999" throws OverflowException; the
                // catch below reports either in a message box.
                int fontSize = Convert.ToInt16(TextBoxFontSize.Text);
                // Both ends are inclusive: 17 and 26 pass, while 16 and 27 are rejected.
                if (fontSize < 17 || fontSize > 26)
                {
                    MessageBox.Show("폰트크기 범위는 17 ~ 26 입니다.");
                    TextBoxFontSize.Focus();
                    return;
                }

                Common.ConstantsValue.config.SERVER_IP = TextBoxPosIP.Text.TrimEnd();
                Common.ConstantsValue.config.DID_IP = TextBoxDidIP.Text.TrimEnd();
                Common.ConstantsValue.config.FONT_SIZE = Convert.ToInt16(TextBoxFontSize.Text.TrimEnd());
                Common.ConstantsValue.config.ORDER_SORT = cbxCallSort.Text;
                Common.ConstantsValue.config.MENU_SCROLL = cbxMenuScroll.Text;

                // Fields are assigned first and then persisted together; if Save throws, the catch
                // shows the error and the window stays open.
                Common.ConstantsValue.config.Save();

                MessageBox.Show("정상 저장되었습니다.");

                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("저장시 오류가 발생하였습니다. (에러:" + ex.Message);
            }
        }

        /// <summary>
        /// 숫자 확인 로직
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public bool IsNumeric(string source)
        {
            // Matches any run of characters other than digits, dot and minus; a string with no
            // such run counts as numeric, an empty one included.
            Regex re = new Regex(@"[^0-9.-]+");
            return !re.IsMatch(source);
        }
    }
}
