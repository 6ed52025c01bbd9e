using Xunit;

namespace Daldemex.JALVIREL.Tests;

/// <summary>
/// The app on the device from the start, logging in and out.
/// </summary>
public class LoginJobTests
{
    [Fact]
    public void StartsInGermanAndRestoresTheSavedUserInHisLanguage()
    {
        using var s = new Session();
        s.Expect("page: LoginPage");
        s.Expect("entry: LoginEntry [Anmelden]");
        s.Expect("entry: PasswordEntry [Passwort]");
        s.Type("back");
        s.Type("show");
        // Back on the login page must neither toast nor quit; "show" reprints the page, and Until
        // collects everything up to that reprint so that no stray toast or "bye" can slip past.
        Assert.DoesNotContain(s.Until("page: LoginPage"), l => l.StartsWith("toast:") || l == "bye");
        s.LogIn();
        s.Type("tap Einstellungen");
        s.Type("tap DE");
        s.Expect("button: EN");
        s.Quit();
        // The data folder outlives the quit, so the new device process starts signed in on
        // MainPage and keeps the English chosen above.
        s.StartDevice();
        s.Expect("page: MainPage");
        s.Expect("label: Current meetings");
        s.Quit();
        // With the server down before the device starts, the saved user alone must bring up
        // MainPage; the server only returns afterwards.
        s.StopServer();
        s.StartDevice();
        s.Expect("page: MainPage");
        s.StartServer();
        Thread.Sleep(8000); // the hubs try again within 4 s
        // The test expects this status change, pushed only after the reconnect, to open the voting
        // popup.
        s.Admin("voting/2/status/3");
        s.Expect("popup: VotingPopup");
    }

    [Fact]
    public void LogsInByNameAndPassword()
    {
        using var s = new Session();
        s.Type("type LoginEntry anna");
        s.Expect("LoginEntry [Anmelden] = anna");
        // A name alone leaves the button disabled, which the device marks with a "(disabled)"
        // suffix.
        Assert.EndsWith("(disabled)", s.Expect("button: Anmelden"));
        s.Type("type PasswordEntry falsch");
        s.Expect("PasswordEntry [Passwort] = ******");
        // Exact equality, including the two-space indent, proves the suffix is gone once both
        // fields are filled.
        Assert.Equal("  button: Anmelden", s.Expect("button: Anmelden"));
        s.Type("tap LoginButton");
        s.Expect("toast: Falscher Benutzername oder Passwort");
        // After a failed login both entries print with nothing after " = ", so the fields were
        // cleared.
        Assert.EndsWith("[Anmelden] = ", s.Expect("entry: LoginEntry"));
        Assert.EndsWith("[Passwort] = ", s.Expect("entry: PasswordEntry"));
        s.StopServer();
        s.Type("type LoginEntry anna");
        s.Type("type PasswordEntry anna123");
        s.Type("tap LoginButton");
        // With the server stopped, any toast is accepted; the login attempt must fail visibly
        // rather than hang.
        s.Expect("toast: ");
        s.StartServer();
        // LogIn types both fields again and expects MainPage, so this checks that logging in
        // recovers once the server is back.
        s.LogIn();
    }

    [Fact]
    public void LogsInByQrCode()
    {
        using var s = new Session();
        s.Expect("page: LoginPage");
        s.Type("tap QrCodeButton");
        s.Expect("  camera");
        // Root is the folder holding the solution file, so the image path works from any build
        // output folder.
        s.Type($"scan {Session.Root}/stubs/Device/qr-anna.pgm");
        s.Expect("page: MainPage");
        s.Expect("label: Schmidt");
    }

    [Fact]
    public void LogoutForgetsTheUser()
    {
        using var s = new Session();
        s.LogIn();
        s.Type("tap Einstellungen");
        s.Type("tap Abmelden");
        s.Expect("page: LoginPage");
        s.LogIn("ben", "ben123");
        s.Expect("label: Weber");
        s.Type("tap Einstellungen");
        s.Type("tap Abmelden");
        s.Expect("page: LoginPage");
        // After logout the secure storage file in the session's data folder must no longer hold a
        // "user" entry.
        Assert.DoesNotContain("\"user\"", File.ReadAllText(Path.Combine(s.DataDir, "securestorage.json")));
        s.Quit();
        s.StartDevice();
        s.Expect("page: LoginPage");
        s.Type("show");
        // Expect returns the first page line after "show", and an exact match proves a restart
        // without a saved user stays on the login page.
        Assert.Equal("page: LoginPage", s.Expect("page: "));
    }

