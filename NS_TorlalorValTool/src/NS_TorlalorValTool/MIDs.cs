/*
 * Turns a numeric code from 128 to 250 into readable text from the project's string resources, and
 * gives the reserved text for every other value. The single public lookup checks the bounds and
 * then reads a fixed table by position. The table's line order, not any key stored in it, decides
 * which text belongs to which code. Nothing changes once the table is built, so calls may come in
 * any order.
 */
using NS_TorlalorValTool.Resources;

namespace NS_TorlalorValTool
{
    /// <summary>
    /// Holds only static members, so callers use GetDescription directly and never create an
    /// instance.
    /// </summary>
    public static class MIDs
    {
        /// <summary>
        /// Every ushort input gets a string back without an exception: in-range codes read the
        /// table and all others get RESERVED. For example, 130 passes the check, becomes index 2
        /// and returns TRANSMISSION.
        /// </summary>
        public static string GetDescription(ushort usMID)
        {
            // These two bounds must match the table, which starts at 128 and has 123 entries, so
            // 250 is the last code that can be read. Entries added past 250 are never reached
            // unless the upper bound is raised. Shrinking the table without lowering the bound
            // would let a high code index past the end and throw.
            if (usMID < 128 || usMID > 250)
            {
                // Values below 128, including 0, and values from 251 up to 65535 all land here
                // rather than in the table.
                return Strings.RESERVED;
            }
            // Subtracting 128 shifts the code to a zero-based index: 128 reads entry 0 and 250
            // reads entry 122, the last one.
            return Descriptions[usMID - 128];
        }

