/*
 * Runs a tiny SMTP server on a loopback port picked by the operating system so tests can capture
 * the mail the application sends. The constructor starts listening and launches an accept loop in
 * the background, and each connection is then served on its own task. Serve answers every command
 * with a success code and, at the end of each DATA block, adds the collected recipients and the
 * raw message text to Mails. WaitFor polls that shared queue from the test thread. Dispose stops
 * the listener, which ends the accept loop.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace VALVINEX.Tests
{
    /// <summary>
    /// A minimal SMTP server on 127.0.0.1 that keeps every mail it receives (recipients and raw data).
    /// </summary>
    public sealed class SmtpListener : IDisposable
    {
        /// <summary>
        /// Port 0 lets the operating system choose a free port, so listeners in different tests
        /// don't collide; the real port is known only after Start.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);

        /// <summary>
        /// A concurrent queue is needed because several Serve tasks may enqueue while a test thread
        /// enumerates it in WaitFor.
        /// </summary>
        public ConcurrentQueue<(string[] To, string Data)> Mails { get; } = new ConcurrentQueue<(string[] To, string Data)>();

        /// <summary>
        /// Reads the bound port, which is only meaningful after the constructor has called Start.
        /// </summary>
        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public SmtpListener()
        {
            _listener.Start();
            // Fire and forget: the accept loop keeps running until Dispose stops the listener.
            _ = Task.Run(AcceptAsync);
        }

        /// <summary>
        /// Waits up to five seconds for a mail to the address whose data contains the text.
        /// </summary>
        public (string[] To, string Data) WaitFor(string to, string text = "")
        {
            // Fifty tries with a 100 ms sleep after each gives the roughly five seconds promised
            // above.
            for (int i = 0; i < 50; i++)
            {
                // With the default empty text, Contains("") is true, so any mail to the address
                // matches.
                var mail = Mails.FirstOrDefault(m => m.To.Contains(to) && m.Data.Contains(text));
                // When nothing matches, FirstOrDefault yields a default tuple whose To is null.
                if (mail.To != null)
                    return mail;
                Thread.Sleep(100);
            }
            throw new TimeoutException($"No mail to {to} with \"{text}\"");
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                // Stopping the listener makes the pending accept throw, and either exception type
                // ends the loop quietly.
                try { client = await _listener.AcceptTcpClientAsync(); }
                catch (ObjectDisposedException) { return; }
                catch (SocketException) { return; }
                // Each client gets its own task so a long session doesn't hold up further accepts.
                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream))
            using (var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\r\n" })
            {
                writer.WriteLine("220 localhost SMTP");
                // Recipients build up across RCPT TO commands and are cleared after each DATA, so
                // a second mail on the same connection starts empty.
                var to = new System.Collections.Generic.List<string>();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // The upper-cased copy is used only for matching, so the address below keeps
                    // its original case.
                    var command = line.ToUpperInvariant();
                    if (command.StartsWith("EHLO") || command.StartsWith("HELO"))
                        writer.WriteLine("250 localhost");
                    else if (command.StartsWith("RCPT TO:"))
                    {
                        // Substring(8) skips "RCPT TO:"; for example "RCPT TO: <a@b>" leaves "
                        // <a@b>", which the trim turns into "a@b".
                        to.Add(line.Substring(8).Trim(' ', '<', '>'));
                        writer.WriteLine("250 OK");
                    }
                    else if (command == "DATA")
                    {
                        writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                        var data = new System.Text.StringBuilder();
                        // A line holding only "." ends the message and is not stored. If the
                        // stream ends first, the partial text is still queued.
                        while ((line = reader.ReadLine()) != null && line != ".")
                            data.AppendLine(line);
                        Mails.Enqueue((to.ToArray(), data.ToString()));
                        to.Clear();
                        writer.WriteLine("250 OK");
                    }
                    else if (command == "QUIT")
                    {
                        writer.WriteLine("221 Bye");
                        // Returning leaves the using blocks, which closes the connection.
                        return;
                    }
                    else
                        writer.WriteLine("250 OK");
                }
            }
        }

        /// <summary>
        /// Pending accepts fail once the listener stops. Sessions that are already open run on
        /// until their clients close them.
        /// </summary>
        public void Dispose() => _listener.Stop();
    }
}
