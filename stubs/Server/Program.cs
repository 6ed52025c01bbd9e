// Stand-in for the council-session server: the api the app calls, attachment files, the Meeting/Group/Customer hubs and operator endpoints.
using Daldemex.JALVIREL.Shared.Enums;
using Daldemex.JALVIREL.Shared.Models;
using Daldemex.JALVIREL.Shared.Models.Hub;
using Daldemex.JALVIREL.Shared.Models.Meeting;
using Daldemex.JALVIREL.Shared.Models.Meeting.Enums;
using Daldemex.JALVIREL.Shared.Models.Response;
using Daldemex.JALVIREL.Shared.Models.User;
using Microsoft.AspNetCore.SignalR;
using Server;
using static Server.Texts;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.Services.AddSignalR();
builder.Services.AddSingleton(State.Load(Path.Combine(AppContext.BaseDirectory, "seed.json")));
var app = builder.Build();
var s = app.Services.GetRequiredService<State>();
var meetingHub = app.Services.GetRequiredService<IHubContext<MeetingHub>>();
var groupHub = app.Services.GetRequiredService<IHubContext<GroupHub>>();
var customerHub = app.Services.GetRequiredService<IHubContext<CustomerHub>>();

// Every api call but login needs a valid token.
app.Use(async (c, next) =>
{
    if (c.Request.Path.StartsWithSegments("/api") && !c.Request.Path.StartsWithSegments("/api/user/login"))
    {
        var auth = c.Request.Headers.Authorization.ToString();
        var code = auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth[7..].Trim() : "";
        User u;
        lock (s.Lock) u = s.UserOf(code);
        if (u == null) { await Fail(401, T(null, "token")).ExecuteAsync(c); return; }
        c.Items["user"] = u;
        c.Items["token"] = code;
    }
    await next();
});

var api = app.MapGroup("/api");

api.MapPost("/user/login", (LoginViewModel r) =>
{
    lock (s.Lock)
    {
        if (!string.IsNullOrEmpty(r.Qrcode))
        {
            var q = s.Seed.Users.FirstOrDefault(u => u.Qrcode == r.Qrcode);
            return q == null ? Fail(400, T(null, "qrcode")) : Ok(s.ClientUser(q, s.Issue(q)));
        }
        var named = s.Seed.Users.FirstOrDefault(u => string.Equals(u.Login, r.Login?.Trim(), StringComparison.OrdinalIgnoreCase));
        if (named == null || named.Password != r.Password) return Fail(400, T(named?.Lang, "login"));
        return Ok(s.ClientUser(named, s.Issue(named)));
    }
});
api.MapGet("/user/refresh", (HttpContext c) => { lock (s.Lock) return Ok(s.ClientUser(Me(c), (string)c.Items["token"])); });
api.MapPost("/user/setlanguage", (HttpContext c, LanguageRequest r) => { lock (s.Lock) Me(c).Lang = r.LangCode; return Ok<object>(null); });
api.MapGet("/user/logout", (HttpContext c) => { lock (s.Lock) s.Drop((string)c.Items["token"]); return Ok<object>(null); });
api.MapPost("/user/setfcm", (HttpContext c, FcmToken r) => { lock (s.Lock) Me(c).Fcm = r?.Token; return Ok<object>(null); });
api.MapPost("/user/changePassword", (HttpContext c, ChangePassword r) =>
{
    var u = Me(c);
    lock (s.Lock)
    {
        if (r.OldPassword != u.Password) return Fail(400, T(u.Lang, "oldPassword"));
        if (string.IsNullOrWhiteSpace(r.NewPassword)) return Fail(400, T(u.Lang, "emptyPassword"));
        if (r.NewPassword != r.RepeatNewPassword) return Fail(400, T(u.Lang, "repeatPassword"));
        u.Password = r.NewPassword;
        return Ok<object>(null, T(u.Lang, "passwordChanged"));
    }
});

