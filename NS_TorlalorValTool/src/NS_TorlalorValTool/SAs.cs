/*
 * Turns a numeric code from 0 to 255 into readable text from the project's string resources. Three
 * fixed tables cover 0 to 70, 168 to 207 and 232 to 255. The lookup tests those ranges in turn and
 * subtracts each range's start to get a zero-based index. It falls back to the reserved text for
 * the gaps between the ranges. Codes above 255 get an empty string, which differs from the
 * reserved text, and nothing changes after the tables are built.
 */
using NS_TorlalorValTool.Resources;

namespace NS_TorlalorValTool
{
    /// <summary>
    /// Static only: GetDescription is the single entry point and the three tables are private.
    /// </summary>
    public static class SAs
    {
        /// <summary>
        /// Every ushort gets a result without an exception, because each branch indexes a table
        /// only after checking its range. Traced examples: 5 reads entry 5 of the first table,
        /// SHIFT_CONSOLE_PRIMARY; 100 misses all three tables and returns RESERVED; 300 reaches the
        /// final return and gives an empty string.
        /// </summary>
        public static string GetDescription(ushort usSA)
        {
            // A ushort cannot be negative, so only the upper bound is tested. The first table has
            // 71 entries, one for each code from 0 through 70, and the code is used directly as
            // the index.
            if (usSA <= 70)
            {
                return Descriptions_0_70[usSA];
            }
            else if (usSA >= 168 && usSA <= 207)
            {
                // Entry 0 of this table is code 168, so 200 becomes index 32 and returns
                // TRAILER_1_BRIDGE. The table's 40 entries end exactly at 207.
                return Descriptions_168_207[usSA - 168];
            }
            else if (usSA >= 232 && usSA <= 255)
            {
                // The last block uses the same offset scheme: 240 becomes index 8,
                // ELEC_PROPULSION_CONTROL_2, and 255 becomes index 23, the final entry
                // GLOBAL_ADDRESS.
                return Descriptions_232_255[usSA - 232];
            }
            else if (usSA <= 255)
            {
                // Only the gaps 71 to 167 and 208 to 231 reach here, because every other value up
                // to 255 was caught by an earlier range.
                return Strings.RESERVED;
            }

            // Reached only for values from 256 to 65535, and the result is an empty string, not
            // the reserved text.
            return string.Empty;
        }

