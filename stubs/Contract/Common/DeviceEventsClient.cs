// Stand-in for the device service's event client, which can't be had here (see README.md). It
// raises what the stand-in service changes; nothing here resets a device's onboard memory.
using System;

namespace Contract.Common
{
    public class DeviceEventsClient
    {
        private static readonly DeviceEventsClient Instance = new DeviceEventsClient();

        public delegate void OnProfileSwitch(Device device, Guid guid);

        public event OnProfileSwitch OnProfileChanged;

        /// <summary>
        /// Raised with the device, its default endpoint's name and its routed endpoint's name.
        /// </summary>
        public event Action<Device, string, string> OnDefaultChanged;

        public event Action<Device, bool> OnEventResetOnboardMemChanged;

        public static DeviceEventsClient getInstance() => Instance;

        internal void RaiseProfileChanged(Device device, Guid guid) => OnProfileChanged?.Invoke(device, guid);

        internal void RaiseDefaultChanged(Device device, string defaultDeviceName, string routedDeviceName) =>
            OnDefaultChanged?.Invoke(device, defaultDeviceName, routedDeviceName);
    }
}
