// Stand-in for the device service's audio contract, which can't be had here (see README.md): a
// device's endpoints by id, the system default one and the one spatial audio is routed to.
using System.Collections.Generic;
using System.Linq;
using Contract.Common;

namespace Contract.AudioLib
{
    public class DefaultAudioDeviceV2
    {
        public Device Device { get; set; }
        public string DefaultDeviceID { get; set; }
        public string RoutedDeviceID { get; set; }
        public Dictionary<string, AudioDeviceInfo> AudioDeviceList { get; set; }

        internal DefaultAudioDeviceV2 Copy()
        {
            DefaultAudioDeviceV2 copy = (DefaultAudioDeviceV2)MemberwiseClone();
            copy.Device = Device.Copy();
            copy.AudioDeviceList = AudioDeviceList.ToDictionary(t => t.Key, t => t.Value.Copy());
            return copy;
        }
    }
}
