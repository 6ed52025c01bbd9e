using CommunityToolkit.Mvvm.ComponentModel;
using Daldemex.JALVIREL.App.Services;

namespace Daldemex.JALVIREL.App.ViewModels
{
    public partial class HeaderViewModel : ObservableObject
    {
        [ObservableProperty]
        private string userName;

        [ObservableProperty]
        private string accountName;

        /// <summary>
        /// The names are read once here; each new header gets a new instance.
        /// </summary>
        public HeaderViewModel(IUserService userService)
        {
            UserName = userService.User.Lastname;
            AccountName = userService.User.Name;
        }
    }
}
