// Stand-in for ElriVia's web API: the account API (/ApiTtkMobile/api/...) and the public news API
// (/BELVILORApiPublic/api/ApiPublic/...), with images under /images/. News, menus, channels,
// internal news, app info and versions come from data.json (or the file given with --data);
// accounts, code records, devices, channels of new customers and read logs live in memory and are
// created, checked and changed by the calls. Start it on loopback:
//   dotnet run --project stubs/ElriViaServer -- --urls http://127.0.0.1:5080
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

var builder = WebApplication.CreateBuilder(args);
builder.Services.ConfigureHttpJsonOptions(o =>
{
    o.SerializerOptions.PropertyNamingPolicy = null;
    o.SerializerOptions.PropertyNameCaseInsensitive = true;
});
var app = builder.Build();

var dataPath = app.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json");
var data = JsonNode.Parse(File.ReadAllText(dataPath))!.AsObject();
var blankPng = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "blank.png"));
var accounts = Accounts.Load(data["accounts"]!);
var gate = new object();

// Three callers build their path as P + "/ApiPublic/...": fold repeated slashes before routing.
app.Use((context, next) =>
{
    context.Request.Path = new PathString(Regex.Replace(context.Request.Path.Value ?? "", "/{2,}", "/"));
    return next();
});
app.UseRouting();

// Copies a part of the data file, with "{img}" turned into this server's image address.
JsonNode Data(HttpRequest request, JsonNode node) =>
    JsonNode.Parse(node.ToJsonString().Replace("{img}", $"{request.Scheme}://{request.Host}/images/"))!;

IResult Json(HttpRequest request, JsonNode node) => Results.Content(Data(request, node).ToJsonString(), "application/json");

JsonArray Page(IEnumerable<JsonNode> items, int pageIndex, int pageSize) =>
    new(items.Skip(Math.Max(pageIndex - 1, 0) * pageSize).Take(pageSize).Select(n => n.DeepClone()).ToArray());

JsonObject NewsRow(JsonNode article) => new()
{
    ["DocumentID"] = article["DocumentID"]!.GetValue<string>(),
    ["Title"] = article["Title"]!.GetValue<string>(),
    ["ThumbImage"] = article["ThumbImage"]!.GetValue<string>(),
    ["PublishDate"] = article["PublishDate"]!.GetValue<string>(),
    ["TypeName"] = article["TypeName"]!.GetValue<string>(),
};

