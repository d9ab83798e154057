/*
 * Drives TVData.LoadAsync end to end by writing XML to temp files and loading their file: URIs.
 * Load turns the callback into a Task with a 30-second timeout, and LoadDocument wraps Load with
 * creating and deleting the temp file. The tests cover parsing of accounts and content, failures
 * reported through Error, and an exception thrown by the callback itself.
 */
namespace TVDataSourceLib.Tests
{
    using System;
    using System.Collections.Concurrent;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// Loads documents from file: URIs through TVData.LoadAsync, as a caller does.
    /// </summary>
    public class TVDataTests
    {
        /// <summary>
        /// Holds two accounts, one with an empty subscription list, and four content elements. Only
        /// News carries the optional Description, BlackoutRegion and ThumbnailImageUri.
        /// </summary>
        private const string Document =
            "<TV><UserAccounts Laurl='http://localhost/licence' RenewTime='60000'>" +
            "<Account Name='alice' ChannelsSubscribedTo='1,3-4' RegionId='2' />" +
            "<Account Name='bob' ChannelsSubscribedTo='' RegionId='5' />" +
            "</UserAccounts><Content>" +
            "<Live Name='News' Description='Live news' ChannelId='1' Uri='http://localhost/news' BlackoutRegion='5,7-8' ThumbnailImageUri='http://localhost/news.png' />" +
            "<Channel Name='Sport' ChannelId='3' Uri='http://localhost/sport' />" +
            "<VOD Name='Film' ChannelId='4' Uri='http://localhost/film' />" +
            "<ASF Name='Music' ChannelId='8' Uri='http://localhost/music.asf' />" +
            "</Content></TV>";

        [Fact]
        public async Task LoadAsync_ReportsAccountsAndChannels()
        {
            var e = await LoadDocument(Document);

            Assert.Null(e.Error);
            var data = e.Data;
            Assert.Equal(new Uri("http://localhost/licence"), data.LicenseAcquisitionUri);
            // RenewTime 60000 is read as milliseconds, which gives one minute.
            Assert.Equal(TimeSpan.FromMinutes(1), data.RenewInterval);
            Assert.Equal(2, data.Users.Count);
            Assert.True(data.Users[0].SameAs(new UserAccount("alice", new[] { 1, 3, 4 }, 2)));
            Assert.True(data.Users[1].SameAs(new UserAccount("bob", new int[0], 5)));

            // Channels keep document order, and a Channel element is reported as ContentType.Live,
            // the same as Live.
            Assert.Equal(new[] { ContentType.Live, ContentType.Live, ContentType.VOD, ContentType.ASF }, data.Channels.Select(c => c.Type));
            Assert.Equal(new[] { 1, 3, 4, 8 }, data.Channels.Select(c => c.ChannelId));
            Assert.Equal(new[] { "News", "Sport", "Film", "Music" }, data.Channels.Select(c => c.Title));
            var news = data.Channels[0];
            Assert.Equal("Live news", news.Description);
            Assert.Equal(new Uri("http://localhost/news"), news.ContentSourceUri);
            Assert.Equal(new Uri("http://localhost/news.png"), news.ThumbnailSourceUri);
            Assert.Equal(new[] { 5, 7, 8 }, news.BlackoutRegionIds);
            var sport = data.Channels[1];
            // A missing Description becomes an empty string, while a missing thumbnail is null and
            // a missing BlackoutRegion is an empty list.
            Assert.Equal(string.Empty, sport.Description);
            Assert.Equal(new Uri("http://localhost/sport"), sport.ContentSourceUri);
            Assert.Null(sport.ThumbnailSourceUri);
            Assert.Empty(sport.BlackoutRegionIds);
        }

