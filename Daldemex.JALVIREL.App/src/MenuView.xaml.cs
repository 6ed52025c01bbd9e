/*
 * Resolves a MenuViewModel from the service provider as the binding context, passes it the
 * optional meeting and view, and shows the questions column only when a meeting is given.
 */
using Microsoft.Extensions.DependencyInjection;
using Daldemex.JALVIREL.App.ViewModels;
using Daldemex.JALVIREL.Shared.Models.Meeting;

namespace Daldemex.JALVIREL.App;

public partial class MenuView : ContentView
{
    private MenuViewModel _viewModel;
    public MenuView(IServiceProvider serviceProvider, MeetingDTO meeting = null, View view = null)
    {
        InitializeComponent();

        BindingContext = _viewModel = serviceProvider.GetService<MenuViewModel>();


        _viewModel.View = view;

        if (meeting != null)
        {
            _viewModel.Meeting = meeting;
            // Star gives the questions column the grid's remaining width; without a meeting, the
            // column is collapsed to zero width.
            QuestionsColumn.Width = GridLength.Star;
        }
        else
            QuestionsColumn.Width = 0;
    }

    public async Task SetTexts() {
        _viewModel.SetTexts();
    }
}
