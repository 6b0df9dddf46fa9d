/*
 * Carries the two access flags Index passes to the statistics view.
 */
using EPiServer.Social.Models;

namespace EPiServer.Social.ViewModels
{
    public class StatModel
    {
        public bool SettingsAccess { get; set; }
        public bool OutreachAccess { get; set; }
    }
}
