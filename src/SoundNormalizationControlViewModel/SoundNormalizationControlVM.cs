/*
 * Inherits ProfileControlVM as it is and declares nothing more.
 */
using Ixtelin.Synapse3.ViewModelCommon;

namespace Ixtelin.Synapse3.SoundNormalizationControlViewModel
{
    public class SoundNormalizationControlVM : ProfileControlVM
    {
    }
}
