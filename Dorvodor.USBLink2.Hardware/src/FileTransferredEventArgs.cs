/*
 * Carries file-transfer progress to FileTransferredEventHandler subscribers as read-only values:
 * the file length, the bytes transferred, a running total and an AsyncState. The constructors set
 * different subsets of these, and only the length-only and three-count forms reject negative
 * counts.
 */
using System;

namespace Dorvodor.USBLink2.Hardware
{
	public class FileTransferredEventArgs : EventArgs
	{
		private long fileLength;
		private long bytesTransferred;
		private long totalBytesTransferred;
		private AsyncState state;

		public FileTransferredEventArgs(long fileLength)
		{
			if (fileLength < 0)
			{
				throw new ArgumentOutOfRangeException("fileLength");
			}
			this.fileLength = fileLength;
			this.state = AsyncState.None;
		}

		public FileTransferredEventArgs(long fileLength, long bytesTransferred)
		{
			this.fileLength = fileLength;
			this.bytesTransferred = bytesTransferred;
		}

		/// <summary>
		/// Chains to the length-only constructor, so fileLength is checked and State is set to None
		/// before the two counts are checked.
		/// </summary>
		public FileTransferredEventArgs(long fileLength, long bytesTransferred, long totalBytesTransferred) : this(fileLength)
		{
			if (bytesTransferred < 0)
			{
				throw new ArgumentOutOfRangeException("bytesTransferred");
			}
			if (totalBytesTransferred < 0)
			{
				throw new ArgumentOutOfRangeException("totalBytesTransferred");
			}
			this.bytesTransferred = bytesTransferred;
			this.totalBytesTransferred = totalBytesTransferred;
		}

		public FileTransferredEventArgs(AsyncState state)
		{
			this.state = state;
		}

		public long FileLength
		{
			get { return fileLength; }
		}

		public long BytesTransferred
		{
			get { return bytesTransferred; }
		}

		public long TotalBytesTransferred
		{
			get { return totalBytesTransferred; }
		}

		public AsyncState State
		{
			get { return state; }
		}

		/// <summary>
		/// True when bytesTransferred equals fileLength; e.g. a length of 4096 with 4096
		/// transferred gives true, and 4095 gives false.
		/// </summary>
		public bool TransferComplete
		{
			get
			{
				return (bytesTransferred == fileLength);
			}
		}
	}
}
