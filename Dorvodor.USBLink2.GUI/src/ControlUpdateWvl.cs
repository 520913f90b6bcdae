/*
 * Shows the firmware version found in a bundled update package next to the adapter's installed
 * version, and sends that package to the adapter when the user asks. On load, GetUpdateFileVersion
 * reads the package's header and name field to fill labelNewVersion and to decide whether the
 * flash button is enabled. A Yes on the confirmation prompt starts a BackgroundWorker whose DoWork
 * runs TransferUpdateFile with the current usblink2Info. That method connects, opens a config
 * session, streams the file, then ends the session and disconnects. Transfer progress comes back
 * to the UI thread as TaskStatusChanged events, and completion re-enables the button and posts the
 * final status.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Dorvodor.USBLink2.Controls;
using Dorvodor.USBLink2.Hardware;

namespace Dorvodor.USBLink2.GUI
{
    /// <summary>
    /// User control for the firmware update page; its single worker is created in the constructor
    /// and reused for every update run.
    /// </summary>
    public class ControlUpdateWvl : Usblink2ControlBase
    {
        private const string UpdateDirectory = "Update";
        private const string UpdateFilename = "update.rpm";

        #region Constructors

        public ControlUpdateWvl()
        {
            InitializeComponent();

            // Create the thread object
            this.worker = new BackgroundWorker();
            // ReportProgress throws InvalidOperationException unless this is true, so
            // wvlClient_UpdateFileTransferred depends on this setting.
            worker.WorkerReportsProgress = true;
            // Handlers are attached once here; attaching them again anywhere else would run each
            // handler twice per update.
            worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
        }

        #endregion

        #region Event Handlers

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // OnLoad runs after InitializeComponent has applied the resources, so the label text
            // set below replaces the designer's text.
            Version updateVersion = ControlUpdateWvl.GetUpdateFileVersion();

            // Display the update file firmware version
            if (updateVersion == null)
            {
                // There is no readable package, or its name gives no version, so flashing is
                // disabled and a transfer cannot start without a usable file.
                this.labelNewVersion.Text = Strings.NotAvailable;
                this.buttonFlashFirmware.Enabled = false;
            }
            else
            {
                this.labelNewVersion.Text = updateVersion.ToString();
                this.buttonFlashFirmware.Enabled = true;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns null when the Update directory or the file is missing, when the first four bytes
        /// differ from header, or when the name splits into fewer than three '-' parts. Any
        /// exception while reading or parsing is shown in a message box and also leaves null. The
        /// file is opened anew on each call and closed in finally.
        /// </summary>
        public static Version GetUpdateFileVersion()
        {
            Version version = null;

            string directory = Path.Combine(Application.StartupPath, UpdateDirectory);
            if (Directory.Exists(directory))
            {
                string pathFilename = Path.Combine(directory, UpdateFilename);
                if (File.Exists(pathFilename))
                {
                    bool validFile = true;
                    FileStream fileStream = null;

                    try
                    {
                        fileStream = File.OpenRead(pathFilename);

                        Byte[] buffer = new Byte[1024];

                        // Check for the RPM header before trying to make sense of the data
                        byte[] header = { 0xED, 0xAB, 0xEE, 0xDB };
                        // Ten bytes are read but only the first four are compared; the other six
                        // are skipped so the next read starts at offset 10. A file shorter than
                        // four bytes leaves zeros in the fresh buffer, so the comparison fails.
                        int bytesToRead = 10;
                        int bytesRead = fileStream.Read(buffer, 0, bytesToRead);
                        for (int i = 0; i < 4; i++)
                        {
                            if (buffer[i] != header[i])
                            {
                                validFile = false;
                                break;
                            }
                        }

                        // If it's a valid RPM, calculate the firmware version
                        if (validFile)
                        {
                            // Read in the name of the RPM, to determine the firmware version
                            bytesToRead = 66;
                            // The 66-byte name field follows directly; if the file ends early,
                            // fewer bytes are accepted because only bytesRead bytes are decoded.
                            bytesRead = fileStream.Read(buffer, 0, bytesToRead);

                            // Convert the ASCII array to a string
                            string name = System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead).Trim('\0');
                            // NUL padding is trimmed from both ends before splitting. The last two
                            // '-' parts are joined as the version: the name "fw-2-15" gives parts
                            // fw, 2 and 15, and so Version 2.15. A non-numeric part makes the
                            // Version constructor throw, and the catch below reports it.
                            string[] parts = name.Split('-');
                            if (parts.Length >= 3)
                            {
                                version = new Version(parts[parts.Length - 2] + "." + parts[parts.Length - 1]);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Open, read and parse errors all end here, and version stays null in each
                        // case.
                        MessageBox.Show(ex.Message, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    finally
                    {
                        if (fileStream != null)
                        {
                            fileStream.Close();
                        }
                    }
                }
            }

            return version;
        }

        /// <summary>
        /// Runs on the worker thread from worker_DoWork. Each failing step (missing directory,
        /// missing file, no connection, session refused, access below ConfigurationFullAccess,
        /// transfer exception) shows its own message box and leaves the result false. The result is
        /// true only when TransferFile itself returns true.
        /// </summary>
        private Boolean TransferUpdateFile(USBLink2Info wvlInfo)
        {
            if (wvlInfo == null)
            {
                throw new ArgumentNullException("usblink2Info");
            }

            Boolean transferSuccessful = false;

            string updateDirectory = Path.Combine(Application.StartupPath, UpdateDirectory);
            if (Directory.Exists(updateDirectory))
            {
                string pathFilename = Path.Combine(updateDirectory, UpdateFilename);
                if (File.Exists(pathFilename))
                {
                    // Connect to the WVL
                    USBLink2Client wvlClient = new USBLink2Client(wvlInfo);
                    // The handler is attached before Connect, so every progress event raised
                    // during TransferFile reaches worker.ReportProgress.
                    wvlClient.FileTransferred += new FileTransferredEventHandler(wvlClient_UpdateFileTransferred);
                    wvlClient.Connect();
                    if (wvlClient.Connected)
                    {
                        // Start a config session
                        WvlServerMode serverMode = WvlServerMode.Error;
                        // serverMode starts as Error, so only a mode written by StartConfigSession
                        // can allow the transfer. When the session starts, EndConfigSession is
                        // reached whether or not the transfer ran, and Disconnect is reached after
                        // every successful Connect.
                        Boolean configSessionStarted = wvlClient.StartConfigSession(ref serverMode);
                        if (configSessionStarted)
                        {
                            // If we are able to transfer, do so. Otherwise, show a warning.
                            if (serverMode == WvlServerMode.ConfigurationFullAccess)
                            {
                                // Copy the update file to the WVL
                                FileStream updateFile = null;
                                try
                                {
                                    updateFile = File.OpenRead(pathFilename);
                                    // The package is sent as an update under its own file name, and
                                    // only in ConfigurationFullAccess mode.
                                    transferSuccessful = wvlClient.TransferFile(updateFile, WvlTransferFileType.Update, UpdateFilename);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message, Strings.WvlUpdateCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                finally
                                {
                                    if (updateFile != null)
                                    {
                                        updateFile.Close();
                                    }
                                }
                            }
                            else
                            {
                                MessageBox.Show(Strings.WvlUpdateFullAccessDenied, Strings.WvlUpdateCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }

                            // End the config session
                            wvlClient.EndConfigSession();
                        }
                        else
                        {
                            MessageBox.Show(string.Format(Strings.WvlUpdateConfigSessionDenied, Strings.Inline7), Strings.WvlUpdateCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }

                        // Disconnect
                        wvlClient.Disconnect();
                    }
                    else
                    {
                        MessageBox.Show(Strings.WvlUpdateCouldNotConnect, Strings.WvlUpdateCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    MessageBox.Show(Strings.WvlUpdateFileDoesNotExist, Strings.WvlUpdateCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                MessageBox.Show(Strings.WvlUpdateDirectoryDoesNotExist, Strings.WvlUpdateCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return transferSuccessful;
        }

        /// <summary>
        /// Reports Running at 0% before the worker starts, so the status shows activity while the
        /// connection is still being set up. The usblink2Info value at click time is passed as the
        /// worker argument and read back as e.Argument in worker_DoWork.
        /// </summary>
        private void BeginFirmwareUpdate()
        {
            OnTaskStatusChanged(new TaskStatusChangedEventArgs(Strings.TransferringFirmwareUpdate, 0, TaskStatus.Running));

            // The button stays disabled until the transfer completes, so a second click cannot
            // start the busy worker again.
            this.buttonFlashFirmware.Enabled = false;
            this.worker.RunWorkerAsync(usblink2Info);
        }

        /// <summary>
        /// Called from the Usblink2Info setter. The label is left empty when there is no adapter or
        /// when its firmware version is unknown.
        /// </summary>
        private void UpdateDisplay()
        {
            if ((usblink2Info != null) && (usblink2Info.FirmwareVersion != null))
            {
                labelCurrentVersion.Text = usblink2Info.FirmwareVersion.ToString();
            }
            else
            {
                labelCurrentVersion.Text = String.Empty;
            }
        }
        #endregion

        #region Event Handlers

        private void buttonFlashFirmware_Click(object sender, EventArgs e)
        {
            // The prompt shows the adapter name, the installed version and the text of
            // labelNewVersion. Only Yes starts the update, and only for an adapter.
            if (usblink2Info == null)
            {
                return;
            }
            string message = string.Format(Strings.UpdateFirmwareMessage, usblink2Info.Name, usblink2Info.FirmwareVersion, this.labelNewVersion.Text);
            DialogResult result = MessageBox.Show(message, Strings.UpdateFirmwareCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                BeginFirmwareUpdate();
            }
        }

        /// <summary>
        /// The boolean result is read back in worker_RunWorkerCompleted. An exception from
        /// TransferUpdateFile, such as the ArgumentNullException for a null argument, arrives there
        /// in e.Error instead.
        /// </summary>
        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            USBLink2Info wvlInfo = (USBLink2Info)e.Argument;
            Boolean successful = TransferUpdateFile(wvlInfo);
            e.Result = successful;
        }

        /// <summary>
        /// BackgroundWorker raises this on the thread that called RunWorkerAsync, so
        /// TaskStatusChanged listeners run on the UI thread. At 100% all bytes are sent, and the
        /// status switches to the installing text with -1 as its progress. Below 100 the percentage
        /// is passed through.
        /// </summary>
        void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            TaskStatusChangedEventArgs statusArgs;

            if (e.ProgressPercentage == 100)
            {
                statusArgs = new TaskStatusChangedEventArgs(Strings.InstallingFirmwareUpdate, -1, TaskStatus.Running);
            }
            else
            {
                statusArgs = new TaskStatusChangedEventArgs(Strings.TransferringFirmwareUpdate, e.ProgressPercentage, TaskStatus.Running);
            }

            OnTaskStatusChanged(statusArgs);
        }

        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On failure only the status changes, because TransferUpdateFile has already shown the
            // reason. A transfer that threw has no result and counts as failed.
            this.buttonFlashFirmware.Enabled = true;
            Boolean successful = (e.Error == null) && (Boolean)e.Result;
            if (successful == true)
            {
                // The status is cleared to Idle before the modal box opens, so it no longer shows
                // the transfer while the user reads the message.
                OnTaskStatusChanged(new TaskStatusChangedEventArgs(String.Empty, 100, TaskStatus.Idle));

                MessageBox.Show(
                    Strings.WvlUpdateSuccessMessage,
                    Strings.WvlUpdateCaption,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            else
            {
                OnTaskStatusChanged(new TaskStatusChangedEventArgs(String.Empty, 100, TaskStatus.Failed));
            }
        }

        /// <summary>
        /// The ratio is truncated: 1023 of 2048 bytes gives 49.95, which is reported as 49.
        /// </summary>
        private void wvlClient_UpdateFileTransferred(object sender, FileTransferredEventArgs e)
        {
            int percentComplete = (int)(((double)e.BytesTransferred / (double)e.FileLength) * 100);
            worker.ReportProgress(percentComplete);
        }
        #endregion
        #region Properties

        /// <summary>
        /// Setting the adapter refreshes labelCurrentVersion at once; the getter only returns the
        /// base value.
        /// </summary>
        public override USBLink2Info Usblink2Info
        {
            get
            {
                return base.Usblink2Info;
            }
            set
            {
                base.Usblink2Info = value;
                UpdateDisplay();
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// One worker per control, so a second transfer cannot run on this control while one is
        /// busy.
        /// </summary>
        private BackgroundWorker worker;
        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button buttonFlashFirmware;
        private System.Windows.Forms.Label labelNewVersion;
        private System.Windows.Forms.Label labelCurrentVersion;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout code. Text, positions and sizes come from the control's resources by the
        /// keys given here, so renaming a control requires matching resource keys.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlUpdateWvl));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelNewVersion = new System.Windows.Forms.Label();
            this.labelCurrentVersion = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonFlashFirmware = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.labelNewVersion);
            this.groupBox1.Controls.Add(this.labelCurrentVersion);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // labelNewVersion
            // 
            resources.ApplyResources(this.labelNewVersion, "labelNewVersion");
            this.labelNewVersion.Name = "labelNewVersion";
            // 
            // labelCurrentVersion
            // 
            resources.ApplyResources(this.labelCurrentVersion, "labelCurrentVersion");
            this.labelCurrentVersion.Name = "labelCurrentVersion";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // buttonFlashFirmware
            // 
            resources.ApplyResources(this.buttonFlashFirmware, "buttonFlashFirmware");
            this.buttonFlashFirmware.Name = "buttonFlashFirmware";
            this.buttonFlashFirmware.UseVisualStyleBackColor = true;
            this.buttonFlashFirmware.Click += new System.EventHandler(this.buttonFlashFirmware_Click);
            // 
            // ControlUpdateWvl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.buttonFlashFirmware);
            this.Controls.Add(this.groupBox1);
            this.Name = "ControlUpdateWvl";
            resources.ApplyResources(this, "$this");
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
