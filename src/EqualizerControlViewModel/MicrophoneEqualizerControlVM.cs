/*
 * Inherits the equalizer tab model unchanged, custom-bands flag included.
 */
namespace Ixtelin.Synapse3.EqualizerControlViewModel
{
    public class MicrophoneEqualizerControlVM : EqualizerControlVM
    {
    }
}
