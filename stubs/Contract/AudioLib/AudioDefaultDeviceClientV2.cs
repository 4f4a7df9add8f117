// Stand-in for the device service's audio client, which can't be had here (see README.md). It
// keeps the endpoints in DeviceService's state and answers with copies, as over a wire.
using System.Threading.Tasks;
using Contract.Common;

namespace Contract.AudioLib
{
    public class AudioDefaultDeviceClientV2
    {
        /// <summary>
        /// Null for an unknown handle.
        /// </summary>
        public Task<DefaultAudioDeviceV2> GetByDeviceHandle(uint handle) =>
            Task.FromResult(DeviceService.Call(() => DeviceService.Find(handle)?.Audio.Copy()));

        /// <summary>
        /// Makes DefaultDeviceID the device's default endpoint; false for an unknown device or
        /// endpoint.
        /// </summary>
        public Task<bool> Set(DefaultAudioDeviceV2 defaultAudioDevice) => Task.FromResult(DeviceService.Call(() =>
        {
            DefaultAudioDeviceV2 audio = DeviceService.Find(defaultAudioDevice.Device.Handle)?.Audio;
            if (audio == null || !audio.AudioDeviceList.ContainsKey(defaultAudioDevice.DefaultDeviceID ?? ""))
            {
                return false;
            }
            audio.DefaultDeviceID = defaultAudioDevice.DefaultDeviceID;
            return true;
        }));
    }
}
