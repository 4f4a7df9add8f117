/*
 * Follows one tab model: the constructor reads the shared active profile, OnLoad(false) reads it
 * again, and Unload clears it.
 */
using Contract.Common;
using Ixtelin.Synapse3.AudioCalibrationViewModel;
using Ixtelin.Synapse3.Common;
using Xunit;

public class TabViewModelTests
{
    [Fact]
    public void ReadsTheActiveProfileWhenCreatedAndOnLoadAndLetsGoOnUnload()
    {
        Profile game = new Profile { Name = "Game" };
        Profile music = new Profile { Name = "Music" };
        ApplicationSetting._instance.ActiveProfile = game;
        AudioCalibrationV2VM calibration = new AudioCalibrationV2VM();
        Assert.Same(game, calibration.Profile);

        // Changing the setting alone leaves the model's profile as it was; only OnLoad picks up
        // the new one.
        ApplicationSetting._instance.ActiveProfile = music;
        calibration.OnLoad(false);
        Assert.Same(music, calibration.Profile);

        calibration.Unload();
        Assert.Null(calibration.Profile);
    }
}
