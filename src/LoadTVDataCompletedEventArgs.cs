/*
 * Carries the outcome of one asynchronous TV data load to the caller's callback, pairing the
 * parsed data with any error or cancellation flag.
 */
namespace TVDataSourceLib
{
    using System;
    using System.ComponentModel;

    public class LoadTVDataCompletedEventArgs : AsyncCompletedEventArgs
    {
        private TVData _data;
        public TVData Data
        {
            get
            {
                // Throws instead of returning when the load failed or was cancelled, so callers
                // should check Error and Cancelled first.
                this.RaiseExceptionIfNecessary();
                return _data;
            }
        }

        internal LoadTVDataCompletedEventArgs(TVData data, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            _data = data;
        }
    }
}
