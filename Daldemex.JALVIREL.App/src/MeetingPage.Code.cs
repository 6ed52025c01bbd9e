/*
 * Code-behind of the meeting page. It keeps the screen on, adds the header and menu views once on
 * first appearance, and asks the view model to load the meeting's points each time the page
 * appears. Points use two cell layouts built in code: a plain title row, and a highlighted title
 * row followed by wrapping chips for the point's attachments and votings. Tapping a chip hands the
 * DTO it was templated from to the view model, a swipe navigates back, and each list scroll calls
 * the view model's Beep.
 */
using Daldemex.JALVIREL.App.ViewModels;
using Daldemex.JALVIREL.Shared.Enums;
using Daldemex.JALVIREL.Shared.Models.Meeting;
using Microsoft.Maui.Layouts;

namespace Daldemex.JALVIREL.App;

public partial class MeetingPage
{
	private StackLayout Header;
	private ScrollView Body;
	private ListView PointsListView;
	private StackLayout Menu;

	private readonly MeetingPageViewModel _viewModel;
	private readonly IServiceProvider _serviceProvider;

	public MeetingPage(IServiceProvider serviceProvider, MeetingPageViewModel viewModel)
	{
		InitializeComponent();
		DeviceDisplay.KeepScreenOn = true;

		_serviceProvider = serviceProvider;
		// The same instance backs the page's bindings and is kept for the tap and scroll handlers.
		BindingContext = _viewModel = viewModel;
	}

	protected override void OnAppearing()
	{
		base.OnAppearing();

		// The meeting arrives by navigation, so the menu (with its Questions column) is built here,
		// once.
		if (Header.Children.Count == 0)
		{
			Header.Add(new HeaderView(_serviceProvider));
			Menu.Add(new MenuView(_serviceProvider, _viewModel.Meeting, Body));
		}

		// Loading is set before the fetch so the loading state shows at once; the points are
		// fetched again on every appearance, not only the first.
		_viewModel.CurrentState = LoadingStatus.Loading;
		_viewModel.GetMeetingPoints();
	}

	protected override void OnNavigatedTo(NavigatedToEventArgs args)
	{
		// When the menu has not been added yet, the cast gives null and SetTexts is skipped.
		base.OnNavigatedTo(args);
		(Menu.Children.FirstOrDefault() as MenuView)?.SetTexts();
	}

	private ViewCell LoadNormalTemplate()
	{
		// Black text on a transparent background, for a point that is not highlighted.
		return new ViewCell { View = PointTitle(Colors.Black, Colors.Transparent) };
	}

	/// <summary>
	/// The OPEN point: highlighted number and name, then its attachments and votings as chips.
	/// </summary>
	private ViewCell LoadSelectedTemplate()
	{
		// The three colour keys must exist in the application's resources; each value is cast to
		// Color without a check.
		var resources = Application.Current!.Resources;
		var attachments = Chips("Attachments", (Color)resources["AttachmentColor"], Attachment_Tapped);
		var votings = Chips("Votings", (Color)resources["HeaderColor"], Voting_Tapped);

		return new ViewCell
		{
			View = new VerticalStackLayout
			{
				Padding = new Thickness(0, 0, 0, 5),
				Children = { PointTitle(Colors.White, (Color)resources["ButtonRedColor"]), attachments, votings }
			}
		};
	}

	/// <summary>
	/// The Auto column fits the point number and the Star column gives the name all remaining
	/// width; both labels bind to the row's point.
	/// </summary>
	private static Grid PointTitle(Color textColor, Color backgroundColor)
	{
		var number = new Label
		{
			FontSize = 18,
			FontAttributes = FontAttributes.Bold,
			TextColor = textColor,
			VerticalTextAlignment = TextAlignment.Center
		};
		number.SetBinding(Label.TextProperty, new Binding("Number"));
		var name = new Label
		{
			FontSize = 18,
			TextColor = textColor,
			VerticalTextAlignment = TextAlignment.Center
		};
		name.SetBinding(Label.TextProperty, new Binding("Name"));

		var grid = new Grid
		{
			Padding = new Thickness(10),
			ColumnSpacing = 10,
			BackgroundColor = backgroundColor
		};
		grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
		grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
		grid.Add(number, 0);
		grid.Add(name, 1);
		return grid;
	}

	/// <summary>
	/// A wrapping row of tappable chips, one per item of the list at path; each chip shows the item's Name.
	/// </summary>
	private static FlexLayout Chips(string path, Color color, EventHandler<TappedEventArgs> tapped)
	{
		var chips = new FlexLayout
		{
			Wrap = FlexWrap.Wrap,
			Direction = FlexDirection.Row,
			AlignItems = FlexAlignItems.Center,
			Padding = new Thickness(5, 5, 5, 0)
		};
		// The template runs once per list item, so each chip gets its own TapGestureRecognizer,
		// all sharing the one handler passed in.
		BindableLayout.SetItemTemplate(chips, new DataTemplate(() =>
		{
			var label = new Label
			{
				TextColor = Colors.White,
				FontSize = 15,
				Padding = new Thickness(5),
				VerticalTextAlignment = TextAlignment.Center
			};
			label.SetBinding(Label.TextProperty, new Binding("Name"));
			var tap = new TapGestureRecognizer();
			tap.Tapped += tapped;
			var chip = new Frame
			{
				BorderColor = color,
				BackgroundColor = color,
				CornerRadius = 25,
				Padding = new Thickness(5),
				Margin = new Thickness(1),
				Content = label
			};
			chip.GestureRecognizers.Add(tap);
			return chip;
		}));
		// Resolved against the cell's BindingContext, so "Attachments" gives one chip per
		// AttachmentDTO of the point.
		chips.SetBinding(BindableLayout.ItemsSourceProperty, new Binding(path));
		return chips;
	}

	private void Attachment_Tapped(object sender, TappedEventArgs e)
	{
		// Each chip's BindingContext is the attachment or voting it was templated from.
		_viewModel.DownloadAndOpenFile((AttachmentDTO)((View)sender).BindingContext);
	}

	private void Voting_Tapped(object sender, TappedEventArgs e)
	{
		// Only the voting's Id is passed on.
		_viewModel.ShowVoting(((VotingDTO)((View)sender).BindingContext).Id);
	}

	private void SwipeGestureRecognizer_Swiped(object sender, SwipedEventArgs e)
	{
		// Goes back one page in the Shell stack; the task is not awaited.
		Shell.Current.GoToAsync("..");
	}

	private void PointsListView_Scrolled(object sender, ScrolledEventArgs e)
	{
		_viewModel.Beep();
	}
}
