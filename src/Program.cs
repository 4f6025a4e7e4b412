using System;
using System.Windows.Forms;

namespace Water_Converter {
    static class Program {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main() {
            Application.EnableVisualStyles();
            // Must run before the first window is created.
            Application.SetCompatibleTextRenderingDefault(false);
            // Blocks until Form1 closes.
            Application.Run(new Form1());
        }
    }
}
