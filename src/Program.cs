using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace RealmTrader {
    internal static class Program {
        static void Main(string[] args) {
            Splash splash = new Splash();
            splash.Show(Icon.ExtractAssociatedIcon(Application.ExecutablePath));
            foreach (string line in args) {
                splash.SetStatus(line);
                // Holds each line for about a second so that it can be read.
                Thread.Sleep(1000);
            }
            splash.Close();
        }
    }
}
