/*
 * Backs a WPF page for one headset. It manages three things: the device's profile list, the child
 * view models for each tab, and a warning about whether the headset's spatial audio endpoint is
 * the Windows default. The constructor runs Initialize, which subscribes to device events and
 * starts the spatial check, and then wires the commands. It also selects a placeholder profile
 * while isLoading is true, so nothing is sent to the profile service yet. The view then sets
 * SelectedTabIndex. The first real index loads the profiles and the tab's controls and clears
 * isLoading. Profile commands call the service on Task.Run threads and apply list changes through
 * PutOnUiThread, which uses the captured SynchronizationContext. Unloaded undoes the subscriptions
 * and drops the clients and child view models.
 */
using Contract.AudioLib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtelin.Synapse3.AudioAppsChannelViewModel;
using Ixtelin.Synapse3.AudioCalibrationViewModel;
using Ixtelin.Synapse3.AudioPropertiesControlViewModel;
using Ixtelin.Synapse3.AudioSpatialDemoControlViewModel;
using Ixtelin.Synapse3.Common;
using Ixtelin.Synapse3.CommonVMs.THXSpatialV2VM;
using Ixtelin.Synapse3.EqualizerControlViewModel;
using Ixtelin.Synapse3.HapticIntensityVM;
using Ixtelin.Synapse3.Logging;
using Ixtelin.Synapse3.Model;
using Ixtelin.Synapse3.MicEnhacementControlsViewModel;
using Ixtelin.Synapse3.MicSidetoneControlViewModel;
using Ixtelin.Synapse3.MicVolumeControlViewModel;
using Ixtelin.Synapse3.OdessaT2Model;
using Ixtelin.Synapse3.SoundBassBoostViewModel;
using Ixtelin.Synapse3.SoundNormalizationControlViewModel;
using Ixtelin.Synapse3.VoiceClarityViewModel;
using Ixtelin.Synapse3.VolumeControlViewModel;
using Ixtelin.Synapse3.ViewModelCommon;
using Contract.Common;

namespace Ixtelin.Synapse3.OdessaT2ViewModel
{
    public class OdessaT2ViewModel : ObservableObjectModel
    {
        /// <summary>
        /// -1 means no tab yet; TabSelectionChanged ignores -1, so no profiles or controls load
        /// until the view sets a real index.
        /// </summary>
        private int selectedTabIndex = -1;
        private ObservableCollection<OdessaT2Profile> getProfileList = new ObservableCollection<OdessaT2Profile>();

        /// <summary>
        /// Created in Initialize and set to null by Unloaded, so the spatial check and
        /// SetDefaultTHXSpatialAudio need the page to be loaded.
        /// </summary>
        private AudioDefaultDeviceClientV2 audioDefaultDeviceClient;
        /// <summary>
        /// Last snapshot of default, routed and known endpoints returned by the service for this
        /// device's handle; CheckIfTHXSpatialEndPointToBeSet refreshes it on every run.
        /// </summary>
        private DefaultAudioDeviceV2 defaultAudioDevice;
        private AudioAppsSpatialHelper audioAppsSpatialHelper;
        private Visibility defaultTHXSpatialAudioVisibility;
        private Visibility tHXSpatialAudioInUseVisibility;
        /// <summary>
        /// The headset's spatial endpoint found by CheckIfTHXSpatialEndPointToBeSet.
        /// SetDefaultTHXSpatialAudio sends its EndpointID and does nothing while it is null.
        /// </summary>
        private AudioDeviceInfo defaultDevice;
        private bool isSetTHXSpatialPopUpOpen;

        private const string THX_SPATIAL = "(THX SPATIAL AUDIO)";
        private const string AUDIO = "AUDIO";

        /// <summary>
        /// WarningPressed opens the pop-up; SetDefaultTHXSpatialAudio closes it whether or not the
        /// service call succeeded.
        /// </summary>
        public bool IsSetTHXSpatialPopUpOpen
        {
            get => isSetTHXSpatialPopUpOpen;
            set
            {
                isSetTHXSpatialPopUpOpen = value;
                OnPropertyChanged(nameof(IsSetTHXSpatialPopUpOpen));
            }
        }
        /// <summary>
        /// Has no backing field. Both visibility setters raise its change notification so bindings
        /// see it update with them.
        /// </summary>
        public bool HasWarning => THXSpatialAudioInUseVisibility == Visibility.Visible ||
            DefaultTHXSpatialAudioVisibility == Visibility.Visible;
        /// <summary>
        /// Name of the endpoint that audio is routed to when it is not the headset. It is written
        /// only in the "in use" branch of CheckIfTHXSpatialEndPointToBeSet, so it keeps its last
        /// value after the warnings clear.
        /// </summary>
        public string RoutedDevice
        {
            get => routedDevice;
            set
            {
                routedDevice = value;
                OnPropertyChanged(nameof(RoutedDevice));
            }
        }
        public Visibility THXSpatialAudioInUseVisibility
        {
            get => tHXSpatialAudioInUseVisibility;
            set
            {
                tHXSpatialAudioInUseVisibility = value;
                OnPropertyChanged(nameof(THXSpatialAudioInUseVisibility));
                OnPropertyChanged(nameof(HasWarning));
            }
        }
        public Visibility DefaultTHXSpatialAudioVisibility
        {
            get => defaultTHXSpatialAudioVisibility;
            set
            {
                defaultTHXSpatialAudioVisibility = value;
                OnPropertyChanged(nameof(DefaultTHXSpatialAudioVisibility));
                OnPropertyChanged(nameof(HasWarning));
            }
        }
        public ICommand SetDefaultTHXSpatialAudioCommand { get; set; }

