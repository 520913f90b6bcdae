/*
 * Lets the user keep or change the path a bus log is saved to. The text box starts with the path
 * passed in, and Browse can replace it through a save-file dialog. Save copies the trimmed text
 * into LogFile and closes the dialog with OK. Cancel closes with Cancel and leaves LogFile at the
 * starting path, as Save also does when the box is blank. The caller reads LogFile after the
 * dialog has closed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NS_TorlalorValTool.Resources;

namespace NS_TorlalorValTool
{
   /// <summary>
   /// Asks for the name a finished bus log is kept under. LogFile is the name given when saved,
   /// else the one the dialog was opened with.
   /// </summary>
   public class SaveLogDlg : Form
   {
      private TextBox txtLogFile;
      private Button btnBrowse;
      private Button btnSave;
      private Button btnCancel;
      /// <summary>
      /// Holds the result path. It starts as the constructor argument and changes only in
      /// btnSave_Click.
      /// </summary>
      private string m_strLogFile;

      public SaveLogDlg(string logFile)
      {
         m_strLogFile = logFile;

         this.txtLogFile = new TextBox();
         this.btnBrowse = new Button();
         this.btnSave = new Button();
         this.btnCancel = new Button();

         this.txtLogFile.Name = "txtLogFile";
         this.txtLogFile.Location = new Point(12, 14);
         this.txtLogFile.Size = new Size(380, 20);
         this.txtLogFile.Text = logFile;

         this.btnBrowse.Text = Strings.APP_BROWSE;
         this.btnBrowse.Location = new Point(398, 12);
         this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);

         this.btnSave.Name = "btnSave";
         this.btnSave.Text = Strings.APP_SAVE;
         this.btnSave.Location = new Point(317, 46);
         this.btnSave.Click += new EventHandler(this.btnSave_Click);

         this.btnCancel.Text = Strings.APP_CANCEL;
         this.btnCancel.Location = new Point(398, 46);
         this.btnCancel.DialogResult = DialogResult.Cancel;

         this.Text = Strings.APP_SAVE_BUS_LOG;
         this.ClientSize = new Size(485, 81);
         this.FormBorderStyle = FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.StartPosition = FormStartPosition.CenterParent;
         this.AcceptButton = this.btnSave;
         this.CancelButton = this.btnCancel;
         this.Controls.Add(this.txtLogFile);
         this.Controls.Add(this.btnBrowse);
         this.Controls.Add(this.btnSave);
         this.Controls.Add(this.btnCancel);
      }

      public string LogFile
      {
         get { return m_strLogFile; }
      }

      private void btnBrowse_Click(object sender, EventArgs e)
      {
         using (SaveFileDialog dlg = new SaveFileDialog())
         {
            // The folder and the file name come from the current text, so the file dialog opens
            // where a typed path points. The default extension comes from the stored path instead.
            dlg.InitialDirectory = Path.GetDirectoryName(this.txtLogFile.Text);
            dlg.FileName = Path.GetFileName(this.txtLogFile.Text);
            dlg.DefaultExt = Path.GetExtension(m_strLogFile);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
               this.txtLogFile.Text = dlg.FileName;
            }
         }
      }

      private void btnSave_Click(object sender, EventArgs e)
      {
         // A blank or whitespace-only box keeps the previous path, yet the dialog still returns
         // OK. For example, "   " leaves LogFile as it was passed in.
         if (this.txtLogFile.Text.Trim().Length > 0)
         {
            m_strLogFile = this.txtLogFile.Text.Trim();
         }
         // Save has no DialogResult of its own, so the dialog closes here, only after the path has
         // been stored.
         this.DialogResult = DialogResult.OK;
      }
   }
}
