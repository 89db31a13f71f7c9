/*
 * Brackets a method in the trace log. Creating it logs the calling method's type and name with "in
 * >>>" at priority 9, and the first Dispose logs "out <<<". Info, Debug and Error forward text at
 * priorities 7, 9 and 4.
 */
using System;
using System.Diagnostics;

namespace CydaNia {
	public class MALog : IDisposable {
		private bool _disposed;
		private string _function = "";
		private string _application = "";

		public MALog() {
			StackFrame stackFrame = new StackFrame(1, true);
			_function = "[" + stackFrame.GetMethod().DeclaringType + "." + stackFrame.GetMethod().Name + "]";
			_application = System.Reflection.Assembly.GetCallingAssembly().GetName().Name;
			MATrace.WriteLog(_application, _function + " in >>>", 9);
		}

		public void Info(string msg) {
			MATrace.WriteLog(_application, msg, 7);
		}

		public void Debug(string msg) {
			MATrace.WriteLog(_application, msg, 9);
		}

		public void Error(string msg) {
			MATrace.WriteLog(_application, "[Error] " + msg, 4);
		}

		public void Dispose() {
			if (!_disposed) {
				_disposed = true;
				MATrace.WriteLog(_application, _function + " out <<<", 9);
			}
		}
	}
}
