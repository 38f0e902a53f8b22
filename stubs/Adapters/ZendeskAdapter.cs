// Stand-in for ZendeskAdapter of VALVINEX.Common.Adapters, the client of an outside support-ticket service
// that can't be had. Instead of posting, PostTicket writes the prepared ticket (ticket.txt and a copy of its
// attachment) into a new folder under %TEMP%\ZendeskTickets.
using System;
using System.IO;

namespace VALVINEX.Common.Adapters
{
    public class ZendeskAdapter
    {
        private string _ticket;
        private string _attachmentPath;

        public ZendeskAdapter(ZendeskCredentials credentials)
        {
        }

        public void CreateTicket(string user, string email, string subject, string body, string attachmentPath)
        {
            _ticket = $"From: {user} <{email}>{Environment.NewLine}Subject: {subject}{Environment.NewLine}{Environment.NewLine}{body}";
            _attachmentPath = attachmentPath;
        }

        public void PostTicket()
        {
            if (_ticket == null)
            {
                throw new InvalidOperationException("No ticket was created.");
            }

            var folder = Path.Combine(Path.GetTempPath(), "ZendeskTickets", $"{DateTime.Now:yyyyMMdd-HHmmss-fff}");
            Directory.CreateDirectory(folder);
            if (_attachmentPath != null)
            {
                File.Copy(_attachmentPath, Path.Combine(folder, Path.GetFileName(_attachmentPath)));
            }

            File.WriteAllText(Path.Combine(folder, "ticket.txt"), _ticket);
        }
    }
}
