// Stands in for the game's server: answers the mobile build's <method>.jsp requests from what it was sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Web;

class User
{
    public string fbid = "", name = "", photo = "", session = "", pushToken = "", oneSignalId = "";
    public int coin, gem, token, chapter, totalstar;
    public int stage = -1, clearstage = -1;                           // stage indexes; -1 = none cleared yet
    public long propertyUpdatedAt;                                    // ms; 0 = never sent
    public bool loginRewardGiven;
    public Dictionary<int, int> scores = new Dictionary<int, int>();      // stage -> best score
    public Dictionary<int, int> characters = new Dictionary<int, int>();  // index -> level
    public Dictionary<string, long> heartSentAt = new Dictionary<string, long>(); // friend -> ms
    public List<string> friends = new List<string>();
}

class Mail
{
    public string id = "", to = "", from = "";
    public int type, chapter;
    public long expiredAt;
}

class State
{
    public Dictionary<string, User> users = new Dictionary<string, User>();
    public List<Mail> mails = new List<Mail>();
    public long nextMailId = 1;
}

static class GameServer
{
    const long MailLifeMs = 7L * 24 * 3600 * 1000;
    static readonly JsonSerializerOptions replyOptions = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly string[] methods =
    {
        "version", "access", "insertPushToken", "selectUserDataForMobile", "selectFriends", "updatePropertyForMobile",
        "updateStageScoreForMobile", "updateStageProgressForMobile", "updateCharactersForMobile", "selectStageScores",
        "selectMailBox", "receiveMail", "sendMail",
    };
    static State state = new State();
    static string version = "1.0.0";

    static int Main(string[] args)
    {
        int port = 8765;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--port") port = int.Parse(args[++i]);
            else if (args[i] == "--version") version = args[++i];
        }

