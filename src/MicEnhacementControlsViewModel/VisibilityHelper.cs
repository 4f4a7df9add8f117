using System.Windows;

namespace Ixtelin.Synapse3.MicEnhacementControlsViewModel
{
    /// <summary>
    /// Which of the microphone enhancement controls a headset shows.
    /// </summary>
    public class VisibilityHelper
    {
        public Visibility ActiveNoiseCancellationVisibility { get; set; }
        public Visibility MicAmbientNoiseReductionVisibility { get; set; }
        public Visibility MicAmbientNoiseReductionNoSliderVisibility { get; set; }
        public Visibility MicEchoNoiseCancellationVisibility { get; set; }
    }
}
