/*
 * Builds a voting result screen in code from a ShowVotingViewModel. For each entry in Results it
 * adds a coloured bar row to ResultsGraph, sized by that answer's share of all counts. It also
 * adds a bordered card to ResultsNamesList, which for open voting lists the names of the users who
 * gave that answer. GetButtonStyle picks both colours from the answer name. For any mode other
 * than AllVotesCount, VotingModeResults gets the mode's text and an adopted or not-adopted verdict
 * from VotingResultByMode. VotingResultByMode recognises for, against and hold answers through
 * GetDefaultAnswers.
 */
using Daldemex.JALVIREL.Shared.DbModels;
using Daldemex.JALVIREL.Shared.Models.Meeting;
using AppResources = Daldemex.JALVIREL.App.Resources.Resources;

namespace Daldemex.JALVIREL.App;

public partial class FinishedVoting : ContentView
{
    public FinishedVoting(ShowVotingViewModel viewModel)
    {
        InitializeComponent();
        // Converts the physical display height to device-independent units before taking 50 off;
        // e.g. 2400 px at density 3 gives 800, so the request is 750.
        MainLayout.HeightRequest = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density - 50;
        labelTitle.Text = AppResources.VotingResult;
        labelNamesList.Text = AppResources.NamesList;

        // For closed voting the cards are still built and added below, but they stay empty and
        // hidden because their content is only filled for open voting.
        if (!viewModel.IsOpenVoting)
        {
            stackLayoutNamesList.IsVisible = false;
            ResultsNamesList.IsVisible = false;
        }

        foreach (var result in viewModel.Results)
        {
            // A 150-unit base plus this answer's share of the screen width beyond 442 units. E.g.
            // a 1200 px screen at density 1.5 is 800 units, leaving 358; a count of 3 out of 12
            // adds 89.5, giving 239.5. The cast to double keeps the share fractional, and the
            // total is summed again for every result.
            double width = 150 + (DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density - 442) * (result.Count / viewModel.Results.Sum(r => (double)r.Count));

            // Pobranie kolorów przycisku na podstawie nazwy głosowania
            (var buttonBorder, var buttonTextColor) = GetButtonStyle(result.Name);

            // Card for the names list, outlined in the answer's background colour.
            Border frame = new Border
            {
                Stroke = buttonBorder,
                BackgroundColor = Color.FromRgb(255, 255, 255),
                Margin = new Thickness(0, 0, 20, 5),
                Padding = new Thickness(0, 0, 0, 10)
            };

            var rowStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            // Fixed-width count cell in front of the bar, drawn in the same colours as the bar.
            Label counterLabel = new Label
            {
                Text = result.Count.ToString(),
                WidthRequest = 50,
                HeightRequest = 30,
                BackgroundColor = buttonBorder,
                TextColor = buttonTextColor,
                Margin = new Thickness(0, 0, 2, 5),
                Padding = new Thickness(5, 5, 0, 0),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            // The bar itself: its width is the proportional value computed above, so answers with
            // more votes get longer bars.
            Label label = new Label
            {
                Text = result.Name,
                WidthRequest = width,
                HeightRequest = 30,
                BackgroundColor = buttonBorder,
                TextColor = buttonTextColor,
                Margin = new Thickness(0, 0, 0, 5),
                Padding = new Thickness(10, 5, 0, 0),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };

            var resultLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };
            // Only open voting reveals who voted for what, so the header and voter names are built
            // only in this case.
            if (viewModel.IsOpenVoting)
            {
                var rowResultStackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                Label namesLabel = new Label
                {
                    Text = result.Name,
                    FontFamily = "OpenSansExtraBold",
                    MaximumWidthRequest = 250,
                    HeightRequest = 50,
                    TextColor = new Color(0, 0, 0),
                    Margin = new Thickness(0, 0, 0, 0),
                    Padding = new Thickness(15, 15, 15, 15),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center
                };

                Label namesCounterLabel = new Label
                {
                    Text = result.Count.ToString(),
                    HeightRequest = 30,
                    WidthRequest = 30,
                    Padding = new Thickness(5, 5, 5, 5),
                    BackgroundColor = buttonBorder,
                    TextColor = buttonTextColor,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };

                StackLayout wrapStackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(5, 0, 0, 10)
                };

                rowResultStackLayout.Add(namesLabel);
                rowResultStackLayout.Add(namesCounterLabel);

                resultLayout.Add(rowResultStackLayout);

                // Column direction with wrapping stacks names vertically and starts a new column
                // when the available space runs out.
                FlexLayout flexLayout = new FlexLayout
                {
                    Wrap = Microsoft.Maui.Layouts.FlexWrap.Wrap,
                    AlignItems = Microsoft.Maui.Layouts.FlexAlignItems.Center,
                    Direction = Microsoft.Maui.Layouts.FlexDirection.Column
                };

                foreach (var userId in result.UsersIds)
                {
                    // Each voter id is looked up in Users; the first match supplies the name, and
                    // an id with no match still gets a label, with empty text.
                    Label usernameLabel = new Label
                    {
                        Text = viewModel.Users.FirstOrDefault(user => user.UserId == userId)?.UserName ?? string.Empty,
                        Padding = new Thickness(5, 5, 5, 5),
                        Margin = new Thickness(5, 5, 0, 0),
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        BackgroundColor = buttonBorder,
                        TextColor = buttonTextColor
                    };
                    flexLayout.Add(usernameLabel);
                }

                wrapStackLayout.Add(flexLayout);

                resultLayout.Add(wrapStackLayout);
            }

            frame.Content = resultLayout;

            rowStackLayout.Add(counterLabel);
            rowStackLayout.Add(label);

            // The graph row and the card are added in the same pass, so both lists keep the order
            // of Results.
            ResultsGraph.Add(rowStackLayout);
            ResultsNamesList.Add(frame);

        }

