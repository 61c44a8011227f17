/*
 * Starts the program with the chat form as its main window.
 */
using System;
using System.Windows.Forms;

namespace Valnerel
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new FacebookIM());
        }
    }
}
