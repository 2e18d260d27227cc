using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Event data passed to handlers when an ad fails to load.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        // Get the message for how the ad failed to load.
        public string Message { get; set; }
    }
}
