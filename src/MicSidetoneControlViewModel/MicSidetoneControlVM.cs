/*
 * Inherits the profile handling of ProfileControlVM and declares no members.
 */
using Ixtelin.Synapse3.ViewModelCommon;

namespace Ixtelin.Synapse3.MicSidetoneControlViewModel
{
    public class MicSidetoneControlVM : ProfileControlVM
    {
    }
}
