/*
 * Holds one parsed content entry: its type, title, description, channel number, blackout region
 * numbers, and source and thumbnail addresses. All of these are set once by the constructor and
 * are read-only afterwards.
 */
namespace TVDataSourceLib
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ChannelDescription
    {
        public int ChannelId { get; private set; }

        public string Title { get; private set; }

        public string Description { get; private set; }

        public ContentType Type { get; private set; }

        public Uri ContentSourceUri { get; private set; }

        public Uri ThumbnailSourceUri { get; private set; }

        /// <summary>
        /// Filled from range text such as "2,5-7", which gives regions 2, 5, 6 and 7.
        /// </summary>
        public IList<int> BlackoutRegionIds { get; private set; }

        public ChannelDescription(ContentType type, string title, string description, int channel, IEnumerable<int> blackoutRegions, Uri sourceUri, Uri thumbnailSourceUri)
        {
            this.ChannelId = channel;
            this.Title = title;
            this.Description = description;
            this.Type = type;
            // ToList builds a new list, so later changes to the caller's sequence are not seen
            // here.
            this.BlackoutRegionIds = blackoutRegions.ToList();
            this.ContentSourceUri = sourceUri;
            this.ThumbnailSourceUri = thumbnailSourceUri;
        }
    }
}
