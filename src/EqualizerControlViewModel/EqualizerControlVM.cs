/*
 * A tab model bound to the active profile that adds one bindable custom-bands flag.
 */
using Ixtelin.Synapse3.ViewModelCommon;

namespace Ixtelin.Synapse3.EqualizerControlViewModel
{
    public class EqualizerControlVM : ProfileControlVM
    {
        private bool isCustomBandsVisible;

        public bool IsCustomBandsVisible
        {
            get => isCustomBandsVisible;
            set
            {
                isCustomBandsVisible = value;
                // Raised on every set, even when the value has not changed.
                OnPropertyChanged(nameof(IsCustomBandsVisible));
            }
        }
    }
}
