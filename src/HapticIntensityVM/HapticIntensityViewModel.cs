/*
 * Inherits ProfileControlVM's profile reading and release without adding anything.
 */
using Ixtelin.Synapse3.ViewModelCommon;

namespace Ixtelin.Synapse3.HapticIntensityVM
{
    public class HapticIntensityViewModel : ProfileControlVM
    {
    }
}
