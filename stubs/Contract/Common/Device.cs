// Stand-in for the device service's contract, which can't be had here (see README.md): a device
// as the service names it.
namespace Contract.Common
{
    public class Device
    {
        public uint Handle { get; set; }
        public uint Product_ID { get; set; }
        public uint Edition_ID { get; set; }

        internal Device Copy() => (Device)MemberwiseClone();
    }
}