api.MapGet("/meeting/getall", (HttpContext c) => { lock (s.Lock) return Ok(s.Visible(Me(c)).Select(s.MeetingDto).ToList()); });
api.MapGet("/meeting/get/{id:int}", (HttpContext c, int id) =>
{
    lock (s.Lock) return s.Visible(Me(c)).FirstOrDefault(m => m.Id == id) is { } m ? Ok(s.MeetingDto(m)) : NotFound(c);
});
api.MapGet("/points/get/{id:int}", (HttpContext c, int id) =>
{
    lock (s.Lock) return s.Visible(Me(c)).FirstOrDefault(m => m.Id == id) is { } m ? Ok(m.Points.Select(s.PointDto).ToList()) : NotFound(c);
});
api.MapGet("/points/delete/{id:int}", async (HttpContext c, int id) =>
{
    Meeting m; PointDTO dto; MeetingRefresh push;
    lock (s.Lock)
    {
        m = s.Visible(Me(c)).FirstOrDefault(x => x.Points.Any(p => p.Id == id));
        if (m == null) return NotFound(c);
        var p = m.Points.First(p => p.Id == id);
        m.Points.Remove(p);
        dto = s.PointDto(p);
        push = s.MeetingRefresh(m);
    }
    await meetingHub.Clients.Group(m.Id.ToString()).SendAsync("RefreshMeeting", push);
    return Ok(dto);
});

api.MapGet("/voting/get/{id:int}", (HttpContext c, int id) => { lock (s.Lock) return s.VotingFor(Me(c), id) is { } v ? Ok(State.VotingDto(v)) : NotFound(c); });
api.MapGet("/voting/getview/{id:int}", (HttpContext c, int id) => { lock (s.Lock) return s.VotingFor(Me(c), id) is { } v ? Ok(s.View(v)) : NotFound(c); });
api.MapPost("/voting/send", async (HttpContext c, VotingResult r) =>
{
    var u = Me(c);
    List<string> groups;
    lock (s.Lock)
    {
        var v = s.VotingFor(u, r.VotingId);
        if (v == null || !s.Seed.Answers.Any(a => a.Id == r.AnswerId)) return NotFound(c);
        if (v.Status is not (2 or 3)) return Fail(400, T(u.Lang, "votingClosed"));
        if (v.Votes.Any(x => x.UserId == u.Id)) return Fail(400, T(u.Lang, "voted"));
        v.Votes.Add(new Vote { UserId = u.Id, AnswerId = r.AnswerId });
        groups = s.MeetingOf(v).Groups.Select(g => g.ToString()).ToList();
    }
    await groupHub.Clients.Clients(GroupHub.In(groups)).SendAsync("SendVote", u.Id.ToString());
    return Ok<object>(null, T(u.Lang, "voteSaved"));
});

api.MapGet("/resource/get/{id:int}", (HttpContext c, int id) => { lock (s.Lock) return s.Seed.Resources.FirstOrDefault(x => x.Id == id) is { } x ? Ok(x) : NotFound(c); });

api.MapGet("/chat/get/{id:int}", (HttpContext c, int id) =>
{
    lock (s.Lock) return s.Visible(Me(c)).FirstOrDefault(m => m.Id == id) is { } m ? Ok(m.Chat.ToList()) : NotFound(c);
});
api.MapPost("/chat/update", async (HttpContext c, ChatDTO r) =>
{
    var u = Me(c);
    List<ChatDTO> list; MeetingRefresh push;
    lock (s.Lock)
    {
        var m = s.Visible(u).FirstOrDefault(x => x.Id == r.PId);
        if (m == null) return NotFound(c);
        if (!s.Acc(u.Aid).ChatOn) return Fail(400, T(u.Lang, "chatClosed"));
        if (string.IsNullOrWhiteSpace(r.Message)) return Fail(400, T(u.Lang, "emptyMessage"));
        var id = s.Seed.Meetings.SelectMany(x => x.Chat).Select(x => x.Id).DefaultIfEmpty().Max() + 1;
        m.Chat.Add(new ChatDTO { Id = id, Uid = u.Id, PId = m.Id, Message = r.Message.Trim(), User = State.FullName(u), CreatedFormatedString = DateTime.Now.ToString("dd.MM.yyyy HH:mm") });
        list = m.Chat.ToList();
        push = s.MeetingRefresh(m);
    }
    await meetingHub.Clients.Group(r.PId.ToString()).SendAsync("RefreshMeeting", push);
    return Ok(list);
});
api.MapGet("/chat/updatemax/{id:int}", () => Ok<object>(null));

