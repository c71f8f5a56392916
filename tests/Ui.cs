using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MyListBox;
using MySqlConnector;
using yStock.MyControls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace yStock.Tests
{
    /// <summary>
    /// The program's main form on a UI thread of its own, and what a user does to it.
    /// </summary>
    public class Ui : IDisposable
    {
        public FormMain Form;

        public Ui()
        {
            Db("delete from bcd.bcd_storage where mfg_no like 'T%'");
            Db("delete from it.inv_store_work where mfg_no like 'T%'");
            Db("delete from it.des_out where mfg_no like 'T%'");
            ManualResetEvent shown = new ManualResetEvent(false);
            Thread thread = new Thread(delegate ()
            {
                Form = new FormMain();
                Form.Shown += delegate { shown.Set(); };
                Application.Run(Form);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            shown.WaitOne();
        }

        public void Dispose()
        {
            Form.BeginInvoke(new MethodInvoker(Form.Close));
        }

        public T Get<T>(Func<T> f)
        {
            return (T)Form.Invoke(f);
        }

        public void Do(Action a)
        {
            Form.Invoke(a);
        }

        public T Find<T>(string name) where T : Control
        {
            return Get(() => (T)Form.Controls.Find(name, true)[0]);
        }

        /// <summary>Starts a (if any) on the UI thread, waits for the message box it shows, closes it and gives its text.</summary>
        public string Message(Action a, int seconds = 20)
        {
            if (a != null)
                Form.BeginInvoke(a);
            string text = null;
            Until(() => Get(delegate
            {
                foreach (Form f in Application.OpenForms)
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        text = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                        f.Close();
                        return true;
                    }
                return false;
            }), seconds);
            return text;
        }

        /// <summary>A menu button of the main form; gives the screen it shows.</summary>
        public Control Menu(string name)
        {
            Button button = Find<Button>(name);
            Do(button.PerformClick);
            return Get(() => Find<Panel>("pnlBody").Controls[0]);
        }

        public Action Choose(string userNo)
        {
            ComboBox operators = Find<ComboBox>("cBoxOperator");
            return () => operators.SelectedIndex = operators.Items.IndexOf(userNo);
        }

        /// <summary>Signs the operator in on the 权限 screen.</summary>
        public void SignIn(string userNo)
        {
            Menu("btnAuthority");
            Do(Choose(userNo));
            Assert.Equal(userNo, MySysInfo.UserNo);
        }

        /// <summary>A code typed into the scan field and Enter, as a keyboard-mode scanner does; waits until it is handled.</summary>
        public void Scan(MyFunBase fun, string code)
        {
            Do(() => fun.txtScan.Text = code);
            Raise(fun.txtScan, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Until(() => Get(() => fun.dataHandle.Count == 0 && !fun.lblStatus.Text.EndsWith("中...")));
        }

        /// <summary>The text of each row of a list.</summary>
        public string[] Rows(SmoothListBox list)
        {
            return Get(() => list.Items.Select(row => row.Controls.OfType<Label>().First().Text).ToArray());
        }

        public static void Until(Func<bool> condition, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(50);
            }
        }

        /// <summary>A tap, a click or a key as the user gives it: the control's own On* handler.</summary>
        public void Raise(Control c, string method, EventArgs e)
        {
            Do(() => typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e }));
        }

        public static DataTable Db(string sql, params object[] values)
        {
            using (MySqlConnection conn = new MySqlConnection("Server=127.0.0.1;Port=1521;User ID=DB_USER;Password=DB_PASSWORD;Database=DB_USER;ConvertZeroDateTime=True"))
            {
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                DataTable table = new DataTable();
                conn.Open();
                new MySqlDataAdapter(cmd).Fill(table);
                return table;
            }
        }
    }

    [CollectionDefinition("ui")]
    public class UiCollection : ICollectionFixture<Ui> { }
}
