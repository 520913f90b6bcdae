namespace NS_TorlalorValTool
{
    partial class CanBusStats
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CanBusStats));
            this.btnClearBusStats = new System.Windows.Forms.Button();
            this.dgvBusStats = new System.Windows.Forms.DataGridView();
            this.extendedStatsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.statisticDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.currentDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.minDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.maxDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.averageDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvBusStats)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.extendedStatsBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClearBusStats
            // 
            resources.ApplyResources(this.btnClearBusStats, "btnClearBusStats");
            this.btnClearBusStats.Name = "btnClearBusStats";
            this.btnClearBusStats.UseVisualStyleBackColor = true;
            this.btnClearBusStats.Click += new System.EventHandler(this.btnClearBusStats_Click);
            // 
            // dgvBusStats
            // 
            resources.ApplyResources(this.dgvBusStats, "dgvBusStats");
            this.dgvBusStats.AllowUserToAddRows = false;
            this.dgvBusStats.AllowUserToDeleteRows = false;
            this.dgvBusStats.AllowUserToResizeColumns = false;
            this.dgvBusStats.AllowUserToResizeRows = false;
            this.dgvBusStats.AutoGenerateColumns = false;
            this.dgvBusStats.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvBusStats.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.statisticDataGridViewTextBoxColumn,
            this.currentDataGridViewTextBoxColumn,
            this.minDataGridViewTextBoxColumn,
            this.maxDataGridViewTextBoxColumn,
            this.averageDataGridViewTextBoxColumn});
            this.dgvBusStats.DataSource = this.extendedStatsBindingSource;
            this.dgvBusStats.Name = "dgvBusStats";
            this.dgvBusStats.ReadOnly = true;
            this.dgvBusStats.RowHeadersVisible = false;
            this.dgvBusStats.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
            // 
            // extendedStatsBindingSource
            // 
            this.extendedStatsBindingSource.DataSource = typeof(ExtendedStats);
            // 
            // statisticDataGridViewTextBoxColumn
            // 
            this.statisticDataGridViewTextBoxColumn.DataPropertyName = "Statistic";
            resources.ApplyResources(this.statisticDataGridViewTextBoxColumn, "statisticDataGridViewTextBoxColumn");
            this.statisticDataGridViewTextBoxColumn.Name = "statisticDataGridViewTextBoxColumn";
            this.statisticDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // currentDataGridViewTextBoxColumn
            // 
            this.currentDataGridViewTextBoxColumn.DataPropertyName = "Current";
            resources.ApplyResources(this.currentDataGridViewTextBoxColumn, "currentDataGridViewTextBoxColumn");
            this.currentDataGridViewTextBoxColumn.Name = "currentDataGridViewTextBoxColumn";
            this.currentDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // minDataGridViewTextBoxColumn
            // 
            this.minDataGridViewTextBoxColumn.DataPropertyName = "Min";
            resources.ApplyResources(this.minDataGridViewTextBoxColumn, "minDataGridViewTextBoxColumn");
            this.minDataGridViewTextBoxColumn.Name = "minDataGridViewTextBoxColumn";
            this.minDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // maxDataGridViewTextBoxColumn
            // 
            this.maxDataGridViewTextBoxColumn.DataPropertyName = "Max";
            resources.ApplyResources(this.maxDataGridViewTextBoxColumn, "maxDataGridViewTextBoxColumn");
            this.maxDataGridViewTextBoxColumn.Name = "maxDataGridViewTextBoxColumn";
            this.maxDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // averageDataGridViewTextBoxColumn
            // 
            this.averageDataGridViewTextBoxColumn.DataPropertyName = "Average";
            resources.ApplyResources(this.averageDataGridViewTextBoxColumn, "averageDataGridViewTextBoxColumn");
            this.averageDataGridViewTextBoxColumn.Name = "averageDataGridViewTextBoxColumn";
            this.averageDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // CanBusStats
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvBusStats);
            this.Controls.Add(this.btnClearBusStats);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CanBusStats";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CanBusStats_FormClosing);
            this.Load += new System.EventHandler(this.CanBusStats_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvBusStats)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.extendedStatsBindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button btnClearBusStats;
        private System.Windows.Forms.BindingSource extendedStatsBindingSource;
        private System.Windows.Forms.DataGridView dgvBusStats;
        private System.Windows.Forms.DataGridViewTextBoxColumn statisticDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn currentDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn minDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn maxDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn averageDataGridViewTextBoxColumn;
    }
}