DateTime Published(JsonNode article) =>
    DateTime.ParseExact(article["PublishedDate"]!.GetValue<string>(), "dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);

HashSet<int> Ids(string list) =>
    (list ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
        .Select(s => int.TryParse(s, out var id) ? id : -1).ToHashSet();

var articles = data["articles"]!.AsArray();
var primary = data["primary"]!.AsArray();
var pub = app.MapGroup("/BELVILORApiPublic/api/ApiPublic");

pub.MapGet("/GetListMenu_ByTab_Free", (HttpRequest r) => Json(r, data["menus"]!));
pub.MapGet("/GetInfoApp", (HttpRequest r) => Json(r, data["appInfo"]!));
pub.MapGet("/GetInfoVersionApp", (HttpRequest r, string OSName) =>
    Json(r, new JsonArray(data["versions"]!.AsArray().Where(v => string.Equals(v!["OSName"]!.GetValue<string>(), OSName, StringComparison.OrdinalIgnoreCase)).Select(v => v!.DeepClone()).ToArray())));
pub.MapGet("/GetListAllNewsPublic", (HttpRequest r) => Json(r, data["groups"]!));
pub.MapGet("/GetListNews", (HttpRequest r, int PageIndex, int PageSize) =>
    Json(r, Page(articles.Select(a => (JsonNode)NewsRow(a!)), PageIndex, PageSize)));
pub.MapGet("/GetListNewsByCategory", (HttpRequest r, int PageIndex, int PageSize, int CategoryID) =>
    Json(r, Page(articles.Where(a => a!["CategoryID"]!.GetValue<int>() == CategoryID).Select(a => (JsonNode)NewsRow(a!)), PageIndex, PageSize)));
pub.MapGet("/GetDetailDocument", (HttpRequest r, string DocumentID) =>
    Json(r, new JsonArray(articles.Where(a => a!["DocumentID"]!.GetValue<string>() == DocumentID).Select(a => a!.DeepClone()).ToArray())));
pub.MapGet("/GetAllNewsPrimary", (HttpRequest r, string ChanelId, int PageIndex, int PageSize) =>
{
    var channels = Ids(ChanelId);
    return Json(r, Page(primary.Where(p => channels.Contains(p!["Category_ID"]!.GetValue<int>())).OrderByDescending(p => Published(p!))!, PageIndex, PageSize));
});
pub.MapPost("/SearchKeyword", (HttpRequest r, int pageIndex, int pageSize, SearchRequest search) =>
{
    var words = (search.Title ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
    var channels = Ids(search.Category);
    DateTime? Day(string d) => DateTime.TryParseExact(d, "MM-dd-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day) ? day : null;
    var from = Day(search.FromDate);
    var end = Day(search.EndDate);
    var found = primary.Where(p =>
        channels.Contains(p!["Category_ID"]!.GetValue<int>())
        && words.All(w => p["Title"]!.GetValue<string>().Contains(w, StringComparison.OrdinalIgnoreCase))
        && (from == null || Published(p).Date >= from)
        && (end == null || Published(p).Date <= end)).OrderByDescending(p => Published(p!));
    return Json(r, Page(found!, pageIndex, pageSize));
});
pub.MapGet("/GetCheckRegisterInput", (int Customer_ID) =>
{
    lock (gate) return Results.Json(accounts.CheckRegister(Customer_ID));
});

var acc = app.MapGroup("/ApiTtkMobile/api");
acc.MapPost("/UserLogIn", (UserInfo user) =>
{
    lock (gate)
    {
        var found = accounts.Users.FirstOrDefault(u => Same(u.UserName, user.UserName) && Same(u.Password, user.Password));
        return Results.Content(JsonSerializer.Serialize(found == null ? "false" : found.Customer_ID.ToString()), "application/json");
    }
});
acc.MapGet("/CheckUserName", (string UserName) =>
{
    lock (gate) return Results.Content(accounts.Users.Any(u => Same(u.UserName, UserName)) ? "true" : "false", "application/json");
});
acc.MapPost("/GetUserConfirmation", (UserInfo asked) =>
{
    lock (gate)
    {
        var code = accounts.Code(asked.RegistrationCode);
        if (code == null || code.Deleted || (code.Customer_ID != 0 && code.Customer_ID != asked.Customer_ID))
            return Results.Json(new[] { new { Deleted = true } });
        return Results.Json(new[] { code.AsUserInfo() });
    }
});
acc.MapPost("/UpdateUserInformation", (UserInfo info) =>
{
    lock (gate)
    {
        var code = accounts.Code(info.RegistrationCode);
        if (code == null || code.Deleted || !string.IsNullOrEmpty(code.DeviceKey))
            return Results.BadRequest();
        code.Customer_ID = info.Customer_ID;
        code.UserName = code.Name = info.UserName;
        code.DeviceKey = info.DeviceKey;
        code.DeviceToken = info.DeviceToken;
        code.OSName = info.OSName;
        code.DeviceName = info.DeviceName;
        return Results.Ok();
    }
});
acc.MapPost("/ForgetPassword", (UserInfo info) =>
{
    lock (gate)
    {
        var user = accounts.Users.FirstOrDefault(u => Same(u.UserName, info.UserName) && accounts.EmailsOf(u).Any(e => Same(e, info.Email)));
        if (user == null || string.IsNullOrEmpty(info.Password))
            return Results.BadRequest();
        user.Password = info.Password;
        return Results.Ok();
    }
});
acc.MapPost("/UpdateUserNewPassword", (UserInfo info) =>
{
    lock (gate)
    {
        var user = accounts.Users.FirstOrDefault(u => u.Customer_ID == info.Customer_ID);
        if (user == null || !info.IsChangePass || string.IsNullOrEmpty(info.Password) || !Same(user.Password, info.OldPassword))
            return Results.BadRequest();
        user.Password = info.Password;
        return Results.Ok();
    }
});
acc.MapGet("/GetListChannel", (HttpRequest r, int CustomerID) =>
{
    lock (gate)
    {
        var mine = accounts.ChannelsOf(CustomerID);
        return Json(r, new JsonArray(data["channels"]!.AsArray().Where(c => mine.Contains(c!["Id"]!.GetValue<int>())).Select(c => c!.DeepClone()).ToArray()));
    }
});
acc.MapGet("/GetArticleDetail", (HttpRequest r, int ArticleId) =>
{
    var issue = primary.FirstOrDefault(p => p!["Id"]!.GetValue<int>() == ArticleId);
    if (issue == null)
        return Results.Json(Array.Empty<object>());
    var header = issue.DeepClone().AsObject();
    header.Remove("Articles");
    var list = new JsonArray(header);
    foreach (var article in issue["Articles"]!.AsArray())
        list.Add(article!.DeepClone());
    return Json(r, list);
});
acc.MapPost("/CreateUserLog", (JsonObject log) =>
{
    lock (gate) accounts.Logs.Add(log);
    Console.WriteLine($"[read] customer={log["Customer_ID"]} news={log["News_ID"]} category={log["Category_ID"]} code={log["RegistrationCode"]}");
    return Results.Ok();
});
// The six calls of a sign-up, in the order the app makes them.
acc.MapPost("/CreateUserChannel", (UserChannel channel) =>
{
    lock (gate) accounts.AddChannel(channel.UserId, channel.ChannelId);
    return Results.Ok();
});
acc.MapPost("/CreateUserInformationRegister", (UserInfo info) =>
{
    lock (gate)
    {
        if (accounts.Code(info.RegistrationCode) != null)
            return Results.Conflict();
        accounts.Codes.Add(new CodeRecord
        {
            Customer_ID = info.Customer_ID, RegistrationCode = info.RegistrationCode, UserName = info.UserName, Name = info.UserName,
            PhoneNumber = info.PhoneNumber, Email = info.UserEmail,
        });
        return Results.Ok();
    }
});
acc.MapPost("/CreateUserRegister", (UserInfo info) =>
{
    lock (gate)
    {
        if (accounts.Users.Any(u => Same(u.UserName, info.UserName)))
            return Results.Conflict();
        accounts.Users.Add(new User { Customer_ID = info.Customer_ID, UserName = info.UserName, Password = info.Password });
        return Results.Ok();
    }
});
acc.MapPost("/CreateDeviceToken", (JsonObject token) =>
{
    lock (gate) accounts.Tokens.Add(token);
    return Results.Ok();
});
acc.MapPost("/CreateDeviceRegister", (UserInfo device) =>
{
    lock (gate)
    {
        foreach (var code in accounts.Codes.Where(c => c.Customer_ID == device.UserId && string.IsNullOrEmpty(c.DeviceKey)))
        {
            code.DeviceKey = device.DeviceKey;
            code.DeviceName = device.DeviceName;
        }
        return Results.Ok();
    }
});
acc.MapPost("/CreateRegisterCode", (UserInfo info) =>
{
    lock (gate)
    {
        var code = accounts.Code(info.RegistrationCode);
        if (code == null)
            accounts.Codes.Add(code = new CodeRecord { Customer_ID = info.Customer_ID, RegistrationCode = info.RegistrationCode, UserName = "" });
        return code.Customer_ID == info.Customer_ID ? Results.Ok() : Results.Conflict();
    }
});

// Images: blank placeholders for every picture the app asks for.
app.MapGet("/images/{**path}", () => Results.Bytes(blankPng, "image/png"));
app.MapGet("/ApiTtkMobile/BELVILORApiPublic/Image_info/{name}", () => Results.Bytes(blankPng, "image/png"));

app.Run();

static bool Same(string a, string b) => a != null && b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

record SearchRequest(int Customer_ID, string Title, string FromDate, string EndDate, string Category);

record UserChannel(int UserId, int ChannelId, string FromDate, string EndDate);

/// <summary>The fields of the app's UserInfo and User bodies that the calls read.</summary>
class UserInfo
{
    public int Customer_ID { get; set; }
    public int UserId { get; set; }
    public string UserName { get; set; }
    public string Password { get; set; }
    public string Email { get; set; }
    public string UserEmail { get; set; }
    public string PhoneNumber { get; set; }
    public string RegistrationCode { get; set; }
    public string DeviceKey { get; set; }
    public string DeviceToken { get; set; }
    public string DeviceName { get; set; }
    public string OSName { get; set; }
    public bool IsChangePass { get; set; }
    public string OldPassword { get; set; }
}

class User
{
    public int Customer_ID { get; set; }
    public string UserName { get; set; }
    public string Password { get; set; }
    public string Email { get; set; }
}

/// <summary>A registration code of a customer; UserName stays "" until the code is confirmed.</summary>
class CodeRecord
{
    public int Customer_ID { get; set; }
    public string RegistrationCode { get; set; }
    public string UserName { get; set; } = "";
    public string Name { get; set; } = "";
    public string PhoneNumber { get; set; }
    public string Email { get; set; }
    public string DeviceKey { get; set; }
    public string DeviceToken { get; set; }
    public string DeviceName { get; set; }
    public string OSName { get; set; }
    public bool Deleted { get; set; }

    public object AsUserInfo() => new
    {
        Customer_ID, UserName, Name, RegistrationCode, PhoneNumber, UserEmail = Email, DeviceKey, DeviceToken, DeviceName, OSName, Deleted,
    };
}

class Accounts
{
    public List<User> Users { get; set; } = new();
    public List<CodeRecord> Codes { get; set; } = new();
    public Dictionary<string, List<int>> Channels { get; set; } = new();
    public List<JsonObject> Logs { get; } = new();
    public List<JsonObject> Tokens { get; } = new();

    public static Accounts Load(JsonNode seed) =>
        seed.Deserialize<Accounts>(new JsonSerializerOptions { PropertyNameCaseInsensitive = true })!;

    public CodeRecord Code(string code) =>
        string.IsNullOrEmpty(code) ? null : Codes.FirstOrDefault(c => c.RegistrationCode == code.Trim());

    public List<int> ChannelsOf(int customer) => Channels.TryGetValue(customer.ToString(), out var list) ? list : new List<int>();

    public void AddChannel(int customer, int channel)
    {
        var list = ChannelsOf(customer);
        Channels[customer.ToString()] = list;
        if (!list.Contains(channel))
            list.Add(channel);
    }

    public IEnumerable<string> EmailsOf(User user) =>
        Codes.Where(c => c.Customer_ID == user.Customer_ID).Select(c => c.Email).Append(user.Email);

    public object CheckRegister(int customer)
    {
        var codes = Codes.Where(c => c.Customer_ID == customer && !c.Deleted).ToList();
        return new
        {
            IsCustomer = Users.Any(u => u.Customer_ID == customer),
            CountCode = codes.Count,
            Customer_ID = customer,
            IsEnable = 1,
            _UsI = codes.Select(c => new
            {
                c.UserName, c.PhoneNumber, UEmail = c.Email, c.Name, c.RegistrationCode, c.OSName, c.DeviceName, c.DeviceToken, c.DeviceKey, c.Deleted,
                isRegister = !string.IsNullOrEmpty(c.DeviceKey),
            }),
        };
    }
}
