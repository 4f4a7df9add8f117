/*
 * Declares no members and no base type, so it carries no state.
 */
namespace Ixtelin.Synapse3.AudioSpatialDemoControlViewModel
{
    public class AudioSpatialDemoControlViewModel
    {
    }
}
