// Stand-in for the device service's contract, which can't be had here (see README.md): a
// device's profile. Two profiles are equal when their ProfileId is.
using System;

namespace Contract.Common
{
    public class Profile
    {
        public Guid ProfileId { get; set; }
        public string Name { get; set; }
        public Device Device { get; set; }

        public override bool Equals(object obj) => obj is Profile other && other.ProfileId == ProfileId;

        public override int GetHashCode() => ProfileId.GetHashCode();

        internal Profile Copy()
        {
            Profile copy = (Profile)MemberwiseClone();
            copy.Device = Device?.Copy();
            return copy;
        }
    }
}
