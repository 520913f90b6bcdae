/*
 * Turns on visual styles, then runs MainForm's message loop on the STA main thread until the form
 * closes.
 */
using System;
using System.Windows.Forms;

namespace NS_TorlalorValTool
{
   static class Program
   {
      [STAThread]
      static void Main()
      {
         Application.EnableVisualStyles();
         Application.Run(new MainForm());
      }
   }
}
