using System.Linq;
using Contract.AudioLib;
using Ixtelin.Synapse3.Common;

namespace Ixtelin.Synapse3.AudioAppsChannelViewModel
{
    public class AudioAppsSpatialHelper
    {
        private readonly AudioDefaultDeviceClientV2 audioDefaultDeviceClient = new AudioDefaultDeviceClientV2();

        /// <summary>
        /// True when the routed endpoint is the current device's own endpoint, the one whose
        /// LinkedPID is its product; false when the service returns nothing.
        /// </summary>
        public bool CheckIfCurrentDeviceIsSetAsTHXSpatial(string routedDeviceName)
        {
            DeviceInfo deviceInfo = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;
            DefaultAudioDeviceV2 defaultAudioDevice = audioDefaultDeviceClient.GetByDeviceHandle(deviceInfo.Handle).Result;
            AudioDeviceInfo ownEndpoint = defaultAudioDevice?.AudioDeviceList.Values.
                FirstOrDefault(t => t.LinkedPID == (int)deviceInfo.Product_ID);
            return ownEndpoint != null && ownEndpoint.EndpointName == routedDeviceName;
        }
    }
}
