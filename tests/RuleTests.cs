using System.Globalization;
using Android.Host;
using Android.Runtime;
using CommunityToolkit.Maui.Layouts;
using Daldemex.JALVIREL.App;
using Daldemex.JALVIREL.App.Services;
using Daldemex.JALVIREL.App.ViewModels;
using Daldemex.JALVIREL.Shared.Enums;
using Daldemex.JALVIREL.Shared.Models.Meeting;
using Daldemex.JALVIREL.Shared.Models.Messages;
using Daldemex.JALVIREL.Shared.Models.Response;
using Daldemex.JALVIREL.Shared.Models.User;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Xunit;

namespace Daldemex.JALVIREL.Tests;

/// <summary>
/// The app started in this process as the platform starts it, against the server stand-in; its
/// main loop runs on a thread of its own.
/// </summary>
public sealed class AppFixture : IDisposable
{
    public Session Server { get; } = new(device: false);

    public IServiceProvider Services { get; private set; }

    public AppFixture()
    {
        // These are the same two variables Session gives the device process, set before the app is
        // created.
        Environment.SetEnvironmentVariable("JALVIREL_API_URL", Server.Url);
        Environment.SetEnvironmentVariable("JALVIREL_DATA_DIR", Server.DataDir);
        var started = new ManualResetEventSlim();
        new Thread(() =>
        {
            var app = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            app.OnCreate();
            var activity = new MainActivity();
            // OnCreate is not public, so reflection calls it with a null saved state, as a first
            // launch passes.
            typeof(MainActivity).GetMethod("OnCreate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(activity, [null]);
            // Services is assigned before the event is set, so the constructor never returns with
            // it still null.
            Services = app.Services;
            started.Set();
            // The loop never ends; as a background thread it does not keep the test process alive.
            while (true)
                MainLoop.RunOne(50);
        }) { IsBackground = true }.Start();
        started.Wait();
    }

    /// <summary>
    /// Runs the work on the app's main loop and waits for its result.
    /// </summary>
    public T Run<T>(Func<Task<T>> work)
    {
        // Run posts the work to the loop and blocks the calling thread until the work completes,
        // forwarding any exception.
        var result = new TaskCompletionSource<T>();
        MainLoop.Post(async () =>
        {
            try { result.SetResult(await work()); }
            catch (Exception e) { result.SetException(e); }
        });
        // After 20 seconds WaitAsync throws a TimeoutException instead of hanging the test run.
        return result.Task.WaitAsync(TimeSpan.FromSeconds(20)).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Session.Dispose kills the server and deletes the data folder.
    /// </summary>
    public void Dispose() => Server.Dispose();
}

public class RuleTests(AppFixture app) : IClassFixture<AppFixture>
{
    [Fact]
    public void AesDecryptGivesBackWhatEncryptGave()
    {
        var aes = new AESEncryptDecrypt();

        // A round trip with Polish diacritics checks that non-ASCII text survives.
        Assert.Equal("Wortmeldung: Zażółć gęślą jaźń", aes.Decrypt(aes.Encrypt("Wortmeldung: Zażółć gęślą jaźń")));
        Assert.NotEqual("geheim", aes.Encrypt("geheim"));
        // Input that is not base64 decrypts to an empty string instead of throwing.
        Assert.Equal(string.Empty, aes.Decrypt("no base64"));
    }

    /// <summary>
    /// Counting in the secret ABWESEND row would turn 4 of 7 into 4 of 14, so the rows pin that it
    /// stays out. The qualified rows count abstentions in the total: 20 of 30 reaches two thirds
    /// and 19 of 30 does not, even though 19 of 27 would. 2:1 passes and 1:1 fails a simple
    /// majority. A final row with renamed answers still passes.
    /// </summary>
    [Theory]
    [InlineData(VotingMode.SimpleMajorityVoting, 2, 1, 5, "Angenommen")]
    [InlineData(VotingMode.SimpleMajorityVoting, 1, 1, 0, "Abgelehnt")]
    [InlineData(VotingMode.AbsoluteMajorityVoting, 3, 1, 2, "Abgelehnt")]
    [InlineData(VotingMode.AbsoluteMajorityVoting, 4, 1, 2, "Angenommen")]
    [InlineData(VotingMode.QualifiedMajority2_3Voting, 20, 8, 2, "Angenommen")]
    [InlineData(VotingMode.QualifiedMajority2_3Voting, 19, 8, 3, "Abgelehnt")]
    [InlineData(VotingMode.QualifiedMajority3_5Voting, 6, 3, 1, "Angenommen")]
    [InlineData(VotingMode.QualifiedMajority3_5Voting, 5, 3, 2, "Abgelehnt")]
    [InlineData(VotingMode.AllVotesCount, 5, 0, 0, null)]
    [InlineData(VotingMode.SimpleMajorityVoting, 2, 1, 0, "Angenommen", "JA", "NEIN")]
    public void FinishedVotingAdoptsByTheVotingMode(VotingMode mode, int yes, int no, int hold, string verdict, string yesName = "DAFÜR", string noName = "DAGEGEN")
    {
        var model = new ShowVotingViewModel
        {
            Mode = mode,
            Results =
            [
                new VotingResult { Name = yesName, Count = yes },
                new VotingResult { Name = noName, Count = no },
                new VotingResult { Name = "ENTHALTEN", Count = hold },
                new VotingResult { Name = "ABWESEND", Count = 7, IsSecret = true }
            ]
        };

        // The result view is built on the main loop, and Texts collects all its label texts in
        // tree order.
        var texts = app.Run(async () => Texts(new FinishedVoting(model)));

        // When no label is a verdict, FirstOrDefault gives null, as the AllVotesCount row expects.
        Assert.Equal(verdict, texts.FirstOrDefault(t => t is "Angenommen" or "Abgelehnt"));
    }

    [Theory]
    [InlineData("DAFÜR", 22, 140, 54)]
    [InlineData("NEIN", 203, 64, 82)]
    [InlineData("ENTHALTEN", 223, 223, 0)]
    [InlineData("KEINE ANTWORT", 204, 204, 204)]
    [InlineData("ABWESEND", 0, 0, 0)]
    [InlineData("dafür", 245, 245, 245)]
    public void AnswersGetTheirColourInButtonsAndBars(string answer, int red, int green, int blue)
    {
        // Color takes 0–255 channel values here; lowercase "dafür" and unknown answers get
        // fallback colours, so the match is case-sensitive.
        var model = new ShowVotingViewModel { Results = [new VotingResult { Name = answer, Count = 1 }] };

        var (button, bar) = app.Run(async () => (
            new CurrentVoting(model, null, app.Services).GetButtonStyle(answer).Background,
            new FinishedVoting(model).GetButtonStyle(answer).Background));

        Assert.Equal(new Microsoft.Maui.Graphics.Color(red, green, blue), button);
        // The running vote's button and the result bar must use the same colour.
        Assert.Equal(button, bar);
    }

    [Theory]
    [InlineData("EN-gb", "en-US")]
    [InlineData("en-pl", "pl-PL")]
    [InlineData("fr", "de-DE")]
    public void TheCultureFollowsTheLanguage(string lang, string culture)
    {
        // CurrentUICulture is read inside the same Run that set it, on the main loop's thread;
        // unknown "fr" falls back to German.
        var shown = app.Run(async () =>
        {
            await app.Services.GetService<IUserService>().SetLanguage(new LanguageRequest { LangCode = lang });
            app.Services.GetService<MenuViewModel>().SetCulture();
            return CultureInfo.CurrentUICulture.Name;
        });

        Assert.Equal(culture, shown);
    }

    [Fact]
    public void MessagePageSwapsTheSkeletonsForTheMessage()
    {
        var (loading, finished) = app.Run(async () =>
        {
            var page = app.Services.GetService<MessagePage>();
            // The state container is the first StackLayout that has state views attached.
            var state = Descendants(page).OfType<StackLayout>().First(l => StateContainer.GetStateViews(l).Count > 0);
            var loadingViews = state.Children.Cast<Element>().SelectMany(Descendants).OfType<SkeletonLoaderView>().Count();
            app.Services.GetService<MessagePageViewModel>().Message = new MessageDTO { Title = "Einladung" };
            return (loadingViews, Texts(state));
        });

        // While the message is loading, the state container shows four skeleton loaders.
        Assert.Equal(4, loading);
        Assert.Contains("Einladung", finished);
    }

    [Fact]
    public void LoginIsPossibleOnlyWithNameAndPassword()
    {
        var login = app.Services.GetService<LoginPageViewModel>();

        // CanExecute must be true only when both name and password are non-empty.
        var states = app.Run(async () =>
        {
            var seen = new List<bool>();
            foreach (var (name, password) in new[] { ("anna", ""), ("", "anna123"), ("anna", "anna123") })
            {
                login.Login = name;
                login.Password = password;
                seen.Add(login.LoginClickCommand.CanExecute(null));
            }
            // Both fields are cleared so the shared view model is left as found.
            login.Login = login.Password = string.Empty;
            return seen;
        });

        Assert.Equal([false, false, true], states);
    }

    [Fact]
    public void RequestsCarryTheSignedInUsersToken()
    {
        var http = app.Services.GetService<IHttpClientService>();

        var (before, after) = app.Run(async () =>
        {
            // Without a login, the request is answered with 401.
            var anonymous = await http.Get<Response<List<MeetingDTO>>>("api/meeting/getall");
            // This login changes the signed-in user for every later test in the shared app.
            await app.Services.GetService<IUserService>().Login(new LoginViewModel { Login = "ben", Password = "ben123" });
            return (anonymous, await http.Get<Response<List<MeetingDTO>>>("api/meeting/getall"));
        });

        Assert.Equal(401, before.StatusCode);
        Assert.True(after.IsSuccess);
        Assert.NotEmpty(after.Data);
    }

    /// <summary>
    /// Descendants walks the visual tree depth-first, parent before its children.
    /// </summary>
    static IEnumerable<Element> Descendants(Element element) =>
        new[] { element }.Concat(((IVisualTreeElement)element).GetVisualChildren().OfType<Element>().SelectMany(Descendants));

    /// <summary>
    /// The texts come in tree order; a label without text adds a null.
    /// </summary>
    static List<string> Texts(Element element) => Descendants(element).OfType<Label>().Select(l => l.Text).ToList();
}
