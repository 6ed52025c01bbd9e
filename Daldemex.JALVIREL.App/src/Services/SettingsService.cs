/*
 * Holds whatever Page a caller last assigned, with no persistence or change notification, so other
 * code can reach the current page through this service.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;

namespace Daldemex.JALVIREL.App.Services
{
    public class SettingsService : ISettingsService
    {
        private Page _currentPage;

        public SettingsService()
        {
        }

        public Page CurrentPage
        {
            get => _currentPage;
            set
            {
                _currentPage = value;
            }
        }
    }
}
