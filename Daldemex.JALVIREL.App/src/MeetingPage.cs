/*
 * Builds the page in code; bound CurrentState toggles the skeleton and finished views.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Layouts;
using Daldemex.JALVIREL.App.Helpers;

namespace Daldemex.JALVIREL.App;

public partial class MeetingPage : ContentPage
{
	/// <summary>
	/// Needs BackgroundColor, HeaderColor and ButtonRedColor colors in the application resources.
	/// </summary>
	private void InitializeComponent()
	{
		static Color ResourceColor(string key) => (Color)Application.Current!.Resources[key];

		Title = "";
		Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);
		Shell.SetNavBarIsVisible(this, false);
		BackgroundColor = ResourceColor("BackgroundColor");

		var statusBar = new StatusBarBehavior
		{
			StatusBarColor = ResourceColor("HeaderColor"),
			StatusBarStyle = StatusBarStyle.LightContent
		};
		Behaviors.Add(statusBar);

		var normalTemplate = new DataTemplate(LoadNormalTemplate);
		Resources.Add("normalTemplate", normalTemplate);
		var selectedTemplate = new DataTemplate(LoadSelectedTemplate);
		Resources.Add("selectedTemplate", selectedTemplate);

		var pointTemplateSelector = new PointTemplateSelector
		{
			NormalTemplate = normalTemplate,
			SelectedTemplate = selectedTemplate
		};
		Resources.Add("pointTemplateSelector", pointTemplateSelector);

		var rootGrid = new Grid { RowSpacing = 0 };
		var swipe = new SwipeGestureRecognizer { Direction = SwipeDirection.Right };
		swipe.Swiped += SwipeGestureRecognizer_Swiped;
		rootGrid.GestureRecognizers.Add(swipe);
		rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
		rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
		rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });

		var header = new StackLayout();
		Grid.SetRow(header, 0);
		rootGrid.Children.Add(header);

		var body = new ScrollView
		{
			Padding = new Thickness(8),
			VerticalOptions = LayoutOptions.FillAndExpand,
			BackgroundColor = ResourceColor("BackgroundColor")
		};
		body.Scrolled += PointsListView_Scrolled;
		Grid.SetRow(body, 1);

		var stateLayout = new StackLayout { Orientation = StackOrientation.Vertical };
		stateLayout.SetBinding(StateContainer.CurrentStateProperty, new Binding("CurrentState"));

		var finishedGrid = new Grid();
		StateView.SetStateKey(finishedGrid, "Finished");
		finishedGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
		finishedGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
		finishedGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

		var nameLabel = new Label
		{
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			Padding = new Thickness(10),
			FontSize = 23,
			VerticalTextAlignment = TextAlignment.Center,
			TextColor = ResourceColor("ButtonRedColor")
		};
		Grid.SetRow(nameLabel, 0);
		nameLabel.SetBinding(Label.TextProperty, new Binding("Meeting.Name"));
		finishedGrid.Children.Add(nameLabel);

		var startLabel = new Label
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			FontSize = 20,
			VerticalTextAlignment = TextAlignment.Center,
			HorizontalTextAlignment = TextAlignment.Center,
			Padding = new Thickness(10),
			BackgroundColor = ResourceColor("ButtonRedColor"),
			TextColor = Colors.White
		};
		Grid.SetRow(startLabel, 1);
		startLabel.SetBinding(Label.TextProperty, new Binding("Meeting.Start", stringFormat: "{0:dd-MM-yyyy, HH:mm}"));
		finishedGrid.Children.Add(startLabel);

		var pointsListView = new ListView
		{
			ItemTemplate = pointTemplateSelector,
			VerticalOptions = LayoutOptions.FillAndExpand,
			HasUnevenRows = true,
			SelectionMode = ListViewSelectionMode.None,
			IsPullToRefreshEnabled = false
		};
		pointsListView.Scrolled += PointsListView_Scrolled;
		pointsListView.SetBinding(ListView.ItemsSourceProperty, new Binding("ListItems"));
		Grid.SetRow(pointsListView, 2);
		finishedGrid.Children.Add(pointsListView);

		StateContainer.GetStateViews(stateLayout).Add(finishedGrid);

		var loadingLayout = new VerticalStackLayout();
		StateView.SetStateKey(loadingLayout, "Loading");
		for (int i = 0; i < 4; i++)
		{
			var skeleton = new SkeletonLoaderView();
			skeleton.SetValue(SkeletonLoaderView.StartColorProperty, Colors.Gray);
			skeleton.SetValue(SkeletonLoaderView.EndColorProperty, Colors.LightGray);
			skeleton.SetValue(SkeletonLoaderView.IsLoadingProperty, true);
			skeleton.Margin = new Thickness(10, 7);
			skeleton.HeightRequest = 60;
			loadingLayout.Children.Add(skeleton);
		}
		StateContainer.GetStateViews(stateLayout).Add(loadingLayout);

		body.Content = stateLayout;
		rootGrid.Children.Add(body);

		var menu = new StackLayout();
		Grid.SetRow(menu, 2);
		rootGrid.Children.Add(menu);

		Header = header;
		Body = body;
		PointsListView = pointsListView;
		Menu = menu;

		Content = rootGrid;
	}
}
