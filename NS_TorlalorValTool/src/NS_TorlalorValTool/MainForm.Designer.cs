namespace NS_TorlalorValTool
{
   partial class MainForm
   {
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      private System.Windows.Forms.ListBox lbLogWindow;
      private System.Windows.Forms.Label lblVersionDrivers;
      private System.Windows.Forms.Label lblDriverVersion;
      private System.Windows.Forms.Label lblConnectionStatus;
      private System.Windows.Forms.Label m_stSnifferLabel;
      private System.Windows.Forms.PictureBox ConnectionLED;
      private System.Windows.Forms.Label label3;
      private System.Windows.Forms.Label label2;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.Button btnTest;
      private System.Windows.Forms.Button btnSettings;
      private System.Windows.Forms.Button btnComponentInfo;
      private System.Windows.Forms.Button btnClose;
      private System.Windows.Forms.ListBox lbSnifferWindow;
      private System.Windows.Forms.ComboBox lbDevices;
      private System.Windows.Forms.ComboBox lbProtocols;
      private System.Windows.Forms.ComboBox m_lbDrivers;
      private System.Windows.Forms.Label label4;
      private System.Windows.Forms.ListBox lbVehInfo;
      private System.Windows.Forms.Label label5;
      private System.Windows.Forms.Button btnRecord;
      private System.Windows.Forms.Button btnStop;
      private System.Windows.Forms.Button button1;
      private System.Windows.Forms.Label lblRecordingTime;
      private System.Windows.Forms.Timer recordingTimer;
      private System.Windows.Forms.Label label6;
      private System.Windows.Forms.Label label7;
      private System.Windows.Forms.Label lblFirmwareVersion;
      private System.Windows.Forms.Label lblCableID;
      private System.Windows.Forms.Label lblBaud;
      private System.Windows.Forms.Button btnCanBusStats;

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Windows Form Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
         this.lbLogWindow = new System.Windows.Forms.ListBox();
         this.lblVersionDrivers = new System.Windows.Forms.Label();
         this.lblDriverVersion = new System.Windows.Forms.Label();
         this.lblConnectionStatus = new System.Windows.Forms.Label();
         this.m_stSnifferLabel = new System.Windows.Forms.Label();
         this.ConnectionLED = new System.Windows.Forms.PictureBox();
         this.label3 = new System.Windows.Forms.Label();
         this.label2 = new System.Windows.Forms.Label();
         this.label1 = new System.Windows.Forms.Label();
         this.btnTest = new System.Windows.Forms.Button();
         this.btnSettings = new System.Windows.Forms.Button();
         this.btnComponentInfo = new System.Windows.Forms.Button();
         this.btnClose = new System.Windows.Forms.Button();
         this.lbSnifferWindow = new System.Windows.Forms.ListBox();
         this.lbDevices = new System.Windows.Forms.ComboBox();
         this.lbProtocols = new System.Windows.Forms.ComboBox();
         this.m_lbDrivers = new System.Windows.Forms.ComboBox();
         this.label4 = new System.Windows.Forms.Label();
         this.lbVehInfo = new System.Windows.Forms.ListBox();
         this.label5 = new System.Windows.Forms.Label();
         this.btnRecord = new System.Windows.Forms.Button();
         this.btnStop = new System.Windows.Forms.Button();
         this.button1 = new System.Windows.Forms.Button();
         this.lblRecordingTime = new System.Windows.Forms.Label();
         this.recordingTimer = new System.Windows.Forms.Timer(this.components);
         this.label6 = new System.Windows.Forms.Label();
         this.label7 = new System.Windows.Forms.Label();
         this.lblFirmwareVersion = new System.Windows.Forms.Label();
         this.lblCableID = new System.Windows.Forms.Label();
         this.lblBaud = new System.Windows.Forms.Label();
         this.btnCanBusStats = new System.Windows.Forms.Button();
         ((System.ComponentModel.ISupportInitialize)(this.ConnectionLED)).BeginInit();
         this.SuspendLayout();
         // 
         // lbLogWindow
         // 
         this.lbLogWindow.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         resources.ApplyResources(this.lbLogWindow, "lbLogWindow");
         this.lbLogWindow.ForeColor = System.Drawing.SystemColors.ControlText;
         this.lbLogWindow.Name = "lbLogWindow";
         this.lbLogWindow.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
         this.lbLogWindow.TabStop = false;
         // 
         // lblVersionDrivers
         // 
         resources.ApplyResources(this.lblVersionDrivers, "lblVersionDrivers");
         this.lblVersionDrivers.ForeColor = System.Drawing.SystemColors.ControlText;
         this.lblVersionDrivers.Name = "lblVersionDrivers";
         // 
         // lblDriverVersion
         // 
         resources.ApplyResources(this.lblDriverVersion, "lblDriverVersion");
         this.lblDriverVersion.ForeColor = System.Drawing.SystemColors.ControlText;
         this.lblDriverVersion.Name = "lblDriverVersion";
         // 
         // lblConnectionStatus
         // 
         resources.ApplyResources(this.lblConnectionStatus, "lblConnectionStatus");
         this.lblConnectionStatus.ForeColor = System.Drawing.SystemColors.ControlText;
         this.lblConnectionStatus.Name = "lblConnectionStatus";
         // 
         // m_stSnifferLabel
         // 
         resources.ApplyResources(this.m_stSnifferLabel, "m_stSnifferLabel");
         this.m_stSnifferLabel.ForeColor = System.Drawing.SystemColors.ControlText;
         this.m_stSnifferLabel.Name = "m_stSnifferLabel";
         // 
         // ConnectionLED
         // 
         resources.ApplyResources(this.ConnectionLED, "ConnectionLED");
         this.ConnectionLED.Name = "ConnectionLED";
         this.ConnectionLED.TabStop = false;
         // 
         // label3
         // 
         this.label3.ForeColor = System.Drawing.SystemColors.ControlText;
         resources.ApplyResources(this.label3, "label3");
         this.label3.Name = "label3";
         // 
         // label2
         // 
         this.label2.ForeColor = System.Drawing.SystemColors.ControlText;
         resources.ApplyResources(this.label2, "label2");
         this.label2.Name = "label2";
         // 
         // label1
         // 
         resources.ApplyResources(this.label1, "label1");
         this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
         this.label1.Name = "label1";
         // 
         // btnTest
         // 
         resources.ApplyResources(this.btnTest, "btnTest");
         this.btnTest.Name = "btnTest";
         this.btnTest.UseVisualStyleBackColor = true;
         this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
         // 
         // btnSettings
         // 
         resources.ApplyResources(this.btnSettings, "btnSettings");
         this.btnSettings.Name = "btnSettings";
         this.btnSettings.UseVisualStyleBackColor = true;
         this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
         // 
         // btnComponentInfo
         // 
         resources.ApplyResources(this.btnComponentInfo, "btnComponentInfo");
         this.btnComponentInfo.Name = "btnComponentInfo";
         this.btnComponentInfo.UseVisualStyleBackColor = true;
         this.btnComponentInfo.Click += new System.EventHandler(this.btnComponentInfo_Click);
         // 
         // btnClose
         // 
         resources.ApplyResources(this.btnClose, "btnClose");
         this.btnClose.Name = "btnClose";
         this.btnClose.UseVisualStyleBackColor = true;
         this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
         // 
         // lbSnifferWindow
         // 
         this.lbSnifferWindow.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         resources.ApplyResources(this.lbSnifferWindow, "lbSnifferWindow");
         this.lbSnifferWindow.ForeColor = System.Drawing.SystemColors.ControlText;
         this.lbSnifferWindow.Name = "lbSnifferWindow";
         this.lbSnifferWindow.SelectionMode = System.Windows.Forms.SelectionMode.None;
         this.lbSnifferWindow.TabStop = false;
         // 
         // lbDevices
         // 
         this.lbDevices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.lbDevices.FormattingEnabled = true;
         resources.ApplyResources(this.lbDevices, "lbDevices");
         this.lbDevices.Name = "lbDevices";
         this.lbDevices.SelectedIndexChanged += new System.EventHandler(this.lbDevices_SelectedIndexChanged);
         // 
         // lbProtocols
         // 
         this.lbProtocols.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.lbProtocols.FormattingEnabled = true;
         resources.ApplyResources(this.lbProtocols, "lbProtocols");
         this.lbProtocols.Name = "lbProtocols";
         this.lbProtocols.SelectedIndexChanged += new System.EventHandler(this.OnProtocolChange);
         // 
         // m_lbDrivers
         // 
         this.m_lbDrivers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.m_lbDrivers.FormattingEnabled = true;
         resources.ApplyResources(this.m_lbDrivers, "m_lbDrivers");
         this.m_lbDrivers.Name = "m_lbDrivers";
         this.m_lbDrivers.SelectedIndexChanged += new System.EventHandler(this.m_lbDrivers_SelectedIndexChanged);
         // 
         // label4
         // 
         this.label4.ForeColor = System.Drawing.SystemColors.ControlText;
         resources.ApplyResources(this.label4, "label4");
         this.label4.Name = "label4";
         // 
         // lbVehInfo
         // 
         this.lbVehInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         resources.ApplyResources(this.lbVehInfo, "lbVehInfo");
         this.lbVehInfo.ForeColor = System.Drawing.SystemColors.ControlText;
         this.lbVehInfo.MultiColumn = true;
         this.lbVehInfo.Name = "lbVehInfo";
         this.lbVehInfo.SelectionMode = System.Windows.Forms.SelectionMode.None;
         this.lbVehInfo.TabStop = false;
         // 
         // label5
         // 
         resources.ApplyResources(this.label5, "label5");
         this.label5.ForeColor = System.Drawing.SystemColors.ControlText;
         this.label5.Name = "label5";
         // 
         // btnRecord
         // 
         resources.ApplyResources(this.btnRecord, "btnRecord");
         this.btnRecord.ForeColor = System.Drawing.SystemColors.ControlText;
         this.btnRecord.Name = "btnRecord";
         this.btnRecord.Click += new System.EventHandler(this.m_btnRecord_Click);
         // 
         // btnStop
         // 
         this.btnStop.ForeColor = System.Drawing.SystemColors.ControlText;
         resources.ApplyResources(this.btnStop, "btnStop");
         this.btnStop.Name = "btnStop";
         this.btnStop.Click += new System.EventHandler(this.m_btnStop_Click);
         // 
         // button1
         // 
         resources.ApplyResources(this.button1, "button1");
         this.button1.Name = "button1";
         this.button1.TabStop = false;
         this.button1.UseVisualStyleBackColor = true;
         this.button1.Click += new System.EventHandler(this.button1_Click);
         // 
         // lblRecordingTime
         // 
         resources.ApplyResources(this.lblRecordingTime, "lblRecordingTime");
         this.lblRecordingTime.BackColor = System.Drawing.Color.Black;
         this.lblRecordingTime.ForeColor = System.Drawing.Color.Lime;
         this.lblRecordingTime.Name = "lblRecordingTime";
         // 
         // recordingTimer
         // 
         this.recordingTimer.Interval = 1000;
         this.recordingTimer.Tick += new System.EventHandler(this.UpdateRecordingTime);
         // 
         // label6
         // 
         this.label6.ForeColor = System.Drawing.SystemColors.ControlText;
         resources.ApplyResources(this.label6, "label6");
         this.label6.Name = "label6";
         // 
         // label7
         // 
         this.label7.ForeColor = System.Drawing.SystemColors.ControlText;
         resources.ApplyResources(this.label7, "label7");
         this.label7.Name = "label7";
         // 
         // lblFirmwareVersion
         // 
         this.lblFirmwareVersion.ForeColor = System.Drawing.SystemColors.ControlText;
         resources.ApplyResources(this.lblFirmwareVersion, "lblFirmwareVersion");
         this.lblFirmwareVersion.Name = "lblFirmwareVersion";
         // 
         // lblCableID
         // 
         this.lblCableID.ForeColor = System.Drawing.SystemColors.ControlText;
         resources.ApplyResources(this.lblCableID, "lblCableID");
         this.lblCableID.Name = "lblCableID";
         // 
         // lblBaud
         // 
         resources.ApplyResources(this.lblBaud, "lblBaud");
         this.lblBaud.ForeColor = System.Drawing.SystemColors.ControlText;
         this.lblBaud.Name = "lblBaud";
         // 
         // btnCanBusStats
         // 
         resources.ApplyResources(this.btnCanBusStats, "btnCanBusStats");
         this.btnCanBusStats.Name = "btnCanBusStats";
         this.btnCanBusStats.UseVisualStyleBackColor = true;
         this.btnCanBusStats.Click += new System.EventHandler(this.btnCanBusStats_Click);
         // 
         // MainForm
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.btnCanBusStats);
         this.Controls.Add(this.lblBaud);
         this.Controls.Add(this.lblCableID);
         this.Controls.Add(this.lblFirmwareVersion);
         this.Controls.Add(this.label7);
         this.Controls.Add(this.label6);
         this.Controls.Add(this.lblRecordingTime);
         this.Controls.Add(this.button1);
         this.Controls.Add(this.btnStop);
         this.Controls.Add(this.btnRecord);
         this.Controls.Add(this.label5);
         this.Controls.Add(this.lbVehInfo);
         this.Controls.Add(this.label4);
         this.Controls.Add(this.m_lbDrivers);
         this.Controls.Add(this.lbProtocols);
         this.Controls.Add(this.lbDevices);
         this.Controls.Add(this.lbSnifferWindow);
         this.Controls.Add(this.btnClose);
         this.Controls.Add(this.btnComponentInfo);
         this.Controls.Add(this.btnSettings);
         this.Controls.Add(this.btnTest);
         this.Controls.Add(this.lbLogWindow);
         this.Controls.Add(this.lblVersionDrivers);
         this.Controls.Add(this.lblDriverVersion);
         this.Controls.Add(this.lblConnectionStatus);
         this.Controls.Add(this.m_stSnifferLabel);
         this.Controls.Add(this.ConnectionLED);
         this.Controls.Add(this.label3);
         this.Controls.Add(this.label2);
         this.Controls.Add(this.label1);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.Name = "MainForm";
         this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Disconnect);
         ((System.ComponentModel.ISupportInitialize)(this.ConnectionLED)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      #endregion
   }
}
