/*
 * Writes each message as an informational event to the Trace listeners.
 */
using System.Diagnostics;

namespace Ixtelin.Synapse3.Logging
{
    public static class RzLogger
    {
        public static void Info(string message)
        {
            Trace.TraceInformation(message);
        }
    }
}
