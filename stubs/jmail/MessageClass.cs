// Stand-in for the JMail COM component (jmail.MessageClass), which does not exist off Windows.
// It holds only the members that 004 Common.cs calls; Send hands the message to System.Net.Mail.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace jmail
{
    public class MessageClass
    {
        private MailMessage _Message = new MailMessage();
        private List<string[]> _Recipients = new List<string[]>();

        public bool Silent { get; set; }
        public bool Logging { get; set; }
        public string ContentType { get; set; }
        public string Charset { get; set; }
        public string From { get; set; }
        public string FromName { get; set; }
        public string MailServerUserName { get; set; }
        public string MailServerPassWord { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }

        /// <summary>
        /// Keeps the recipient; its address is read when the message is sent, so a bad one fails the send.
        /// </summary>
        public void AddRecipient(string email, string name, string key)
        {
            _Recipients.Add(new[] { email, name });
        }

        /// <summary>
        /// Sends the message to the SMTP server host, written as "host" or "host:port".
        /// </summary>
        public bool Send(string host, bool enque)
        {
            try
            {
                Encoding encoding = Encoding.GetEncoding(Charset);
                foreach (string[] recipient in _Recipients)
                    _Message.To.Add(new MailAddress(recipient[0], recipient[1]));
                _Message.From = new MailAddress(From, FromName, encoding);
                _Message.Subject = Subject;
                _Message.SubjectEncoding = encoding;
                _Message.Body = Body;
                _Message.BodyEncoding = encoding;
                _Message.IsBodyHtml = ContentType == "text/html";

                string[] parts = host.Split(':');
                SmtpClient client = new SmtpClient(parts[0], parts.Length > 1 ? int.Parse(parts[1]) : 25);
                if (!string.IsNullOrEmpty(MailServerUserName))
                    client.Credentials = new NetworkCredential(MailServerUserName, MailServerPassWord);
                client.Send(_Message);
                return true;
            }
            catch
            {
                if (Silent) return false;
                throw;
            }
        }

        public void Close()
        {
            _Message.Dispose();
        }
    }
}