    [Fact]
    public void DimsAfterAMinuteWithoutTouch()
    {
        using var s = new Session();
        s.Expect("page: LoginPage");
        // Both commands are queued at once; the 80-second limit leaves room beyond the 61 of the
        // wait, and because output is read in order, 0.15 must be printed before the tap brings
        // back full brightness.
        s.Type("wait 61");
        s.Type("tap QrCodeButton");
        s.Expect("brightness: 0.15", 80);
        s.Expect("brightness: 1");
    }
}

/// <summary>
/// The pages a signed-in user reads.
/// </summary>
public class PageJobTests
{
    [Fact]
    public void MainPageShowsMeetingsAndMessagesAndBackQuitsTwice()
    {
        using var s = new Session();
        s.LogIn();
        // Each Expect starts after the previous match, so the labels must appear in exactly this
        // order: header, meetings, messages, then archived meetings.
        foreach (var label in new[] { "Schmidt", "Gemeinde Musterstadt", "Aktuelle Sitzungen", "Sitzung des Gemeinderates", "Sitzung des Bauausschusses",
            "Mitteilungen", "Einladung zur Sitzung des Gemeinderates", "Neue Sitzungsunterlagen", "Archivierte Sitzungen", "Sondersitzung des Gemeinderates" })
            s.Expect("label: " + label);
        s.Type("back");
        // The first back only warns; the second, within the stated window, quits the app.
        s.Expect("toast: Zum Schließen der App innerhalb von 10 Sekunden erneut Zurück drücken.");
        s.Type("back");
        s.Expect("bye");
    }

    [Fact]
    public void MeetingPageShowsPointsAndFollowsTheServer()
    {
        using var s = new Session();
        s.LogIn();
        s.Type("tap Sitzung des Gemeinderates");
        s.Expect("page: MeetingPage");
        s.Expect("label: Sitzung des Gemeinderates");
        // Rows print their cells joined by " | ": point number, title, then its attachments.
        s.Expect("row: 2 | Haushaltsplan 2025 | Beschlussvorlage Haushalt | Erläuterungen");
        s.Admin("point/13/open");
        // Each Expect consumes one reprint of row 2, and the loop ends only when the row prints
        // with no attachments left; if that never happens, an Expect times out after 20 s.
        while (s.Expect("row: 2 |") != "  row: 2 | Haushaltsplan 2025") { } // point 2 closed: its attachments hide
        // The swipe gesture leads back to MainPage.
        s.Type("swipe");
        s.Expect("page: MainPage");
    }

    [Fact]
    public void AttachmentIsDownloadedOnceAndOpened()
    {
        using var s = new Session();
        s.LogIn();
        s.Type("tap Sitzung des Gemeinderates");
        s.Expect("Beschlussvorlage Haushalt");
        s.Type("tap Beschlussvorlage Haushalt");
        // The matched line must start with "opened: " for this slice to give the bare file path.
        var path = s.Expect("opened: ")["opened: ".Length..];
        Assert.Equal(Path.Combine(s.DataDir, "files/12/b7e2c1.pdf"), path);
        // The downloaded file must match the server stub's file byte for byte.
        Assert.Equal(File.ReadAllBytes(Path.Combine(Session.Root, "stubs/Server/files/vorlage.pdf")), File.ReadAllBytes(path));
        var written = File.GetLastWriteTimeUtc(path);
        s.Type("tap Beschlussvorlage Haushalt");
        s.Expect("opened: " + path);
        // The second tap opens the same path, and the unchanged write time shows the file was not
        // downloaded again.
        Assert.Equal(written, File.GetLastWriteTimeUtc(path));
    }

