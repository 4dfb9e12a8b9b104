/*
 * Declares the handler type for the download-begin notice.
 */
using System;

namespace ObteRex
{
	public delegate void DownloadBeginEventHandler(Object sender, EventArgs args);
}