        /// <summary>
        /// Each case adds one bad element: a channel with no ChannelId, or an element name that is
        /// not a known content type.
        /// </summary>
        [Theory]
        [InlineData("<Channel Name='Sport' Uri='http://localhost/sport' />")]
        [InlineData("<Radio Name='Jazz' ChannelId='9' Uri='http://localhost/jazz' />")]
        public async Task LoadAsync_ReportsMalformedContentAsFormatException(string content)
        {
            var e = await LoadDocument(Document.Replace("</Content>", content + "</Content>"));

            Assert.IsType<FormatException>(e.Error);
            // On failure Data throws a TargetInvocationException that wraps the very exception
            // object held in Error.
            var thrown = Assert.Throws<TargetInvocationException>(() => e.Data);
            Assert.Same(e.Error, thrown.InnerException);
        }

        [Fact]
        public async Task LoadAsync_ReportsMissingFileAsError()
        {
            // A random GUID file name in the temp folder points at a file that does not exist, and
            // the failure surfaces as a WebException.
            var e = await Load(new Uri(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml")));

            Assert.IsType<WebException>(e.Error);
            Assert.Throws<TargetInvocationException>(() => e.Data);
        }

        [Fact]
        public async Task LoadAsync_DoesNotReportCallbackExceptionAsLoadError()
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, Document);
            var context = new CatchingContext();
            var errors = new ConcurrentQueue<Exception>();
            // The context is installed only around the LoadAsync call. The test therefore relies
            // on LoadAsync capturing it at the start and later posting the completion to it, and
            // restoring the previous context leaves the test thread unchanged.
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            TVData.LoadAsync(new Uri(path), e =>
            {
                errors.Enqueue(e.Error);
                throw new InvalidOperationException("callback failed");
            });
            SynchronizationContext.SetSynchronizationContext(previous);

            // Fails with a timeout if the context has not caught a callback exception within 30
            // seconds.
            var thrown = await context.Thrown.Task.WaitAsync(TimeSpan.FromSeconds(30));
            File.Delete(path);
            Assert.IsType<InvalidOperationException>(thrown);
            // The callback ran exactly once and with a null Error, so its own exception was not
            // passed back as a load failure.
            Assert.Equal(new Exception[] { null }, errors);
        }

        [Fact]
        public void LoadAsync_RequiresCallback()
        {
            Assert.Throws<ArgumentNullException>(() => TVData.LoadAsync(new Uri("http://localhost/tv.xml"), null));
        }

        private static async Task<LoadTVDataCompletedEventArgs> LoadDocument(string document)
        {
            // The finally block deletes the temp file even when the load faults or times out.
            var path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, document);
                return await Load(new Uri(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Runs posted completions on the thread pool and keeps the exception one throws.
        /// </summary>
        private sealed class CatchingContext : SynchronizationContext
        {
            /// <summary>
            /// RunContinuationsAsynchronously stops the awaiting test from continuing inline inside
            /// the catch block on the pool thread.
            /// </summary>
            public readonly TaskCompletionSource<Exception> Thrown = new TaskCompletionSource<Exception>(TaskCreationOptions.RunContinuationsAsynchronously);

            public override void Post(SendOrPostCallback d, object state)
            {
                // base.Post queues the wrapper to the thread pool. Catching there stops the
                // callback's exception from going unhandled and hands it to the test instead.
                base.Post(_ =>
                {
                    try
                    {
                        d(state);
                    }
                    catch (Exception ex)
                    {
                        this.Thrown.TrySetResult(ex);
                    }
                }, null);
            }
        }

        private static Task<LoadTVDataCompletedEventArgs> Load(Uri uri)
        {
            // completion.SetResult serves as the callback. If it is never invoked, WaitAsync
            // faults the returned task after 30 seconds.
            var completion = new TaskCompletionSource<LoadTVDataCompletedEventArgs>(TaskCreationOptions.RunContinuationsAsynchronously);
            TVData.LoadAsync(uri, completion.SetResult);
            return completion.Task.WaitAsync(TimeSpan.FromSeconds(30));
        }
    }
}
