/*
 * Declared under the CommonVMs namespace; adds nothing to ProfileControlVM.
 */
using Ixtelin.Synapse3.ViewModelCommon;

namespace Ixtelin.Synapse3.CommonVMs.THXSpatialV2VM
{
    public class THXSpatialV2ControlVM : ProfileControlVM
    {
    }
}
