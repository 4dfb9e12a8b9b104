/*
 * Holds download progress: the downloaded size, the total size and a speed. Unlike the other
 * argument classes, it does not derive from EventArgs.
 */
using System;

namespace ObteRex
{
	public class DownloadProgressEventArgs
	{
		private Int64 m_downloadSize;
		private Int64 m_totalSize;
		private Double m_speed;

		public Int64 DownloadSize
		{
			get { return m_downloadSize; }
			set { m_downloadSize = value; }
		}
		public Int64 TotalSize
		{
			get { return m_totalSize; }
			set { m_totalSize = value; }
		}
		public Double Speed
		{
			get { return m_speed; }
			set { m_speed = value; }
		}
	}
}
