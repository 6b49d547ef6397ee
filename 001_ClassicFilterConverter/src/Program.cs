/*
 * Runs MainForm's message loop on the main thread, which is marked single-threaded apartment.
 */
using System;
using System.Windows.Forms;

namespace ClassicFilterConverter
{
    public static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
