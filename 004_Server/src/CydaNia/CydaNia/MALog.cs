/*
 * Scoped trace logger: construction logs an entry line naming the calling method and assembly,
 * Info, Debug and Error forward messages at Customer, Engineering and Error levels, and Dispose
 * logs the matching exit line.
 */
using System;

namespace CydaNia
{
    public class MALog : IDisposable
    {
        bool _disposed ;
        string _function = "";
        string _application = "";

        public MALog()
        {
            // Frame 1 is the method that called this constructor, so entry and exit lines name the
            // caller rather than MALog.
            System.Diagnostics.StackFrame sf = new System.Diagnostics.StackFrame(1, true);

            _function = "[" + sf.GetMethod().DeclaringType + "." + sf.GetMethod().Name + "]";
            _application = System.Reflection.Assembly.GetCallingAssembly().GetName().Name;

            MATrace.WriteLog(_application, _function + " in >>>", (uint)MATrace.LogLevel.Engineering);
        } 

        public void Info(string msg)
        {
            MATrace.WriteLog(_application, msg, (uint)MATrace.LogLevel.Customer);
        }

        public void Debug(string msg)
        {
            MATrace.WriteLog(_application, msg, (uint)MATrace.LogLevel.Engineering);
        }

        public void Error(string msg)
        {
            MATrace.WriteLog(_application, "[Error] " + msg, (uint)MATrace.LogLevel.Error);
        }

        public void Dispose()
        {

            if( !_disposed )
            {
                // The flag is set before logging, so a second Dispose writes no duplicate exit
                // line.
                _disposed = true;

                MATrace.WriteLog(_application, _function + " out <<<", (uint) MATrace.LogLevel.Engineering);
            }
        }
    }
}
