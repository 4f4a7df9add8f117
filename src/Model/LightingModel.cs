/*
 * An empty class with no fields, properties or methods.
 */
namespace Ixtelin.Synapse3.Model
{
    public class LightingModel
    {
    }
}
