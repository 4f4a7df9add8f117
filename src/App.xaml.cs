using System.Windows;
using Contract.Common;
using Ixtelin.Synapse3.Common;

namespace Ixtelin.Synapse3
{
    /// <summary>
    /// The page shows the headset that the device service has attached, so it becomes the current
    /// device before the main window opens.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            ApplicationSetting._instance.CurrentDevice = new DeviceInfo
            {
                Handle = DeviceService.Headset.Handle,
                Product_ID = DeviceService.Headset.Product_ID,
                Edition_ID = DeviceService.Headset.Edition_ID
            };
            base.OnStartup(e);
        }
    }
}