        // AllVotesCount shows no verdict. A mode with no text in GetResultsTextByVotingMode would
        // show only ":" and, through the default branch of VotingResultByMode, NotAdopted.
        if (viewModel.Mode != Shared.Enums.VotingMode.AllVotesCount)
        {
            // The same 10-unit top Thickness is assigned to both Padding and Margin.
            VotingModeResults.Padding = VotingModeResults.Margin = new Thickness(0, 10, 0, 0);
            var modeLabel = new Label
            {
                Text = GetResultsTextByVotingMode(viewModel.Mode) + ":",
                HeightRequest = 30,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.FromRgb(0, 0, 0),
            };

            Label isAdopted = new Label
            {
                Text = VotingResultByMode(viewModel) ? AppResources.Adopted : AppResources.NotAdopted,
                HeightRequest = 30,
                Padding = new Thickness(10, 0, 0, 0),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromRgb(0, 0, 0),
            };

            VotingModeResults.Add(modeLabel);
            VotingModeResults.Add(isAdopted);
        }
    }

    /// <summary>
    /// Matches the raw name exactly and case-sensitively, unlike the upper-cased matching in
    /// VotingResultByMode, so a lower-case "yes" falls to the default light grey. Returns green for
    /// yes, red for no, yellow for hold, grey for no answer, black for absent, and text colour to
    /// contrast.
    /// </summary>
    public (Color Background, Color Text) GetButtonStyle(string answerName)
    {
        switch (answerName)
        {
            case "ZA":
            case "JA":
            case "TAK":
            case "FOR":
            case "YES":
            case "DAFÜR":
                return (new Color(22, 140, 54), new Color(255, 255, 255));
            case "NO":
            case "NIE":
            case "PRZECIW":
            case "AGAINST":
            case "DAGEGEN":
            case "NEIN":
                return (new Color(203, 64, 82), new Color(255, 255, 255));
            case "WSTRZYMUJĘ SIĘ":
            case "I HOLD":
            case "ENTHALTEN":
                return (new Color(223,223,0), new Color(0, 0, 0));
            case "NO ANSWER":
            case "NOT VOTED":
            case "BRAK ODPOWIEDZI":
            case "BRAK GŁOSU":
            case "KEINE ANTWORT":
                return (new Color(204,204,204), new Color(0, 0, 0));
            case "ABSENT":
            case "NIEOBECNY":
            case "ABWESEND":
                return (new Color(0, 0, 0), new Color(255, 255, 255));
            default:
                return (new Color(245,245, 245), new Color(0, 0, 0));
        }
    }

    /// <summary>
    /// Returns the localised label for the four majority modes; any other mode, AllVotesCount
    /// included, yields an empty string.
    /// </summary>
    private string GetResultsTextByVotingMode(Shared.Enums.VotingMode mode)
    {
        switch (mode)
        {
            case Shared.Enums.VotingMode.SimpleMajorityVoting:
                return AppResources.SimpleMajorityVoting;
            case Shared.Enums.VotingMode.AbsoluteMajorityVoting:
                return AppResources.AbsoluteMajorityVoting;
            case Shared.Enums.VotingMode.QualifiedMajority2_3Voting:
                return AppResources.QualifiedMajority2_3Voting;
            case Shared.Enums.VotingMode.QualifiedMajority3_5Voting:
                return AppResources.QualifiedMajority3_5Voting;
            default:
                break;
        }
        return string.Empty;
    }

    /// <summary>
    /// Decides adoption from the counts of answers recognised by GetDefaultAnswers. No-answer and
    /// absent entries never enter any rule.
    /// </summary>
    private bool VotingResultByMode(ShowVotingViewModel model)
    {
        switch (model.Mode)
        {
            case Shared.Enums.VotingMode.SimpleMajorityVoting:
                // Simple majority ignores abstentions: for must strictly exceed against, e.g. 5
                // for, 4 against, 3 hold is adopted. Only the first result matching a for spelling
                // is counted, and a missing answer counts as 0.
                return (model.Results.FirstOrDefault(r => GetDefaultAnswers(AnswerType.For).Contains(r.Name.ToUpper())) ?.Count ?? 0) >
                (model.Results.FirstOrDefault(r => GetDefaultAnswers(AnswerType.Against).Contains(r.Name.ToUpper())) ?.Count ?? 0);
            case Shared.Enums.VotingMode.AbsoluteMajorityVoting:
                // Absolute majority sets for against the sum of every against and hold entry: with
                // 5 for, 4 against and 3 hold, 5 > 7 is false.
                return (model.Results.FirstOrDefault(r => GetDefaultAnswers(AnswerType.For).Contains(r.Name.ToUpper())) ?.Count ?? 0) >
                model.Results.Where(r => GetDefaultAnswers(AnswerType.Against).Contains(r.Name.ToUpper()) || GetDefaultAnswers(AnswerType.Hold).Contains(r.Name.ToUpper())).Sum(r => r.Count);
            case Shared.Enums.VotingMode.QualifiedMajority2_3Voting:
                // For votes over all for, against and hold votes must reach at least two thirds
                // inclusively: 8 of 12 is adopted, 7 of 12 is not. With none of these answers
                // present the division is 0/0, which compares false.
                return (double)(model.Results.FirstOrDefault(r => GetDefaultAnswers(AnswerType.For).Contains(r.Name.ToUpper())) ?.Count ?? 0) /
                   model.Results.Where(r => GetDefaultAnswers(AnswerType.Against).Contains(r.Name.ToUpper()) || GetDefaultAnswers(AnswerType.Hold).Contains(r.Name.ToUpper()) || GetDefaultAnswers(AnswerType.For).Contains(r.Name.ToUpper())).Sum(r => r.Count) >= 2.0 / 3;
            case Shared.Enums.VotingMode.QualifiedMajority3_5Voting:
                // Same rule with a three-fifths threshold, e.g. 6 of 10 is adopted.
                return (double)(model.Results.FirstOrDefault(r => GetDefaultAnswers(AnswerType.For).Contains(r.Name.ToUpper())) ?.Count ?? 0) /
                   model.Results.Where(r => GetDefaultAnswers(AnswerType.Against).Contains(r.Name.ToUpper()) || GetDefaultAnswers(AnswerType.Hold).Contains(r.Name.ToUpper()) || GetDefaultAnswers(AnswerType.For).Contains(r.Name.ToUpper())).Sum(r => r.Count) >= 3.0 / 5;
            default:
                break;
        }
        return false;
    }

    /// <summary>
    /// Only these spellings are matched against the upper-cased answer name in the adoption checks;
    /// they are the yes, no and hold spellings that GetButtonStyle colours.
    /// </summary>
    private string[] GetDefaultAnswers(AnswerType type)
    {
        // Each call allocates a fresh array, and any type not listed, in practice the absent case,
        // falls to the default list.
        switch (type)
        {
            case AnswerType.For:
                return new string[] { "ZA", "JA", "TAK", "FOR", "YES", "DAFÜR" };
            case AnswerType.Against:
                return new string[] { "NO", "NIE", "PRZECIW", "AGAINST", "DAGEGEN", "NEIN" };
            case AnswerType.Hold:
                return new string[] { "WSTRZYMUJĘ SIĘ", "I HOLD", "ENTHALTEN" };
            // This no-answer list omits "NOT VOTED" and "BRAK GŁOSU", which GetButtonStyle still
            // colours grey.
            case AnswerType.NoAnswer:
                return new string[] { "BRAK ODPOWIEDZI", "NO ANSWER", "KEINE ANTWORT" };
            default:
                return new string[] { "NIEOBECNY", "ABSENT", "ABWESEND" };
        }
    }
}