        /// <summary>
        /// Positional like the other tables: each line's trailing comment is the code it answers
        /// to, so inserting or removing a line misreads every later code. Its length must stay at
        /// 71 to match the bound test in GetDescription. Each Strings value is read once, when the
        /// array is built.
        /// </summary>
        private static string[] Descriptions_0_70 = new string[]
        {
            Strings.ENGINE_1,                   //0
            Strings.ENGINE_2,                   //1
            Strings.TURBOCHARGER,               //2
            Strings.TRANSMISSION_1,             //3
            Strings.TRANSMISSION_2,             //4
            Strings.SHIFT_CONSOLE_PRIMARY,      //5
            Strings.SHIFT_CONSOLE_SECONDARY,    //6
            Strings.PTO_MAIN,                   //7
            Strings.AXLE_STEERING,              //8
            Strings.AXLE_DRIVE_1,               //9
            Strings.AXLE_DRIVE_2,               //10
            Strings.BRAKES_SYSTEM_CONTROLLER,   //11
            Strings.BRAKES_STEER_AXLE,          //12
            Strings.BRAKES_DRIVE_AXLE_1,        //13
            Strings.BRAKES_DRIVE_AXLE_2,        //14
            Strings.RETARDER_ENGINE,            //15
            Strings.RETARDER_DRIVELINE,         //16
            Strings.CRUISE_CONTROL,             //17
            Strings.FUEL_SYSTEM,                //18
            Strings.STEERING_CONTROLLER,        //19
            Strings.SUSPENSION_STEER_AXLE,      //20
            Strings.SUSPENSION_DRIVE_AXLE_1,    //21
            Strings.SUSPENSION_DRIVE_AXLE_2,    //22
            Strings.CLUSTER,                    //23
            Strings.TRIP_RECORDER,              //24
            Strings.PASSENGER_OPERATOR_CLIMATE_CONTROL,     //25
            Strings.ELECTRICAL_CHARGING_SYSTEM, //26
            Strings.AERODYNAMIC_CONTROL,        //27
            Strings.VEHICLE_NAVIGATION,         //28
            Strings.VEHICLE_SECURITY,           //29
            Strings.ELECTRICAL_SYSTEM,          //30
            Strings.STARTER_SYSTEM,             //31
            Strings.TRAC_TRAILER_BRIDGE_1,      //32
            Strings.BODY_CONTROLLER,            //33
            Strings.AUX_VALVE_CONTROL,          //34
            Strings.HITCH_CONTROL,              //35
            Strings.PTO_FRONT,                  //36
            Strings.OFF_VEH_GATEWAY,            //37
            Strings.VIRTUAL_TERM_CAB,           //38
            Strings.MGMT_COMPUTER_1,            //39
            Strings.CAB_DISPLAY,                //40
            Strings.RETARDER_EXHAUST_ENG_1,     //41
            Strings.HEADWAY_CONTROLLER,         //42
            Strings.ON_BOARD_DIAG_UNIT,         //43
            Strings.RETARDER_EXHAUST_ENG_2,     //44
            Strings.ENDURANCE_BRAKING_SYS,      //45
            Strings.HYD_PUMP_CONTROLLER,        //46                      
            Strings.SUSPENSION_SYS_CONTROLLER_1,//47
            Strings.PNEUMATIC_SYS_CONTROLLER,   //48
            Strings.CAB_CONTROLLER_PRIMARY,     //49
            Strings.CAB_CONTROLLER_SECONDARY,   //50
            Strings.TIRE_PRESSURE_CONTROLLER,   //51
            Strings.IGN_CONTROL_MODULE_1,       //52
            Strings.IGN_CONTROL_MODULE_2,       //53
            Strings.SEAT_CONTROLS,              //54
            Strings.LIGHTING_OPERATOR_CONTROLS, //55
            Strings.REAR_AXLE_STEERING_CONTROL_1,   //56
            Strings.WATER_PUMP_CONTROLLER,      //57
            Strings.PASSENGER_OPERATOR_CLIMATE_CONTROL_2,   //58
            Strings.TRANS_DISPLAY_PRIMARY,      //59
            Strings.TRANS_DISPLAY_SECONDARY,    //60
            Strings.EXHAUST_EMISSION_CONTROLLER,//61
            Strings.VEH_DYN_STABILITY_CONTROLLER,   //62
            Strings.OIL_SENSOR,                 //63
            Strings.SUSPENSION_SYS_CONTROLLER_2,//64
            Strings.INFO_SYS_CONTROLLER_1,      //65
            Strings.RAMP_CONTROL,               //66
            Strings.CLUTCH_CONVERTER_CONTROLLER,//67
            Strings.AUX_HEATER_1,               //68
            Strings.AUX_HEATER_2,               //69
            Strings.ELEC_ENG_VALVE_CONTROLLER,  //70
        };
        /// <summary>
        /// Holds 40 entries for codes 168 to 207: two leading entries, then blocks per trailer
        /// numbered from 5 down to 1. Some texts repeat on adjacent codes, such as
        /// OTHER_TRAILER_5_DEV at 174 and 175, so both codes return the same text. Changing the
        /// array's length requires changing the 207 bound as well, or codes near the end either go
        /// unread or index past the array.
        /// </summary>
        private static string[] Descriptions_168_207 = new string[]
        {
            Strings.SAE_USE,    //168
            Strings.CONFIGURABLE_ECUS,  //169
            Strings.TRAILER_5_BRIDGE,   //170
            Strings.TRAILER_5_LIGHTING, //171
            Strings.TRAILER_5_BRAKES,   //172
            Strings.TRAILER_5_REEFER,   //173
            Strings.OTHER_TRAILER_5_DEV,//174
            Strings.OTHER_TRAILER_5_DEV,//175
            Strings.TRAILER_5_CHASSIS_SUSP,//176
            Strings.OTHER_TRAILER_5_DEVICES,//177
            Strings.TRAILER_4_BRIDGE,   //178
            Strings.TRAILER_4_LIGHTING, //179
            Strings.TRAILER_4_BRAKES,   //180
            Strings.TRAILER_4_REEFER,   //181
            Strings.OTHER_TRAILER_4_DEV,//182
            Strings.OTHER_TRAILER_4_DEV,//183
            Strings.TRAILER_4_CHASSIS_SUSP,//184
            Strings.OTHER_TRAILER_4_DEVICES,//185
            Strings.TRAILER_3_BRIDGE,   //186
            Strings.TRAILER_3_LIGHTING, //187
            Strings.TRAILER_3_BRAKES,   //188
            Strings.TRAILER_3_REEFER,   //189
            Strings.OTHER_TRAILER_3_DEV,//190
            Strings.OTHER_TRAILER_3_DEV,//191
            Strings.TRAILER_3_CHASSIS_SUS,//192
            Strings.OTHER_TRAILER_3_DEVICES,//193
            Strings.TRAILER_2_BRIDGE,   //194
            Strings.TRAILER_2_LIGHTING, //195
            Strings.TRAILER_2_BRAKES,   //196
            Strings.TRAILER_2_REEFER,   //197
            Strings.OTHER_TRAILER_2_DEV,//198
            Strings.OTHER_TRAILER_2_DEV,//199
            Strings.TRAILER_1_BRIDGE,   //200
            Strings.TRAILER_1_LIGHTING, //201
            Strings.TRAILER_1_BRAKES,   //202
            Strings.TRAILER_1_REEFER,   //203
            Strings.TRAILER_1_CARGO,    //204
            Strings.TRAILER_1_CHASSIS_SUSP, //205
            Strings.OTHER_TRAILER_1_DEV,//206
            Strings.OTHER_TRAILER_1_DEV,//207
        };
        /// <summary>
        /// Covers 232 to 255 with 24 entries, ending with NULL_ADDRESS at 254 and GLOBAL_ADDRESS at
        /// 255. Because 255 is the top of the accepted range, this table ends where valid input
        /// ends.
        /// </summary>
        private static string[] Descriptions_232_255 = new string[]
        {
            Strings.FWD_ROAD_IMAGE_PROCESSOR,   //232
            Strings.DOOR_CONTROLLER_3,          //233
            Strings.DOOR_CONTROLLER_4,          //234
            Strings.TRAC_TRAILER_BRIDGE_2,      //235
            Strings.DOOR_CONTROLLER_1,          //236
            Strings.DOOR_CONTROLLER_2,          //237
            Strings.TACHOGRAPH,                 //238
            Strings.ELEC_PROPULSION_CONTROL_1,  //239
            Strings.ELEC_PROPULSION_CONTROL_2,  //240
            Strings.ELEC_PROPULSION_CONTROL_3,  //241
            Strings.ELEC_PROPULSION_CONTROL_4,  //242
            Strings.BATTERY_PACK_MON_1,         //243
            Strings.BATTERY_PACK_MON_2,         //244
            Strings.BATTERY_PACK_MON_3,         //245
            Strings.BATTERY_PACK_MON_4,         //246
            Strings.APU,                        //247
            Strings.RESERVED_FUTURE_USE,        //248
            Strings.OFF_BOARD_DIAG_SVC_TOOL_1,  //249
            Strings.OFF_BOARD_DIAG_SVC_TOOL_2,  //250
            Strings.ON_BOARD_DATA_LOGGER,       //251
            Strings.RESERVED_EXPERIMENTAL,      //252
            Strings.RESERVED_FOR_OEM,           //253
            Strings.NULL_ADDRESS,               //254
            Strings.GLOBAL_ADDRESS,             //255
        };
    }
}
