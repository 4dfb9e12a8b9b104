/*
 * Carries a download's error code to handlers of the download-finished event.
 */
using System;

namespace ObteRex
{
	public class DownloadFinishedEventArgs : EventArgs
	{
		private Int32 m_code;

		// 错误值
		public Int32 ErrorCode
		{
			get { return m_code; }
			set { m_code = value; }
		}
	}

	public delegate void DownloadFinishedEventHandler(Object sender, DownloadFinishedEventArgs args);
}