        /// <summary>
        /// Events for other products are ignored. A match on Product_ID reruns the whole check, and
        /// the passed names are only logged; the check re-reads everything from the service.
        /// </summary>
        private void DeviceEventsClient_OnDefaultChanged(Device device, string defaultDeviceName, string routedDeviceName)
        {
            RzLogger.Info($"Odessa DeviceEventsClient_OnDefaultChanged: {device} default: {defaultDeviceName}" +
                $" routed: {routedDeviceName}");
            if (device.Product_ID == ApplicationSetting._instance.CurrentDevice.Product_ID)
            {
                CheckIfTHXSpatialEndPointToBeSet();
            }
        }

        /// <summary>
        /// Hands the routed name to the shared spatial helper and returns its answer unchanged.
        /// </summary>
        private bool CheckIfCurrentDeviceIsSetAsTHXSpatial(string routedDeviceName)
        {
            return audioAppsSpatialHelper.CheckIfCurrentDeviceIsSetAsTHXSpatial(routedDeviceName);
        }

        /// <summary>
        /// Resets both warnings first, so a result from an earlier run never survives this one. It
        /// runs until the await inside Initialize, and the rest continues after the service
        /// answers. With no snapshot at all, the default warning is shown.
        /// </summary>
        private async void CheckIfTHXSpatialEndPointToBeSet()
        {
            DefaultTHXSpatialAudioVisibility = Visibility.Collapsed;
            THXSpatialAudioInUseVisibility = Visibility.Collapsed;
            defaultAudioDevice = await audioDefaultDeviceClient.
                GetByDeviceHandle(deviceInfo.Handle);
            if (defaultAudioDevice == null)
            {
                DefaultTHXSpatialAudioVisibility = Visibility.Visible;
                return;
            }
            // The headset's own entry is the one whose LinkedPID equals this product ID.
            // FirstOrDefault over the pairs yields a default pair with a null Value when none
            // matches. The second lookup then picks the entry whose EndpointID is that entry's
            // VADID, which is the spatial endpoint.
            var currentDevice = defaultAudioDevice.AudioDeviceList.
                 Where(t => t.Value.LinkedPID == (int)deviceInfo.Product_ID).
                 FirstOrDefault().Value;
            // Without the headset's entry or its spatial endpoint there is nothing to set, so
            // both warnings stay hidden.
            defaultDevice = currentDevice == null ? null : defaultAudioDevice.AudioDeviceList.
               Where(t => t.Value.EndpointID == currentDevice.VADID).
               FirstOrDefault().Value;
            if (defaultDevice == null)
            {
                return;
            }
            // The spatial endpoint is already the system default, so only the routing decides what
            // to show. For example, default "A", spatial "A" and routed " Unset " trim to a
            // case-insensitive match, so the default is set again.
            if(defaultDevice.EndpointID == defaultAudioDevice.DefaultDeviceID)
            {
                if(string.IsNullOrEmpty(defaultAudioDevice.RoutedDeviceID) || 
                    string.Equals(defaultAudioDevice.RoutedDeviceID?.Trim(), "unset",
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    SetDefaultTHXSpatialAudio(null);
                }
                else if(currentDevice.EndpointID == 
                    defaultAudioDevice.RoutedDeviceID)
                {
                    DefaultTHXSpatialAudioVisibility = Visibility.Collapsed;
                    THXSpatialAudioInUseVisibility = Visibility.Collapsed;
                }
                else
                {
                    // Another endpoint receives the routed audio. Its name is looked up in the
                    // same list for the message. It is null when that ID is not in the list.
                    THXSpatialAudioInUseVisibility = Visibility.Visible;
                    DefaultTHXSpatialAudioVisibility = Visibility.Collapsed;
                    var defaultEndPoint = defaultAudioDevice.AudioDeviceList.
                        Where(t => t.Value.EndpointID == 
                        defaultAudioDevice.RoutedDeviceID).
                       FirstOrDefault().Value;
                    RoutedDevice = defaultEndPoint?.EndpointName;
                }
            }
            else
            {
                // The spatial endpoint is not the system default, so the pop-up's action is
                // offered through the default warning.
                DefaultTHXSpatialAudioVisibility = Visibility.Visible;
                THXSpatialAudioInUseVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Makes the spatial endpoint found by CheckIfTHXSpatialEndPointToBeSet the system default.
        /// Until that method has found defaultDevice, nothing is sent. The warnings are cleared only
        /// when the service reports success, but the pop-up closes either way.
        /// </summary>
        private async void SetDefaultTHXSpatialAudio(object obj)
        {
            if (defaultDevice == null)
            {
                IsSetTHXSpatialPopUpOpen = false;
                return;
            }
            // The request names only the device and the new default endpoint; routing is left to
            // the service.
            DefaultAudioDeviceV2 defaultAudio = new DefaultAudioDeviceV2()
            {
                Device = UtilityFunctions.ConvertDevice(deviceInfo),
                DefaultDeviceID = defaultDevice.EndpointID
            };
            if (await audioDefaultDeviceClient.Set(defaultAudio))
            {
                DefaultTHXSpatialAudioVisibility = Visibility.Collapsed;
                THXSpatialAudioInUseVisibility = Visibility.Collapsed;
            }
            IsSetTHXSpatialPopUpOpen = false;
        }

        /// <summary>
        /// Bound to WarningPressedCommand; only opens the pop-up, and the actual change waits for
        /// SetDefaultTHXSpatialAudioCommand.
        /// </summary>
        private void WarningPressed(object obj)
        {
            IsSetTHXSpatialPopUpOpen = true;
        }

        /// <summary>
        /// Raised after profile selection, add, delete and duplicate so the view can refresh
        /// lighting. In AddProfile and DuplicateProfile it is raised on the Task.Run thread rather
        /// than through PutOnUiThread.
        /// </summary>
        public event Action LoadLightingTab;
        public string ProductImagePath
        {
            get { return productPath; }
            set { productPath = value; OnPropertyChanged("ProductImagePath"); }
        }
        /// <summary>
        /// Every set, even to the same index, raises the notification and then runs
        /// TabSelectionChanged. Reselecting a tab therefore reloads its controls.
        /// </summary>
        public int SelectedTabIndex
        {
            get { return selectedTabIndex; }
            set
            {
                selectedTabIndex = value;
                OnPropertyChanged<int>(nameof(SelectedTabIndex));
                TabSelectionChanged();
            }
        }
        /// <summary>
        /// This and the data-context properties below only store the child view model and notify.
        /// The Load*Controls methods create each one on the first visit to its tab and call OnLoad
        /// on later visits.
        /// </summary>
        public AudioSpatialDemoControlViewModel.AudioSpatialDemoControlViewModel AudioSpatialDemoControlDataContext
        {
            get { return audioSpatialDemoControlDataContext; }
            set
            {
                audioSpatialDemoControlDataContext = value;
                OnPropertyChanged<AudioSpatialDemoControlViewModel.AudioSpatialDemoControlViewModel>(nameof(AudioSpatialDemoControlDataContext));
            }
        }
        public VolumeControlVM VolumeDataContext
        {
            get { return volumeDataContext; }
            set
            {
                volumeDataContext = value;
                OnPropertyChanged(nameof(VolumeDataContext));
            }
        }
        public AudioPropertiesControlVM AudioPropertiesDataContext
        {
            get { return audioPropertiesDataContext; }
            set
            {
                audioPropertiesDataContext = value;
                OnPropertyChanged<AudioPropertiesControlVM>(nameof(AudioPropertiesDataContext));
            }
        }
        public HapticIntensityViewModel HapticsDataContext
        {
            get { return hapticsDataContext; }
            set
            {
                hapticsDataContext = value;
                OnPropertyChanged(nameof(HapticsDataContext));
            }
        }
        public AudioCalibrationV2VM AudioCalibrationDataContext
        {
            get { return audioCalibrationDataContext; }
            set
            {
                audioCalibrationDataContext = value;
                OnPropertyChanged<AudioCalibrationVM>(nameof(AudioCalibrationDataContext));
            }
        } 
        public THXSpatialV2ControlVM THXSpatialV2DataContext
        {
            get { return tHXSpatialV2DataContext; }
            set
            {
                tHXSpatialV2DataContext = value;
                OnPropertyChanged(nameof(THXSpatialV2DataContext));
            }
        }
        public SoundBassBoostVM BassBosstDataContext
        {
            get { return bassBosstDataContext; }
            set
            {
                bassBosstDataContext = value;
                OnPropertyChanged<SoundBassBoostVM>(nameof(BassBosstDataContext));
            }
        }
        public VoiceClarityVM VoiceClarityDataContext
        {
            get { return voiceClarityDataContext; }
            set
            {
                voiceClarityDataContext = value;
                OnPropertyChanged<VoiceClarityVM>("VoiceClarityDataContext");
            }
        }
        public SoundNormalizationControlVM SoundNormalizationDataContext
        {
            get { return soundNormalizationDataContext; }
            set
            {
                soundNormalizationDataContext = value;
                OnPropertyChanged<SoundNormalizationControlVM>("SoundNormalizationDataContext");
            }
        }
        public MicVolumeControlVM MicVolumeDataContext
        {
            get { return micVolumeDataContext; }
            set
            {
                micVolumeDataContext = value;
                OnPropertyChanged(nameof(MicVolumeDataContext));
            }
        }

        public MicSidetoneControlVM MicSidetoneDataContext
        {
            get { return micSidetoneDataContext; }
            set
            {
                micSidetoneDataContext = value;
                OnPropertyChanged(nameof(MicSidetoneDataContext));
            }
        }
        public MicEnhacementControlsVM MicEnhacementsDataContext
        {
            get { return micEnhacementsDataContext; }
            set
            {
                micEnhacementsDataContext = value;
                OnPropertyChanged(nameof(MicEnhacementsDataContext));
            }
        }
        public EqualizerControlVM EqualizerDataContext
        {
            get { return equalizerDataContext; }
            set
            {
                equalizerDataContext = value;
                OnPropertyChanged(nameof(EqualizerDataContext));
            }
        } 
        public MicrophoneEqualizerControlVM MicEqualizerDataContext
        {
            get { return micEqualizerDataContext; }
            set
            {
                micEqualizerDataContext = value;
                OnPropertyChanged(nameof(MicEqualizerDataContext));
            }
        }
        /// <summary>
        /// The getter creates a model on first read without raising a change notification, so
        /// reading it never returns null.
        /// </summary>
        public BrightnessModel BrightnessDataContext
        {
            get
            {
                if (brightnessDataContext == null)
                {
                    brightnessDataContext = new BrightnessModel();
                }
                return brightnessDataContext;
            }
            set
            {
                brightnessDataContext = value;
                OnPropertyChanged<BrightnessModel>(nameof(BrightnessDataContext));
            }
        }
        /// <summary>
        /// Same lazy creation as BrightnessDataContext: first read creates the model silently.
        /// </summary>
        public LightingModel LightingDataContext
        {
            get
            {
                if (lightingDataContext == null)
                {
                    lightingDataContext = new LightingModel();
                }
                return lightingDataContext;
            }
            set
            {
                lightingDataContext = value;
                OnPropertyChanged<LightingModel>(nameof(LightingDataContext));
            }
        }
        /// <summary>
        /// With a profile already selected, setting null or a wrapper with the same ProfileId
        /// changes nothing. It only hides the busy indicator once loading is over. For example,
        /// selected ID X and a new wrapper with ID X returns here with no service call.
        /// </summary>
        public OdessaT2Profile SelectedProfile
        {
            get { return selectedProfile; }
            set
            {
                if (selectedProfile != null && (value == null || selectedProfile.DeviceProfile?.ProfileId == value.DeviceProfile?.ProfileId))
                {
                    if (!isLoading)
                    {
                        SetBusyAnimationVisibility(false);
                    }
                    return;
                }

                // A different profile becomes the active profile in the shared settings right
                // away. The service is told through SelectedProfileChanged only after the first
                // tab load has cleared isLoading.
                selectedProfile = value;
                ApplicationSetting._instance.ActiveProfile = value.DeviceProfile;

                if (!isLoading)
                {
                    SelectedProfileChanged();
                }
                OnPropertyChanged(nameof(SelectedProfile));
            }
        }
        /// <summary>
        /// Every list change ends by assigning a freshly sorted collection here, so bindings see a
        /// new collection rather than only item changes.
        /// </summary>
        public ObservableCollection<OdessaT2Profile> GetProfileList
        {
            get => getProfileList;
            set
            {
                getProfileList = value;
                OnPropertyChanged<ObservableCollection<OdessaT2Profile>>(nameof(GetProfileList));
            }
        }

        /// <summary>
        /// Set by the view when editing is cancelled. RenameProfile treats true as "discard the new
        /// name" and resets it to false.
        /// </summary>
        public bool IsEscapeKey { get; set; }
        public ICommand AddProfileCommand { get; set; }
        public ICommand DeleteProfileCommand { get; set; }
        public ICommand DuplicateProfileCommand { get; set; }
        public ICommand EditProfileCommand { get; set; }
        public ICommand UnLoadedCommand { get; set; }
        public ICommand WarningPressedCommand
        {
            get; set;
        }
      
        /// <summary>
        /// Captured UI context, assigned last in the constructor. Until then
        /// SetBusyAnimationVisibility does nothing and PutOnUiThread runs actions inline.
        /// </summary>
        private readonly SynchronizationContext _uiContext;
        private AudioSpatialDemoControlViewModel.AudioSpatialDemoControlViewModel audioSpatialDemoControlDataContext;
        private BrightnessModel brightnessDataContext;
        private LightingModel lightingDataContext;

        /// <summary>
        /// When false, SelectedProfileChanged does not send the selection to the service. Add,
        /// Delete and Duplicate clear it around their own selection because their service call has
        /// already run. Reads happen synchronously inside the setter, so restoring it on the next
        /// line is enough.
        /// </summary>
        public bool IsCallFromUI { get; private set; } = true;

        /// <summary>
        /// Supplied by the view through SetBusyCheckBox. Its visibility is the only busy indicator
        /// this class drives.
        /// </summary>
        CheckBox _busyCheckBox;
        private DeviceInfo deviceInfo;
        private string routedDevice;
        /// <summary>
        /// True from construction until the first TabSelectionChanged with a real index. While
        /// true, the SelectedProfile setter neither calls SelectedProfileChanged nor hides the busy
        /// indicator.
        /// </summary>
        private bool isLoading;
        private VolumeControlVM volumeDataContext;
        private AudioCalibrationV2VM audioCalibrationDataContext;
        private MicVolumeControlVM micVolumeDataContext;
        private MicSidetoneControlVM micSidetoneDataContext;
        private SoundBassBoostVM bassBosstDataContext;
        private VoiceClarityVM voiceClarityDataContext;
        private SoundNormalizationControlVM soundNormalizationDataContext;
        private MicEnhacementControlsVM micEnhacementsDataContext;
        private EqualizerControlVM equalizerDataContext;
        private MicrophoneEqualizerControlVM micEqualizerDataContext;
        private THXSpatialV2ControlVM tHXSpatialV2DataContext;
        private AudioPropertiesControlVM audioPropertiesDataContext;
        private OdessaT2Profile selectedProfile;
        private ProfileControllerClient profileControllerClient;
        private DeviceEventsClient deviceEventsClient;
        private HapticIntensityViewModel hapticsDataContext;
        private string productPath;

        /// <summary>
        /// Order matters. Initialize must run before the placeholder profile and image path,
        /// because both need deviceInfo and the shared settings.
        /// </summary>
        public OdessaT2ViewModel(SynchronizationContext uiContext)
        {
            isLoading = true;

            Initialize();
            InitializeCommands();

            // The placeholder makes selectedProfile non-null. From then on the setter's first
            // check ignores null selections, such as an active profile missing from the list.
            SelectedProfile = new OdessaT2Profile(new Profile());
            // Builds a pack URI from the product and edition IDs. For example, product 5 and
            // edition 2 give ".../Ixtelin.Synapse3_5_2.Resources;component/Images/5_2_0.png".
            ProductImagePath = string.Format(@"pack://application:,,,/Ixtelin.Synapse3_{0}_{1}.Resources;component/Images/{2}_{3}_0.png",
                  deviceInfo.Product_ID, deviceInfo.Edition_ID,
                  deviceInfo.Product_ID, deviceInfo.Edition_ID);
            _uiContext = uiContext;
        }

        /// <summary>
        /// Subscribes to the shared singleton DeviceEventsClient. Unloaded must remove these
        /// handlers, or the singleton keeps this instance alive and reachable.
        /// </summary>
        private void Initialize()
        {
            deviceInfo = ApplicationSetting._instance.CurrentDevice;
            audioAppsSpatialHelper = new AudioAppsSpatialHelper();
            GetProfileList = new ObservableCollection<OdessaT2Profile>();
            profileControllerClient = new ProfileControllerClient();
            audioDefaultDeviceClient = new AudioDefaultDeviceClientV2();
            deviceEventsClient = DeviceEventsClient.getInstance();
            deviceEventsClient.OnProfileChanged += DeviceEventsClient_OnProfileChanged;
            deviceEventsClient.OnDefaultChanged += DeviceEventsClient_OnDefaultChanged;
            deviceEventsClient.OnEventResetOnboardMemChanged += DeviceEventsClient_OnEventResetOnboardMemChanged;
            // Fire-and-forget: the spatial check is an async void method, so Initialize returns at
            // its first await.
            CheckIfTHXSpatialEndPointToBeSet();
        }

        /// <summary>
        /// The success flag is ignored, so any reset event for the current product reloads the
        /// list. Dispatcher.Invoke blocks the event thread until ReloadProfiles has started its
        /// background task.
        /// </summary>
        private void DeviceEventsClient_OnEventResetOnboardMemChanged(Device device, bool success)
        {
            if (device.Product_ID == ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Product_ID)
            {
                Application.Current.Dispatcher.Invoke(() => { ReloadProfiles(); });
            }
        }

        private void InitializeCommands()
        {
            AddProfileCommand = new RelayCommand(AddProfile);
            DeleteProfileCommand = new RelayCommand(DeleteProfile);
            DuplicateProfileCommand = new RelayCommand(DuplicateProfile);
            EditProfileCommand = new RelayCommand(RenameProfile);
            UnLoadedCommand = new RelayCommand(Unloaded);
            WarningPressedCommand = new RelayCommand(WarningPressed);
            SetDefaultTHXSpatialAudioCommand = new RelayCommand(SetDefaultTHXSpatialAudio);
        }

        /// <summary>
        /// Profiles load only while the list is empty, so only the first real tab selection fetches
        /// them. isLoading is cleared after the controls load, which means only later selections
        /// reach the service.
        /// </summary>
        private void TabSelectionChanged()
        {
            if(SelectedTabIndex == -1)
            {
                return;
            }
            if (GetProfileList.Count == 0)
            {
                LoadProfiles();
            }

            LoadControlsForSelectedTab();
            isLoading = false;
        }

        /// <summary>
        /// Index to tab: 0 sound, 1 mixer, 2 enhancements, 3 mic, 4 lighting. Any other value,
        /// including a future tab index, falls back to sound. Also rerun after each profile change,
        /// so the controls reflect the new profile.
        /// </summary>
        public virtual void LoadControlsForSelectedTab()
        {
            switch (SelectedTabIndex)
            {
                case 0:
                    LoadSoundControls();
                    break;
                case 1:
                    LoadMixerControls();
                    break;
                case 2:
                    LoadEnhancementControls();
                    break;
                case 3:
                    LoadMicControls();
                    break;
                case 4:
                    LoadLightingControls();
                    break;
                default:
                    LoadSoundControls();
                    break;
            }
        }

        /// <summary>
        /// Calibration reloads with false here and with true in LanguageChanged, so tab visits and
        /// language changes reach its OnLoad in two distinct modes.
        /// </summary>
        private void LoadMixerControls()
        {
            if(AudioCalibrationDataContext == null)
            {
                AudioCalibrationDataContext = new AudioCalibrationV2VM();
            }
            else
            {
                AudioCalibrationDataContext.OnLoad(false);
            }
            if(THXSpatialV2DataContext == null)
            {
                THXSpatialV2DataContext = new THXSpatialV2ControlVM();
            }
            else
            {
                THXSpatialV2DataContext.OnLoad();
            }
        }

        /// <summary>
        /// The audio properties view model is created with true here; its meaning is defined by
        /// that class.
        /// </summary>
        private void LoadSoundControls()
        {
            if (VolumeDataContext == null)
            {
                VolumeDataContext = new VolumeControlVM();
            }
            else
            {
                VolumeDataContext.OnLoad();
            }
            if (AudioPropertiesDataContext == null)
            {
                AudioPropertiesDataContext = new AudioPropertiesControlVM(true);
            }
            else
            {
                AudioPropertiesDataContext.OnLoad();
            }
            if (HapticsDataContext == null)
            {
                HapticsDataContext = new HapticIntensityViewModel();
            }
            else
            {
                HapticsDataContext.OnLoad();
            }
        }

        /// <summary>
        /// Each enhancement view model is created once and afterwards only asked to reload its
        /// values.
        /// </summary>
        private void LoadEnhancementControls()
        {
            if (BassBosstDataContext == null)
            {
                BassBosstDataContext = new SoundBassBoostVM();
            }
            else
            {
                BassBosstDataContext.OnLoad();
            }
            if (SoundNormalizationDataContext == null)
            {
                SoundNormalizationDataContext = new SoundNormalizationControlVM();
            }
            else
            {
                soundNormalizationDataContext.OnLoad();
            }
            if (VoiceClarityDataContext == null)
            {
                VoiceClarityDataContext = new VoiceClarityVM();
            }
            else
            {
                VoiceClarityDataContext.OnLoad();
            }
            if (EqualizerDataContext == null)
            {
                // The equalizer is set up on creation to show its custom bands; later visits only
                // call OnLoad and do not reapply this.
                EqualizerDataContext = new EqualizerControlVM()
                {
                    IsCustomBandsVisible = true
                };
            }
            else
            {
                EqualizerDataContext.OnLoad();
            }
        }

        /// <summary>
        /// The mic volume view model is created with false, and the sidetone and mic equalizer
        /// follow the same create-or-reload pattern.
        /// </summary>
        private void LoadMicControls()
        {
            if (MicVolumeDataContext == null)
            {
                MicVolumeDataContext = new MicVolumeControlVM(false);
            }
            else
            {
                MicVolumeDataContext.OnLoad();
            }
            if (MicEnhacementsDataContext == null)
            {
                // Of the noise controls, only the ambient noise reduction variant without a slider
                // is shown for this headset.
                MicEnhacementsDataContext = new MicEnhacementControlsVM(new VisibilityHelper()
                {
                    ActiveNoiseCancellationVisibility = Visibility.Collapsed,
                    MicAmbientNoiseReductionVisibility = Visibility.Collapsed,
                    MicAmbientNoiseReductionNoSliderVisibility = Visibility.Visible,
                    MicEchoNoiseCancellationVisibility = Visibility.Collapsed
                });
            }
            else
            {
                MicEnhacementsDataContext.OnLoad();
            }
            if (MicSidetoneDataContext == null)
            {
                MicSidetoneDataContext = new MicSidetoneControlVM();
            }
            else
            {
                MicSidetoneDataContext.OnLoad();
            } 
            if (MicEqualizerDataContext == null)
            {
                MicEqualizerDataContext = new MicrophoneEqualizerControlVM()
                {
                    IsCustomBandsVisible = true
                };
            }
            else
            {
                MicEqualizerDataContext.OnLoad();
            }
        }

        /// <summary>
        /// Both getters create their model on first read, so these checks find them already set;
        /// the tab needs no OnLoad call.
        /// </summary>
        private void LoadLightingControls()
        {
            if (BrightnessDataContext == null)
            {
                BrightnessDataContext = new BrightnessModel();
            }

            if (LightingDataContext == null)
            {
                LightingDataContext = new LightingModel();
            }
        }

        /// <summary>
        /// Only the two equalizers, calibration and the spatial control are reloaded, and only if
        /// their tabs have been visited; the other children keep their current text.
        /// </summary>
        public void LanguageChanged()
        {
            if(EqualizerDataContext != null)
            {
                EqualizerDataContext.OnLoad();
            }
            if(MicEqualizerDataContext != null)
            {
                MicEqualizerDataContext.OnLoad();
            }
            if(AudioCalibrationDataContext != null)
            {
                AudioCalibrationDataContext.OnLoad(true);
            }
            if(THXSpatialV2DataContext != null)
            {
                THXSpatialV2DataContext.OnLoad();
            }
        }

        /// <summary>
        /// Reverses Initialize and the tab loads. Each child's Unload is called before its field is
        /// cleared. Only EqualizerDataContext is cleared through its property and raises a
        /// notification; the others are cleared through fields silently. With
        /// profileControllerClient null afterwards, ReloadProfiles does nothing.
        /// </summary>
        public virtual void Unloaded(object obj)
        {
            deviceEventsClient.OnProfileChanged -= DeviceEventsClient_OnProfileChanged;
            deviceEventsClient.OnDefaultChanged -= DeviceEventsClient_OnDefaultChanged;
            deviceEventsClient.OnEventResetOnboardMemChanged -= DeviceEventsClient_OnEventResetOnboardMemChanged;

            profileControllerClient?.Dispose();
            profileControllerClient = null;
            audioDefaultDeviceClient = null;

            audioCalibrationDataContext?.Unload();
            micVolumeDataContext?.Unload();
            micSidetoneDataContext?.Unload();
            volumeDataContext?.Unload();
            bassBosstDataContext?.Unload();
            voiceClarityDataContext?.Unload();
            soundNormalizationDataContext?.Unload();
            micEnhacementsDataContext?.Unload();
            equalizerDataContext?.Unload();
            micEqualizerDataContext?.Unload();

            micEqualizerDataContext = null;
            equalizerDataContext = null;
            audioCalibrationDataContext = null;
            micVolumeDataContext = null;
            micSidetoneDataContext = null;
            volumeDataContext = null;
            bassBosstDataContext = null;
            voiceClarityDataContext = null;
            soundNormalizationDataContext = null;
            micEnhacementsDataContext = null;
            EqualizerDataContext = null;
            audioPropertiesDataContext?.Unload();
            audioPropertiesDataContext = null;
            tHXSpatialV2DataContext?.Unload();
            tHXSpatialV2DataContext = null;
        }

        /// <summary>
        /// Runs synchronously in the caller, and only when the list is empty, so every fetched
        /// profile is added. Because isLoading is still true, selecting the active profile here
        /// does not send it back to the service.
        /// </summary>
        private void LoadProfiles()
        {
            SetBusyAnimationVisibility(true);

            DeviceInfo deviceInfo = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;
            List<Profile> profileList = profileControllerClient.GetProfilesByDeviceHandle(deviceInfo.Handle);
            Profile activeProfile = profileControllerClient.GetActiveProfileByDeviceHandle(deviceInfo.Handle);

            PutOnUiThread(() =>
            {
                foreach (Profile profile in profileList)
                {
                    OdessaT2Profile listProfile = new OdessaT2Profile(profile);
                    GetProfileList.Add(listProfile);
                }

                GetProfileList = ProfileComparer.Sort(GetProfileList);
                // If the active profile's ID is not in the list, FirstOrDefault gives null. The
                // setter ignores it and the previous selection stays.
                SelectedProfile = GetProfileList.FirstOrDefault(t => t.DeviceProfile.ProfileId == activeProfile.ProfileId);

                SetBusyAnimationVisibility(false);
            });
            // Send is synchronous, so SelectedProfile already holds the result of the block above
            // when it is read here.
            if (SelectedProfile != null)
            {
                ApplicationSetting._instance.ActiveProfile = SelectedProfile.DeviceProfile;
            }
        }

        /// <summary>
        /// Does nothing in basic mode or after Unloaded has cleared the client. Otherwise the
        /// service calls run on a Task.Run thread and only the list changes go through the UI
        /// context.
        /// </summary>
        public void ReloadProfiles()
        {
            if (ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
            {
                return;
            }

            if (profileControllerClient != null)
            {
                Task.Run(() =>
                {
                    SetBusyAnimationVisibility(true);
                    DeviceInfo deviceInfo = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;
                    List<Profile> profileList = profileControllerClient.GetProfilesByDeviceHandle(deviceInfo.Handle);
                    Profile activeProfile = profileControllerClient.GetActiveProfileByDeviceHandle(deviceInfo.Handle);
                    
                    PutOnUiThread(() =>
                    {
                        // Only profiles that Except does not match against the DeviceProfile
                        // objects already listed are added. Profiles the service no longer returns
                        // are not removed.
                        foreach (Profile profile in profileList.Except(GetProfileList.Select(x => x.DeviceProfile)).ToList())
                        {
                            OdessaT2Profile listProfile = new OdessaT2Profile(profile);
                            GetProfileList.Add(listProfile);
                        }

                        GetProfileList = ProfileComparer.Sort(GetProfileList);
                        // Unlike LoadProfiles, isLoading is normally false here, so a different
                        // active profile goes through SelectedProfileChanged and is sent to the
                        // service with Set.
                        SelectedProfile = GetProfileList.FirstOrDefault(t => t.DeviceProfile.ProfileId == activeProfile.ProfileId);

                    });
                    if (SelectedProfile != null)
                    {
                        ApplicationSetting._instance.ActiveProfile = SelectedProfile.DeviceProfile;
                    }
                });
            }
        }

        /// <summary>
        /// Called from the SelectedProfile setter once loading is over. A null selection or a
        /// profile with an empty name stops here. These early returns hide the busy indicator that
        /// was just shown.
        /// </summary>
        public async void SelectedProfileChanged()
        {
            SetBusyAnimationVisibility(true);

            if (SelectedProfile == null)
            {
                SetBusyAnimationVisibility(false);
                return;
            }
            if (SelectedProfile != null && SelectedProfile.DeviceProfile != null && string.IsNullOrEmpty(SelectedProfile.DeviceProfile.Name))
            {
                SetBusyAnimationVisibility(false);
                return;
            }

            ApplicationSetting._instance.ActiveProfile = SelectedProfile.DeviceProfile;
            Profile profile = SelectedProfile.DeviceProfile;
            // When IsCallFromUI is false, no await happens, so the whole method finishes inside
            // the setter before the caller restores the flag.
            if (IsCallFromUI)
            {
                await Task.Run(() =>
                {
                    RzLogger.Info("Set profile for Krystal T2:");
                    profileControllerClient.Set(profile);
                });
            }
            // The current tab's controls reload after the service has applied the profile, so they
            // read the new profile's values. The busy indicator is hidden only after that.
            LoadControlsForSelectedTab();
            LoadLightingTab?.Invoke();
            SetBusyAnimationVisibility(false);
        }

        /// <summary>
        /// The service creates the profile; a returned profile with an empty name counts as
        /// failure. On success, the busy indicator is hidden by SelectedProfileChanged when the new
        /// profile is selected.
        /// </summary>
        private void AddProfile(object obj)
        {
            Task.Run(() =>
            {
                SetBusyAnimationVisibility(true);
                Device device = UtilityFunctions.ConvertDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
                Profile newProfile = profileControllerClient.Add(device);
                if (string.IsNullOrEmpty(newProfile.Name))
                {
                    SetBusyAnimationVisibility(false);
                    return;
                }

                OdessaT2Profile listProfile = new OdessaT2Profile(newProfile);
                PutOnUiThread(() =>
                {
                    GetProfileList.Add(listProfile);
                    GetProfileList = ProfileComparer.Sort(GetProfileList);

                    IsCallFromUI = false;
                    SelectedProfile = listProfile;
                    IsCallFromUI = true;
                });
                LoadLightingTab?.Invoke();
            });
        }

        /// <summary>
        /// Deletes the selected profile, then asks the service which profile is active now. The
        /// selection moves to that one, without another Set, before the deleted wrapper is removed
        /// from the list. An empty active name stops before the list is touched.
        /// </summary>
        private void DeleteProfile(object obj)
        {
            Task.Run(() =>
            {
                SetBusyAnimationVisibility(true);
                OdessaT2Profile profileToBeDeleted = SelectedProfile;
                if (!profileControllerClient.Delete(profileToBeDeleted.DeviceProfile))
                {
                    SetBusyAnimationVisibility(false);
                    return;
                }

                Device device = UtilityFunctions.ConvertDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
                Profile activeProfile = profileControllerClient.GetActiveProfileByDeviceHandle(device.Handle);
                if (string.IsNullOrEmpty(activeProfile.Name))
                {
                    SetBusyAnimationVisibility(false);
                    return;
                }

                PutOnUiThread(() =>
                {
                    IsCallFromUI = false;
                    SelectedProfile = GetProfileList.FirstOrDefault(t => t.DeviceProfile.ProfileId == activeProfile.ProfileId);
                    IsCallFromUI = true;
                    GetProfileList.Remove(profileToBeDeleted);
                    GetProfileList = ProfileComparer.Sort(GetProfileList);
                    LoadLightingTab?.Invoke();
                });
            });
        }

        /// <summary>
        /// Copies the selected profile through the service. A null source or a null copy stops with
        /// the busy indicator hidden. The copy is added and selected without sending it back with
        /// Set.
        /// </summary>
        private void DuplicateProfile(object obj)
        {
            Task.Run(() =>
            {
                SetBusyAnimationVisibility(true);
                Profile activeProfile = SelectedProfile.DeviceProfile;
                if (activeProfile == null)
                {
                    SetBusyAnimationVisibility(false);
                    return;
                }
                Profile duplicateProfile = profileControllerClient.Duplicate(activeProfile);
                if (duplicateProfile == null)
                {
                    SetBusyAnimationVisibility(false);
                    return;
                }

                OdessaT2Profile listProfile = new OdessaT2Profile(duplicateProfile);
                PutOnUiThread(() =>
                {
                    GetProfileList.Add(listProfile);
                    GetProfileList = ProfileComparer.Sort(GetProfileList);
                    IsCallFromUI = false;
                    SelectedProfile = listProfile;
                    IsCallFromUI = true;
                });
                LoadLightingTab?.Invoke();
            });
        }

        /// <summary>
        /// obj is the edited name and is trimmed first. It is rejected when empty, when escape was
        /// pressed, or when another profile already has exactly that name (case-sensitive). For
        /// example, " Gaming " becomes "Gaming" and is dropped if "Gaming" exists.
        /// </summary>
        private void RenameProfile(object obj)
        {
            Task.Run(() =>
            {
                SetBusyAnimationVisibility(true);
                string newName = (obj as string).Trim();
                if (string.IsNullOrEmpty(newName) || IsEscapeKey || (GetProfileList.FirstOrDefault(p => p.DeviceProfile.Name.Equals(newName)) != null))
                {
                    IsEscapeKey = false;
                    SetBusyAnimationVisibility(false);
                    return;
                }

                OdessaT2Profile profileToBeRenamed = SelectedProfile;
                string oldName = profileToBeRenamed.DeviceProfile.Name;
                // The name changes locally before the service call, so the list shows it at once.
                // A failed Rename restores both name fields.
                profileToBeRenamed.DeviceProfile.Name = newName;
                profileToBeRenamed.ProfileNameLocal = newName;

                if (!profileControllerClient.Rename(profileToBeRenamed.DeviceProfile))
                {
                    profileToBeRenamed.DeviceProfile.Name = oldName;
                    profileToBeRenamed.ProfileNameLocal = oldName;
                    SetBusyAnimationVisibility(false);
                    return;
                }

                PutOnUiThread(() =>
                {
                    GetProfileList = ProfileComparer.Sort(GetProfileList);
                    // Reselecting by the same ProfileId hits the setter's unchanged-ID path.
                    // Nothing is sent, and the setter only hides the busy indicator.
                    SelectedProfile = GetProfileList.FirstOrDefault(t => t.DeviceProfile.ProfileId == profileToBeRenamed.DeviceProfile.ProfileId);
                });

                IsEscapeKey = false;
            });
        }

        /// <summary>
        /// Called by the service when the active profile changes. An unknown guid gives null, which
        /// the setter ignores. A different profile goes through SelectedProfileChanged, and because
        /// IsCallFromUI is true it is also sent back with Set.
        /// </summary>
        private void DeviceEventsClient_OnProfileChanged(Device device, Guid guid)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                SelectedProfile = GetProfileList.FirstOrDefault(t => t.DeviceProfile.ProfileId == guid);
            });
        }

        /// <summary>
        /// Must be called by the view before busy states show; until then
        /// SetBusyAnimationVisibility does nothing.
        /// </summary>
        public void SetBusyCheckBox(CheckBox busyCheckbox)
        {
            _busyCheckBox = busyCheckbox;
        }

        /// <summary>
        /// Uses Send, so a background caller waits until the visibility has changed on the UI
        /// thread.
        /// </summary>
        private void SetBusyAnimationVisibility(bool showBusyAnimation)
        {
            if (_uiContext != null && _busyCheckBox != null)
            {
                _uiContext.Send(t =>
                {
                    _busyCheckBox.Visibility = showBusyAnimation ? Visibility.Visible : Visibility.Collapsed;
                }, null);
            }
        }
        /// <summary>
        /// Send blocks until the action has run on the UI thread, so code after a call sees its
        /// changes. Before the context is captured, the action runs inline on the calling thread.
        /// </summary>
        private void PutOnUiThread(Action action)
        {
            if (_uiContext == null)
            {
                action();
                return;
            }

            _uiContext.Send(t => { action(); }, null);
        }
    }
}