    [Fact]
    public void MessagePageShowsTextAndOpensAttachment()
    {
        using var s = new Session();
        s.LogIn();
        s.Type("tap Neue Sitzungsunterlagen");
        s.Expect("page: MessagePage");
        s.Expect("label: Neue Sitzungsunterlagen");
        s.Expect("label: Die Unterlagen zum Haushaltsplan 2025 stehen bereit. Beschlussvorlage Erläuterungen");
        s.Type("tap Einstellungen");
        s.Expect("page: SettingsPage");
        s.Type("tap Start");
        s.Expect("page: MessagePage");
        // Assert.Single requires exactly one name label before the menu, so returning to the
        // message page does not duplicate the header.
        Assert.Single(s.Until("label: Einstellungen"), l => l == "  label: Schmidt");
        s.Type("tap Hinweise");
        var path = s.Expect("opened: ")["opened: ".Length..];
        Assert.Equal(Path.Combine(s.DataDir, "files/messages/2/m4c5d6.txt"), path);
        Assert.True(File.Exists(path));
        s.Type("swipe");
        s.Expect("page: MainPage");
    }

    [Fact]
    public void MenuNavigatesAndShowsQuestionsOnlyInAMeeting()
    {
        using var s = new Session();
        s.LogIn();
        // On MainPage, nothing up to the menu's settings label mentions questions; the entry only
        // appears once a meeting page is open.
        Assert.DoesNotContain(s.Until("label: Einstellungen"), l => l.Contains("Fragen"));
        s.Type("tap Einstellungen");
        s.Expect("page: SettingsPage");
        s.Type("tap Start");
        s.Expect("page: MainPage");
        s.Type("tap Sitzung des Gemeinderates");
        s.Expect("page: MeetingPage");
        s.Expect("label: Fragen");
    }
}

/// <summary>
/// Speaking, chat and voting, with the operator acting on the server.
/// </summary>
public class LiveJobTests
{
    [Fact]
    public void AskToSpeakJoinsAndLeavesTheList()
    {
        using var s = new Session();
        s.LogIn();
        s.Type("tap Wortmeldung");
        // Each tap toggles membership in the speakers' list, and the snackbar reports the new
        // state.
        s.Expect("snackbar: Sie stehen auf der Rednerliste.");
        s.Type("tap Wortmeldung");
        s.Expect("snackbar: Sie wurden von der Rednerliste genommen.");
        // Admin posts to the server's admin endpoints and throws on a non-success status, so a
        // wrong path fails here rather than at the next Expect.
        s.Admin("account/1/discussion/off");
        s.Expect("snackbar: Die Wortmeldungen sind geschlossen.");
        s.Type("tap Wortmeldung");
        // While discussion is closed, the request to speak is refused on the device.
        s.Expect("snackbar: Wortmeldungen sind derzeit nicht möglich.");
    }

    [Fact]
    public void ChatOpensWhenTheOperatorAllowsIt()
    {
        using var s = new Session();
        s.LogIn();
        s.Type("tap Sitzung des Gemeinderates");
        s.Expect("label: Fragen");
        s.Type("tap Fragen");
        // Questions stay refused until the operator enables chat for the account.
        s.Expect("snackbar: Fragen sind derzeit nicht möglich.");
        s.Admin("account/1/chat/on");
        Thread.Sleep(500); // the push shows nothing: let it arrive before the tap
        s.Type("tap Fragen");
        s.Expect("popup: ChatPopup");
        s.Type("type MessageEntry Wann wird abgestimmt?");
        s.Type("tap Senden");
        // The new chat row starts with the sender's name and ends with the sent text.
        Assert.EndsWith(" | Wann wird abgestimmt?", s.Expect("row: ANNA SCHMIDT | "));
    }

    [Fact]
    public void VotesForAPublicAnswer()
    {
        using var s = new Session();
        s.LogIn();
        s.Type("tap Abstimmung");
        s.Expect("popup: VotingPopup");
        s.Expect("label: BESCHLUSS ÜBER DIE INVESTITIONSLISTE");
        s.Type("tap DAFÜR");
        // Until gathers every line printed between the title and the popup closing after the vote.
        var shown = s.Until("popup closed: VotingPopup");
        // Exactly three answer buttons, in this order, were printed while the popup was open.
        Assert.Equal(new[] { "  button: DAFÜR", "  button: DAGEGEN", "  button: ENTHALTEN" }, shown.Where(l => l.StartsWith("  button:")));
        s.Type("tap Abstimmung");
        // After voting, the same tap finds no running vote.
        s.Expect("snackbar: Derzeit läuft keine Abstimmung.");
    }

