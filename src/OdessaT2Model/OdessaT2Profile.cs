using Contract.Common;
using Ixtelin.Synapse3.ViewModelCommon;

namespace Ixtelin.Synapse3.OdessaT2Model
{
    /// <summary>
    /// A profile in the page's list. ProfileNameLocal is the name shown, so a rename shows at once.
    /// </summary>
    public class OdessaT2Profile : ObservableObjectModel
    {
        private string profileNameLocal;

        public OdessaT2Profile(Profile profile)
        {
            DeviceProfile = profile;
            profileNameLocal = profile.Name;
        }

        public Profile DeviceProfile { get; }

        public string ProfileNameLocal
        {
            get => profileNameLocal;
            set
            {
                profileNameLocal = value;
                OnPropertyChanged(nameof(ProfileNameLocal));
            }
        }
    }
}
