/*
 * Checks the spatial helper against DeviceService's starting headset, whose own endpoint is named
 * "Headset".
 */
using Contract.Common;
using Ixtelin.Synapse3.AudioAppsChannelViewModel;
using Ixtelin.Synapse3.Common;
using Xunit;

public class AudioAppsSpatialHelperTests
{
    [Fact]
    public void TellsWhetherTheRoutedEndpointIsTheCurrentDevicesOwn()
    {
        AudioAppsSpatialHelper helper = new AudioAppsSpatialHelper();
        ApplicationSetting._instance.CurrentDevice = new DeviceInfo { Handle = DeviceService.Headset.Handle, Product_ID = DeviceService.Headset.Product_ID };
        // Product 5 matches the "Headset" endpoint's LinkedPID, so only that name counts.
        Assert.True(helper.CheckIfCurrentDeviceIsSetAsTHXSpatial("Headset"));
        Assert.False(helper.CheckIfCurrentDeviceIsSetAsTHXSpatial("Speakers"));

        // Handle 99 finds no device, the service returns null, and the answer is false.
        ApplicationSetting._instance.CurrentDevice = new DeviceInfo { Handle = 99, Product_ID = DeviceService.Headset.Product_ID };
        Assert.False(helper.CheckIfCurrentDeviceIsSetAsTHXSpatial("Headset"));
    }
}
