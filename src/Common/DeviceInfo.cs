/*
 * The application's own record of a device's handle, product and edition numbers.
 */
namespace Ixtelin.Synapse3.Common
{
    public class DeviceInfo
    {
        public uint Handle { get; set; }
        public uint Product_ID { get; set; }
        public uint Edition_ID { get; set; }
    }
}
