namespace Dorvodor.USBLink2.Hardware
{
	/// <summary>
	/// A network adapter of this computer, shown by its description.
	/// </summary>
	public class NetworkAdapter
	{
		private string description;

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public override string ToString()
		{
			return description;
		}
	}
}
