/*
 * Accepts a single connection on a background task and plays just enough SMTP for a client to send
 * one message. Each line read outside DATA, including the answers to AUTH LOGIN challenges, goes
 * into Commands, and the DATA lines up to a lone "." are collected. Message completes with that
 * text after QUIT or when the client closes. Tests should read Commands only after awaiting
 * Message, because the list is filled on the background task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace DevExpressContrib.Tests {
    /// <summary>
    /// A one-message SMTP server on 127.0.0.1 and a free port: it records the commands and the
    /// message data it receives, and offers AUTH LOGIN and PLAIN.
    /// </summary>
    public sealed class SmtpListener : IDisposable {
        /// <summary>
        /// Port 0 lets the system choose a free port, which Port reads back once Start has run.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly List<string> Commands = new List<string>();
        public readonly Task<string> Message;

        public SmtpListener() {
            listener.Start();
            // Accepting blocks, so it runs on its own task and the constructor returns at once.
            Message = Task.Run(() => Receive());
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        private string Receive() {
            using (TcpClient client = listener.AcceptTcpClient()) {
                // A client that stops talking makes ReadLine fail after 20 seconds, so Message
                // faults instead of hanging the test.
                client.ReceiveTimeout = 20000;
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                // AutoFlush sends each reply at once, and SMTP needs CRLF line ends.
                var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                var data = new StringBuilder();
                writer.WriteLine("220 localhost ready");
                string line;
                while ((line = reader.ReadLine()) != null) {
                    Commands.Add(line);
                    // Only the first word is compared, case-insensitively; AUTH LOGIN is matched
                    // on the whole line instead, because it may carry an initial response.
                    string verb = line.Split(' ')[0].ToUpperInvariant();
                    if (verb == "EHLO") {
                        writer.WriteLine("250-localhost");
                        // The 250- line continues the EHLO reply and the 250 line ends it; the
                        // last line advertises AUTH, so the client may authenticate.
                        writer.WriteLine("250 AUTH LOGIN PLAIN");
                    } else if (line.StartsWith("AUTH LOGIN", StringComparison.OrdinalIgnoreCase)) {
                        // The first 334 challenge is sent only when the command has nothing after
                        // "AUTH LOGIN". The second challenge always follows, and each answer is
                        // recorded in Commands.
                        if (line.Length <= "AUTH LOGIN".Length) {
                            writer.WriteLine("334 VXNlcm5hbWU6");
                            Commands.Add(reader.ReadLine());
                        }
                        writer.WriteLine("334 UGFzc3dvcmQ6");
                        Commands.Add(reader.ReadLine());
                        writer.WriteLine("235 ok");
                    } else if (verb == "AUTH") {
                        // Any other AUTH command, such as PLAIN with its credentials on the same
                        // line, is accepted at once.
                        writer.WriteLine("235 ok");
                    } else if (verb == "DATA") {
                        writer.WriteLine("354 go on");
                        while ((line = reader.ReadLine()) != null && line != ".") {
                            data.AppendLine(line);
                        }
                        writer.WriteLine("250 queued");
                    } else if (verb == "QUIT") {
                        writer.WriteLine("221 bye");
                        break;
                    } else {
                        writer.WriteLine("250 ok");
                    }
                }
                // If several DATA commands arrive, their texts end up one after the other.
                return data.ToString();
            }
        }

        public void Dispose() {
            // Stopping the listener while no client has connected makes AcceptTcpClient throw, so
            // Message ends faulted rather than pending.
            listener.Stop();
        }
    }
}