    [Fact]
    public void VotingPopupFollowsTheVotingStatus()
    {
        using var s = new Session();
        s.LogIn();
        s.Admin("voting/2/status/3");
        s.Expect("popup: VotingPopup");
        s.Expect("button: DAFÜR");
        s.Admin("voting/2/status/5");
        // Moving voting 2 to status 5 must close its popup.
        s.Expect("popup closed: VotingPopup");
        s.Admin("voting/1/status/4");
        // Moving voting 1 to status 4 brings up its result view: heading, voting rule, verdict and
        // the named list of voters.
        s.Expect("label: ABSTIMMUNGSERGEBNIS");
        s.Expect("label: Einfache Mehrheit:");
        s.Expect("label: Angenommen");
        s.Expect("label: NAMENTLICHE LISTE");
        s.Expect("label: Ben Weber");
        s.StopServer();
        Thread.Sleep(5000); // longer than the first wait before a restart
        s.StartServer();
        // This wait gives the hubs time to reconnect, so the next push is not lost.
        Thread.Sleep(8000);
        s.Admin("voting/2/status/3");
        s.Expect("button: DAFÜR");
    }

    [Fact]
    public void SpeakerAndDiscussionNotices()
    {
        using var s = new Session();
        s.LogIn();
        s.Type("tap Wortmeldung");
        s.Expect("snackbar: Sie stehen auf der Rednerliste.");
        s.Admin("speaker/1/accept");
        // Each operator action on the speaker shows its own snackbar on the device.
        s.Expect("snackbar: Sie haben das Wort.");
        s.Admin("speaker/1/end");
        s.Expect("snackbar: Ihre Wortmeldung ist beendet.");
        s.Admin("account/1/discussion/off");
        s.Expect("snackbar: Die Wortmeldungen sind geschlossen.");
        s.Admin("account/1/discussion/on");
        // Reopening discussion is announced just as closing it is.
        s.Expect("snackbar: Die Wortmeldungen sind eröffnet.");
    }
}

/// <summary>
/// The settings page.
/// </summary>
public class SettingsJobTests
{
    [Fact]
    public void LanguageSwitchesTextsAndReachesTheServer()
    {
        using var s = new Session();
        s.LogIn();
        s.Type("tap Einstellungen");
        s.Expect("label: Sprache");
        s.Type("tap DE");
        // Tapping the button labelled DE switches the texts to English.
        s.Expect("label: Language");
        s.Expect("label: Request to speak");
        s.Type("tap EN");
        // The next tap moves on from English to Polish, whose settings texts must then appear.
        s.Expect("label: Język");
        s.Expect("label: Ustawienia");
        s.Type("tap Wyloguj");
        s.Expect("page: LoginPage");
        s.Type("type LoginEntry anna");
        s.Type("type PasswordEntry falsch");
        s.Type("tap LoginButton");
        // After logging out, the failed-login toast is still in Polish, so the chosen language
        // outlasts the session.
        s.Expect("toast: Błędna nazwa użytkownika lub hasło");
    }

    [Fact]
    public void ChangesThePassword()
    {
        using var s = new Session();
        s.LogIn();
        s.Type("tap Einstellungen");
        s.Type("tap Passwort ändern");
        s.Type("type Altes Passwort falsch");
        s.Expect("entry: = ******");
        // "#1" picks the first eye button, which toggles visibility of the old-password entry.
        s.Type("tap eye.png #1");
        s.Expect("entry: = falsch");
        // Once the password is revealed, the button switches to the eye_off icon.
        s.Expect("button: eye_off.png");
        s.Type("type Neues Passwort neu123");
        s.Type("type Neues Passwort wiederholen neu123");
        s.Type("tap Ändern");
        // With a wrong old password, the change is rejected and the new password is not stored.
        s.Expect("toast: Das alte Passwort ist falsch");
        s.Type("type Altes Passwort anna123");
        s.Type("tap Ändern");
        s.Expect("toast: Das Passwort wurde geändert");
        s.Type("tap Abmelden");
        // Logging in with the new password proves the server stored it.
        s.LogIn("anna", "neu123");
    }
}
