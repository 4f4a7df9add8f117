/*
 * Adds an extension method that returns profiles ordered by their ProfileNameLocal value.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Ixtelin.Synapse3.OdessaT2Model;

namespace Ixtelin.Synapse3.OdessaT2ViewModel
{
    internal static class ProfileComparer
    {
        public static ObservableCollection<OdessaT2Profile> Sort(this ObservableCollection<OdessaT2Profile> collection)
        {
            // Null or empty input comes back as the same instance; otherwise a new collection is
            // built and the original keeps its order.
            return collection != null && collection.Any() ?
                new ObservableCollection<OdessaT2Profile>(collection.OrderBy(o => o.ProfileNameLocal)) :
                collection;
        }
    }
}
