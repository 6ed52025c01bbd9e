/*
 * Settings page that keeps the screen awake, binds to its view model, fills the header and menu
 * slots, refreshes texts each time it appears, and beeps on scrolling.
 */
using Microsoft.Maui.Controls;

using Daldemex.JALVIREL.App.ViewModels;

namespace Daldemex.JALVIREL.App
{
    public partial class SettingsPage : ContentPage
    {
        private readonly SettingsViewModel _viewModel;
        public SettingsPage(IServiceProvider serviceProvider, SettingsViewModel viewModel)
        {
            InitializeComponent();

            // Nothing on this page sets it back.
            DeviceDisplay.Current.KeepScreenOn = true;

            BindingContext = _viewModel = viewModel;

            Header.Add(new HeaderView(serviceProvider));
            Menu.Add(new MenuView(serviceProvider, null, null));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            _viewModel.SetTexts();

            // The constructor adds one MenuView to Menu, so the first child is cast to it.
            if (Menu.Children.FirstOrDefault() != null)
                ((MenuView)Menu.Children.FirstOrDefault()).SetTexts();
        }
        private void Body_Scrolled(object sender, ScrolledEventArgs e)
        {
            _viewModel.Beep();
        }
    }
}
