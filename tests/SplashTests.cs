/*
 * Tests drive the splash window and find it through Application.OpenForms by its title. One test
 * runs the program's entry point on a background thread with two arguments, polls the window every
 * 50 ms and records each change of status text. The others show a splash directly to check its
 * look, or call SetStatus and Close before Show and after Close. Reads of a shown form go through
 * Invoke.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace RealmTrader.Tests {
    // One class, so that xunit never runs two splashes side by side.
    public class SplashTests {
        private const string Title = "REALM // TRADER";

        private static Form Open() {
            // FirstOrDefault gives null when no splash is open, which the tests use to check that
            // a window has closed.
            return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == Title);
        }

        // Controls were added hint, status, mark, so they stand in that order.
        private static Label Status(Form form) { return (Label)form.Controls[1]; }
        private static Label Hint(Form form) { return (Label)form.Controls[0]; }

        [Fact]
        public void StartShowsEachArgumentThenCloses() {
            var main = new Thread(delegate() {
                // The string array is wrapped in an object array so Invoke passes it as Main's
                // single parameter rather than as two separate arguments.
                typeof(Splash).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "one", "two" } });
            });
            main.Start();
            var seen = new List<string>();
            Form form = null;
            while (main.IsAlive) {
                try {
                    // The form is looked up until it appears and then kept, so later reads and the
                    // final IsDisposed check use the same instance.
                    form = form ?? Open();
                    if (form != null) {
                        // Read on the splash's own thread, as Windows Forms wants.
                        string text = (string)form.Invoke((Func<string>)(() => Status(form).Text));
                        // Only changes are kept, so "one", polled about twenty times during its
                        // second, is recorded once.
                        if (seen.Count == 0 || seen[seen.Count - 1] != text) seen.Add(text);
                    }
                } catch (ObjectDisposedException) {
                } catch (InvalidOperationException) {
                }
                // The exceptions caught above come from the window closing between lookup and
                // Invoke; the loop just polls again.
                Thread.Sleep(50);
            }
            // "Starting..." may or may not be caught before the first SetStatus, depending on
            // timing, so it is filtered out.
            Assert.Equal(new[] { "one", "two" }, seen.Where(t => t != "Starting...").ToArray());
            Assert.True(form.IsDisposed);
            Assert.Null(Open());
        }

        [Fact]
        public void ShowOpensTheBrandedWindow() {
            var splash = new Splash();
            Icon icon = SystemIcons.Application;
            splash.Show(icon);
            Form form = Open();
            try {
                Assert.NotNull(form);
                form.Invoke((MethodInvoker)delegate {
                    Assert.Equal(FormBorderStyle.None, form.FormBorderStyle);
                    Assert.Equal(new Size(420, 220), form.Size);
                    Assert.Same(icon, form.Icon);
                    Assert.Equal("Starting...", Status(form).Text);
                    Assert.True(Status(form).Top < Hint(form).Top);
                    Control mark = form.Controls[2];
                    using (var bmp = new Bitmap(mark.Width, mark.Height)) {
                        mark.DrawToBitmap(bmp, new Rectangle(Point.Empty, mark.Size));
                        var white = new List<int>();
                        var blue = new List<int>();
                        for (int x = 0; x < bmp.Width; x++)
                            for (int y = 0; y < bmp.Height; y++) {
                                // The mask drops alpha so only the RGB value is compared.
                                int rgb = bmp.GetPixel(x, y).ToArgb() & 0xffffff;
                                if (rgb == 0xe6edf3) white.Add(x);
                                if (rgb == 0x38bdf8) blue.Add(x);
                            }
                        Assert.NotEmpty(blue);
                        // The blue pixels must lie between white ones; white at x 10 to 80 and
                        // blue at 30 to 50 passes.
                        Assert.True(white.Min() < blue.Min() && blue.Max() < white.Max());
                    }
                });
            } finally {
                splash.Close();
            }

            // A second splash checks that Show also works with a null icon.
            var plain = new Splash();
            plain.Show(null);
            Assert.NotNull(Open());
            plain.Close();
        }

        [Fact]
        public void SetStatusAndCloseDoNothingWithoutAWindow() {
            var splash = new Splash();
            splash.SetStatus("early");
            splash.Close();
            Assert.Null(Open());

            splash.Show(null);
            Form form = Open();
            splash.Close();
            Assert.True(form.IsDisposed);
            Assert.Null(Open());
            // Once closed, SetStatus and a second Close must neither throw nor reopen a window.
            splash.SetStatus("late");
            splash.Close();
            Assert.Null(Open());
        }
    }
}
