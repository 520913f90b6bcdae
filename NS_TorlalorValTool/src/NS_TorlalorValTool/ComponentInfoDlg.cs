/*
 * Builds a fixed-size dialog in code. Its list view has an empty-headed caption column, one column
 * for the engine and one for the brakes, and three rows: component, make and model. The
 * constructor reads both info objects once, and either one may be null. A null object or a null
 * field shows the N/A text, which AddRow puts in. Close is the accept button and sets
 * DialogResult.OK, so Enter or a click ends a ShowDialog call with OK.
 */
using System.Drawing;
using System.Windows.Forms;
using NS_TorlalorValTool.Resources;

namespace NS_TorlalorValTool
{
   /// <summary>
   /// Shows the engine's and the brakes' identification (J1708 PID 243); N/A where none came.
   /// </summary>
   public class ComponentInfoDlg : Form
   {
      private ListView lvComponents;
      private Button btnClose;

      public ComponentInfoDlg(ComponentInfo engineInfo, ComponentInfo brakesInfo)
      {
         this.lvComponents = new ListView();
         this.btnClose = new Button();

         this.lvComponents.View = View.Details;
         this.lvComponents.HeaderStyle = ColumnHeaderStyle.Nonclickable;
         this.lvComponents.Location = new Point(12, 12);
         this.lvComponents.Size = new Size(520, 90);
         this.lvComponents.Name = "lvComponents";
         this.lvComponents.Columns.Add(string.Empty, 100);
         this.lvComponents.Columns.Add(Strings.APP_ENGINE, 205);
         this.lvComponents.Columns.Add(Strings.APP_BRAKES, 205);
         // A null info object becomes a null cell value here, so a missing engine still leaves the
         // brakes column filled, and the other way round.
         AddRow(Strings.APP_COMPONENT, engineInfo == null ? null : engineInfo.ComponentName, brakesInfo == null ? null : brakesInfo.ComponentName);
         AddRow(Strings.APP_MAKE, engineInfo == null ? null : engineInfo.Make, brakesInfo == null ? null : brakesInfo.Make);
         AddRow(Strings.APP_MODEL, engineInfo == null ? null : engineInfo.Model, brakesInfo == null ? null : brakesInfo.Model);

         this.btnClose.Text = Strings.APP_CLOSE;
         this.btnClose.Location = new Point(457, 110);
         this.btnClose.DialogResult = DialogResult.OK;

         this.Text = "Component Info";
         this.ClientSize = new Size(544, 145);
         this.FormBorderStyle = FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.StartPosition = FormStartPosition.CenterParent;
         this.AcceptButton = this.btnClose;
         this.Controls.Add(this.lvComponents);
         this.Controls.Add(this.btnClose);
      }

      private void AddRow(string caption, string engine, string brakes)
      {
         // Cells go in column order: caption, engine, brakes. The ?? operator turns only null into
         // N/A, so an empty string shows as an empty cell.
         this.lvComponents.Items.Add(new ListViewItem(new string[] { caption, engine ?? Strings.APP_NA, brakes ?? Strings.APP_NA }));
      }
   }
}
