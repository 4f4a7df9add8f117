/*
 * A tab model bound to the active profile that holds the microphone controls' visibilities, given
 * at construction.
 */
using Ixtelin.Synapse3.ViewModelCommon;

namespace Ixtelin.Synapse3.MicEnhacementControlsViewModel
{
    public class MicEnhacementControlsVM : ProfileControlVM
    {
        public MicEnhacementControlsVM(VisibilityHelper visibilityHelper)
        {
            // Only the reference is stored, so later changes to the helper's values are seen here
            // too.
            VisibilityHelper = visibilityHelper;
        }

        /// <summary>
        /// Kept for the control's view.
        /// </summary>
        public VisibilityHelper VisibilityHelper { get; }
    }
}
