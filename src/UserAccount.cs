/*
 * Holds one parsed user: name, subscribed channel numbers and region number. SameAs compares two
 * accounts by value.
 */
namespace TVDataSourceLib
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class UserAccount
    {
        public string Name { get; private set; }

        public IList<int> SubscribedChannels { get; private set; }

        public int RegionID { get; private set; }

        public UserAccount(string name, IEnumerable<int> subscribedChannels, int regionID)
        {
            this.Name = name;
            // Copies the channels into a new list owned by this account.
            this.SubscribedChannels = subscribedChannels.ToList();
            this.RegionID = regionID;
        }

        public bool SameAs(UserAccount other)
        {
            // Channel lists must match in order as well as content, so [1,2] and [2,1] differ;
            // lists produced by ParseNumberList are already sorted.
            return
                this.Name == other.Name &&
                this.RegionID == other.RegionID &&
                SubscribedChannels.SequenceEqual(other.SubscribedChannels);
        }
    }
}
