/*
 * Adds nothing to ProfileControlVM's reading and release of the profile.
 */
using Ixtelin.Synapse3.ViewModelCommon;

namespace Ixtelin.Synapse3.SoundBassBoostViewModel
{
    public class SoundBassBoostVM : ProfileControlVM
    {
    }
}
