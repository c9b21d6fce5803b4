using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Bellabex.Modules.Dysplay.ProductSheet;
using Xunit;

namespace Bellabex.Tests.Modules
{
    /// <summary>
    /// The request is mailed through the set server to every recipient, the visitor in blind
    /// copy when asked.
    /// </summary>
    public class MailTests
    {
        [Fact]
        public async Task SendEmail_ReachesEveryRecipient()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var host = MailViewModel.SmtpHost;
            var port = MailViewModel.SmtpPort;
            try
            {
                MailViewModel.SmtpHost = IPAddress.Loopback.ToString();
                MailViewModel.SmtpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
                var server = Task.Run(() => Receive(listener));
                // Made without its constructor, which reads its menu icon from WPF's resources.
                var viewModel = (MailViewModel)RuntimeHelpers.GetUninitializedObject(typeof(MailViewModel));
                viewModel.Addresses = new[] { "accueil@chalet.example", "direction@chalet.example" };
                viewModel.MailSubject = "Demande";
                viewModel.MailBody = "Bonjour";
                viewModel.CopyTo = true;

                Assert.True(viewModel.SendEmail("visiteur@mail.example"));

                var recipients = await server;
                Assert.Equal(new[] { "<accueil@chalet.example>", "<direction@chalet.example>", "<visiteur@mail.example>" }, recipients);
            }
            finally
            {
                MailViewModel.SmtpHost = host;
                MailViewModel.SmtpPort = port;
                listener.Stop();
            }
        }

        /// <summary>
        /// Answers one message's SMTP session and gives the recipients it was sent.
        /// </summary>
        private static List<string> Receive(TcpListener listener)
        {
            var recipients = new List<string>();
            using (var client = listener.AcceptTcpClient())
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream))
            using (var writer = new StreamWriter(stream) { NewLine = "\r\n", AutoFlush = true })
            {
                writer.WriteLine("220 localhost");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var command = line.Split(' ')[0].ToUpperInvariant();
                    if (command == "RCPT")
                        recipients.Add(line.Substring(line.IndexOf(':') + 1).Trim());
                    if (command == "DATA")
                    {
                        writer.WriteLine("354 go on");
                        while (reader.ReadLine() != ".") { }
                    }
                    writer.WriteLine("250 ok");
                    // The client keeps its connection for the next mail, so the session ends with
                    // the message.
                    if (command == "DATA")
                        break;
                }
            }
            return recipients;
        }
    }
}
