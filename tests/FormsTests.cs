/*
 * Tests the ListViewItemComparer in a live ListView, the ThreadTimer's repeat, pause, restart, end
 * and owner-thread behaviour, and the button that CenterMessageBox returns. SortedListView builds
 * and sorts a list and Cells reads one column back in shown order. WaitFor polls a condition while
 * pumping this thread's messages, which the owner-thread case needs to run at all. PressNo uses a
 * WinForms timer, whose ticks still fire inside the modal loop of a blocking Show call, to find
 * the box, read it and press its No button.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ObreLia.Tests
{
    public class FormsTests
    {
        private static ListView SortedListView(ListViewItemComparer comparer, params string[][] rows)
        {
            // A ListView sorts only once its handle exists, as it does in a shown form.
            var listView = new ListView();
            listView.CreateControl();
            listView.Columns.Add("Text");
            listView.Columns.Add("Number");
            foreach (string[] row in rows)
            {
                listView.Items.Add(new ListViewItem(row));
            }
            listView.ListViewItemSorter = comparer;
            listView.Sort();
            return listView;
        }

        private static string[] Cells(ListView listView, int column)
        {
            // Rows are read in their current display order; every row must have a cell at this
            // column, or SubItems throws.
            return listView.Items.Cast<ListViewItem>().Select(item => item.SubItems[column].Text).ToArray();
        }

        [Fact]
        public void ListViewSortsEachColumnByItsMode()
        {
            var comparer = new ListViewItemComparer();
            comparer.ColumnModes = new[] { ListViewItemComparer.ComparerMode.String, ListViewItemComparer.ComparerMode.Integer };
            // In String mode "10" sorts before "2" because the first characters decide, so column
            // 0 reads 10 then 2.
            ListView listView = SortedListView(comparer, new[] { "2", "2" }, new[] { "10", "10" });
            Assert.Equal(new[] { "10", "2" }, Cells(listView, 0));

            // Column 1 is in Integer mode, so the same cells sort numerically, 2 then 10.
            comparer.Column = 1;
            listView.Sort();
            Assert.Equal(new[] { "2", "10" }, Cells(listView, 1));

            // The same column again reverses the order.
            comparer.Column = 1;
            listView.Sort();
            Assert.Equal(new[] { "10", "2" }, Cells(listView, 1));
        }

        [Fact]
        public void ListViewIntegerOrder()
        {
            // The arguments are the column, the order and that column's mode.
            var comparer = new ListViewItemComparer(1, SortOrder.Ascending, ListViewItemComparer.ComparerMode.Integer);
            // A cell equal to long.MaxValue against -1 checks that the numeric order holds at the
            // top of the 64-bit range.
            ListView farApart = SortedListView(comparer, new[] { "a", "9223372036854775807" }, new[] { "b", "-1" });
            Assert.Equal(new[] { "-1", "9223372036854775807" }, Cells(farApart, 1));

            // Cells that are not integers are compared as strings.
            ListView text = SortedListView(comparer, new[] { "a", "2x" }, new[] { "b", "10x" });
            Assert.Equal(new[] { "10x", "2x" }, Cells(text, 1));

            var none = new ListViewItemComparer(0, SortOrder.None, ListViewItemComparer.ComparerMode.String);
            // With SortOrder.None, Compare reports two different texts as equal.
            Assert.Equal(0, none.Compare(new ListViewItem("a"), new ListViewItem("b")));
        }

        /// <summary>
        /// Gives up after 20 seconds and returns false; DoEvents lets calls marshalled to this
        /// thread run between checks.
        /// </summary>
        private static bool WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        [Fact]
        public void ThreadTimerRepeatsPausesAndEnds()
        {
            int count = 0;
            Thread worker = null;
            // The count is raised with Interlocked because the timer's thread writes it while the
            // test thread reads it.
            var timer = new ThreadTimer(() => { worker = Thread.CurrentThread; Interlocked.Increment(ref count); });
            timer.Interval = 10;
            timer.Start();
            Assert.True(WaitFor(() => count >= 3));
            Assert.True(worker.IsBackground);
            Assert.NotSame(Thread.CurrentThread, worker);

            timer.Stop();
            // The first sleep lets a tick already under way finish before the baseline is taken,
            // so the next 500 ms must add none.
            Thread.Sleep(200);
            int paused = count;
            Thread.Sleep(500);
            Assert.Equal(paused, count);
            // After Stop the thread is still alive, only paused; after Dispose this turns false.
            Assert.True(timer.ThreadState);

            timer.Start();
            Assert.True(WaitFor(() => count > paused));

            timer.Dispose();
            Assert.False(timer.ThreadState);
            // The thread that ran the method must end within ten seconds of Dispose.
            Assert.True(worker.Join(10000));
        }

        [Fact]
        public void ThreadTimerRunMethodDoesNotWait()
        {
            int count = 0;
            var timer = new ThreadTimer(() => Interlocked.Increment(ref count));
            // An interval of int.MaxValue milliseconds, about 24.8 days, means no timed tick can
            // happen during the test, so the one call seen must come from RunMethod.
            timer.Interval = int.MaxValue;
            timer.Start();
            Thread.Sleep(200);
            Assert.Equal(0, count);
            timer.RunMethod();
            Assert.True(WaitFor(() => count == 1));
            timer.Dispose();
        }

        [Fact]
        public void ThreadTimerRunsOnItsOwnersThread()
        {
            using (var form = new Form())
            {
                // Reading Handle creates the form's window on this thread, so the timer can hand
                // the method to this thread, where WaitFor's DoEvents runs it.
                IntPtr handle = form.Handle;
                int ranOn = 0;
                var timer = new ThreadTimer(() => ranOn = Thread.CurrentThread.ManagedThreadId, form);
                timer.Start();
                // Zero means the method has not run yet, as managed thread IDs start at 1.
                Assert.True(WaitFor(() => ranOn != 0));
                timer.Dispose();
                Assert.Equal(Thread.CurrentThread.ManagedThreadId, ranOn);
            }

            // Before the owner's handle exists the method is not run on the timer's thread.
            using (var form = new Form())
            {
                int ranOn = 0;
                var timer = new ThreadTimer(() => ranOn = Thread.CurrentThread.ManagedThreadId, form);
                timer.Interval = 10;
                timer.Start();
                Thread.Sleep(500);
                timer.Dispose();
                Assert.Equal(0, ranOn);
            }
        }

        /// <summary>
        /// Presses No on the modal box that show opens, and reads the box's caption and text.
        /// </summary>
        private static DialogResult PressNo(Func<DialogResult> show, out string caption, out string text)
        {
            // The captured values are copied to the out parameters only after show returns, since
            // a lambda cannot write to out parameters.
            string seenCaption = null;
            string seenText = null;
            var timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += (sender, e) =>
            {
                // ToList takes a snapshot because pressing No closes the box and changes OpenForms
                // while it is being walked.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(form => form.Modal).ToList())
                {
                    timer.Stop();
                    seenCaption = box.Text;
                    // Mono's box draws its text itself and keeps it in this field.
                    seenText = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                    // Clicking No closes the modal box, which ends the blocking show call with
                    // DialogResult.No.
                    box.Controls.OfType<Button>().First(button => button.Text == "No").PerformClick();
                }
            };
            timer.Start();
            DialogResult result = show();
            timer.Dispose();
            caption = seenCaption;
            text = seenText;
            return result;
        }

        [Fact]
        public void CenterMessageBoxReturnsThePressedButton()
        {
            using (var owner = new Form())
            {
                // The owner is shown so that it has a visible window for the box to be placed
                // over.
                owner.Show();
                string caption;
                string text;
                // Each call uses another overload, and its caption is numbered by its position, so
                // the loop can check caption i + 1.
                var shows = new Func<DialogResult>[]
                {
                    () => CenterMessageBox.Show(owner, "owner", "caption 1", MessageBoxButtons.YesNo),
                    () => CenterMessageBox.Show(null, "null owner", "caption 2", MessageBoxButtons.YesNo),
                    () => CenterMessageBox.Show(owner, FormWindowState.Minimized, "minimised", "caption 3", MessageBoxButtons.YesNo),
                    () => CenterMessageBox.Show(owner, false, "hidden", "caption 4", MessageBoxButtons.YesNo),
                };
                var expected = new[] { "owner", "null owner", "minimised", "hidden" };
                for (int i = 0; i < shows.Length; i++)
                {
                    Assert.Equal(DialogResult.No, PressNo(shows[i], out caption, out text));
                    Assert.Equal("caption " + (i + 1), caption);
                    Assert.Equal(expected[i], text);
                }
            }
        }
    }
}
