/*
 * Turns one JSON order message into SQLite rows: one order_main row for the order's header fields
 * and one order_menu row per item line, linked by the shared static counter
 * ConstantsValue.ORDER_IDX. All writes go through the shared connection ConstantsValue.SQLCONN
 * inside a single transaction that is committed only after the last row. The config value
 * MENU_SCROLL chooses the path. One path stores the whole order under one key. The other reparses
 * the message once per group of four lines, prunes it to that group, and stores each group under
 * the next key. Both paths read fields with SelectToken and flatten up to five options per line
 * into fixed columns.
 */
using System;
using System.Windows;
using SelleFen.Common;
using System.Data.SQLite;
using Newtonsoft.Json;

namespace SelleFen
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Stores one order message as an order_main row plus one order_menu row per DATA line.
        /// When MENU_SCROLL is "보이기" the order is stored whole under one ORDER_IDX. With any other
        /// value it is cut into parts of four lines, and each part is stored as its own order with
        /// its own ORDER_IDX. The message is stored in one transaction, so a failure stores none of
        /// it; every failure is logged and swallowed, so the caller never learns of it.
        /// </summary>
        static void InsertToDb(String json)
        {

            // This line is before the try, so an exception from BeginTransaction is not caught or
            // logged here and goes to the caller.
            SQLiteTransaction transaction = ConstantsValue.SQLCONN.BeginTransaction();
            try
            {
               
                if (ConstantsValue.config.MENU_SCROLL.Equals("보이기"))
                {

                    System.Console.WriteLine("json1");
                    dynamic d = JsonConvert.DeserializeObject(json);
                    
                    System.Console.WriteLine("json2");

                    // Text header fields fall back to an empty string when absent, so the
                    // parameters below never receive null.
                    String store_nm = ((string)d.SelectToken("STORE_NM")) ?? "";
                    String bill_no = ((string)d.SelectToken("BILL_NO")) ?? "";
                    // WAIT_NO and ORDER_NO are cast straight to int without a fallback, so a
                    // missing or non-numeric value throws before anything is inserted and the
                    // catch below handles it.
                    int wait_no = (int)d.SelectToken("WAIT_NO");
                    int order_no = (int)d.SelectToken("ORDER_NO");
                    String order_dt = ((string)d.SelectToken("ORDER_DT")) ?? "";
                    String where = ((string)d.SelectToken("WHERE")) ?? "";


                    // is_cooking is always 0 on insert; is_where becomes 1 or 2 only for the two
                    // exact WHERE values tested below and stays 0 for any other or missing value.
                    int is_where = 0;
                    int is_cooking = 0;

                    // This check comes before the first insert, so a message without ORDER_DT
                    // writes nothing. The transaction ends before the box is shown, so the
                    // board's own writes made while the box is open are not rolled back with it.
                    if (order_dt.Equals(""))
                    {
                        transaction.Rollback();
                        System.Windows.MessageBox.Show("프로토콜 에러: 날짜 전송안됨.");
                        return;
                    }


                    // The match is exact and case-sensitive, and the resulting code is written to
                    // the is_out column.
                    if (where.Equals("포장"))
                    {
                        is_where = 1;
                    }
                    else if (where.Equals("배달"))
                    {
                        is_where = 2;
                    }



                    // Integer values and ORDER_IDX are concatenated into the SQL text, while the
                    // three text fields are bound as parameters. all_release_dt is stored as an
                    // empty string and is_all_release and is_cancel as 0.
                    SQLiteCommand cmd = new SQLiteCommand("insert into order_main(order_idx, store_name, bill_no, wait_no , order_no, order_dt,is_all_release, all_release_dt, is_cancel, is_out, is_cooking) values( " + ConstantsValue.ORDER_IDX + ", @store_name, @bill_no, "
                            + wait_no + ", " + order_no + ", @order_dt, 0, '', 0, " + is_where + ", " + is_cooking + ")", ConstantsValue.SQLCONN);
                    cmd.Parameters.AddWithValue("@store_name", store_nm);
                    cmd.Parameters.AddWithValue("@bill_no", bill_no);
                    cmd.Parameters.AddWithValue("@order_dt", order_dt);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    // A missing DATA array throws here, after the order_main row is written; the
                    // rollback removes it.
                    int row_count = d.DATA.Count;

                    if (row_count > 0)
                    {
                        for (int i = 0; i < row_count; i++)
                        {
                            // Each field is read with a fresh indexed path such as
                            // DATA[2].PROD_NM, so i must stay within the DATA count taken above.
                            String prod_nm = (String)d.SelectToken("DATA[" + i + "].PROD_NM");
                            int prod_qty = Convert.ToInt32(d.SelectToken("DATA[" + i + "].PROD_QTY"));
                            string msg = (string)d.SelectToken("DATA[" + i + "].MSG");

                            // These defaults are reset for every line, so a line with two options
                            // stores empty names and zero quantities in slots three to five rather
                            // than values left over from an earlier line.
                            String option_nm1 = "";
                            String option_nm2 = "";
                            String option_nm3 = "";
                            String option_nm4 = "";
                            String option_nm5 = "";

                            int option_qty1 = 0;
                            int option_qty2 = 0;
                            int option_qty3 = 0;
                            int option_qty4 = 0;
                            int option_qty5 = 0;

                            // Each line needs an OPTION array, which may be empty. Without it this
                            // throws partway through the order, and the rows written so far are
                            // rolled back.
                            int option_count = ((d.SelectToken("DATA[" + i + "].OPTION"))).Count;

                            if (option_count > 0)
                            {
                                // Every option is read, but only indexes 0 to 4 have a slot. For
                                // example, with seven options the sixth and seventh are read and
                                // then not stored.
                                for (int j = 0; j < option_count; j++)
                                {
                                    String option_nm = (String)d.SelectToken("DATA[" + i + "].OPTION[" + j + "].OPTION_NM");
                                    int option_qty = Convert.ToInt32(d.SelectToken("DATA[" + i + "].OPTION[" + j + "].OPTION_QTY"));

                                    if (j == 0)
                                    {
                                        option_nm1 = option_nm;
                                        option_qty1 = option_qty;
                                    }
                                    else if (j == 1)
                                    {
                                        option_nm2 = option_nm;
                                        option_qty2 = option_qty;
                                    }
                                    else if (j == 2)
                                    {
                                        option_nm3 = option_nm;
                                        option_qty3 = option_qty;
                                    }
                                    else if (j == 3)
                                    {
                                        option_nm4 = option_nm;
                                        option_qty4 = option_qty;
                                    }
                                    else if (j == 4)
                                    {
                                        option_nm5 = option_nm;
                                        option_qty5 = option_qty;
                                    }


                                }
                            }

                            // sub_idx is the 1-based position of the line in DATA. It pairs with
                            // ORDER_IDX to identify the line, and order_no is repeated on every
                            // line row.
                            cmd = new SQLiteCommand("insert into order_menu(order_idx , sub_idx, order_no , prod_nm , prod_qty , msg ,  option_nm1 , option_qty1 , option_nm2 , option_qty2 , " +
                                " option_nm3 , option_qty3 , option_nm4 , option_qty4 , option_nm5 , option_qty5, release_dt, is_cancel ) values(" + ConstantsValue.ORDER_IDX + ", " + (i + 1) + ", " + order_no + ", @prod_nm, "
                            + prod_qty + ", @msg, @option_nm1, " + option_qty1 + ", @option_nm2, " + option_qty2 + ", @option_nm3, " + option_qty3 + ", @option_nm4, " + option_qty4 + ", @option_nm5, " + option_qty5 + ", '', 0)", ConstantsValue.SQLCONN);
                            // A line without PROD_NM or MSG is stored with empty strings.
                            cmd.Parameters.AddWithValue("@prod_nm", prod_nm ?? "");
                            cmd.Parameters.AddWithValue("@msg", msg ?? "");
                            cmd.Parameters.AddWithValue("@option_nm1", option_nm1 ?? "");
                            cmd.Parameters.AddWithValue("@option_nm2", option_nm2 ?? "");
                            cmd.Parameters.AddWithValue("@option_nm3", option_nm3 ?? "");
                            cmd.Parameters.AddWithValue("@option_nm4", option_nm4 ?? "");
                            cmd.Parameters.AddWithValue("@option_nm5", option_nm5 ?? "");
                            cmd.ExecuteNonQuery();
                            cmd.Dispose();
                        }
                    }

                    // Advanced only after every row is written. An exception before this point
                    // leaves it unchanged, so the next message uses the same value, which the
                    // rollback has freed.
                    ConstantsValue.ORDER_IDX++;

                }
                else
                {
                    System.Console.WriteLine("json1");
                    dynamic d = JsonConvert.DeserializeObject(json);
                    
                    System.Console.WriteLine("json2");
                    // Unlike the other path, DATA is required here before any insert. If it is
                    // missing, taking Count throws and nothing is written.
                    dynamic data = d.SelectToken("DATA");

                    int data_count = data.Count;
                    int row_count_max = 4;
                    // One pass per part; an order with no lines still makes one pass.
                    int part_count = (data_count - 1) / row_count_max;
                    part_count += 1;

                    for (int seq = 0; seq < part_count; seq++)
                    {
                        // The message is parsed again for every part because the pass below
                        // removes lines from d. Reusing the previous pass's object would leave no
                        // lines for the next part.
                        d = JsonConvert.DeserializeObject(json);


                        // Keeps only the lines of this part, from the last line back so that
                        // the indexes still to be read do not move.
                        for (int i = data_count - 1; i >= 0; i--)
                        {
                            if (i / row_count_max != seq)
                            {
                                d.SelectToken("DATA[" + i + "]").Remove();
                            }
                        }

                        // Every part repeats the header fields, so all parts share order_no,
                        // wait_no and bill_no.
                        String store_nm = ((string)d.SelectToken("STORE_NM")) ?? "";
                        String bill_no = ((string)d.SelectToken("BILL_NO")) ?? "";
                        int wait_no = (int)d.SelectToken("WAIT_NO");
                        int order_no = (int)d.SelectToken("ORDER_NO");
                        String order_dt = ((string)d.SelectToken("ORDER_DT")) ?? "";
                        String where = ((string)d.SelectToken("WHERE")) ?? "";


                        // The WHERE mapping is the same as in the whole-order path, so every part
                        // of one order gets the same is_out value.
                        int is_where = 0;
                        int is_cooking = 0;

                        if (where.Equals("포장"))
                        {
                            is_where = 1;
                        }
                        else if (where.Equals("배달"))
                        {
                            is_where = 2;
                        }

                        // Each part takes the current ORDER_IDX. With ORDER_IDX at 10 and three
                        // parts, the headers get 10, 11 and 12.
                        SQLiteCommand cmd = new SQLiteCommand("insert into order_main(order_idx, store_name, bill_no, wait_no , order_no, order_dt,is_all_release, all_release_dt, is_cancel, is_out, is_cooking) values( " + ConstantsValue.ORDER_IDX + ", @store_name, @bill_no, "
                                + wait_no + ", " + order_no + ", @order_dt, 0, '', 0, " + is_where + ", " + is_cooking + ")", ConstantsValue.SQLCONN);
                        cmd.Parameters.AddWithValue("@store_name", store_nm);
                        cmd.Parameters.AddWithValue("@bill_no", bill_no);
                        cmd.Parameters.AddWithValue("@order_dt", order_dt);
                        cmd.ExecuteNonQuery();
                        cmd.Dispose();

                        dynamic datas = d.SelectToken("DATA");
                        // This count is taken after pruning, so it is between 1 and 4 for a
                        // non-empty order and 0 for an empty one. An empty order gets a header row
                        // with no line rows.
                        int row_count = datas.Count;

                        if (row_count > 0)
                        {
                            for (int i = 0; i < row_count; i++)
                            {
                                String prod_nm = (String)d.SelectToken("DATA[" + i + "].PROD_NM");
                                int prod_qty = Convert.ToInt32(d.SelectToken("DATA[" + i + "].PROD_QTY"));
                                string msg = (string)d.SelectToken("DATA[" + i + "].MSG");

                                String option_nm1 = "";
                                String option_nm2 = "";
                                String option_nm3 = "";
                                String option_nm4 = "";
                                String option_nm5 = "";

                                int option_qty1 = 0;
                                int option_qty2 = 0;
                                int option_qty3 = 0;
                                int option_qty4 = 0;
                                int option_qty5 = 0;

                                int option_count = ((d.SelectToken("DATA[" + i + "].OPTION"))).Count;

                                if (option_count > 0)
                                {
                                    for (int j = 0; j < option_count; j++)
                                    {
                                        String option_nm = (String)d.SelectToken("DATA[" + i + "].OPTION[" + j + "].OPTION_NM");
                                        int option_qty = Convert.ToInt32(d.SelectToken("DATA[" + i + "].OPTION[" + j + "].OPTION_QTY"));

                                        if (j == 0)
                                        {
                                            option_nm1 = option_nm;
                                            option_qty1 = option_qty;
                                        }
                                        else if (j == 1)
                                        {
                                            option_nm2 = option_nm;
                                            option_qty2 = option_qty;
                                        }
                                        else if (j == 2)
                                        {
                                            option_nm3 = option_nm;
                                            option_qty3 = option_qty;
                                        }
                                        else if (j == 3)
                                        {
                                            option_nm4 = option_nm;
                                            option_qty4 = option_qty;
                                        }
                                        else if (j == 4)
                                        {
                                            option_nm5 = option_nm;
                                            option_qty5 = option_qty;
                                        }
                                    }
                                }

                                // sub_idx restarts at 1 in every part because DATA was renumbered
                                // by the pruning. The ninth line of an order is therefore stored
                                // as sub_idx 1 under the third part's ORDER_IDX.
                                cmd = new SQLiteCommand("insert into order_menu(order_idx , sub_idx, order_no , prod_nm , prod_qty , msg ,  option_nm1 , option_qty1 , option_nm2 , option_qty2 , " +
                                    " option_nm3 , option_qty3 , option_nm4 , option_qty4 , option_nm5 , option_qty5, release_dt, is_cancel ) values(" + ConstantsValue.ORDER_IDX + ", " + (i + 1) + ", " + order_no + ", @prod_nm, "
                                + prod_qty + ", @msg, @option_nm1, " + option_qty1 + ", @option_nm2, " + option_qty2 + ", @option_nm3, " + option_qty3 + ", @option_nm4, " + option_qty4 + ", @option_nm5, " + option_qty5 + ", '', 0)", ConstantsValue.SQLCONN);
                                cmd.Parameters.AddWithValue("@prod_nm", prod_nm ?? "");
                                cmd.Parameters.AddWithValue("@msg", msg ?? "");
                                cmd.Parameters.AddWithValue("@option_nm1", option_nm1 ?? "");
                                cmd.Parameters.AddWithValue("@option_nm2", option_nm2 ?? "");
                                cmd.Parameters.AddWithValue("@option_nm3", option_nm3 ?? "");
                                cmd.Parameters.AddWithValue("@option_nm4", option_nm4 ?? "");
                                cmd.Parameters.AddWithValue("@option_nm5", option_nm5 ?? "");
                                cmd.ExecuteNonQuery();
                                cmd.Dispose();
                            }
                        }



                        // The key advances after each part, not once per message. If a later part
                        // fails, the rollback removes the earlier parts' rows too, but ORDER_IDX
                        // keeps the increments already made.
                        ConstantsValue.ORDER_IDX++;

                    }



                }

                // Both paths reach this commit only after every row is inserted. The early return
                // for a missing date skips it, after its own rollback.
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // Only the message text is logged. Rows inserted before the failure are rolled back
                // when the transaction is disposed uncommitted.
                Log.WriteLog("InsertToDb Error:" + ex.Message);
            }
            finally
            {
                // This runs on success, on failure and after the early return, so the transaction
                // is always released before the method exits.
                transaction.Dispose();
            }
        }
    }
}