        string prefix = "http://127.0.0.1:" + port + "/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Console.WriteLine("listening on " + prefix);
        while (true)
            Serve(listener.GetContext());
    }

    // One request at a time, so the state needs no locking.
    static void Serve(HttpListenerContext ctx)
    {
        string method = ctx.Request.Url.AbsolutePath.TrimEnd('/');
        method = method.Substring(method.LastIndexOf('/') + 1);
        if (method.EndsWith(".jsp"))
            method = method.Substring(0, method.Length - 4);
        JsonObject reply;
        int status = 200;
        try
        {
            if (Array.IndexOf(methods, method) < 0)
            {
                status = 404;
                throw new InvalidOperationException("unknown method " + method);
            }
            var fields = HttpUtility.ParseQueryString(ctx.Request.Url.Query);
            if (ctx.Request.HttpMethod == "POST")
                using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    fields.Add(HttpUtility.ParseQueryString(r.ReadToEnd()));
            JsonObject p = JsonNode.Parse(fields["token"] ?? "{}") as JsonObject ?? new JsonObject();
            reply = Handle(method, p, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
        }
        catch (Exception e)
        {
            reply = Fail(status == 404 ? "404" : "400", e.Message);
        }
        string code = reply["code"].ToString();
        Console.Error.WriteLine(method + " -> " + code);
        byte[] body = Encoding.UTF8.GetBytes(reply.ToJsonString(replyOptions));
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = "application/json; charset=utf-8";
        ctx.Response.ContentLength64 = body.Length;
        ctx.Response.OutputStream.Write(body, 0, body.Length);
        ctx.Response.Close();
    }

    static JsonObject Handle(string method, JsonObject p, long now)
    {
        state.mails.RemoveAll(m => m.expiredAt <= now);
        if (method == "version")
            return Ok(new JsonObject { ["version"] = version, ["time"] = now });

        // Calls made before the client knows its uid carry only the session from access.
        string fbid = Str(p, "fbid"), session = Str(p, "session_token");
        if (fbid == "" && session != "")
            fbid = state.users.Values.Where(x => x.session == session).Select(x => x.fbid).FirstOrDefault() ?? "";
        if (fbid == "")
            return Fail("400", "no fbid");
        User u;
        if (!state.users.TryGetValue(fbid, out u))
            state.users[fbid] = u = new User { fbid = fbid };

        switch (method)
        {
            case "access":
                u.name = Str(p, "fbname");
                u.photo = Str(p, "fbphoto");
                u.session = Guid.NewGuid().ToString("N");
                return Ok(new JsonObject { ["session_token"] = u.session, ["time"] = now });

            case "insertPushToken":
                u.pushToken = Str(p, "push_token");
                u.oneSignalId = Str(p, "onesignalid");
                return Ok(new JsonObject());

            case "selectUserDataForMobile":
            {
                JsonObject profile = new JsonObject
                {
                    ["fbid"] = u.fbid, ["coin"] = u.coin, ["gem"] = u.gem, ["token"] = u.token,
                    ["stage"] = u.stage, ["clearstage"] = u.clearstage, ["chapter"] = u.chapter,
                    ["totalstar"] = u.totalstar, ["facebookloginreward"] = u.loginRewardGiven ? 1 : 0,
                };
                if (u.propertyUpdatedAt > 0)
                    profile["propertyUpdatedAt"] = u.propertyUpdatedAt;
                // The client grants the login reward when it reads 0, so it is given once.
                u.loginRewardGiven = true;
                JsonArray stages = new JsonArray();
                foreach (var s in u.scores.OrderBy(s => s.Key))
                    stages.Add(new JsonObject { ["stage"] = s.Key, ["score"] = s.Value });
                JsonArray characters = new JsonArray();
                foreach (var c in u.characters.OrderBy(c => c.Key))
                    characters.Add(new JsonObject { ["index"] = c.Key, ["level"] = c.Value });
                return Ok(new JsonObject
                {
                    ["profile"] = profile, ["stages"] = stages, ["characters"] = characters,
                    ["messages"] = Mailbox(u), ["time"] = now,
                });
            }

            case "selectFriends":
            {
                u.friends = StrList(p, "ffbids");
                JsonArray friends = new JsonArray();
                foreach (string id in u.friends)
                {
                    User f;
                    if (id != u.fbid && state.users.TryGetValue(id, out f))
                        friends.Add(new JsonObject
                        {
                            ["friendfbid"] = id, ["friendstage"] = f.clearstage, ["friendstar"] = f.totalstar,
                            ["lifesenddt"] = u.heartSentAt.GetValueOrDefault(id),
                        });
                }
                return Ok(new JsonObject { ["friends"] = friends, ["time"] = now });
            }

            case "updatePropertyForMobile":
                u.gem = Int(p, "gem");
                u.coin = Int(p, "coin");
                u.token = Int(p, "token");
                u.propertyUpdatedAt = now;
                return Ok(new JsonObject { ["time"] = now });

            case "updateStageScoreForMobile":
            {
                List<string> stages = StrList(p, "stages"), scores = StrList(p, "scores");
                for (int i = 0; i < Math.Min(stages.Count, scores.Count); i++)
                {
                    int stage = int.Parse(stages[i]), score = int.Parse(scores[i]);
                    u.scores[stage] = Math.Max(score, u.scores.GetValueOrDefault(stage));
                }
                return Ok(new JsonObject { ["time"] = now });
            }

            case "updateStageProgressForMobile":
                u.clearstage = u.stage = Int(p, "clearstage");
                u.chapter = Int(p, "chapter");
                u.totalstar = Int(p, "totalstar");
                return Ok(new JsonObject { ["time"] = now });

            case "updateCharactersForMobile":
                // Entries are "index;level".
                foreach (string entry in StrList(p, "characters"))
                {
                    string[] parts = entry.Split(';');
                    int index = int.Parse(parts[0]), level = parts.Length > 1 ? int.Parse(parts[1]) : 0;
                    u.characters[index] = Math.Max(level, u.characters.GetValueOrDefault(index));
                }
                return Ok(new JsonObject { ["time"] = now });

            case "selectStageScores":
            {
                // The player's and their friends' best scores on the stage.
                int stage = Int(p, "stage");
                JsonArray list = new JsonArray();
                var rows = new[] { u.fbid }.Concat(u.friends).Distinct()
                    .Where(id => state.users.ContainsKey(id) && state.users[id].scores.ContainsKey(stage))
                    .OrderByDescending(id => state.users[id].scores[stage]);
                foreach (string id in rows)
                    list.Add(new JsonObject { ["fbid"] = id, ["score"] = state.users[id].scores[stage] });
                return Ok(new JsonObject { ["stages"] = list, ["time"] = now });
            }

            case "selectMailBox":
                return Ok(new JsonObject { ["mailbox"] = Mailbox(u), ["time"] = now });

            case "receiveMail":
            {
                string id = Str(p, "message_id");
                Mail m = state.mails.Find(x => x.id == id && x.to == u.fbid);
                if (m == null)
                    return Fail("404", "no such mail");
                state.mails.Remove(m);
                return Ok(new JsonObject { ["message_id"] = id, ["message_type"] = m.type });
            }

            case "sendMail":
            {
                List<string> targets = StrList(p, "target_fbids");
                int type = Int(p, "message_type"), chapter = Int(p, "chapter");
                List<string> ids = new List<string>();
                JsonArray friends = new JsonArray();
                foreach (string target in targets)
                {
                    Mail m = new Mail
                    {
                        id = (state.nextMailId++).ToString(), to = target, from = u.fbid,
                        type = type, chapter = chapter, expiredAt = now + MailLifeMs,
                    };
                    state.mails.Add(m);
                    ids.Add(m.id);
                    if (type == 0)  // a heart: remember when, for the sender's cooldown
                        u.heartSentAt[target] = now;
                    friends.Add(new JsonObject { ["friendfbid"] = target, ["lifesenddt"] = u.heartSentAt.GetValueOrDefault(target) });
                }
                return Ok(new JsonObject
                {
                    ["messageid"] = string.Join(",", ids), ["messagetype"] = type.ToString(),
                    ["targetfbid"] = new JsonArray(targets.Select(t => (JsonNode)t).ToArray()),
                    ["friends"] = friends, ["time"] = now,
                });
            }
        }
        throw new InvalidOperationException("unknown method " + method);
    }

    static JsonArray Mailbox(User u)
    {
        JsonArray list = new JsonArray();
        foreach (Mail m in state.mails.Where(m => m.to == u.fbid))
        {
            User from;
            state.users.TryGetValue(m.from, out from);
            list.Add(new JsonObject
            {
                ["message_id"] = m.id, ["message_type"] = m.type, ["sender_fbid"] = m.from,
                ["sender_fbname"] = from?.name ?? "", ["sender_fbphoto"] = from?.photo ?? "",
                ["expiredAt"] = m.expiredAt, ["metadata"] = "{\"chapter\":" + m.chapter + "}",
            });
        }
        return list;
    }

    // The client reads "code" as a string; "200" is success.
    static JsonObject Ok(JsonObject data) { return new JsonObject { ["code"] = "200", ["value"] = "", ["data"] = data }; }
    static JsonObject Fail(string code, string value) { return new JsonObject { ["code"] = code, ["value"] = value }; }

    static string Str(JsonObject p, string key) { return p[key]?.ToString() ?? ""; }
    static int Int(JsonObject p, string key) { int v; return int.TryParse(Str(p, key), out v) ? v : 0; }
    static List<string> StrList(JsonObject p, string key)
    {
        JsonArray a = p[key] as JsonArray;
        return a == null ? new List<string>() : a.Select(n => n?.ToString() ?? "").ToList();
    }
}
