// Stand-in for Xam.Plugins.Messaging (not served here): the phone's mail app. Sending a mail
// writes it as one file into the Outbox folder of the Personal folder.
using System;
using System.IO;

namespace Plugin.Messaging
{
    public static class CrossMessaging
    {
        public static Messaging Current { get; } = new Messaging();
    }

    public class Messaging
    {
        public EmailMessenger EmailMessenger { get; } = new EmailMessenger();
    }

    public class EmailMessenger
    {
        /// <summary>
        /// Always true here, whereas the plugin answers by whether the device can send mail.
        /// </summary>
        public bool CanSendEmail => true;

        public void SendEmail(IEmailMessage email)
        {
            var outbox = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Outbox");
            Directory.CreateDirectory(outbox);
            var file = Path.Combine(outbox, (Directory.GetFiles(outbox).Length + 1) + ".eml");
            File.WriteAllText(file, "To: " + email.To + "\nSubject: " + email.Subject
                + "\nContent-Type: text/html; charset=utf-8\n\n" + email.Message + "\n");
        }
    }

    public interface IEmailMessage
    {
        string To { get; }
        string Subject { get; }
        string Message { get; }
    }

    public class EmailMessageBuilder
    {
        readonly EmailMessage email = new EmailMessage();

        public EmailMessageBuilder To(string to)
        {
            email.To = to;
            return this;
        }

        public EmailMessageBuilder Subject(string subject)
        {
            email.Subject = subject;
            return this;
        }

        public EmailMessageBuilder BodyAsHtml(string body)
        {
            email.Message = body;
            return this;
        }

        public IEmailMessage Build()
        {
            return email;
        }

        class EmailMessage : IEmailMessage
        {
            public string To { get; set; }
            public string Subject { get; set; }
            public string Message { get; set; }
        }
    }
}
