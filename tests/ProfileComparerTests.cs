/*
 * Pins down ProfileComparer.Sort: it orders by the shown name, keeps ties in input order, and
 * returns a new collection.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Contract.Common;
using Ixtelin.Synapse3.OdessaT2Model;
using Ixtelin.Synapse3.OdessaT2ViewModel;
using Xunit;

public class ProfileComparerTests
{
    [Fact]
    public void SortsByShownNameAndKeepsTheOrderOfEqualNames()
    {
        OdessaT2Profile first = new OdessaT2Profile(new Profile { Name = "Game" });
        // Its stored name differs, so the sort must use ProfileNameLocal to place it beside first.
        OdessaT2Profile second = new OdessaT2Profile(new Profile { Name = "Zed" }) { ProfileNameLocal = "Game" };
        OdessaT2Profile music = new OdessaT2Profile(new Profile { Name = "Music" });
        ObservableCollection<OdessaT2Profile> list = new ObservableCollection<OdessaT2Profile> { music, first, second };

        // From music, first, second: both "Game" entries go before "Music", and first stays ahead
        // of second.
        ObservableCollection<OdessaT2Profile> sorted = list.Sort();

        Assert.Equal(new[] { first, second, music }, sorted.ToArray());
        Assert.NotSame(list, sorted);
    }

    [Fact]
    public void GivesBackNullAndEmptyAsTheyAre()
    {
        ObservableCollection<OdessaT2Profile> empty = new ObservableCollection<OdessaT2Profile>();

        // An empty list comes back as the same instance, not a copy.
        Assert.Same(empty, empty.Sort());
        Assert.Null(ProfileComparer.Sort(null));
    }
}
