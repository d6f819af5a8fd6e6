using System;
using System.Reflection;
using System.Windows.Forms;

namespace ObreLia.Example
{
    /// <summary>
    /// The library's example: a ListView sorted on a column click, a label that a ThreadTimer
    /// refreshes, the version in the title, and an error shown in a message box on the form.
    /// </summary>
    public class MainForm : Form
    {
        private ListView listView = new ListView();
        private Label countLabel = new Label();
        private ListViewItemComparer comparer = new ListViewItemComparer();
        private ThreadTimer timer;
        private int count;

        public MainForm()
        {
            Text = "ObreLia Example " + new AssemblyData(Assembly.GetExecutingAssembly()).ApplicationVersion;

            listView.View = View.Details;
            listView.Dock = DockStyle.Fill;
            listView.Columns.Add("Name", 120);
            listView.Columns.Add("Number", 80);
            listView.Items.Add(new ListViewItem(new[] { "banana", "2" }));
            listView.Items.Add(new ListViewItem(new[] { "apple", "10" }));
            listView.Items.Add(new ListViewItem(new[] { "cherry", "33" }));
            comparer.ColumnModes = new[] { ListViewItemComparer.ComparerMode.String, ListViewItemComparer.ComparerMode.Integer };
            listView.ListViewItemSorter = comparer;
            // The same column clicked again reverses the order.
            listView.ColumnClick += (sender, e) =>
            {
                comparer.Column = e.Column;
                listView.Sort();
            };

            var errorButton = new Button();
            errorButton.Text = "Show an error";
            errorButton.Dock = DockStyle.Bottom;
            errorButton.Click += (sender, e) =>
            {
                try
                {
                    throw new InvalidOperationException("An example error.");
                }
                catch (Exception ex)
                {
                    CenterMessageBox.Show(this, new ErrorTrace().ExceptionTrace(ex, "Thrown by the example's button."), Text);
                }
            };

            countLabel.Dock = DockStyle.Top;
            Controls.Add(listView);
            Controls.Add(countLabel);
            Controls.Add(errorButton);

            // The timer runs the refresh on this form's thread once its handle exists.
            timer = new ThreadTimer(() => countLabel.Text = "Ticks: " + ++count, this);
            timer.Interval = 1000;
            Load += (sender, e) => timer.Start();
            FormClosed += (sender, e) => timer.Dispose();
        }

        [STAThread]
        private static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