api.MapGet("/discussion/get", (HttpContext c) => { lock (s.Lock) return Ok(State.Customer(s.Acc(Me(c).Aid)).DiscussionUsers); });
api.MapGet("/discussion/join", (Delegate)((HttpContext c) => Speakers(c, true)));
api.MapGet("/discussion/leave", (Delegate)((HttpContext c) => Speakers(c, false)));

api.MapGet("/message/getusermessages", (HttpContext c) =>
{
    lock (s.Lock) return Ok(s.Seed.Messages.Where(m => m.Aid == Me(c).Aid).OrderByDescending(m => m.StartAt).Select(State.MessageDto).ToList());
});
api.MapGet("/message/get/{id:int}", (HttpContext c, int id) =>
{
    lock (s.Lock) return s.Seed.Messages.FirstOrDefault(m => m.Id == id && m.Aid == Me(c).Aid) is { } m ? Ok(State.MessageDto(m)) : NotFound(c);
});
api.MapFallback((HttpContext c) => NotFound(c));

// Attachment files, without a token.
app.MapGet("/zalaczniki/{aid:int}/{pid:int}/{file}", (int aid, int pid, string file) =>
{
    lock (s.Lock)
        return Download(s.Seed.Meetings.Where(m => m.Aid == aid).SelectMany(m => m.Points).Where(p => p.Id == pid).SelectMany(p => p.Attachments), file);
});
app.MapGet("/zalaczniki/{aid:int}/messages/{mid:int}/{file}", (int aid, int mid, string file) =>
{
    lock (s.Lock)
        return Download(s.Seed.Messages.Where(m => m.Aid == aid && m.Id == mid).SelectMany(m => m.Attachments), file);
});

app.MapHub<MeetingHub>("/Meeting");
app.MapHub<GroupHub>("/Group");
app.MapHub<CustomerHub>("/Customer");

// The session's operator, who commands the tablets (no token).
var admin = app.MapGroup("/admin");
admin.MapPost("/voting/{id:int}/status/{status:int}", async (int id, int status) =>
{
    ShowVotingViewModel view; List<string> groups;
    lock (s.Lock)
    {
        var v = s.AllVotings.FirstOrDefault(v => v.Id == id);
        if (v == null) return Fail(404, T(null, "notFound"));
        v.Status = status;
        v.Changed = s.Tick();
        view = s.View(v);
        groups = s.MeetingOf(v).Groups.Select(g => g.ToString()).ToList();
    }
    // Below 2 the voting is not announced yet, above 4 it is closed.
    await groupHub.Clients.Clients(GroupHub.In(groups)).SendAsync("RefreshGroup", new GroupRefresh { CurrentVoting = status >= 2 && status <= 4 ? view : null });
    return Ok(view);
});
admin.MapPost("/account/{aid:int}/{what}/{state}", (int aid, string what, string state) =>
{
    if (what is not ("chat" or "discussion") || state is not ("on" or "off")) return Task.FromResult(Fail(404, T(null, "notFound")));
    return ChangeAccount(aid, a =>
    {
        if (what == "chat") a.ChatOn = state == "on";
        else a.DiscussionOn = state == "on";
        return true;
    });
});
admin.MapPost("/speaker/{uid:int}/accept", (int uid) => ChangeSpeaker(uid, (a, d) => d.Status = DiscussionStatus.Approved));
admin.MapPost("/speaker/{uid:int}/end", (int uid) => ChangeSpeaker(uid, (a, d) => a.Speakers.Remove(d)));
admin.MapPost("/point/{id:int}/open", async (int id) =>
{
    Meeting m; MeetingRefresh push;
    lock (s.Lock)
    {
        m = s.Seed.Meetings.FirstOrDefault(x => x.Points.Any(p => p.Id == id));
        if (m == null) return Fail(404, T(null, "notFound"));
        foreach (var p in m.Points)
            p.Status = p.Id == id ? PointStatus.OPEN : p.Status == PointStatus.OPEN ? PointStatus.CLOSED : p.Status;
        push = s.MeetingRefresh(m);
    }
    await meetingHub.Clients.Group(m.Id.ToString()).SendAsync("RefreshMeeting", push);
    return Ok(push.Points);
});

app.Run();

static IResult Ok<T>(T data, string message = null) =>
    Results.Json(new Response<T> { StatusCode = 200, Data = data, Alert = message == null ? null : new Alert { Message = message } });

