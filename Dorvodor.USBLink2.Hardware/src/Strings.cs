namespace Dorvodor.USBLink2.Hardware
{
	/// <summary>
	/// The texts of this library, from Strings.resx.
	/// </summary>
	internal class Strings
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					resourceMan = new global::System.Resources.ResourceManager("Dorvodor.USBLink2.Hardware.Strings", typeof(Strings).Assembly);
				}
				return resourceMan;
			}
		}

		/// <summary>
		///   Looks up a localized string similar to N/A.
		/// </summary>
		internal static string NA
		{
			get { return ResourceManager.GetString("NA"); }
		}
	}
}
