/*
 * Display row for one message's statistics, holding every value, including the date, clicks and
 * per-network figures, as a preformatted string.
 */
using System;

namespace EPiServer.Social.ViewModels
{
    public class StatView
    {
        public string ImagePath { get; set; }
        public string Message { get; set; }
        public string DateTime { get; set; }
        
        public string Author { get; set; }
        public string Campaign { get; set; }
        public string Clicks { get; set; }

        public string Facebook { get; set; }
        public string LinkedIn { get; set; }
        public string Twitter { get; set; }
    }
}
