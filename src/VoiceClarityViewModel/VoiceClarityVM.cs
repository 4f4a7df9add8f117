/*
 * Inherits profile reading and release from ProfileControlVM, with no members.
 */
using Ixtelin.Synapse3.ViewModelCommon;

namespace Ixtelin.Synapse3.VoiceClarityViewModel
{
    public class VoiceClarityVM : ProfileControlVM
    {
    }
}
