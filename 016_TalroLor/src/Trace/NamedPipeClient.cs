using System;
using System.IO.Pipes;
using System.Text;

namespace CydaNia.Tracing
{
    /// <summary>
    /// Sends trace lines to the log server's named pipe, when one is listening
    /// </summary>
    public class NamedPipeClient
    {
        private NamedPipeClientStream pipe;

        public bool Initial(string pipeName)
        {
            try
            {
                pipe = new NamedPipeClientStream(".", pipeName.Replace(@"\\.\pipe\", string.Empty), PipeDirection.Out);
                pipe.Connect(0);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void PipeSend(string message)
        {
            try
            {
                byte[] data = Encoding.UTF8.GetBytes(message);
                pipe.Write(data, 0, data.Length);
                pipe.Flush();
                pipe.Dispose();
            }
            catch (Exception)
            {
            }
        }
    } // NamedPipeClient
} // CydaNia.Tracing
