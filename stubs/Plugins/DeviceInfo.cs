// Stand-in for Xam.Plugin.DeviceInfo (not served by any registry): this machine plays the Android
// device, so its id is the machine's own and its name and model are the machine's name.
using System;
using System.IO;

namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform { Unknown, Android, iOS, WindowsPhone, Windows, WindowsTablet, WindowsPhoneRT, WindowsPhone81, Gtk, macOS, tvOS, watchOS, UWP }

    public interface IDeviceInfo
    {
        string Id { get; }
        string DeviceName { get; }
        string Model { get; }
        Platform Platform { get; }
    }
}

namespace Plugin.DeviceInfo
{
    using Plugin.DeviceInfo.Abstractions;

    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new MachineDeviceInfo();

        class MachineDeviceInfo : IDeviceInfo
        {
            public string Id { get; } = File.Exists("/etc/machine-id")
                ? File.ReadAllText("/etc/machine-id").Trim()
                : Environment.MachineName;
            public string DeviceName => Environment.MachineName;
            public string Model => Environment.MachineName;
            public Platform Platform => Platform.Android;
        }
    }
}
