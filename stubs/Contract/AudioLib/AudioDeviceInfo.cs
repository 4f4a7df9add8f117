// Stand-in for the device service's audio contract, which can't be had here (see README.md): one
// audio endpoint. VADID names the endpoint's spatial audio endpoint; LinkedPID the product that
// the endpoint belongs to.
namespace Contract.AudioLib
{
    public class AudioDeviceInfo
    {
        public string EndpointID { get; set; }
        public string EndpointName { get; set; }
        public int LinkedPID { get; set; }
        public string VADID { get; set; }

        internal AudioDeviceInfo Copy() => (AudioDeviceInfo)MemberwiseClone();
    }
}
