/*
 * Shows a borderless, always-on-top splash window on its own STA thread with its own message loop,
 * so the window stays responsive while the calling thread keeps working. Show builds the form, a
 * painted two-colour title, a status line and a hint, then blocks until the form is first shown or
 * five seconds pass. SetStatus and Close reach the window through Invoke and swallow any
 * exception, so calls made before the form exists or after it is gone do nothing.
 */
using System.Threading;
using System.Windows.Forms;
using System.Drawing;

namespace RealmTrader {
    // First-launch splash with the brand + a status line, so the user
    // sees something happen instead of a blank screen.
    internal class Splash {
        private Form form;
        private Label status;
        private Thread thread;
        /// <summary>
        /// Set from the form's Shown event so that Show returns only once the window is actually
        /// visible.
        /// </summary>
        private readonly ManualResetEvent ready = new ManualResetEvent(false);

        public void Show(Icon appIcon) {
            thread = new Thread(delegate() {
                form = new Form();
                form.FormBorderStyle = FormBorderStyle.None;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.Size = new Size(420, 220);
                form.BackColor = ColorTranslator.FromHtml("#0a0e14");
                form.TopMost = true;
                form.ShowInTaskbar = true;
                form.Text = "REALM // TRADER";
                if (appIcon != null) form.Icon = appIcon;
                form.Paint += delegate(object s, PaintEventArgs e) {
                    using (var p = new Pen(ColorTranslator.FromHtml("#1c2530")))
                        e.Graphics.DrawRectangle(p, 0, 0, form.Width - 1, form.Height - 1);
                };

                Panel mark = new Panel();
                mark.Dock = DockStyle.Top; mark.Height = 110;
                mark.BackColor = Color.Transparent;
                mark.Paint += delegate(object s, PaintEventArgs e) {
                    using (Font big = new Font("Segoe UI", 19f, FontStyle.Bold)) {
                        string a = "REALM ", slash = "//", r = " TRADER";
                        Color white = ColorTranslator.FromHtml("#e6edf3");
                        Color blue = ColorTranslator.FromHtml("#38bdf8");
                        var fl = TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding;
                        // The three pieces are measured separately so the blue slash can be drawn
                        // in its own colour right after "REALM ", with each piece starting where
                        // the previous one ended.
                        int wA = TextRenderer.MeasureText(e.Graphics, a, big, Size.Empty, fl).Width;
                        int wS = TextRenderer.MeasureText(e.Graphics, slash, big, Size.Empty, fl).Width;
                        int wR = TextRenderer.MeasureText(e.Graphics, r, big, Size.Empty, fl).Width;
                        // One height serves all three pieces because they share the same font.
                        int h = TextRenderer.MeasureText(e.Graphics, a, big, Size.Empty, fl).Height;
                        // Centres the combined width: with a panel 420 wide and pieces totalling
                        // 300, x = (420 - 300) / 2 = 60.
                        int x = (mark.Width - (wA + wS + wR)) / 2;
                        int y = (mark.Height - h) / 2;
                        TextRenderer.DrawText(e.Graphics, a, big, new Point(x, y), white, fl);
                        TextRenderer.DrawText(e.Graphics, slash, big, new Point(x + wA, y), blue, fl);
                        TextRenderer.DrawText(e.Graphics, r, big, new Point(x + wA + wS, y), white, fl);
                    }
                };

                status = new Label();
                status.Text = "Starting...";
                status.Font = new Font("Segoe UI", 9.5f);
                status.ForeColor = ColorTranslator.FromHtml("#38bdf8");
                status.AutoSize = false;
                status.TextAlign = ContentAlignment.MiddleCenter;
                status.Dock = DockStyle.Top; status.Height = 26;
                status.BackColor = Color.Transparent;
                Label hint = new Label();
                hint.Text = "This can take a minute the first time.";
                hint.Font = new Font("Segoe UI", 8.5f);
                hint.ForeColor = ColorTranslator.FromHtml("#7c8899");
                hint.AutoSize = false;
                hint.TextAlign = ContentAlignment.MiddleCenter;
                hint.Dock = DockStyle.Top; hint.Height = 22;
                hint.BackColor = Color.Transparent;

                // Top-docked controls stack in reverse order of adding, so the title ends up on
                // top, then the status line, then the hint.
                form.Controls.Add(hint);
                form.Controls.Add(status);
                form.Controls.Add(mark);

                form.Shown += delegate { ready.Set(); };
                Application.Run(form);
            });
            thread.SetApartmentState(ApartmentState.STA);
            // As a background thread, the splash cannot keep the process alive if Close is never
            // called.
            thread.IsBackground = true;
            thread.Start();
            // After the five-second timeout Show returns anyway, and form or status may still be
            // null, which SetStatus and Close check for.
            ready.WaitOne(5000);
        }

        public void SetStatus(string text) {
            try {
                if (form == null || status == null || form.IsDisposed) return;
                // Invoke blocks until the UI thread has applied the text.
                if (form.InvokeRequired)
                    form.Invoke((MethodInvoker)delegate { status.Text = text; });
                else status.Text = text;
            } catch { }
        }

        public void Close() {
            try {
                if (form == null || form.IsDisposed) return;
                // Closing the form on its own thread ends Application.Run, which lets the splash
                // thread finish.
                form.Invoke((MethodInvoker)delegate { form.Close(); });
            } catch { }
        }
    }
}
