/*
 * Declares the handler type for the notice that the application will exit.
 */
using System;

namespace ObteRex
{
	public delegate void UpdaterExitAppEventHandler(Object sender, EventArgs args);
}
