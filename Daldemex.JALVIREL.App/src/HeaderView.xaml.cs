/*
 * Builds the header view from XAML and binds it to a HeaderViewModel from the service provider.
 */
using Microsoft.Extensions.DependencyInjection;
using Daldemex.JALVIREL.App.ViewModels;

namespace Daldemex.JALVIREL.App;

public partial class HeaderView : ContentView
{
    public HeaderView(IServiceProvider serviceProvider)
    {
        InitializeComponent();
        // GetService returns null if HeaderViewModel is unregistered, leaving bindings empty.
        BindingContext = serviceProvider.GetService<HeaderViewModel>();
    }

}
