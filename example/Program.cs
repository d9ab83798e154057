/*
 * Turns the callback-based TVData.LoadAsync into a blocking call for a console run. Main starts
 * the load, waits on an event that the callback sets, and then prints either the error or the
 * licence URI, renew interval, users and channels.
 */
namespace TVDataSourceLib.Example
{
    using System;
    using System.Threading;

    /// <summary>
    /// Loads a TV document from the URI given as the first argument and prints it.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            LoadTVDataCompletedEventArgs result = null;
            // The callback stores the event args and signals the event, and Wait keeps Main from
            // reading result before the callback has run.
            using (var done = new ManualResetEventSlim())
            {
                TVData.LoadAsync(new Uri(args[0]), e =>
                {
                    result = e;
                    done.Set();
                });
                done.Wait();
            }

            // Error is checked before Data because the tests show that reading Data after a failed
            // load throws a TargetInvocationException.
            if (result.Error != null)
            {
                Console.WriteLine("Error: " + result.Error.Message);
                return 1;
            }

            var data = result.Data;
            Console.WriteLine("Licence acquisition URI: " + data.LicenseAcquisitionUri);
            Console.WriteLine("Renew interval: " + data.RenewInterval);
            foreach (var user in data.Users)
            {
                // Channel numbers are printed in compact form, so subscriptions 1, 3 and 4 appear
                // as "1,3-4".
                Console.WriteLine("User {0}: region {1}, channels {2}", user.Name, user.RegionID, ParseHelper.CombineNumberList(user.SubscribedChannels));
            }

            foreach (var channel in data.Channels)
            {
                Console.WriteLine("Channel {0} ({1}): {2} - {3}", channel.ChannelId, channel.Type, channel.Title, channel.Description);
                Console.WriteLine("  source: " + channel.ContentSourceUri);
                // A channel with no thumbnail attribute comes back with a null URI, so this line
                // is skipped for it.
                if (channel.ThumbnailSourceUri != null)
                {
                    Console.WriteLine("  thumbnail: " + channel.ThumbnailSourceUri);
                }

                Console.WriteLine("  blackout regions: " + ParseHelper.CombineNumberList(channel.BlackoutRegionIds));
            }

            return 0;
        }
    }
}
