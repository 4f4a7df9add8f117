/*
 * Maps the application's DeviceInfo onto the service's Device by copying its three numbers.
 */
using Contract.Common;

namespace Ixtelin.Synapse3.Common
{
    public static class UtilityFunctions
    {
        /// <summary>
        /// A null deviceInfo throws NullReferenceException here.
        /// </summary>
        public static Device ConvertDevice(DeviceInfo deviceInfo) => new Device
        {
            Handle = deviceInfo.Handle,
            Product_ID = deviceInfo.Product_ID,
            Edition_ID = deviceInfo.Edition_ID
        };
    }
}