        /// <summary>
        /// Entries are positional, so the trailing comment on each line is the code it answers to.
        /// Inserting or removing a line shifts every later code by one. Some texts repeat, such as
        /// CARGO_REF_HEAT at 147, 148 and 149, so those three codes give the same description. Each
        /// Strings value is read once, when this array is built, and every call then returns the
        /// stored string.
        /// </summary>
        private static string[] Descriptions = new string[]
        {
            Strings.ENGINE_1,               //128
            Strings.TURBOCHARGER,           //129
            Strings.TRANSMISSION,           //130
            Strings.POWER_TAKEOFF,          //131
            Strings.AXLE_POWER_UNIT,        //132
            Strings.AXLE_TRAILER_1,         //133
            Strings.AXLE_TRAILER_2,         //134
            Strings.AXLE_TRAILER_3,         //135
            Strings.BRAKES_POWER_UNIT,      //136
            Strings.BRAKES_TRAILER_1,       //137
            Strings.BRAKES_TRAILER_2,       //138
            Strings.BRAKES_TRAILER_3,       //139
            Strings.CLUSTER,                //140
            Strings.TRIP_RECORDER,          //141
            Strings.VEH_MGMT_SYSTEM,        //142
            Strings.FUEL_SYSTEM,            //143
            Strings.CRUISE_CONTROL,         //144
            Strings.ROAD_SPD_IND,           //145
            Strings.CAB_CLIMATE_CONTROL,    //146
            Strings.CARGO_REF_HEAT,         //147
            Strings.CARGO_REF_HEAT,         //148
            Strings.CARGO_REF_HEAT,         //149
            Strings.SUSPENSION_POWER_UNIT,  //150
            Strings.SUSPENSION_TRAILER_1,   //151
            Strings.SUSPENSION_TRAILER_2,   //152
            Strings.SUSPENSION_TRAILER_3,   //153
            Strings.DIAG__SYSTEMS_POWER_UNIT,//154
            Strings.DIAG__SYSTEMS_TRAILER_1, //155
            Strings.DIAG__SYSTEMS_TRAILER_2, //156
            Strings.DIAG__SYSTEMS_TRAILER_3, //157
            Strings.ELECTRICAL_CHARGING_SYSTEM, //158
            Strings.PROXIMITY_DETECTOR_FRONT, //159
            Strings.PROXIMITY_DETECTOR_REAR, //160
            Strings.AERO_CONTROL_UNIT,      //161
            Strings.VEH_NAV_UNIT,           //162
            Strings.VEHICLE_SECURITY,       //163
            Strings.MULTIPLEX,              //164
            Strings.COMM_UNIT_GND,          //165
            Strings.TIRES_POWER_UNIT,       //166
            Strings.TIRES_TRAILER_1,        //167
            Strings.TIRES_TRAILER_2,        //168
            Strings.TIRES_TRAILER_3,        //169
            Strings.ELECTRICAL,             //170
            Strings.DRIVER_INFO_CENTER,     //171
            Strings.OFF_BOARD_DIAG_1,       //172
            Strings.ENGINE_RETARDER,        //173
            Strings.CRANK_START_SYSTEM,     //174
            Strings.ENGINE_2,               //175
            Strings.TRANS_ADDL,             //176
            Strings.PARTICULATE_TRAP_SYSTEM,//177
            Strings.VEH_SENSORS_DATA_CONVERTER,//178
            Strings.DATA_LOG_COMPUTER,      //179
            Strings.OFF_BOARD_DIAG_2,       //180
            Strings.COMM_UNIT_SAT,          //181
            Strings.OFF_BOARD_PROG_STATION, //182
            Strings.ENGINE_3,               //183
            Strings.ENGINE_4,               //184
            Strings.ENGINE_5,               //185
            Strings.ENGINE_6,               //186
            Strings.VEH_CONTROL_HEAD_VEH_MGMT_SYS2, //187
            Strings.VEH_CONTROL_HEAD_VEH_MGMT_SYS3, //188
            Strings.VEH_HEAD_SIGNS,         //189
            Strings.REF_MGMT_PROTECT_DIAG,  //190
            Strings.VEH_LOC_UNIT_DIFF_CORRECTION,   //191
            Strings.FRONT_DOOR_STATUS_UNIT, //192
            Strings.MID_DOOR_STATUS_UNIT,   //193
            Strings.REAR_DOOR_STATUS_UNIT,  //194
            Strings.ANNUNCIATOR_UNIT,       //195
            Strings.FARE_COLLECTION_UNIT,   //196
            Strings.PASSENGER_COUNTER_UNIT_1,//197
            Strings.SCHEDULE_ADHERENCE_UNIT,//198
            Strings.ROUTE_ADHERENCE_UNIT,   //199
            Strings.ENV_MONITOR_AUX_CAB_CLIMATE_CONTROL,    //200
            Strings.VEH_STATUS_POINTS_MONITOR,  //201
            Strings.HI_SPD_COMMS,           //202
            Strings.MOBILE_DATA_TERM_UNIT,  //203
            Strings.VEH_PROX_RIGHT,         //204
            Strings.VEH_PROX_LEFT,          //205
            Strings.BASE_UNIT_RADIO_GATEWAY_TO_FIXED,   //206
            Strings.BRIDGE_J1708_LINK,      //207
            Strings.MAINTENANCE_PRINTER,    //208
            Strings.VEHICLE_TURNTABLE,      //209
            Strings.BUS_CHASSIS_ID,         //210
            Strings.SMART_CARD_TERM,        //211
            Strings.MOBILE_DATA_TERM,       //212
            Strings.VEH_CONTROL_HEAD_TOUCH_SCREEN,  //213
            Strings.SILENT_ALARM,           //214
            Strings.SURVEILLANCE_MICROPHONE,    //215
            Strings.LIGHTING_CONTROL_ADMIN, //216
            Strings.TRAC_TRAILER_BRIDGE_TRACTOR_MOUNTED,    //217
            Strings.TRAC_TRAILER_BRIDGE_TRAILER_MOUNTED,    //218
            Strings.COLLISION_AVOIDANCE,    //219
            Strings.TACHOGRAPH,             //220
            Strings.DRIVER_INFO_CENTER_2,   //221
            Strings.DRIVELINE_RETARDER,     //222
            Strings.TRANS_SHIFT_CONSOLE_PRIMARY,    //223
            Strings.PARKING_HEATER,         //224
            Strings.WEIGH_SYSTEM_AXLE_VEHICLE,  //225
            Strings.WEIGH_SYSTEM_AXLE_2,    //226
            Strings.WEIGH_SYSTEM_AXLE_3,    //227
            Strings.WEIGH_SYSTEM_AXLE_4,    //228
            Strings.WEIGH_SYSTEM_AXLE_5,    //229
            Strings.WEIGH_SYSTEM_AXLE_6,    //230
            Strings.COMM_UNIT_CELLULAR,     //231
            Strings.SAFETY_RESTRAINT_SYS,   //232
            Strings.INTERSECTION_PREEMPTION_EMITTER,    //233
            Strings.CLUSTER_2,              //234
            Strings.ENGINE_OIL_CONTROL_SYSTEM,  //235
            Strings.ENTRY_ASSIST_CONTROL_1, //236
            Strings.ENTRY_ASSIST_CONTROL_2, //237
            Strings.IDLE_ADJUST_SYS,        //238
            Strings.PASSENGER_COUNTER_UNIT_2,   //239
            Strings.PASSENGER_COUNTER_UNIT_3,   //240
            Strings.FUEL_TANK_MONITOR,      //241
            Strings.AXLE_TRAILER_4,         //242
            Strings.AXLE_TRAILER_5,         //243
            Strings.DIAG__SYSTEMS_TRAILER_4,//244
            Strings.DIAG__SYSTEMS_TRAILER_5,//245
            Strings.BRAKES_TRAILER_4,       //246
            Strings.BRAKES_TRAILER_5,       //247
            Strings.FWD_ROAD_IMAGE_PROCESSOR,   //248
            Strings.BODY_CONTROLLER,        //249
            Strings.STEERING_COLUMN_UNIT,    //250
        };
    }
}
