/*
 * Builds a table of CAN bus statistics keyed by BusStatsParams. Each entry is an ExtendedStats
 * holding a display name, current, min, max and average strings, and sample counters. The
 * constructor walks three parameter arrays in order (non-clearable, clearable, then additional
 * clearable) and then adds CHIP_STATE and WARN_STATE, naming each entry through StatName's
 * resource lookup. While filling the table, it counts how many entries come before BUS_LOAD and
 * exposes that count as ErrorStatsOffset. Callers read and update entries through ExtStats and can
 * return any one to its initial values with ResetData.
 */
using NS_RP1210API;
using NS_TorlalorValTool.Resources;
using System.Collections.Generic;

namespace NS_TorlalorValTool
{
    public class BusStatistics
    {
        /// <summary>
        /// Counts the parameters placed ahead of BUS_LOAD during construction; with the arrays as
        /// written this is 6 non-clearable plus CAN_TX_OK and CAN_RX_OK, giving 8.
        /// </summary>
        private int errorStatsOffset = 0;

        public int ErrorStatsOffset
        {
            get { return errorStatsOffset; }
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so changes callers make to its
        /// ExtendedStats objects are seen by every other holder of this instance.
        /// </summary>
        public Dictionary<BusStatsParams, ExtendedStats> ExtStats
        {
            get { return extStats; }
        }
        /// <summary>
        /// Field initializers run before the constructor body, so these arrays are already filled
        /// when the constructor reads them; editing an array after construction does not add or
        /// remove dictionary entries.
        /// </summary>
        public SConfig[] nonClearableConfigs =
        {
            new SConfig { Parameter = (int)BusStatsParams.CAN_BUS_VOLTS_PLUS },
            new SConfig { Parameter = (int)BusStatsParams.CAN_BUS_VOLTS_MINUS },

            new SConfig { Parameter = (int)BusStatsParams.NETWORK_CONNECTED },

            new SConfig { Parameter = (int)BusStatsParams.NUMBER_OF_ACTIVE_NETWORKS },
            new SConfig { Parameter = (int)BusStatsParams.ARB_ADDRESS_LIST },

            new SConfig { Parameter = (int)BusStatsParams.DLL_VERSION }
        };

        /// <summary>
        /// BUS_LOAD marks where counting for ErrorStatsOffset stops, so moving it within this array
        /// changes the offset, and removing it makes every entry here count.
        /// </summary>
        public SConfig[] clearableConfigs =
        {
            new SConfig { Parameter = (int)BusStatsParams.CAN_TX_OK },
            new SConfig { Parameter = (int)BusStatsParams.CAN_RX_OK },

            new SConfig { Parameter = (int)BusStatsParams.BUS_LOAD },
            new SConfig { Parameter = (int)BusStatsParams.RX_BUS_LOAD },
            new SConfig { Parameter = (int)BusStatsParams.TX_BUS_LOAD },

            new SConfig { Parameter = (int)BusStatsParams.CLIENT_TX_BUS_LOAD },
            
            new SConfig { Parameter = (int)BusStatsParams.CAN_TEC },
            new SConfig { Parameter = (int)BusStatsParams.CAN_REC },

            new SConfig { Parameter = (int)BusStatsParams.CAN_RX_BUF_OVF },

            new SConfig { Parameter = (int)BusStatsParams.CAN_TX_TIMEOUT },

            new SConfig { Parameter = (int)BusStatsParams.CAN_TOT_ERROR },
            new SConfig { Parameter = (int)BusStatsParams.CAN_STUFF_ERROR },

            new SConfig { Parameter = (int)BusStatsParams.CAN_WARN_COUNT },
            new SConfig { Parameter = (int)BusStatsParams.CAN_BUSOFF_COUNT },

            new SConfig { Parameter = (int)BusStatsParams.CAN_BUSOFF_STATE }
        };

        public SConfig[] addlClearableConfigs =
        {
            new SConfig { Parameter = (int)BusStatsParams.LINK_STATE }
        };

        

        /// <summary>
        /// Each key may appear once: Dictionary.Add throws ArgumentException if a parameter is
        /// listed twice across the arrays or repeats CHIP_STATE or WARN_STATE.
        /// </summary>
        private Dictionary<BusStatsParams, ExtendedStats> extStats = new Dictionary<BusStatsParams, ExtendedStats>();

        public BusStatistics()
        {
            BusStatsParams currInd;
            // Stays false until BUS_LOAD is reached, so only the clearable entries listed before
            // it add to the offset.
            bool firstClearable = false;

            foreach (SConfig currConfig in nonClearableConfigs)
            {
                // Every non-clearable parameter counts toward the offset, because these entries
                // all come before any clearable one.
                errorStatsOffset++;
                currInd = (BusStatsParams)currConfig.Parameter;
                extStats.Add(currInd, new ExtendedStats(StatName(currInd)));
            }

            foreach (SConfig currConfig in clearableConfigs)
            {
                currInd = (BusStatsParams)currConfig.Parameter;
                extStats.Add(currInd, new ExtendedStats(StatName(currInd)));
                if (!firstClearable)
                {
                    // BUS_LOAD itself is added to the table but does not count, so the offset
                    // equals its position among the entries.
                    if (currConfig.Parameter == (int)BusStatsParams.BUS_LOAD)
                    {
                        firstClearable = true;
                    }
                    else
                    {
                        errorStatsOffset++;
                    }
                }
			}
            foreach (SConfig currConfig in addlClearableConfigs)
            {
                currInd = (BusStatsParams)currConfig.Parameter;
                extStats.Add(currInd, new ExtendedStats(StatName(currInd)));
			}

            // CHIP_STATE and WARN_STATE are in no config array and take their names directly from
            // resources instead of going through StatName.
            extStats.Add(BusStatsParams.CHIP_STATE, new ExtendedStats(Strings.APP_CHIP_STATE));
            extStats.Add(BusStatsParams.WARN_STATE, new ExtendedStats(Strings.APP_WARN_STATE));
        }

        /// <summary>
        /// Maps a parameter to its localized display name; parameters without a case, such as
        /// NETWORK_CONNECTED, DLL_VERSION or LINK_STATE, fall to the default and are named APP_NA.
        /// </summary>
        string StatName(BusStatsParams stat)
        {
            switch(stat)
            {
                case BusStatsParams.CAN_BUS_VOLTS_PLUS:
                    return Strings.APP_CAN_H_VOLTS;
                case BusStatsParams.CAN_BUS_VOLTS_MINUS:
                    return Strings.APP_CAN_L_VOLTS;
                case BusStatsParams.BUS_LOAD:
                    return Strings.APP_BUSLOAD;
                case BusStatsParams.RX_BUS_LOAD:
                    return Strings.APP_RX_BUSLOAD;
                case BusStatsParams.TX_BUS_LOAD:
                    return Strings.APP_TX_BUSLOAD;
                case BusStatsParams.CLIENT_TX_BUS_LOAD:
                    return Strings.APP_CLIENT_TX_BUSLOAD;
                case BusStatsParams.CAN_TEC:
                    return Strings.APP_TEC;
                case BusStatsParams.CAN_REC:
                    return Strings.APP_REC;
                case BusStatsParams.CAN_RX_BUF_OVF:
                    return Strings.APP_RX_BUF_OVERFLOWS;
                case BusStatsParams.CAN_TX_TIMEOUT:
                    return Strings.APP_TX_TIMEOUTS;
                case BusStatsParams.CAN_TOT_ERROR:
                    return Strings.APP_CAN_ERRS;
                case BusStatsParams.CAN_STUFF_ERROR:
                    return Strings.APP_STUFF_ERRS;
                case BusStatsParams.CAN_FORM_ERROR:
                    return Strings.APP_FORMAT_ERRS;
                case BusStatsParams.CAN_BIT_1_ERROR:
                    return Strings.APP_BIT1_ERRS;
                case BusStatsParams.CAN_BIT_0_ERROR:
                    return Strings.APP_BIT0_ERRS;
                case BusStatsParams.CAN_CRC_ERROR:
                    return Strings.APP_CRC_ERRS;
                case BusStatsParams.CAN_TX_OK:
                    return Strings.APP_TX_OK_COUNT;
                case BusStatsParams.CAN_RX_OK:
                    return Strings.APP_RX_OK_COUNT;
                case BusStatsParams.CAN_WARN_COUNT:
                    return Strings.APP_WARN_COUNT;
                case BusStatsParams.CAN_BUSOFF_COUNT:
                    return Strings.APP_BUSOFF_COUNT;
                case BusStatsParams.CAN_BUSOFF_STATE:
                    return Strings.APP_BUSOFF_STATE;
                case BusStatsParams.CAN_ACK_ERROR:
                    return Strings.APP_ACK_ERRS;

                default:
                    return Strings.APP_NA;

            }
        }
    }

