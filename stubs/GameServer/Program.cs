// Stand-in for the game's web servers (ranking.example scores, ads-config.example ads configuration, the internet probe), reached as an http_proxy.
var app = WebApplication.Create(args);
var best = new Dictionary<string, (string Name, int Score)>();

app.MapGet("/", () => Results.Ok());

app.MapPost("/service/game/post_score.php", (HttpRequest req) =>
{
    var f = req.Form;
    string id = f["userID"];
    int.TryParse(f["score"], out var score);
    lock (best)
        if (!string.IsNullOrEmpty(id) && (!best.TryGetValue(id, out var old) || score > old.Score))
            best[id] = (f["name"], score);
    return Results.Ok();
});

app.MapPost("/service/game/get_score.php", (HttpRequest req) =>
{
    var f = req.Form;
    string id = f["userID"];
    if (!int.TryParse(f["count"], out var count)) count = 10;
    List<KeyValuePair<string, (string Name, int Score)>> ranked;
    lock (best) ranked = best.OrderByDescending(p => p.Value.Score).ToList();
    int i = ranked.FindIndex(p => p.Key == id);
    object current = i < 0 ? new { } : new { position = i + 1, name = ranked[i].Value.Name, country = "", score = ranked[i].Value.Score };
    var list = ranked.Take(count).Select(p => new { userID = p.Key, name = p.Value.Name, country = "", score = p.Value.Score });
    return Results.Json(new { current_player = current, list_player = list });
});

app.MapPost("/service/adsconfig.php", () =>
    Results.Text(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "adsconfig.json")), "application/json"));

app.Run();

public partial class Program { }
