/*
 * A CommunityToolkit popup whose content comes entirely from its XAML markup.
 */
namespace Daldemex.JALVIREL.App;

public partial class LoadingPopup : CommunityToolkit.Maui.Views.Popup
{
    public LoadingPopup()
    {
        InitializeComponent();
    }
}
