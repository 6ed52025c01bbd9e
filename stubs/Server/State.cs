// Stand-in for the council-session server's database: the state loaded from seed.json, kept in memory.
using System.Text.Json;
using Daldemex.JALVIREL.Shared.DbModels;
using Daldemex.JALVIREL.Shared.Enums;
using Daldemex.JALVIREL.Shared.Models.Hub;
using Daldemex.JALVIREL.Shared.Models.Meeting;
using Daldemex.JALVIREL.Shared.Models.Meeting.Enums;
using Daldemex.JALVIREL.Shared.Models.Messages;
using Daldemex.JALVIREL.Shared.Models.Resources;
using Daldemex.JALVIREL.Shared.Models.User;

namespace Server;

public class Account { public int Id { get; set; } public string Name { get; set; } public bool ChatOn { get; set; } public bool DiscussionOn { get; set; } public List<DiscussionDTO> Speakers { get; set; } = new(); }
public class User { public int Id { get; set; } public int Aid { get; set; } public string FirstName { get; set; } public string LastName { get; set; } public string Login { get; set; } public string Password { get; set; } public string Qrcode { get; set; } public string Lang { get; set; } public string Fcm { get; set; } public List<int> Groups { get; set; } = new(); }
public class Answer { public int Id { get; set; } public string Name { get; set; } public bool IsSecret { get; set; } }
public class Vote { public int UserId { get; set; } public int AnswerId { get; set; } }
public class Voting { public int Id { get; set; } public string Name { get; set; } public int Status { get; set; } public VotingMode Mode { get; set; } public bool IsOpen { get; set; } public List<Vote> Votes { get; set; } = new(); public long Changed { get; set; } }
public class Attachment { public int Id { get; set; } public string Name { get; set; } public string Code { get; set; } public string Extension { get; set; } public string File { get; set; } }
public class Point { public int Id { get; set; } public string Number { get; set; } public string Name { get; set; } public PointStatus Status { get; set; } public List<Attachment> Attachments { get; set; } = new(); public List<Voting> Votings { get; set; } = new(); }
public class Meeting { public int Id { get; set; } public int Aid { get; set; } public string Name { get; set; } public int Days { get; set; } public string Time { get; set; } public DateTime Start { get; set; } public List<int> Groups { get; set; } = new(); public List<Point> Points { get; set; } = new(); public List<ChatDTO> Chat { get; set; } = new(); }
public class Message { public int Id { get; set; } public int Aid { get; set; } public string Title { get; set; } public int Days { get; set; } public string Time { get; set; } public DateTime StartAt { get; set; } public string Text { get; set; } public List<Attachment> Attachments { get; set; } = new(); }
public class Seed { public List<Account> Accounts { get; set; } public List<User> Users { get; set; } public List<Answer> Answers { get; set; } public List<Meeting> Meetings { get; set; } public List<Message> Messages { get; set; } public List<ResourceDTO> Resources { get; set; } }

public class State
{
    public readonly object Lock = new();
    public Seed Seed;
    readonly List<Token> tokens = new();
    long ticks;

