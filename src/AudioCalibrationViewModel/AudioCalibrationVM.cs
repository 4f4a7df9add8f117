/*
 * Adds nothing to ProfileControlVM; it reads the active profile when created.
 */
using Ixtelin.Synapse3.ViewModelCommon;

namespace Ixtelin.Synapse3.AudioCalibrationViewModel
{
    public class AudioCalibrationVM : ProfileControlVM
    {
    }
}
