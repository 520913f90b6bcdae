namespace Dorvodor.USBLink2.Hardware
{
	/// <summary>
	/// Cable identifiers as reported by the adapter. Model_Invalid is the value used when the cable
	/// read fails.
	/// </summary>
	public enum CableIDInfo
	{
		/// <summary>
		/// 9 pin, lock
		/// </summary>
		Model_9_Pin_Lock = 0x493001,

		/// <summary>
		/// 12 Pin
		/// </summary>
		Model_GM_12_Pin = 0x493003,

		/// <summary>
		/// 15 pin
		/// </summary>
		Model_26_to_15_Pin = 0x493005,

		/// <summary>
		/// 9 pin, marine, DDEC
		/// </summary>
		Model_DDEC_Marine = 0x493007,

		/// <summary>
		/// J1962
		/// </summary>
		Model_J1962 = 0x493013,

		/// <summary>
		/// 14 pin,
		/// </summary>
		Model_Cat_T = 0x493014,

		/// <summary>
		///  9 pin, caterpillar
		/// </summary>
		Model_Cat_9_Pin = 0x493015,

		/// <summary>
		/// 32 pin
		/// </summary>
		Model_HMMWV = 0x493018,

		/// <summary>
		/// 8 pin, Volvo
		/// </summary>
		Model_Volvo_8_Pin = 0x493020,

		/// <summary>
		/// 12 Pin
		/// </summary>
		Model_Komatsu_12_Pin = 0x493021,

		/// <summary>
		/// 14 pin
		/// </summary>
		Model_Volvo_14_Pin = 0x493022,

		/// <summary>
		/// 6 pin, round
		/// </summary>
		Model_6_Pin = 0x493024,

		/// <summary>
		/// 6 pin, with ALDL like connector
		/// </summary>
		Model_6_Pin_W_ALDL = 0x494024,

		/// <summary>
		/// 9 pin, no lock
		/// </summary>
		Model_9_Pin_Non_Lock = 0x493028,

		/// <summary>
		/// 3 pin connector to 2 pin adapter (BRI cables)
		/// </summary>
		Model_3_Pin_2_Pin = 0x493033,

		/// <summary>
		/// 6 pin to 9 pin Y adapter
		/// </summary>
		Model_6_9_Pin_Y = 0x493048,

		/// <summary>
		/// Production test
		/// </summary>
		Model_Prod_Test = 0x123456,

		/// <summary>
		/// Cable is unknown
		/// </summary>
		Model_Invalid = -1
	};
}