    public static State Load(string path)
    {
        var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(path), new JsonSerializerOptions(JsonSerializerDefaults.Web) { ReadCommentHandling = JsonCommentHandling.Skip });
        var s = new State { Seed = seed };
        foreach (var m in seed.Meetings) m.Start = DateTime.Today.AddDays(m.Days).Add(TimeSpan.Parse(m.Time));
        foreach (var m in seed.Messages) m.StartAt = DateTime.Today.AddDays(m.Days).Add(TimeSpan.Parse(m.Time));
        foreach (var v in s.AllVotings) v.Changed = s.Tick();
        return s;
    }

    public long Tick() => ++ticks;

    public string Issue(User u)
    {
        var t = new Token { Id = tokens.Count + 1, UserId = u.Id, Code = Guid.NewGuid().ToString("N"), CreatedAt = DateTime.Now, ExpireAt = DateTime.Now.AddDays(30) };
        tokens.Add(t);
        return t.Code;
    }

    public void Drop(string code) => tokens.RemoveAll(t => t.Code == code);

    public User UserOf(string code) =>
        tokens.FirstOrDefault(t => t.Code == code && t.ExpireAt > DateTime.Now) is { } t ? Seed.Users.FirstOrDefault(u => u.Id == t.UserId) : null;

    public Account Acc(int aid) => Seed.Accounts.FirstOrDefault(a => a.Id == aid);

    public static string FullName(User u) => $"{u.FirstName} {u.LastName}";

    public IEnumerable<Voting> AllVotings => Seed.Meetings.SelectMany(m => m.Points).SelectMany(p => p.Votings);

    public IEnumerable<Meeting> Visible(User u) => Seed.Meetings.Where(m => m.Aid == u.Aid && m.Groups.Intersect(u.Groups).Any()).OrderBy(m => m.Start);

    public Meeting MeetingOf(Voting v) => Seed.Meetings.First(m => m.Points.Any(p => p.Votings.Contains(v)));

    public IEnumerable<Voting> VotingsOf(User u) => Visible(u).SelectMany(m => m.Points).SelectMany(p => p.Votings);

    public Voting VotingFor(User u, int id) => VotingsOf(u).FirstOrDefault(v => v.Id == id);

    public ClientUserDTO ClientUser(User u, string token)
    {
        var a = Acc(u.Aid);
        var current = VotingsOf(u)
            .Where(v => v.Status >= 2 && v.Status <= 4).OrderByDescending(v => v.Changed).FirstOrDefault();
        return new ClientUserDTO { Id = u.Id, Aid = u.Aid, Name = a.Name, Lastname = u.LastName, DiscussionOn = a.DiscussionOn, ChatOn = a.ChatOn, CurrentVotingId = current?.Id, Groups = u.Groups.ToList(), Token = token };
    }

    public MeetingDTO MeetingDto(Meeting m) => new() { Id = m.Id, Name = m.Name, Start = m.Start, Points = m.Points.Select(PointDto).ToList() };

    public PointDTO PointDto(Point p) => new()
    {
        Id = p.Id, Number = p.Number, Name = p.Name, Status = p.Status,
        Attachments = p.Attachments.Select(a => new AttachmentDTO { Id = a.Id, Pid = p.Id, Name = a.Name, Code = a.Code, Extension = a.Extension }).ToList(),
        Votings = p.Votings.Select(VotingDto).ToList()
    };

    public static VotingDTO VotingDto(Voting v) => new() { Id = v.Id, Name = v.Name, Status = v.Status };

    public ShowVotingViewModel View(Voting v)
    {
        var m = MeetingOf(v);
        return new ShowVotingViewModel
        {
            Id = v.Id, VotingName = v.Name, Status = v.Status, Mode = v.Mode, IsOpenVoting = v.IsOpen,
            Results = Seed.Answers.Select(a =>
            {
                var ids = v.Votes.Where(x => x.AnswerId == a.Id).Select(x => x.UserId).ToList();
                // A secret voting tells how many, not who.
                return new VotingResult { VotingId = v.Id, AnswerId = a.Id, Name = a.Name, IsSecret = a.IsSecret, Count = ids.Count, UsersIds = v.IsOpen ? ids : new() };
            }).ToList(),
            Users = Seed.Users.Where(u => u.Aid == m.Aid && u.Groups.Intersect(m.Groups).Any()).Select(u => new VotingUser { UserId = u.Id, UserName = FullName(u) }).ToList()
        };
    }

    public MeetingRefresh MeetingRefresh(Meeting m) => new() { Points = m.Points.Select(PointDto).ToList(), Chat = m.Chat.ToList() };

    public static CustomerRefresh Customer(Account a) => new()
    {
        DiscussionUsers = a.Speakers.Select(d => new DiscussionDTO { UId = d.UId, Status = d.Status }).ToList(), DiscussionOn = a.DiscussionOn, ChatOn = a.ChatOn
    };

    public static MessageDTO MessageDto(Message m) => new()
    {
        Id = m.Id, Title = m.Title, StartAt = m.StartAt, Text = m.Text,
        MbMessagesAttachments = m.Attachments.Select(a => new MessagesAttachmentDTO { Id = a.Id, Mid = m.Id, Name = a.Name, Code = a.Code, Extension = a.Extension }).ToList()
    };
}

public static class Texts
{
    static readonly Dictionary<string, string[]> all = new()
    {
        ["login"] = ["Falscher Benutzername oder Passwort", "Wrong user name or password", "Błędna nazwa użytkownika lub hasło"],
        ["qrcode"] = ["Unbekannter QR-Code", "Unknown QR code", "Nieznany kod QR"],
        ["token"] = ["Nicht angemeldet", "Not signed in", "Nie zalogowano"],
        ["notFound"] = ["Nicht gefunden", "Not found", "Nie znaleziono"],
        ["oldPassword"] = ["Das alte Passwort ist falsch", "The old password is wrong", "Stare hasło jest nieprawidłowe"],
        ["emptyPassword"] = ["Das neue Passwort darf nicht leer sein", "The new password must not be empty", "Nowe hasło nie może być puste"],
        ["repeatPassword"] = ["Die neuen Passwörter stimmen nicht überein", "The new passwords do not match", "Nowe hasła nie są zgodne"],
        ["passwordChanged"] = ["Das Passwort wurde geändert", "The password has been changed", "Hasło zostało zmienione"],
        ["votingClosed"] = ["Die Abstimmung ist nicht geöffnet", "The voting is not open", "Głosowanie nie jest otwarte"],
        ["voted"] = ["Sie haben bereits abgestimmt", "You have already voted", "Głos został już oddany"],
        ["voteSaved"] = ["Ihre Stimme wurde gezählt", "Your vote has been counted", "Głos został zapisany"],
        ["chatClosed"] = ["Der Chat ist geschlossen", "The chat is closed", "Czat jest zamknięty"],
        ["emptyMessage"] = ["Die Nachricht ist leer", "The message is empty", "Wiadomość jest pusta"],
        ["discussionClosed"] = ["Die Wortmeldung ist geschlossen", "The discussion is closed", "Dyskusja jest zamknięta"],
    };

    // Same rule as the app: "pl" first, then "en", else German.
    public static string T(string lang, string key)
    {
        var l = lang?.ToLower() ?? "";
        return all[key][l.Contains("pl") ? 2 : l.Contains("en") ? 1 : 0];
    }
}
