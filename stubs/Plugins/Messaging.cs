// Stand-in for Xam.Plugins.Messaging (not served by any registry): the device's mail app; the
// host prints the mail the device would hand to it.
using System;
using Plugin.Messaging;

namespace Plugin.Messaging
{
    public interface IEmailTask
    {
        bool CanSendEmail { get; }
        void SendEmail(string to, string subject, string message);
    }

    public interface IMessaging
    {
        IEmailTask EmailMessenger { get; }
    }

    public static class CrossMessaging
    {
        public static IMessaging Current { get; } = new DeviceMessaging();

        class DeviceMessaging : IMessaging, IEmailTask
        {
            public IEmailTask EmailMessenger => this;
            public bool CanSendEmail => true;

            public void SendEmail(string to, string subject, string message) =>
                Console.WriteLine($"[email] to={to} subject={subject} body={message}");
        }
    }
}
