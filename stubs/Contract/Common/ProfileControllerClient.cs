// Stand-in for the device service's profile client, which can't be had here (see README.md). It
// keeps the profiles in DeviceService's state and answers with copies, as over a wire.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Contract.Common
{
    public class ProfileControllerClient : IDisposable
    {
        private bool disposed;

        public List<Profile> GetProfilesByDeviceHandle(uint handle) =>
            Call(() => DeviceService.Find(handle)?.Profiles.Select(t => t.Copy()).ToList() ?? new List<Profile>());

        /// <summary>
        /// A profile with no Name when the device has none.
        /// </summary>
        public Profile GetActiveProfileByDeviceHandle(uint handle) => Call(() =>
        {
            DeviceService.State state = DeviceService.Find(handle);
            return state?.Profiles.FirstOrDefault(t => t.ProfileId == state.ActiveProfileId)?.Copy() ?? new Profile();
        });

        public void Set(Profile profile) => Call(() =>
        {
            DeviceService.State state = DeviceService.Owner(profile);
            if (state != null)
            {
                state.ActiveProfileId = profile.ProfileId;
            }
            return state;
        });

        /// <summary>
        /// A new active profile named "Profile N"; a profile with no Name for an unknown device.
        /// </summary>
        public Profile Add(Device device) => Call(() =>
        {
            DeviceService.State state = DeviceService.Find(device.Handle);
            return state == null ? new Profile() : AddActive(state, "Profile");
        });

        /// <summary>
        /// An active copy named after the profile; null for an unknown profile.
        /// </summary>
        public Profile Duplicate(Profile profile) => Call(() =>
        {
            DeviceService.State state = DeviceService.Owner(profile);
            return state == null ? null : AddActive(state, state.Profiles.Find(t => t.Equals(profile)).Name + " copy");
        });

        public bool Rename(Profile profile) => Call(() =>
        {
            Profile known = DeviceService.Owner(profile)?.Profiles.Find(t => t.Equals(profile));
            if (known != null)
            {
                known.Name = profile.Name;
            }
            return known != null;
        });

        /// <summary>
        /// A device's last profile stays. Deleting the active one makes the first left active.
        /// </summary>
        public bool Delete(Profile profile) => Call(() =>
        {
            DeviceService.State state = DeviceService.Owner(profile);
            if (state == null || state.Profiles.Count == 1)
            {
                return false;
            }
            state.Profiles.Remove(profile);
            if (state.ActiveProfileId == profile.ProfileId)
            {
                state.ActiveProfileId = state.Profiles[0].ProfileId;
            }
            return true;
        });

        public void Dispose()
        {
            disposed = true;
        }

        private T Call<T>(Func<T> call)
        {
            if (disposed)
            {
                throw new ObjectDisposedException(nameof(ProfileControllerClient));
            }
            return DeviceService.Call(call);
        }

        /// <summary>
        /// Adds a profile under the first name "prefix N" that the device does not have yet, and
        /// makes it active.
        /// </summary>
        private static Profile AddActive(DeviceService.State state, string prefix)
        {
            Profile profile = new Profile
            {
                ProfileId = Guid.NewGuid(),
                Name = Enumerable.Range(1, int.MaxValue).Select(n => $"{prefix} {n}").First(name => state.Profiles.All(t => t.Name != name)),
                Device = state.Device
            };
            state.Profiles.Add(profile);
            state.ActiveProfileId = profile.ProfileId;
            return profile.Copy();
        }
    }
}
