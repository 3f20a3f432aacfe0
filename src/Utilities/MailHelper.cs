/*
 * Sends an HTML mail through the messaging plugin and does nothing when the device can't send
 * mail; it also checks an address by parsing it.
 */
using System;
using Plugin.Messaging;

namespace ElvaLin.Utilities
{
    public static class MailHelper
    {
        public static void SendMail(string message, string to, string subject)
        {
            var emailMessenger = CrossMessaging.Current.EmailMessenger;

            if (emailMessenger.CanSendEmail)
            {
                var email = new EmailMessageBuilder().To(to)
                                                     .Subject(subject)
                                                     .BodyAsHtml(message)
                                                     .Build();
                emailMessenger.SendEmail(email);
            }
        }

        public static Boolean IsValidEmail(String email)
        {
            try
            {
                var mail = new System.Net.Mail.MailAddress(email);

                return mail.Address == email;
            }
            catch
            {
                // Null, empty or malformed input makes MailAddress throw, and that gives false.
                return false;
            }
        }
    }
}