    /// <summary>
    /// Holds one statistic's display name, fixed at construction, with its current, minimum,
    /// maximum and average values kept as strings and a sample count and running sum kept as
    /// numbers.
    /// </summary>
    public class ExtendedStats
    {
        private string statistic;
        public string Statistic
        {
            get { return statistic; }
        }

        private string current;
        public string Current
        {
            get { return current; }
            set { current = value; }
        }

        private string min;
        public string Min
        {
            get { return min; }
            set { min = value; }
        }

        private string max;
        public string Max
        {
            get { return max; }
            set { max = value; }
        }

        private string average;
        public string Average
        {
            get { return average; }
            set { average = value; }
        }

        private uint samples;
        public uint Samples
        {
            get { return samples; }
            set { samples = value; }
        }

        private double accumulated;
        public double Accumulated
        {
            get { return accumulated; }
            set { accumulated = value; }
        }

        /// <summary>
        /// The name is the only value ResetData leaves alone, so it survives every reset.
        /// </summary>
        public ExtendedStats(string name)
        {
            statistic = name;
            ResetData();
        }

        /// <summary>
        /// Returns the entry to its starting state: current shows "0", min, max and average show
        /// the not-available text until new values are written, and both counters go to zero.
        /// </summary>
        public void ResetData()
        {
            current = "0";
            min = Strings.APP_NA;
            max = Strings.APP_NA;
            average = Strings.APP_NA;
            samples = 0;
            accumulated = 0;
        }
    }
}
