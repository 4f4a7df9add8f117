/*
 * A tab model bound to the active profile, with a read-only flag chosen by its creator.
 */
using Ixtelin.Synapse3.ViewModelCommon;

namespace Ixtelin.Synapse3.MicVolumeControlViewModel
{
    public class MicVolumeControlVM : ProfileControlVM
    {
        public MicVolumeControlVM(bool showExtendedControls)
        {
            // The active profile was read by the base constructor before this runs.
            ShowExtendedControls = showExtendedControls;
        }

        /// <summary>
        /// Kept for the control's view.
        /// </summary>
        public bool ShowExtendedControls { get; }
    }
}
