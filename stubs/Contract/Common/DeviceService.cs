// Stand-in for the device service and the headset it drives, which can't be had here (see
// README.md): the in-memory state that the stand-in clients share, and its starting state.
using System;
using System.Collections.Generic;
using System.Linq;
using Contract.AudioLib;

namespace Contract.Common
{
    public static class DeviceService
    {
        /// <summary>
        /// The one headset attached at the start.
        /// </summary>
        public static readonly Device Headset = new Device { Handle = 1, Product_ID = 5, Edition_ID = 2 };

        private static readonly List<State> Devices = new List<State> { Attach(Headset) };

        internal class State
        {
            public Device Device;
            public List<Profile> Profiles;
            public Guid ActiveProfileId;
            public DefaultAudioDeviceV2 Audio;
        }

        /// <summary>
        /// The headset starts with one active profile, "Default", and three endpoints: its own,
        /// its THX Spatial Audio endpoint, routed to its own, and speakers, the default.
        /// </summary>
        private static State Attach(Device device)
        {
            Profile profile = new Profile { ProfileId = Guid.NewGuid(), Name = "Default", Device = device };
            List<AudioDeviceInfo> endpoints = new List<AudioDeviceInfo>
            {
                new AudioDeviceInfo { EndpointID = "headset", EndpointName = "Headset", LinkedPID = (int)device.Product_ID, VADID = "thx" },
                new AudioDeviceInfo { EndpointID = "thx", EndpointName = "Headset (THX Spatial Audio)" },
                new AudioDeviceInfo { EndpointID = "speakers", EndpointName = "Speakers" }
            };
            return new State
            {
                Device = device,
                Profiles = new List<Profile> { profile },
                ActiveProfileId = profile.ProfileId,
                Audio = new DefaultAudioDeviceV2
                {
                    Device = device,
                    DefaultDeviceID = "speakers",
                    RoutedDeviceID = "headset",
                    AudioDeviceList = endpoints.ToDictionary(t => t.EndpointID)
                }
            };
        }

        internal static State Find(uint handle) => Devices.FirstOrDefault(t => t.Device.Handle == handle);

        internal static State Owner(Profile profile) => Devices.FirstOrDefault(t => t.Profiles.Contains(profile));

        /// <summary>
        /// Runs a call on the state. A change of a device's active profile or default endpoint is
        /// then raised through DeviceEventsClient, after the state is let go, so that a handler may
        /// call the service again.
        /// </summary>
        internal static T Call<T>(Func<T> call)
        {
            T result;
            List<State> profileChanged, defaultChanged;
            lock (Devices)
            {
                Dictionary<State, Guid> profiles = Devices.ToDictionary(t => t, t => t.ActiveProfileId);
                Dictionary<State, string> defaults = Devices.ToDictionary(t => t, t => t.Audio.DefaultDeviceID);
                result = call();
                profileChanged = Devices.Where(t => t.ActiveProfileId != profiles[t]).ToList();
                defaultChanged = Devices.Where(t => t.Audio.DefaultDeviceID != defaults[t]).ToList();
            }
            DeviceEventsClient events = DeviceEventsClient.getInstance();
            profileChanged.ForEach(t => events.RaiseProfileChanged(t.Device.Copy(), t.ActiveProfileId));
            defaultChanged.ForEach(t => events.RaiseDefaultChanged(t.Device.Copy(),
                t.Audio.AudioDeviceList[t.Audio.DefaultDeviceID].EndpointName,
                t.Audio.AudioDeviceList[t.Audio.RoutedDeviceID].EndpointName));
            return result;
        }
    }
}
