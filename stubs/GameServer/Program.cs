// Stand-in for the game's web services. It answers by the file name at the end of the path, whatever
// host or folder the game named, so the game reaches it through http_proxy. Players live in memory,
// loaded at start from players.txt (name|score); the more-games catalogue is games.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

GameServer.Create(args).Run();

public static class GameServer
{
    sealed class Player { public string Name; public int Score; }

    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var app = builder.Build();
        string data = AppContext.BaseDirectory;
        var players = File.ReadAllLines(Path.Combine(data, "players.txt")).Where(l => l != "")
            .Select(l => l.Split('|')).Select(p => new Player { Name = p[0], Score = int.Parse(p[1]) }).ToList();
        var hits = new Dictionary<int, int>();
        int installs = 0;

        app.Run(async context =>
        {
            var query = context.Request.Query;
            string Q(string key) => query[key].ToString();
            string file = Path.GetFileName(context.Request.Path.Value);
            int.TryParse(Q("t"), out int score);
            int.TryParse(Q("id"), out int id);
            if (file.EndsWith(".png"))
            {
                await context.Response.SendFileAsync(Path.Combine(data, "icon.png"));
                return;
            }
            string answer;
            lock (players)
            {
                switch (file)
                {
                    case "firstplayerload.php":
                        if (Md5(Q("n") + "22" + Q("t") + "s1" + Q("sk") + "sfdfds") != Q("md")) { answer = "failed"; break; }
                        players.Add(new Player { Name = Q("n"), Score = score });
                        answer = players.Count.ToString();
                        break;
                    case "updateplayer.php":
                        if (Md5(Q("n") + "ok99" + Q("id") + "dsf4" + Q("t") + "ss2" + Q("sk") + "sdd33") != Q("md") || id < 1 || id > players.Count) { answer = "failed"; break; }
                        players[id - 1].Name = Q("n");
                        players[id - 1].Score = score;
                        answer = "succeed";
                        break;
                    case "getLargeSingleLeader.php":
                        var ranked = Enumerable.Range(1, players.Count).OrderByDescending(i => players[i - 1].Score).ThenBy(i => i).ToList();
                        string Row(int rank) => rank + 1 + "|" + players[ranked[rank] - 1].Name + "|" + players[ranked[rank] - 1].Score;
                        int mine = ranked.IndexOf(id);
                        answer = (mine < 0 ? "None||0" : Row(mine)) + "~" + string.Concat(ranked.Select((_, rank) => Row(rank) + "/"));
                        break;
                    case "newPlayer.php":
                        installs++;
                        answer = "succeed";
                        break;
                    case "getGames.php":
                        answer = string.Concat(File.ReadAllLines(Path.Combine(data, "games.txt")).Where(l => l != "").Select(l => l + "~"));
                        break;
                    case "addHit.php":
                        hits[id] = hits.GetValueOrDefault(id) + 1;
                        answer = "succeed";
                        break;
                    case "players.php":
                        answer = hits.GetValueOrDefault(id) + " PLAYERS TRIED IT";
                        break;
                    default:
                        context.Response.StatusCode = 404;
                        return;
                }
            }
            await context.Response.WriteAsync(answer);
        });
        return app;
    }

    // Lower-case hex MD5 of the UTF-8 text, built as the game builds it.
    static string Md5(string text) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
}
