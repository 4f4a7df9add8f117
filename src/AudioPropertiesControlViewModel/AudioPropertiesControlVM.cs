/*
 * A tab model bound to the active profile, plus a flag fixed once at construction.
 */
using Ixtelin.Synapse3.ViewModelCommon;

namespace Ixtelin.Synapse3.AudioPropertiesControlViewModel
{
    public class AudioPropertiesControlVM : ProfileControlVM
    {
        public AudioPropertiesControlVM(bool showExtendedControls)
        {
            // The base constructor has already read the active profile before this assignment
            // runs.
            ShowExtendedControls = showExtendedControls;
        }

        /// <summary>
        /// Kept for the control's view.
        /// </summary>
        public bool ShowExtendedControls { get; }
    }
}
