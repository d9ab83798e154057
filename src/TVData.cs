/*
 * Downloads an XML document describing user accounts and channels and turns it into a TVData
 * object. LoadAsync starts a WebClient download and hands the caller's callback along as the
 * download's user state. The completion handler parses the text and passes the result, or the
 * error, to that callback. Parsing reads the root TV element, then UserAccounts for the license
 * address, renew interval and users, then Content for the channels. Instances are only created
 * through this parsing, since the constructor and the setters are private.
 */
namespace TVDataSourceLib
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Xml.Linq;

    public class TVData
    {
        public Uri LicenseAcquisitionUri { get; private set; }

        public TimeSpan RenewInterval { get; private set; }

        public List<UserAccount> Users { get; private set; }

        public List<ChannelDescription> Channels { get; private set; }

        private TVData()
        {
        }

        public static void LoadAsync(Uri uri, Action<LoadTVDataCompletedEventArgs> callback)
        {
            // The callback is checked up front because the completion handler invokes it without a
            // null check.
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            var webClient = new WebClient();
            webClient.DownloadStringCompleted += OnDownloadStringCompleted;
            // The callback travels as the user state and is cast back in
            // OnDownloadStringCompleted.
            webClient.DownloadStringAsync(uri, callback);
        }

        private static void OnDownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            var callback = (Action<LoadTVDataCompletedEventArgs>)e.UserState;
            LoadTVDataCompletedEventArgs args;

            try
            {
                // Parsing runs only after a successful, uncancelled download; otherwise the
                // download's own error and cancel flag are passed through with no data.
                var result = !e.Cancelled && e.Error == null ? ParseFromString(e.Result) : null;
                args = new LoadTVDataCompletedEventArgs(result, e.Error, e.Cancelled, null);
            }
            catch (Exception ex)
            {
                // Any parse failure becomes the reported error with Cancelled set to false, so it
                // surfaces when the callback reads Data.
                args = new LoadTVDataCompletedEventArgs(null, ex, false, null);
            }

            // The callback runs once, outside the try, so its own exception is not reported as a
            // load error.
            callback.Invoke(args);
        }

        /// <exception cref="FormatException">
        /// Malformed XML received from wire.
        /// </exception>
        private static TVData ParseFromString(string str)
        {
            var document = XDocument.Parse(str);
            var dataSource = new TVData();
            // Accounts must be parsed before content only in the sense of order here; each step
            // fills its own properties of the same new object.
            var tvElement = document.Element("TV");
            var accountsElement = tvElement.Element("UserAccounts");
            var contentElement = tvElement.Element("Content");

            ParseAccounts(accountsElement, dataSource);
            ParseContent(contentElement, dataSource);

            return dataSource;
        }

        /// <exception cref="FormatException">
        /// Malformed XML received from wire.
        /// </exception>
        private static void ParseAccounts(XElement accountsElement, TVData data)
        {
            data.LicenseAcquisitionUri = new Uri(accountsElement.GetRequiredAttribute("Laurl"));
            // RenewTime is in milliseconds, so "60000" gives a one-minute interval.
            data.RenewInterval = TimeSpan.FromMilliseconds(int.Parse(accountsElement.GetRequiredAttribute("RenewTime")));
            data.Users = new List<UserAccount>();

            // Every child element is treated as an account, whatever its name.
            foreach (var account in accountsElement.Elements())
            {
                var name = account.GetRequiredAttribute("Name");
                var channelsSubscribedTo = account.GetRequiredAttribute("ChannelsSubscribedTo");
                var regionId = account.GetRequiredAttribute("RegionId");

                // Subscriptions use the range syntax, so "1,3-5" subscribes the user to channels
                // 1, 3, 4 and 5.
                var user = new UserAccount(name, ParseHelper.ParseNumberList(channelsSubscribedTo), int.Parse(regionId));
                data.Users.Add(user);
            }
        }

        /// <exception cref="FormatException">
        /// Malformed XML received from wire.
        /// </exception>
        private static void ParseContent(XElement contentElement, TVData data)
        {
            data.Channels = new List<ChannelDescription>();

            foreach (var content in contentElement.Elements())
            {
                // The element name selects the content type; for example, a Channel element
                // becomes Live.
                var contentType = content.Name.LocalName;
                var title = content.GetRequiredAttribute("Name");
                var description = content.GetOptionalAttribute("Description", string.Empty);
                var source = content.GetRequiredAttribute("Uri");
                var channel = content.GetRequiredAttribute("ChannelId");
                // A missing blackout attribute parses to an empty region list.
                var blackoutRegion = content.GetOptionalAttribute("BlackoutRegion", string.Empty);
                // The null default lets a missing thumbnail become a null Uri instead of failing.
                var thumbnailSource = content.GetOptionalAttribute("ThumbnailImageUri", null);

                var channelDescription = new ChannelDescription(
                    GetContentType(contentType),
                    title,
                    description,
                    int.Parse(channel),
                    ParseHelper.ParseNumberList(blackoutRegion),
                    new Uri(source, UriKind.Absolute),
                    thumbnailSource != null ? new Uri(thumbnailSource, UriKind.Absolute) : null  // relative thumbnail source is illegal
                    );

                data.Channels.Add(channelDescription);
            }
        }

        /// <exception cref="FormatException">
        /// Content type not valid.
        /// </exception>
        private static ContentType GetContentType(string contentType)
        {
            switch (contentType)
            {
                case "Live":
                case "Channel":
                    return ContentType.Live;

                case "VOD":
                    return ContentType.VOD;

                case "ASF":
                    return ContentType.ASF;

                // Names are matched case-sensitively, so "live" is rejected with a
                // FormatException.
                default:
                    throw new FormatException(string.Format("Content type not valid: {0}", contentType));
            }
        }
    }
}
