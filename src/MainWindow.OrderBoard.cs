/*
 * Draws the kitchen order board in the main window from a SQLite database and handles its buttons.
 * RefreshUI queues work on the UI thread that clears every numbered slot, reads one page of
 * uncancelled order_main rows into the slots and fills each slot's dish list from order_menu
 * through RefreshSubMenuUI. It then recomputes the count and page labels. Slots are reached by
 * name, as a fixed prefix plus a slot number from 1 to ORDER_SLOT_COUNT. Paging, the config dialog
 * and the cooking toggle change shared ConstantsValue state or the database, then call RefreshUI
 * again. A timer keeps each visible slot's elapsed time up to date.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SelleFen.Common;
using System.Data.SQLite;

namespace SelleFen {
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window {

        /// <summary>
        /// Redraws the board for ConstantsValue.CURR_PAGE. It is static and reaches the window
        /// through Instance. It uses the shared connection ConstantsValue.SQLCONN and reads and
        /// writes ConstantsValue.TOTAL_PAGE.
        /// </summary>
        static void RefreshUI() {

            try {
                // The work is queued on the UI thread and this method returns at once. A row
                // that fails to show is logged there, and the reader is closed and the counts
                // shown all the same. Any other exception inside the queued action is raised on
                // that thread, not caught by the catch below.
                Instance.Dispatcher.BeginInvoke(new Action(() => {

                    
                    // One-based slot number, matched to the numeric suffix of the slot's named
                    // controls, such as OrderIdx1 or GridOrder1.
                    int order_slot = 1;
                    int startIndex = 0;
                    // Row offset of the page. For example, CURR_PAGE 3 with ORDER_SLOT_COUNT 4
                    // gives (3-1)*4 = 8, so "limit 8,4" returns the ninth to twelfth orders. Page
                    // 1 gets 0 by either branch.
                    if (ConstantsValue.CURR_PAGE == 1) {
                        startIndex = 0;
                    } else {
                        startIndex = (ConstantsValue.CURR_PAGE - 1) * ConstantsValue.ORDER_SLOT_COUNT;
                    }

                    // Clearing first hides every slot, so slots with no row on this page stay
                    // hidden. Without it, a short last page would keep the orders of the page
                    // shown before.
                    ClearUI();
                    // The wait grid is made visible on every refresh, and nothing in this method
                    // hides it again.
                    Instance.GridReleaseWait.Visibility = Visibility.Visible;
#region MENU1
                    string SQL1 = "";
                   // The configured sort name is upper-cased and compared with two fixed values.
                   // The first sorts by order_no ascending and the second descending, and any
                   // other value falls back to ascending. All three queries keep only rows with
                   // is_cancel=0 and put the integer offset and count straight into LIMIT.
                   if (ConstantsValue.config.ORDER_SORT.ToUpper().Equals("최근번호 RIGHT")) {
                        SQL1 = "select order_idx, store_name, bill_no, wait_no , order_no, order_dt," +
                                                "is_all_release, all_release_dt, is_cancel, is_out,is_cooking from order_main " +
                                                " where is_cancel=0 " +
                                                "order by order_no " + "asc limit " + startIndex + "," + ConstantsValue.ORDER_SLOT_COUNT;
                    } else if (ConstantsValue.config.ORDER_SORT.ToUpper().Equals("최근번호 LEFT")) {
                        SQL1 = "select order_idx, store_name, bill_no, wait_no , order_no, order_dt," +
                                               "is_all_release, all_release_dt, is_cancel, is_out,is_cooking from order_main " +
                                               " where is_cancel=0 " +
                                               "order by order_no " + "desc limit " + startIndex + "," + ConstantsValue.ORDER_SLOT_COUNT;
                    } else {
                        SQL1 = "select order_idx, store_name, bill_no, wait_no , order_no, order_dt," +
                                              "is_all_release, all_release_dt, is_cancel, is_out,is_cooking from order_main " +
                                              " where is_cancel=0 " +
                                              "order by order_no " + "asc limit " + startIndex + "," + ConstantsValue.ORDER_SLOT_COUNT;
                    }
                    SQLiteCommand cmd1 = new SQLiteCommand(SQL1, ConstantsValue.SQLCONN);
                    SQLiteDataReader reader1 = cmd1.ExecuteReader();
                    try {
                        while (reader1.Read()) {
                            // Only slots 1 to ORDER_SLOT_COUNT are filled. Any further rows are
                            // still read, and order_slot still advances past them.
                            if (order_slot >= 1 && order_slot <= ConstantsValue.ORDER_SLOT_COUNT) {
                                // The store label is overwritten for each row, so it ends up
                                // showing the store of the last row drawn.
                                string storeName = reader1["store_name"].ToString();
                                Instance.LabelStoreName.Content = storeName;
                                // FindName returns null for a missing name, and the assignment
                                // that follows then throws. The inner catch takes it and stops
                                // filling the rest of the page.
                                Label lblOrderIdx = (Label)Instance.FindName("OrderIdx" + order_slot.ToString());
                                lblOrderIdx.Content = reader1["order_idx"].ToString();
                                Label lblOrderNumber = (Label)Instance.FindName("OrderNumber" + order_slot.ToString());
                                lblOrderNumber.Content = reader1["order_no"].ToString();
                                Label lblOrderDt = (Label)Instance.FindName("OrderDt" + order_slot.ToString());
                                // Only the time of day is kept in OrderDt. NowTimer_Elapsed parses
                                // this text back, and Convert.ToDateTime reads a bare time as that
                                // time on the current date.
                                lblOrderDt.Content = GetTimeFromDate(reader1["order_dt"].ToString());
                                // Blue is only a default that each is_out branch replaces. For an
                                // is_out other than 0, 1 or 2, the number stays blue and the
                                // images keep whatever an earlier refresh set, because ClearUI
                                // does not reset them.
                                lblOrderNumber.Foreground = Brushes.Blue;
                                // is_out selects one of three looks. With 0 both round images are
                                // hidden, the colour is #663333 and the image is the send image.
                                // With 1, ImageOutRound is shown with #df04b6 and packing_out.
                                // With 2, ImageOut1Round is shown with #3f48cc and packing_out1. A
                                // value that is not numeric throws into the catch below.
                                int is_out = Convert.ToInt32(reader1["is_out"].ToString());
                                if (is_out == 0) {
                                    ((Image)Instance.FindName("ImageOutRound" + order_slot.ToString())).Visibility = Visibility.Hidden;
                                    // BrushConverter turns the hex colour text into a Brush, and
                                    // each branch builds its own converter.
                                    BrushConverter brushConverter = new BrushConverter();
                                    lblOrderNumber.Foreground = (Brush)brushConverter.ConvertFrom("#663333");

                                    ((Image)Instance.FindName("ImageOut1Round" + order_slot.ToString())).Visibility = Visibility.Hidden;

                                    Uri uri = new Uri(@"Resources/Send_L 238x47.png", UriKind.Relative);
                                    ((Image)Instance.FindName("ButtonReleaseAll" + order_slot.ToString())).Source = new BitmapImage(uri);
                                } else if (is_out == 1) {
                                    ((Image)Instance.FindName("ImageOutRound" + order_slot.ToString())).Visibility = Visibility.Visible;
                                    BrushConverter brushConverter = new BrushConverter();
                                    lblOrderNumber.Foreground = (Brush)brushConverter.ConvertFrom("#df04b6");

                                    ((Image)Instance.FindName("ImageOut1Round" + order_slot.ToString())).Visibility = Visibility.Hidden;

                                    Uri uri = new Uri(@"Resources/packing_out.png", UriKind.Relative);
                                    ((Image)Instance.FindName("ButtonReleaseAll" + order_slot.ToString())).Source = new BitmapImage(uri);

                                } else if (is_out == 2) {
                                    ((Image)Instance.FindName("ImageOutRound" + order_slot.ToString())).Visibility = Visibility.Hidden;
                                    ((Image)Instance.FindName("ImageOut1Round" + order_slot.ToString())).Visibility = Visibility.Visible;
                                    BrushConverter brushConverter = new BrushConverter();
                                    lblOrderNumber.Foreground = (Brush)brushConverter.ConvertFrom("#3f48cc");

                                    Uri uri = new Uri(@"Resources/packing_out1.png", UriKind.Relative);
                                    ((Image)Instance.FindName("ButtonReleaseAll" + order_slot.ToString())).Source = new BitmapImage(uri);

                                }

                                // is_cooking 0 shows Cook.png and 1 shows Cooking.png. Any other
                                // value leaves the button image as it was.
                                // ButtonCooking_MouseLeftButtonUp flips this column.
                                int is_cooking = Convert.ToInt32(reader1["is_cooking"].ToString());
                                if (is_cooking == 0) {
                                    Uri uri = new Uri(@"Resources/Cook.png", UriKind.Relative);
                                    ((Image)Instance.FindName("ButtonCooking" + order_slot.ToString())).Source = new BitmapImage(uri);
                                } else if (is_cooking == 1) {
                                    Uri uri = new Uri(@"Resources/Cooking.png", UriKind.Relative);
                                    ((Image)Instance.FindName("ButtonCooking" + order_slot.ToString())).Source = new BitmapImage(uri);
                                }

                                ((Grid)Instance.FindName("GridOrder" + order_slot.ToString())).Visibility = Visibility.Visible;


                                // 하위 메뉴들 표시
                                RefreshSubMenuUI(order_slot, lblOrderIdx.Content.ToString() , lblOrderNumber.Content.ToString());

                            }
                            // Counts every row read, whether or not it was drawn.
                            order_slot++;
                        }
                    } catch (Exception ex) {
                        Log.WriteLog("RefreshUI Error:" + ex.Message);
                    }
                    reader1.Close();


                    #endregion

                    #region 카운트 정리
                    // TOTAL_PAGE is recomputed only after the slots are drawn, and
                    // ImageNext_MouseLeftButtonUp uses it as its upper bound. CURR_PAGE is not
                    // brought back within TOTAL_PAGE here.
                    ConstantsValue.TOTAL_PAGE = GetTotalPageCount();
                    Instance.LabelTodayOrderCount.Content = GetTodayOrderCount();
                    Instance.LabelCurrentOrderCount.Content = GetCurrentOrderCount();
                    Instance.LabelTotalPage.Content = ConstantsValue.TOTAL_PAGE;
                    Instance.LabelCurrPage.Content = ConstantsValue.CURR_PAGE;
                    #endregion


                }), null);
            } catch (Exception ex) {
                Log.WriteLog("RefreshUI Error:" + ex.Message);
            }
        }

        /// <summary>
        /// Adds one OrderMenuControl per order_menu row of the order to the slot's OrderMenu panel,
        /// ordered by sub_idx. It adds without clearing, so it relies on ClearUI having emptied the
        /// panel first. It builds WPF controls, so it must run on the UI thread, as it does when
        /// RefreshUI calls it.
        /// </summary>
        static void RefreshSubMenuUI(int order_slot , string orderIdx , string orderNo) {
            SQLiteDataReader reader1 = null;
            try {
                // Only the cast is done here. If no panel has this name, the first Children.Add
                // throws and the catch ends the list.
                StackPanel panel = (StackPanel)Instance.FindName("OrderMenu" + order_slot.ToString());
                string SQL1 = "select order_idx, sub_idx, order_no , prod_nm , prod_qty , msg , " +
                                            " option_nm1 , option_qty1 , option_nm2 , option_qty2 , " +
                                            " option_nm3 , option_qty3 , option_nm4 , option_qty4 , " +
                                            " option_nm5 , option_qty5, is_cancel from order_menu " +
                                            " where order_idx=@orderIdx and order_no=@orderNo order by sub_idx asc";
                // Counts the rows added so far. Odd counts get a light grey background: for rows
                // 0, 1 and 2, only row 1 is shaded and the others keep the control's default.
                int subMenuLine = 0;
                SQLiteCommand cmd1 = new SQLiteCommand(SQL1, ConstantsValue.SQLCONN);
                cmd1.Parameters.AddWithValue("@orderIdx", orderIdx);
                cmd1.Parameters.AddWithValue("@orderNo", orderNo);
                reader1 = cmd1.ExecuteReader();
                while (reader1.Read()) {
                    OrderMenuControl orderMenuControl = new OrderMenuControl(order_slot);
                    
                    #region row background
                   
                    if (subMenuLine%2==1) {
                        orderMenuControl.Background = new SolidColorBrush(Color.FromArgb(255,243, 243, 243));
                    } 
                    #endregion

                   
                    orderMenuControl.OrderIdx.Content = Convert.ToInt32(reader1["order_idx"]);
                    orderMenuControl.OrderSubIdx.Content = Convert.ToInt32(reader1["sub_idx"]);
                    // A NULL in any text column cast here makes the cast throw. The catch then
                    // closes the reader and stops the panel at the rows already added.
                    orderMenuControl.LabelProdName.Content = (string)reader1["PROD_NM"];
                    orderMenuControl.LabelProdName.FontSize = ConstantsValue.config.FONT_SIZE;
                    // Quantities go through Convert.ToInt32, so a stored value that cannot be
                    // converted throws and ends the list at this row.
                    orderMenuControl.LabelProdQty.Content = Convert.ToInt32(reader1["PROD_QTY"]).ToString();
                    orderMenuControl.LabelMsg.Content = (string)reader1["MSG"];
                    // Only option 1 is written into the row, as name, space, quantity and "개". For
                    // example, option name X with quantity 3 gives "X 3개".
                    if ((string)reader1["OPTION_NM1"] != "") {
                        orderMenuControl.LabelOption1.Content = (string)reader1["OPTION_NM1"] + " " + Convert.ToInt32(reader1["OPTION_QTY1"]).ToString() + "개";
                    } 
                    
                    // A cancelled dish keeps its place in the list but gets the end image and grey
                    // text. Names and quantities use 209 grey and the message uses 218.
                    if (Convert.ToInt32(reader1["is_cancel"])==1) {
                        Uri uri = new Uri(@"Resources/end 38x30.png", UriKind.Relative);
                        orderMenuControl.ButtonReleaseOne.Source = new BitmapImage(uri);
                        orderMenuControl.LabelProdName.Foreground = new SolidColorBrush(Color.FromArgb(255, 209, 209, 209));
                        orderMenuControl.LabelProdQty.Foreground = new SolidColorBrush(Color.FromArgb(255, 209, 209, 209));
                        orderMenuControl.LabelOption1.Foreground = new SolidColorBrush(Color.FromArgb(255, 209, 209, 209));
                        orderMenuControl.LabelMsg.Foreground = new SolidColorBrush(Color.FromArgb(255, 218, 218, 218));
                    }

                    // The names and quantities of options 2 to 5 are all cast or converted here. A
                    // NULL or bad value in any of them throws before the control is added, so that
                    // row never appears.
                    var option2 = (string)reader1["OPTION_NM2"];
                    var option3 = (string)reader1["OPTION_NM3"];
                    var option4 = (string)reader1["OPTION_NM4"];
                    var option5 = (string)reader1["OPTION_NM5"];

                    var option_qty2 = Convert.ToInt32(reader1["OPTION_QTY2"]);
                    var option_qty3 = Convert.ToInt32(reader1["OPTION_QTY3"]);
                    var option_qty4 = Convert.ToInt32(reader1["OPTION_QTY4"]);
                    var option_qty5 = Convert.ToInt32(reader1["OPTION_QTY5"]);

                    // The row is added before the check below, so it appears even without extra
                    // options. When option 2 has a name, ButtonOptionMore is shown, and
                    // SetViewMoreOption then lists all five options.
                    panel.Children.Add(orderMenuControl);
                    subMenuLine++;
                    if (option2 != "") {
                        orderMenuControl.ButtonOptionMore.Visibility = Visibility.Visible;
                    }
                }
                // Closed here on success. On failure, the catch closes it, since reader1 is set
                // only once the query has run.
                reader1.Close();
            } catch (Exception ex) {
                reader1?.Close();
                Log.WriteLog("RefreshMenuUI Error:" + ex.Message);
            }
        }

        /// <summary>
        /// Resets every slot to hidden, with placeholder texts "", "00:00:00" and "0" and an empty
        /// dish panel. Colours and images are left as they are. A missing label throws at its
        /// assignment, and the catch then skips the remaining slots.
        /// </summary>
        static void ClearUI() {
            try {
                for (int x = 1; x <= ConstantsValue.ORDER_SLOT_COUNT; x++) {
                    ((Grid)Instance.FindName("GridOrder" + x.ToString())).Visibility = Visibility.Hidden;
                    Label lblOrderNumber = (Label)Instance.FindName("OrderNumber" + x.ToString());
                    Label lblOrderDt = (Label)Instance.FindName("OrderDt" + x.ToString());
                    Label lblProgressDt = (Label)Instance.FindName("ProgressDt" + x.ToString());
                    Label lblOrderIdx = (Label)Instance.FindName("OrderIdx" + x.ToString());

                    lblOrderNumber.Content = "";
                    lblOrderDt.Content = "00:00:00";
                    lblProgressDt.Content = "00:00:00";
                    lblOrderIdx.Content = "0";

                    StackPanel orderMenusPanel = (StackPanel)Instance.FindName("OrderMenu" + x.ToString());
                    // Only the dish panel is null-checked, so a slot without one is still reset in
                    // its labels.
                    if (orderMenusPanel != null) {
                        orderMenusPanel.Children.Clear();
                    }
                }
            } catch (Exception ex) {
                Log.WriteLog("ClearUI Error:" + ex.Message);
            }
        }
        /// <summary>
        /// Turns a date text into its "HH:mm:ss" part. An empty or null input gives "00:00:00".
        /// </summary>
        static string GetTimeFromDate(string dt) {
            if (string.IsNullOrEmpty(dt)) return "00:00:00";
            // The value is parsed with the current culture and rewritten in a fixed format. For
            // example, a value at 9:05:07 PM becomes "yyyy-MM-dd 21:05:07", the split yields two
            // pieces and "21:05:07" is returned. Text that cannot be parsed throws to the caller,
            // since this method catches nothing.
            dt = Convert.ToDateTime(dt).ToString("yyyy-MM-dd HH:mm:ss");
            var rtn = "00:00:00";
            var spdt = dt.Split(' ');
            if (spdt.Length == 2) {
                rtn = spdt[1];
            } else if (spdt.Length == 3) {
                rtn = spdt[2];
            } else {
                rtn = "00:00:00";
            }

            return rtn;

        }

        /// <summary>
        /// Counts every row of order_main, cancelled or not, with no date filter. It returns 0 when
        /// the query fails.
        /// </summary>
        static int GetTodayOrderCount() {
            int totcnt = 0;
            try {
                string SQL1 = "select count(*) cnt from order_main";
                SQLiteCommand cmd1 = new SQLiteCommand(SQL1, ConstantsValue.SQLCONN);
                SQLiteDataReader reader1 = cmd1.ExecuteReader();
                // count(*) always returns exactly one row, so the loop sets the total once.
                while (reader1.Read()) {
                    totcnt = Convert.ToInt32(reader1["cnt"].ToString());
                }

                reader1.Close();
                return totcnt;
            } catch (Exception ex) {
                Log.WriteLog("GetTodayOrderCount Error:" + ex.Message);
                return totcnt;
            }
           
        }
        /// <summary>
        /// Counts only uncancelled rows, the same filter the board query uses, so it matches the
        /// number of orders that can appear across all pages.
        /// </summary>
        static int GetCurrentOrderCount() {
            int totcnt = 0;
            try {
                string SQL1 = "select count(*) cnt from order_main where is_cancel=0";
                SQLiteCommand cmd1 = new SQLiteCommand(SQL1, ConstantsValue.SQLCONN);
                SQLiteDataReader reader1 = cmd1.ExecuteReader();
                while (reader1.Read()) {
                    totcnt = Convert.ToInt32(reader1["cnt"].ToString());
                }

                reader1.Close();
                return totcnt;
            } catch (Exception ex) {
                Log.WriteLog("GetCurrentOrderCount Error:" + ex.Message);
                return totcnt;
            }
           
        }

        /// <summary>
        /// Returns the number of board pages, rounded up. For example, 9 open orders with 4 slots
        /// gives 9/4 = 2 with remainder 1, so 3 pages. If the query fails, it returns 0.
        /// </summary>
        static int GetTotalPageCount() {
            int page_count = 0;
            int cnt = 0;
            try {
                // 현재 표시중인 주문 개수 준비중인 주문 counting
                string SQL1 = "select count(*) cnt from order_main where is_cancel=0";
                SQLiteCommand cmd1 = new SQLiteCommand(SQL1, ConstantsValue.SQLCONN);
                SQLiteDataReader reader1 = cmd1.ExecuteReader();
                while (reader1.Read()) {
                    cnt = Convert.ToInt32(reader1["cnt"].ToString());
                }

                // With no open orders it reports one page rather than zero, so the page label
                // reads 1 and Next stays at page 1.
                if (cnt == 0) {
                    reader1.Close();
                    return 1;
                }
                page_count = cnt / ConstantsValue.ORDER_SLOT_COUNT;
                if (cnt % ConstantsValue.ORDER_SLOT_COUNT > 0) page_count++;

                reader1.Close();
                return page_count;
            } catch (Exception ex) {
                Log.WriteLog("GetTotalPageCount Error:" + ex.Message);
                return page_count;
            }
          
        }

        /// <summary>
        /// Returns the highest order_idx, or 1 if order_main is empty. As a side effect it sets
        /// ConstantsValue.ORDER_IDX to that value plus one, so an empty table gives 2. If the query
        /// fails, ORDER_IDX is left unchanged.
        /// </summary>
        static int GetLastOrderIdx() {
            var order_idx = 1;
            try {
                string SQL1 = "select order_idx from order_main order by order_idx desc limit 1";
                SQLiteCommand cmd1 = new SQLiteCommand(SQL1, ConstantsValue.SQLCONN);
                SQLiteDataReader reader1 = cmd1.ExecuteReader();
                while (reader1.Read()) {
                    order_idx = Convert.ToInt32(reader1["order_idx"].ToString());
                }
                ConstantsValue.ORDER_IDX = order_idx + 1;
                reader1.Close();
                return order_idx;
            } catch (Exception ex) {
                Log.WriteLog("GetCurrentOrderCount Error:" + ex.Message);
                return order_idx;
            }
           
        }

        /// <summary>
        /// Shows the slot's option popup for one dish, looked up by order_idx and sub_idx only.
        /// The popup shows once it is filled; an error is logged and leaves it as it was.
        /// </summary>
        public void SetViewMoreOption(int order_slot, string orderIdx , string orderSubIdx) {
            SQLiteDataReader reader1 = null;
            try {

                // The named popup grid must exist, or the method does nothing.
                Grid gridMoreOption = (Grid)Instance.FindName("GridMoreOption" + order_slot.ToString());
                if (gridMoreOption != null) {
                   
                    #region DB
                    string SQL1 = "select order_idx, sub_idx, order_no , prod_nm , prod_qty , msg , " +
                                              " option_nm1 , option_qty1 , option_nm2 , option_qty2 , " +
                                              " option_nm3 , option_qty3 , option_nm4 , option_qty4 , " +
                                              " option_nm5 , option_qty5, is_cancel from order_menu " +
                                              " where order_idx=@orderIdx and sub_idx =@orderSubIdx order by sub_idx asc";
                    string prod_nm = "";
                    int prod_qty = 0;
                    string msg = "";
                    string option_nm1 = "";
                    string option_nm2 = "";
                    string option_nm3 = "";
                    string option_nm4 = "";
                    string option_nm5 = "";
                    int option_qty1 = 0;
                    int option_qty2 = 0;
                    int option_qty3 = 0;
                    int option_qty4 = 0;
                    int option_qty5 = 0;
                    SQLiteCommand cmd1 = new SQLiteCommand(SQL1, ConstantsValue.SQLCONN);
                    cmd1.Parameters.AddWithValue("@orderIdx", orderIdx);
                    cmd1.Parameters.AddWithValue("@orderSubIdx", orderSubIdx);
                    reader1 = cmd1.ExecuteReader();
                    // If several rows match, the last one read wins. If none match, the popup
                    // shows an empty name, quantity 0 and no options.
                    while (reader1.Read()) {
                        prod_nm = (string)reader1["PROD_NM"];
                        prod_qty = Convert.ToInt32(reader1["PROD_QTY"]);
                        msg = (string)reader1["MSG"];
                        option_nm1 = (string)reader1["OPTION_NM1"];
                        option_nm2 = (string)reader1["OPTION_NM2"];
                        option_nm3 = (string)reader1["OPTION_NM3"];
                        option_nm4 = (string)reader1["OPTION_NM4"];
                        option_nm5 = (string)reader1["OPTION_NM5"];

                        option_qty1 = Convert.ToInt32(reader1["OPTION_QTY1"]);
                        option_qty2 = Convert.ToInt32(reader1["OPTION_QTY2"]);
                        option_qty3 = Convert.ToInt32(reader1["OPTION_QTY3"]);
                        option_qty4 = Convert.ToInt32(reader1["OPTION_QTY4"]);
                        option_qty5 = Convert.ToInt32(reader1["OPTION_QTY5"]);

                    }
                    reader1.Close();

                    Label labelMenuName = (Label)Instance.FindName("LabelMenuName" + order_slot.ToString());
                    Label labelMenuQty = (Label)Instance.FindName("LabelMenuQty" + order_slot.ToString());
                    Label labelMsg = (Label)Instance.FindName("LabelMenuMsg" + order_slot.ToString());
                    Label labelOption1 = (Label)Instance.FindName("LabelMenu" + order_slot.ToString() + "Option1");
                    Label labelOption2 = (Label)Instance.FindName("LabelMenu" + order_slot.ToString() + "Option2");
                    Label labelOption3 = (Label)Instance.FindName("LabelMenu" + order_slot.ToString() + "Option3");
                    Label labelOption4 = (Label)Instance.FindName("LabelMenu" + order_slot.ToString() + "Option4");
                    Label labelOption5 = (Label)Instance.FindName("LabelMenu" + order_slot.ToString() + "Option5");

                    // All five option labels are blanked before filling, so options of a dish
                    // viewed earlier in this slot do not remain.
                    labelOption1.Content = "";
                    labelOption2.Content = "";
                    labelOption3.Content = "";
                    labelOption4.Content = "";
                    labelOption5.Content = "";


                    labelMenuName.Content = prod_nm;
                    labelMenuQty.Content = prod_qty.ToString();
                    
                    labelMsg.Content = msg;
                    // Each option is written as name, space, quantity and "개". Options with an
                    // empty name stay blank.
                    if (option_nm1 != "")
                        labelOption1.Content = option_nm1 + " " + option_qty1.ToString() + "개";
                    if (option_nm2 != "")
                        labelOption2.Content = option_nm2 + " " + option_qty2.ToString() + "개";
                    if (option_nm3 != "")
                        labelOption3.Content = option_nm3 + " " + option_qty3.ToString() + "개";
                    if (option_nm4 != "")
                        labelOption4.Content = option_nm4 + " " + option_qty4.ToString() + "개";
                    if (option_nm5 != "")
                        labelOption5.Content = option_nm5 + " " + option_qty5.ToString() + "개";
                    #endregion
                    gridMoreOption.Visibility = Visibility.Visible;
                }
            } catch (Exception ex) {
                reader1?.Close();
                Log.WriteLog("SetViewMoreOption Error:" + ex.Message);
            }
        }

        /// <summary>
        /// Shows in each shown slot the time since its order.
        /// </summary>
        void NowTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
            // The timer fires off the UI thread, so the update is queued through the Dispatcher.
            Dispatcher.BeginInvoke(new Action(() => {
                try {
                    for (int x = 1; x <= ConstantsValue.ORDER_SLOT_COUNT; x++) {
                        // Hidden slots are skipped, so cleared slots keep "00:00:00".
                        if (((Grid)FindName("GridOrder" + x.ToString())).Visibility != Visibility.Visible) continue;
                        // OrderDt holds a bare time, read as that time today. For example,
                        // "13:05:00" at 13:20:30 gives 00:15:30. The "hh" format shows only the
                        // hours part of the span, so whole days are not shown.
                        TimeSpan progress = DateTime.Now - Convert.ToDateTime(((Label)FindName("OrderDt" + x.ToString())).Content.ToString());
                        ((Label)FindName("ProgressDt" + x.ToString())).Content = progress.ToString(@"hh\:mm\:ss");
                    }
                } catch (Exception ex) {
                    Log.WriteLog("NowTimer Error:" + ex.Message);
                }
            }));
        }

        /// <summary>
        /// Never goes below page 1. The board is redrawn even when the page did not change.
        /// </summary>
        private void ImagePrev_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            if (ConstantsValue.CURR_PAGE > 1) ConstantsValue.CURR_PAGE--;
            RefreshUI();
        }

        /// <summary>
        /// Bounded by the TOTAL_PAGE value from the last refresh.
        /// </summary>
        private void ImageNext_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            if (ConstantsValue.CURR_PAGE < ConstantsValue.TOTAL_PAGE) ConstantsValue.CURR_PAGE++;
            RefreshUI();
        }

        /// <summary>
        /// The config dialog is modal. The redraw after it closes applies any changed sort order or
        /// font size.
        /// </summary>
        private void ImageConfig_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            new PopupConfigWindow().ShowDialog();
            RefreshUI();
        }

        private void ImageExit_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            new PopupCloseWindow().ShowDialog();
        }

        /// <summary>
        /// Opens the call window modally, handing it CallDIDByManual.
        /// </summary>
        private void ImageKeypad_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            new CallWindow(CallDIDByManual).ShowDialog();
        }

        /// <summary>
        /// Each close button's Tag holds its slot number, which is appended to find that slot's
        /// popup grid.
        /// </summary>
        private void ImageOptionClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            ((Grid)FindName("GridMoreOption" + ((FrameworkElement)sender).Tag)).Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Switches the order between waiting and cooking.
        /// </summary>
        private void ButtonCooking_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            // "1-is_cooking" flips 0 to 1 and 1 to 0. Any other value is not mapped into that
            // pair: 2 becomes -1. The order index comes from the slot's OrderIdx label, picked by
            // the button's Tag. A cleared slot holds "0" there, which updates whatever row has
            // order_idx 0. The board is redrawn after the update so the button image follows the
            // new value.
            try {
                SQLiteCommand cmd = new SQLiteCommand("update order_main set is_cooking=1-is_cooking where order_idx=@orderIdx", ConstantsValue.SQLCONN);
                cmd.Parameters.AddWithValue("@orderIdx", ((Label)FindName("OrderIdx" + ((FrameworkElement)sender).Tag)).Content.ToString());
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                RefreshUI();
            } catch (Exception ex) {
                Log.WriteLog("Cooking Error:" + ex.Message);
            }
        }
    }
}
