/*
 * Declares no members beyond what ProfileControlVM gives it.
 */
using Ixtelin.Synapse3.ViewModelCommon;

namespace Ixtelin.Synapse3.VolumeControlViewModel
{
    public class VolumeControlVM : ProfileControlVM
    {
    }
}
