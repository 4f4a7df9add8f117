using Contract.Common;
using Ixtelin.Synapse3.Common;

namespace Ixtelin.Synapse3.ViewModelCommon
{
    /// <summary>
    /// Base of the tabs' view models. Each reads its values from the active profile in the shared
    /// settings when created, reads them again on OnLoad, and lets go of them on Unload.
    /// </summary>
    public class ProfileControlVM : ObservableObjectModel
    {
        private Profile profile;

        public ProfileControlVM()
        {
            OnLoad();
        }

        public Profile Profile
        {
            get => profile;
            private set
            {
                profile = value;
                OnPropertyChanged(nameof(Profile));
            }
        }

        public void OnLoad()
        {
            Profile = ApplicationSetting.GetApplicationSettingInstance().ActiveProfile;
        }

        public void Unload()
        {
            Profile = null;
        }
    }
}
