using Contract.Common;

namespace Ixtelin.Synapse3.Common
{
    /// <summary>
    /// The settings that the whole program shares: the device shown and its active profile.
    /// </summary>
    public class ApplicationSetting
    {
        public static readonly ApplicationSetting _instance = new ApplicationSetting();

        private ApplicationSetting()
        {
        }

        public DeviceInfo CurrentDevice { get; set; }
        public Profile ActiveProfile { get; set; }
        public bool IsBasicMode { get; set; }

        public static ApplicationSetting GetApplicationSettingInstance() => _instance;
    }
}
