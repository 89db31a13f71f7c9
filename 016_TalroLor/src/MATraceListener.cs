/*
 * Sends trace text as UDP datagrams when the MATRACE environment variable is on. Write calls
 * collect fragments in a buffer. WriteLine adds a timestamp at the front, sends the whole buffer
 * as one ASCII packet and then clears it. The UDP client is created on the first send and reused
 * after that, while the port and host variables are read again on every send.
 */
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Text;


namespace CydaNia
{
    //MA Trace Support
    // to enable MA Trace add an environment variable on the computer named MATRACE
    // that has a value of ON.   To turn off remove the environment variable.
    //
    // MATRACEAPPPORT = port to send packets to, if not used the default of 59165 is used
    // MATRACEAPPHOSTNAME = host to send packets to, if not used localhost is used
    //

    public class MATraceListener : TraceListener
    {
        UdpClient client = null;
        StringBuilder strMsgBuffer = new StringBuilder();

        #region Public Methods

        /// <summary>
        /// Returns true at once if the client already exists, so turning MATRACE off after the
        /// first successful attach does not stop tracing. Any exception while creating the client
        /// yields false.
        /// </summary>
        public bool AttachToMATraceQueue()
        {
            try
            {
                if (client == null)
                {
                    // if trace not enabled abort.
                    string CheckTrace = System.Environment.GetEnvironmentVariable("MATRACE");
                    if (string.IsNullOrEmpty(CheckTrace))
                        return false;

                    if (CheckTrace.ToLowerInvariant() != "on")
                        return false;

                    client = new UdpClient();
                    client.EnableBroadcast = true;
                    client.DontFragment = true;
                }
                return true;
            }
            catch
            {
            }

            return false;
        }


        private void Send(string traceMessage)
        {
            try
            {
                if (AttachToMATraceQueue() == false) return;
                string sDestPort;
                string EndPointHastname;

                try
                {
                    sDestPort = System.Environment.GetEnvironmentVariable("MATRACEAPPPORT");
                    if (string.IsNullOrEmpty(sDestPort))
                        sDestPort = "59165";

                    EndPointHastname = System.Environment.GetEnvironmentVariable("MATRACEAPPHOSTNAME");
                    if (string.IsNullOrEmpty(EndPointHastname))
                        EndPointHastname = "localhost";
                }
                catch
                {
                    sDestPort = "59165";
                    EndPointHastname = "localhost";
                }

                byte[] packet = System.Text.Encoding.ASCII.GetBytes(traceMessage);
                // A non-numeric or out-of-range port makes Convert.ToInt32 throw FormatException
                // or OverflowException. Both are caught below, so the message is dropped without
                // any report.
                client.Send(packet, packet.Length, EndPointHastname, System.Convert.ToInt32(sDestPort));

            }
            catch (SocketException ex)
            {
                // For socket error 10040 the message is cut to its first 513 characters, a
                // truncation marker is added, and it is sent again. A message of 513 characters or
                // fewer makes Remove throw ArgumentOutOfRangeException, which is caught below.
                if (ex.ErrorCode == 10040)
                {
                    traceMessage = traceMessage.Remove(513) + " {Truncated...}";
                    Send(traceMessage);
                }
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }
            catch (ArgumentOutOfRangeException)
            {
            }
        }
        #endregion

        public override void Write(string sMessage)
        {
            lock (this)
            {
                // Each fragment gets a trailing semicolon. For example, Write("a") then Write("b")
                // leaves "a;b;" waiting for the next WriteLine.
                strMsgBuffer.Append(sMessage + ";");
            }
        }
        public override void WriteLine(string sMessage)
        {
            lock (this)
            {
                // Continuing the example, WriteLine("c") sends "<timestamp> ; a;b;c" and then
                // empties the buffer. Write takes the same lock, so fragments from other threads
                // cannot land in the middle of this sequence.
                strMsgBuffer.Insert(0, System.DateTime.Now.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss.fff") + " ; ");
                strMsgBuffer.Append(sMessage);
                Send(strMsgBuffer.ToString());
                strMsgBuffer.Remove(0, strMsgBuffer.Length);
            }
        }
    }
}
