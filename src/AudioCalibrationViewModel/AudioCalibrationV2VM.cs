namespace Ixtelin.Synapse3.AudioCalibrationViewModel
{
    public class AudioCalibrationV2VM : AudioCalibrationVM
    {
        /// <summary>
        /// Re-reads the active profile, both on a later visit and on a change of language.
        /// </summary>
        public void OnLoad(bool isLanguageChanged)
        {
            OnLoad();
        }
    }
}