static IResult Fail(int code, string message) =>
    Results.Json(new Response<object> { StatusCode = code, Alert = new Alert { Message = message } }, statusCode: code);

static User Me(HttpContext c) => (User)c.Items["user"];

static IResult NotFound(HttpContext c) => Fail(404, T(Me(c)?.Lang, "notFound"));

static IResult Download(IEnumerable<Attachment> attachments, string file) =>
    attachments.FirstOrDefault(a => $"{a.Code}.{a.Extension}" == file) is { } a
        ? Results.File(Path.Combine(AppContext.BaseDirectory, "files", a.File), a.Extension == "pdf" ? "application/pdf" : "text/plain; charset=utf-8")
        : Results.NotFound();

// Changes an account under the lock; when change says yes, pushes RefreshCustomer to it.
async Task<IResult> ChangeAccount(int aid, Func<Account, bool> change)
{
    CustomerRefresh cr;
    lock (s.Lock)
    {
        var a = s.Acc(aid);
        if (a == null || !change(a)) return Fail(404, T(null, "notFound"));
        cr = State.Customer(a);
    }
    await customerHub.Clients.Group(aid.ToString()).SendAsync("RefreshCustomer", cr);
    return Ok(cr);
}

Task<IResult> ChangeSpeaker(int uid, Action<Account, DiscussionDTO> change)
{
    int aid;
    lock (s.Lock) aid = s.Seed.Users.FirstOrDefault(u => u.Id == uid)?.Aid ?? 0;
    return ChangeAccount(aid, a =>
    {
        var d = a.Speakers.FirstOrDefault(x => x.UId == uid);
        if (d != null) change(a, d);
        return d != null;
    });
}

async Task<IResult> Speakers(HttpContext c, bool join)
{
    var u = Me(c);
    CustomerRefresh cr;
    lock (s.Lock)
    {
        var a = s.Acc(u.Aid);
        if (join && !a.DiscussionOn) return Fail(400, T(u.Lang, "discussionClosed"));
        if (!join) a.Speakers.RemoveAll(d => d.UId == u.Id);
        else if (!a.Speakers.Any(d => d.UId == u.Id)) a.Speakers.Add(new DiscussionDTO { UId = u.Id, Status = DiscussionStatus.Waiting });
        cr = State.Customer(a);
    }
    await customerHub.Clients.Group(u.Aid.ToString()).SendAsync("RefreshCustomer", cr);
    return Ok(cr.DiscussionUsers);
}

// A tablet shows one meeting at a time: joining a meeting leaves the one joined before.
public class MeetingHub : Hub
{
    static readonly Dictionary<string, string> joined = new();

    public async Task JoinMeetingAsync(string meetingId)
    {
        string before;
        lock (joined)
        {
            joined.TryGetValue(Context.ConnectionId, out before);
            joined[Context.ConnectionId] = meetingId;
        }
        if (before != null)
            await Groups.RemoveFromGroupAsync(Context.ConnectionId, before);
        await Groups.AddToGroupAsync(Context.ConnectionId, meetingId);
    }
}

// Keeps each connection's groups, so a tablet in two of a voting's groups gets a push once.
public class GroupHub : Hub
{
    static readonly Dictionary<string, HashSet<string>> joined = new();

    public void JoinGroupAsync(string groupId)
    {
        lock (joined) (joined.TryGetValue(Context.ConnectionId, out var g) ? g : joined[Context.ConnectionId] = new()).Add(groupId);
    }

    public override Task OnDisconnectedAsync(Exception e)
    {
        lock (joined) joined.Remove(Context.ConnectionId);
        return base.OnDisconnectedAsync(e);
    }

    public static IReadOnlyList<string> In(IEnumerable<string> groups)
    {
        lock (joined) return joined.Where(j => j.Value.Overlaps(groups)).Select(j => j.Key).ToList();
    }
}

public class CustomerHub(State s) : Hub
{
    public Task JoinCustomerAsync(string aid) => Groups.AddToGroupAsync(Context.ConnectionId, aid);

    public Task RefreshCustomer(string aid)
    {
        CustomerRefresh cr;
        lock (s.Lock) cr = int.TryParse(aid, out var id) && s.Acc(id) is { } a ? State.Customer(a) : null;
        return cr == null ? Task.CompletedTask : Clients.Group(aid).SendAsync("RefreshCustomer", cr);
    }
}
