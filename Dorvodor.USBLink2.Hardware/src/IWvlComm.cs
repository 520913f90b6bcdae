/*
 * Contract for a disposable connection that connects, disconnects (optionally reusing the socket),
 * and sends or receives buffer ranges under settable timeouts.
 */
using System;

namespace Dorvodor.USBLink2.Hardware
{
	public interface IWvlComm : IDisposable
	{
		bool Connected { get; }
		int ReceiveTimeout { get; set; }
		int SendTimeout { get; set; }
		int OptimumPacketLength { get; }

		void Connect();
		void Disconnect();
		void Disconnect(bool reuseSocket);

		int Send(byte[] buffer, int offset, int length);
		int Receive(byte[] buffer, int offset, int length);
	}
}
