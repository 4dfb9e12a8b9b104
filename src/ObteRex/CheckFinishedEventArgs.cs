/*
 * Carries the outcome of an update check, an error code and a message, to handlers of the
 * check-finished event.
 */
using System;

namespace ObteRex
{
	public class CheckFinishedEventArgs : EventArgs
	{
		private Int32 m_code;
		private String m_msg;

		// 错误值
		public Int32 ErrorCode
		{
			get { return m_code; }
			set { m_code = value; }
		}
		public String Msg
		{
			get { return m_msg; }
			set { m_msg = value; }
		}

		public CheckFinishedEventArgs() {}
	}

	public delegate void CheckFinishedEventHandler(Object sender, CheckFinishedEventArgs args);
}
