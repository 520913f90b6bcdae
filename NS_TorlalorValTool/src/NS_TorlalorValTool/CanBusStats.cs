/*
 * Shows a live table of CAN bus statistics read through the main form's RP1210 vendor connection.
 * A background thread is created only when connected to an RP1210B-or-later vendor. Once per
 * second it polls three SConfig lists (non-clearable, clearable and additional clearable) with
 * GetBusStats. It then marshals to the UI thread, where the raw values are converted into the
 * ExtendedStats rows bound to the grid and the error rows are colored. Load binds the rows and
 * sizes the grid before starting the thread, and FormClosing aborts and joins it. The clear
 * button, or a disconnect seen by the thread, clears the clearable counters on the device and
 * resets the matching rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using NS_TorlalorValTool.Resources;

using NS_RP1210API;    // IOCTL commands and configuration parameters

namespace NS_TorlalorValTool
{
    public partial class CanBusStats : Form
    {
        /// <summary>
        /// Supplies connection state, the vendor DLL, the client ID and error text, and is read
        /// from both the UI thread and the polling thread.
        /// </summary>
        private MainForm mainForm;
        /// <summary>
        /// Stays null when the vendor cannot report bus statistics; Load starts it and FormClosing
        /// stops it.
        /// </summary>
        private Thread readThread = null;
        /// <summary>
        /// The designer title, kept so the client suffix the polling thread appends can be removed
        /// on disconnect.
        /// </summary>
        private string dlgTitle;
        /// <summary>
        /// Selects which raw-to-physical formula UpdateNonClearableData applies to the raw timing
        /// readings.
        /// </summary>
        private BusStatDevices device;
        /// <summary>
        /// Holds the three SConfig arrays that the vendor fills in place by ref, plus the ExtStats
        /// rows indexed by BusStatsParams; the polling thread writes the arrays and the UI thread
        /// reads them.
        /// </summary>
        private BusStatistics stats = new BusStatistics();
        /// <summary>
        /// Lets UpdateDataGridView re-enter itself on the UI thread.
        /// </summary>
        private delegate void DelegateUpdateDisplay();

        public CanBusStats(MainForm mainForm, BusStatDevices device)
        {
            InitializeComponent();

            // Text here is the resource title applied by InitializeComponent.
            this.dlgTitle = this.Text;
            this.mainForm = mainForm;
            this.device = device;
            /* Bus statistics need an RP1210B (or later) vendor DLL */
            if (mainForm.Connected && mainForm.Vendor.RP1210 >= RP_Version.RP1210B)
            {
                // Not started here; Load starts it after the rows are bound, and with no thread
                // the grid shows only its initial values.
                this.readThread = new Thread(this.ReadThread);
            }
        }

        /// <summary>
        /// Runs on the background thread: one initial read of all lists, then an endless one-second
        /// poll that displays the previous read before fetching the next one.
        /// </summary>
        private void ReadThread()
        {
            short status;
            // Ensures the client suffix is appended once per connected period and removed once
            // after disconnect.
            bool titleSet = false;
            // Doubles as the showError flag for the next request, so a failure is reported once
            // and the repeats stay silent until a request succeeds.
            bool addlParmsSupported = true;

            /* Read everything once; give up if the basic statistics can't be read */
            status = DoIoctl(IoctlCommand.GetBusStats, ref stats.nonClearableConfigs, addlParmsSupported);
            if (status == (short)ReturnValue.NOERROR)
            {
                status = DoIoctl(IoctlCommand.GetBusStats, ref stats.clearableConfigs, addlParmsSupported);
            }
            if (status != (short)ReturnValue.NOERROR)
            {
                // The thread ends here, so the table keeps the initial values and is never
                // updated.
                return;
            }
            // Status is not checked and no error is shown, so a failure on this list does not stop
            // polling.
            DoIoctl(IoctlCommand.GetBusStats, ref stats.addlClearableConfigs, false);

            while (true)
            {
                if (mainForm.Connected)
                {
                    // Shows what the last read (the initial one on the first pass) left in the
                    // arrays; the reads below feed the next pass.
                    UpdateDataGridView();

                    if (!titleSet)
                    {
                        /* Let the user know which client is connected (once per connection) */
                        this.Invoke((MethodInvoker)(() => this.Text += " - Client " + mainForm.ClientID.ToString(CultureInfo.CurrentCulture)));
                        titleSet = true;
                    }

                    /* Errors are only reported while the previous request succeeded */
                    status = DoIoctl(IoctlCommand.GetBusStats, ref stats.nonClearableConfigs, addlParmsSupported);
                    // Trace: pass 1 both reads succeed; pass 2 the first read fails, shows one
                    // message and clears the flag, so a failing second read stays silent; pass 3
                    // both fail silently; the next success restores reporting.
                    if (status != (short)ReturnValue.NOERROR)
                    {
                        addlParmsSupported = false;
                    }
                    else
                    {
                        addlParmsSupported = true;
                    }
                    status = DoIoctl(IoctlCommand.GetBusStats, ref stats.clearableConfigs, addlParmsSupported);
                    if (status != (short)ReturnValue.NOERROR)
                    {
                        addlParmsSupported = false;
                    }
                    else
                    {
                        addlParmsSupported = true;
                    }

                    /* Intentionally ignoring the status for this one */
                    DoIoctl(IoctlCommand.GetBusStats, ref stats.addlClearableConfigs, false);

                }
                else
                {
                    // On disconnect the original title is restored once and the row data is
                    // cleared.
                    if (titleSet)
                    {
                        this.Invoke((MethodInvoker)(() => this.Text = this.dlgTitle));
                        titleSet = false;
                    }
                    ClearData();
                }

                /* Don't spin in a tight loop */
                Thread.Sleep(1000);
            }
        }
        /// <summary>
        /// Sends an IOCTL for the current client and lets the vendor fill List in place. On failure
        /// with showError it shows a warning through Invoke; from the polling thread Invoke blocks
        /// until the box is closed. The raw status is returned for the caller to judge.
        /// </summary>
        public short DoIoctl(IoctlCommand ioctlID, ref SConfig[] List, bool showError)
        {
            short status = mainForm.Vendor.DoIoctl(mainForm.ClientID, ioctlID, ref List);
            if (status != (short)ReturnValue.NOERROR && showError)
            {
                // Shown on the UI thread, also for a request of the polling thread.
                this.Invoke((MethodInvoker)(() => MessageBox.Show(this, "RP1210 " + Strings.APP_ERROR + ": " +
                         mainForm.DisplayError(status, false) + ".",
                         this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning,
                         MessageBoxDefaultButton.Button1, MessageBoxOptions.RightAlign)));
            }
            return status;
        }

        /// <summary>
        /// WARNING (96) and ERROR_PASSIVE (128) serve as the TEC/REC thresholds in UpdateStateData.
        /// </summary>
        private enum ChipStates
        {
            NORMAL = 0,
            ERROR_ACTIVE = 1,
            WARNING = 96,
            ERROR_PASSIVE = 128,
            BUSOFF = 256,
        };

        /// <summary>
        /// Runs on the UI thread. Colors are computed from the Current and Average strings just
        /// written, so SetCellColors must follow both updates, and Refresh redraws the grid with
        /// the changed row objects.
        /// </summary>
        private void UpdateDisplay()
        {
            UpdateNonClearableData();
            UpdateClearableData();
            SetCellColors();
            dgvBusStats.Refresh();
        }

        /// <summary>
        /// Converts each non-clearable reading and keeps running Samples, Min, Max, Accumulated and
        /// Average per row. isBitStuff selects three-decimal formatting for converted values.
        /// </summary>
        private void UpdateNonClearableData()
        {
            double curvalue;
            BusStatsParams index;
            bool isBitStuff = false;

            foreach (SConfig conf in stats.nonClearableConfigs)
            {
                index = (BusStatsParams)conf.Parameter;
                curvalue = (double)conf.Value;
                switch (index)
                {
                    case BusStatsParams.CAN_BIT_TIMING_RAW:
                    case BusStatsParams.CAN_PROP_DELAY_RAW:
                        /* Raw readings; the conversion depends on the adapter model */
                        switch (device)
                        {
                            case BusStatDevices.USBLINK:
                                // Example: raw 500 gives 46.5909 - 23.8 = 22.7909, shown as
                                // "22.791".
                                curvalue = 46.5909 - ((double)conf.Value * 0.0476);
                                isBitStuff = true;
                                break;

                            case BusStatDevices.USBLINK2:
                            case BusStatDevices.INLINE7:
                                // Example: raw 6000 gives (6000 - 4164.4) / 1754.6 ≈ 1.046.
                                curvalue = ((double)conf.Value - 4164.4) / 1754.6;
                                isBitStuff = true;
                                break;

                            case BusStatDevices.USBLINK3:
                            case BusStatDevices.CUL3:
                                // Example: raw 4095 gives (35712 - 1899) / 1000 = 33.813.
                                curvalue = ((35712.0d * (double)conf.Value / 4095.0d) - 1899.0d) / 1000.0d;
                                isBitStuff = true;
                                break;

                            default:
                                // Any other adapter shows the raw number unscaled and without
                                // fixed decimals.
                                curvalue = (double)conf.Value;
                                isBitStuff = false;
                                break;
                        }
                        break;

                    case BusStatsParams.ANALOG_1:
                    case BusStatsParams.ANALOG_2:
                    case BusStatsParams.ANALOG_3:
                    case BusStatsParams.ANALOG_4:
                        /* Reported in tenths */
                        curvalue = (double)conf.Value * 0.1;
                        // Example: raw 123 becomes 12.3, shown as "12.300".
                        isBitStuff = true;
                        break;

                    default:
                        curvalue = (double)conf.Value;
                        isBitStuff = false;
                        break;
                }

                /* Zero readings are not counted until a non-zero one has been seen */
                if ((0 != curvalue) || (0 != stats.ExtStats[index].Samples))
                {
                    // Once counting has started, zero readings add a sample but nothing to the
                    // sum, so they lower Average. Trace for 0, 5, 0, 7: the first 0 is skipped;
                    // then Avg is 5.000, 2.500 and 4.000, with Min 5 and Max 7.
                    stats.ExtStats[index].Samples += 1;
                    if (0 != curvalue)
                    {   // exclude 0 from Min/Average calculations
                        if (Strings.APP_NA == stats.ExtStats[index].Min || Convert.ToDouble(stats.ExtStats[index].Min) > curvalue)
                            stats.ExtStats[index].Min = Convert.ToString(isBitStuff ? curvalue.ToString("F3") : Convert.ToString(curvalue));

                        if (Strings.APP_NA == stats.ExtStats[index].Max || Convert.ToDouble(stats.ExtStats[index].Max) < curvalue)
                            stats.ExtStats[index].Max = Convert.ToString(isBitStuff ? curvalue.ToString("F3") : Convert.ToString(curvalue));

                        stats.ExtStats[index].Accumulated += curvalue;
                    }
                    if (stats.ExtStats[index].Samples != 0)
                    {
                        stats.ExtStats[index].Average = (stats.ExtStats[index].Accumulated / stats.ExtStats[index].Samples).ToString("F3");
                    }
                }
                // Current is written on every reading, including zeros that are not yet counted.
                stats.ExtStats[index].Current = Convert.ToString(isBitStuff ? curvalue.ToString("F3") : Convert.ToString(curvalue));
            }
        }

        /// <summary>
        /// Walks the clearable and then the additional list, keeps TEC and REC for the state rows,
        /// and compares the device's total error count with the sum of the individual error kinds.
        /// Rows are written through UpdateStatDisplay, then the fallback total and the chip/warning
        /// states are set.
        /// </summary>
        private void UpdateClearableData()
        {
            double curvalue;
            double errors = 0d;
            double checkerrors = 0d;   // Used to fill-in TOT_ERRORS if it is not available on VI
            BusStatsParams index;
            bool doTotal = true;
            uint tec = 0;
            uint rec = 0;

            foreach (SConfig conf in stats.clearableConfigs)
            {
                index = (BusStatsParams)conf.Parameter;
                curvalue = (double)conf.Value;

                switch (index)
                {
                    case BusStatsParams.CAN_BUSOFF_STATE:
                        // Shown as text, and doTotal is cleared so UpdateStatDisplay does not
                        // overwrite the text with the number.
                        stats.ExtStats[index].Current =
                            (0d == curvalue) ? Strings.APP_BUS_ON : Strings.APP_BUS_OFF;
                        doTotal = false;
                        break;
                    /* Summed in case TOT_ERRORS is not implemented by VI */
                    case BusStatsParams.CAN_STUFF_ERROR:
                    case BusStatsParams.CAN_FORM_ERROR:
                    case BusStatsParams.CAN_BIT_1_ERROR:
                    case BusStatsParams.CAN_BIT_0_ERROR:
                    case BusStatsParams.CAN_CRC_ERROR:
                        checkerrors += curvalue;
                        // Individual error kinds feed the fallback total and show in their rows.
                        doTotal = true;
                        break;
                    case BusStatsParams.CAN_TOT_ERROR:
                        // A zero total skips the row write here; the fallback block below then
                        // writes the total row.
                        errors = curvalue;
                        doTotal = errors > 0d;
                        break;
                    case BusStatsParams.CAN_TEC:
                        // TEC and REC rows are hidden by Load but still updated, and their values
                        // drive the chip and warning state rows.
                        tec = (uint)curvalue;
                        doTotal = true;
                        break;
                    case BusStatsParams.CAN_REC:
                        rec = (uint)curvalue;
                        doTotal = true;
                        break;
                    default:
                        doTotal = true;
                        break;
                }
                if (true == doTotal)
                {
                    UpdateStatDisplay(index, curvalue);
                }
            }

            // Every additional entry is written through UpdateStatDisplay.
            foreach (SConfig conf in stats.addlClearableConfigs)
            {
                index = (BusStatsParams)conf.Parameter;
                curvalue = (double)conf.Value;

                // ACK errors also feed the fallback total; every row is shown.
                if (index == BusStatsParams.CAN_ACK_ERROR)
                {
                    checkerrors += curvalue;
                }
                doTotal = true;
                if (doTotal == true)
                {
                    UpdateStatDisplay(index, curvalue);
                }
            }

            // Example: device total 0 with stuff 2, CRC 1 and ACK 3 gives checkerrors 6, so the
            // total row shows "6" and its Max rises to 6 if that is higher. With no errors at all
            // the row shows "0".
            if (0d == errors)
            {
                if (checkerrors > 0d)
                {
                    /* TOT_ERRORS is not implemented on this vendor`s device, so compute it here */
                    errors = checkerrors;
                    if (Strings.APP_NA == stats.ExtStats[BusStatsParams.CAN_TOT_ERROR].Max ||
                        errors > Convert.ToDouble(stats.ExtStats[BusStatsParams.CAN_TOT_ERROR].Max))
                    {
                        stats.ExtStats[BusStatsParams.CAN_TOT_ERROR].Max = Convert.ToString(errors);
                    }

                    stats.ExtStats[BusStatsParams.CAN_TOT_ERROR].Current = Convert.ToString(errors);
                }
                stats.ExtStats[BusStatsParams.CAN_TOT_ERROR].Current = Convert.ToString(errors);
            }

            // TEC and REC stay 0 when they are absent from the list, which yields the normal
            // states.
            UpdateStateData(tec, rec);
        }

        /// <summary>
        /// Max only rises on positive values, and Current is always overwritten; Min and Average
        /// are left untouched for clearable stats.
        /// </summary>
        private void UpdateStatDisplay(BusStatsParams param, double value)
        {
            if (value > 0d)
            {
                /* Clearable stats track no Min */
                if (Strings.APP_NA == stats.ExtStats[param].Max || Convert.ToDouble(stats.ExtStats[param].Max) < value)
                {
                    stats.ExtStats[param].Max = Convert.ToString(value);
                }
            }
            stats.ExtStats[param].Current = Convert.ToString(value);
        }

        /// <summary>
        /// Derives two independent strings. Example: TEC 100, REC 0 gives error-active and warning;
        /// TEC 130 gives error-passive and warning; both counters at 0 give normal twice. Bus-off
        /// is not derived here; it comes from the CAN_BUSOFF_STATE row.
        /// </summary>
        private void UpdateStateData(uint tec, uint rec)
        {
            const uint TX_ERR_THRESHOLD = (uint)ChipStates.WARNING;       /* 96 */
            const uint RX_ERR_THRESHOLD = (uint)ChipStates.WARNING;       /* 96 */
            const uint TX_IDLE_THRESHOLD = (uint)ChipStates.ERROR_PASSIVE;  /* 128 */
            const uint RX_IDLE_THRESHOLD = (uint)ChipStates.ERROR_PASSIVE;  /* 128 */

            string STATEstring = Strings.APP_NORMAL;
            string WARNstring = Strings.APP_NORMAL;

            if ((tec > 0) || (rec > 0))
            {
                STATEstring = Strings.APP_ERR_ACTIVE;
            }
            if ((tec >= TX_ERR_THRESHOLD) || (rec >= RX_ERR_THRESHOLD))
            {
                WARNstring = Strings.APP_WARNING;
            }

            if ((tec >= TX_IDLE_THRESHOLD) || (rec >= RX_IDLE_THRESHOLD))
            {
                STATEstring = Strings.APP_ERR_PASSIVE;
            }

            stats.ExtStats[BusStatsParams.CHIP_STATE].Current = STATEstring;
            stats.ExtStats[BusStatsParams.WARN_STATE].Current = WARNstring;
        }

        /* Change the columns being checked if these columns or sequence of columns get changed */
        private void SetCellColors()
        {
            // Colors only rows from stats.ErrorStatsOffset on: a numeric Current above zero, or
            // one of the four fault texts, turns the name and Current cells red. The indices must
            // match the designer column order Statistic, Current, Min, Max, Average.
            double curvalue;
            int COLUMN_STATISTIC = 0;  /* Error rows = red */
            int COLUMN_CURRENT = 1;    /* Error rows = red */
            int COLUMN_AVERAGE = 4;    /* Error rows = red */
            Color textColor;
            string textValue;

            foreach (DataGridViewRow dgvRow in dgvBusStats.Rows)
            {
                if (dgvRow.Index >= stats.ErrorStatsOffset)  /* All of these are indicators of trouble on the bus */
                {
                    textValue = dgvRow.Cells[COLUMN_CURRENT].Value.ToString();
                    // double.TryParse uses the current culture, the same one the values were
                    // formatted with.
                    if (double.TryParse(textValue, out curvalue))
                    {
                        textColor = (curvalue > 0d) ? Color.Red : Color.Black;
                    }
                    else
                    {
                        // Bus-on and normal texts, and any other text, render black.
                        if (Strings.APP_BUS_OFF == textValue || Strings.APP_ERR_ACTIVE == textValue ||
                            Strings.APP_ERR_PASSIVE == textValue || Strings.APP_WARNING == textValue)
                        {
                            textColor = Color.Red;
                        }
                        else
                        {
                            textColor = Color.Black;
                        }
                    }

                    dgvRow.Cells[COLUMN_STATISTIC].Style.ForeColor = textColor;
                    dgvRow.Cells[COLUMN_CURRENT].Style.ForeColor = textColor;

                    // Average is colored on its own; a non-numeric value such as APP_NA stays
                    // black.
                    textValue = dgvRow.Cells[COLUMN_AVERAGE].Value.ToString();
                    if (double.TryParse(textValue, out curvalue))
                    {
                        dgvRow.Cells[COLUMN_AVERAGE].Style.ForeColor = (curvalue > 0d) ? Color.Red : Color.Black;
                    }
                    else
                    {
                        dgvRow.Cells[COLUMN_AVERAGE].Style.ForeColor = Color.Black;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the clearable counters on the device first, then resets the matching rows. It is
        /// called from the button on the UI thread and from the polling thread on disconnect, and
        /// does nothing unless connected.
        /// </summary>
        private void ClearData()
        {
            if (mainForm.Connected)
            {
                short status = DoIoctl(IoctlCommand.ClearBusStats, ref stats.clearableConfigs, true);
                // ERR_NOT_SUPPORTED still resets the local rows so the display clears; any other
                // error leaves every row unchanged.
                if (status != (short)ReturnValue.NOERROR && status != (short)ReturnValue.ERR_NOT_SUPPORTED)
                {
                    return;
                }

                foreach (SConfig param in stats.clearableConfigs)
                {
                    BusStatsParams index = (BusStatsParams)param.Parameter;
                    stats.ExtStats[index].ResetData();
                }

                // The additional list is cleared silently, and its rows are reset whatever the
                // status.
                DoIoctl(IoctlCommand.ClearBusStats, ref stats.addlClearableConfigs, false);
                foreach (SConfig param in stats.addlClearableConfigs)
                {
                    BusStatsParams index = (BusStatsParams)param.Parameter;
                    stats.ExtStats[index].ResetData();
                }
            }
        }

        /// <summary>
        /// Join waits for the aborted thread to end before the form goes away; nulling the field
        /// makes a repeated closing event skip this.
        /// </summary>
        private void CanBusStats_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (null != this.readThread)
            {
                this.readThread.Abort();
                this.readThread.Join();
                this.readThread = null;
            }
        }

        private void btnClearBusStats_Click(object sender, EventArgs e)
        {
            ClearData();
        }

        /// <summary>
        /// Builds the grid rows in a fixed order: non-clearable, clearable minus the hidden
        /// counters, additional minus CAN_BIT_TIMING, then the two computed state rows.
        /// </summary>
        private void CanBusStats_Load(object sender, EventArgs e)
        {
            foreach (SConfig param in stats.nonClearableConfigs)
            {
                this.extendedStatsBindingSource.Add(this.stats.ExtStats[(BusStatsParams)param.Parameter]);
            }
            foreach (SConfig param in stats.clearableConfigs)
            {
                BusStatsParams index = (BusStatsParams)param.Parameter;
                switch (index)
                {
                    /* Intentionally hidden counters */
                    case BusStatsParams.HARDW_OVERRUNS:
                    // Hidden rows are still updated each pass; TEC and REC feed the state rows.
                    case BusStatsParams.CAN_TX_MSG:
                    case BusStatsParams.CAN_RX_MSG:
                    case BusStatsParams.CAN_REC:
                    case BusStatsParams.CAN_TEC:
                        continue;
                    default:
                        this.extendedStatsBindingSource.Add(this.stats.ExtStats[(BusStatsParams)param.Parameter]);
                        break;
                }
            }

            foreach (SConfig param in stats.addlClearableConfigs)
            {
                /* CAN_BIT_TIMING is not shown */
                if ((int)(BusStatsParams.CAN_BIT_TIMING) == param.Parameter)
                {
                    continue;
                }
                this.extendedStatsBindingSource.Add(this.stats.ExtStats[(BusStatsParams)param.Parameter]);
            }
            /* Chip State and WARN State are computed values */
            this.extendedStatsBindingSource.Add(this.stats.ExtStats[BusStatsParams.CHIP_STATE]);
            this.extendedStatsBindingSource.Add(this.stats.ExtStats[BusStatsParams.WARN_STATE]);

            /* Dynamic form resize to fit contents; no need for H/V scroll bar */
            dgvBusStats.Height = dgvBusStats.ColumnHeadersHeight +
                                 (dgvBusStats.RowCount * dgvBusStats.Rows[0].Height);
            // Sums all five column widths plus three pixels for the border, so no scroll bar is
            // needed.
            dgvBusStats.Width = dgvBusStats.Columns[0].Width +
                                dgvBusStats.Columns[1].Width +
                                dgvBusStats.Columns[2].Width +
                                dgvBusStats.Columns[3].Width +
                                dgvBusStats.Columns[4].Width + 3; /* Border adjust */

            if (null != this.readThread)
            {
                // Started last, so the first display pass finds the rows bound and the grid sized.
                this.readThread.Start();
            }
        }
        /// <summary>
        /// Called from the polling thread. The synchronous Invoke blocks that thread until
        /// UpdateDisplay finishes on the UI thread, so the next GetBusStats reads cannot rewrite
        /// the arrays during the update.
        /// </summary>
        private void UpdateDataGridView()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new DelegateUpdateDisplay(UpdateDataGridView));
                return;
            }

            UpdateDisplay();
        }
    }
}
