// Stand-in for the game's servers: the central config, the game API and the top-up service, in memory, on a
// loopback port. Every answer is computed from what was sent; top-up is billing and refuses every code that
// a test has not registered itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Server : IDisposable
    {
        const string Api = "https://games.example/api/user/";
        static readonly string[] Endpoints = { "user_login", "friend_list", "get_booster_and_gem", "save_booster_and_gem",
            "user_star_and_friend_by_stage", "save_player_progress", "stage_detail", "leaderboard_by_level", "leaderboard",
            "submit_topup_code", "notice_lists" };
        // A blank 1x1 PNG, the placeholder of every profile picture.
        static readonly byte[] Picture = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

        public string latestVersion = "1.1";
        public string minimumVersion = "1.0";
        public string BaseAddress { get; }

        readonly HttpListener listener = new HttpListener();
        readonly List<Player> players = new List<Player>();
        readonly Dictionary<string, int> topUpCodes = new Dictionary<string, int>();
        string notice = "";

        class Player
        {
            public string fbid, bgid, name, gender, picture;
            public int gem;
            public int[] boosters = new int[8];
            public SortedDictionary<int, int[]> stages = new SortedDictionary<int, int[]>();
            public List<string> friends = new List<string>();

            public int Level { get { return stages.Count == 0 ? 0 : stages.Keys.Max(); } }
            public int TotalScore { get { return stages.Values.Sum(s => s[0]); } }
            public int TotalStars { get { return stages.Values.Sum(s => s[1]); } }
        }

        public Server()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseAddress = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseAddress);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose() { listener.Close(); }

        /// <summary>For tests: the notice that get_booster_and_gem hands back.</summary>
        public void SetNotice(string text) { lock (players) notice = text; }

        /// <summary>For tests: a top-up code that the server accepts once, for that many gems.</summary>
        public void RegisterTopUpCode(string code, int gems) { lock (players) topUpCodes[code] = gems; }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try
                {
                    string path = context.Request.Url.AbsolutePath;
                    byte[] answer;
                    if (path.EndsWith("/picture"))
                    {
                        context.Response.ContentType = "image/png";
                        answer = Picture;
                    }
                    else
                    {
                        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                        JObject request = body.Length > 0 ? JObject.Parse(body) : new JObject();
                        object result;
                        lock (players) result = Answer(path.Substring(path.LastIndexOf('/') + 1), request);
                        if (result == null) context.Response.StatusCode = 404;
                        context.Response.ContentType = "application/json";
                        answer = Encoding.UTF8.GetBytes(result == null ? "{}" : JsonConvert.SerializeObject(result));
                    }
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                }
                catch (Exception e)
                {
                    context.Response.StatusCode = 500;
                    Console.Error.WriteLine(e);
                }
                context.Response.Close();
            }
        }

        static bool Older(string version, string than)
        {
            return Version.TryParse(version, out Version v) && Version.TryParse(than, out Version t) && v < t;
        }

        object Answer(string route, JObject request)
        {
            if (route == "central")
            {
                string version = (string)request["version"];
                bool update = Older(version, latestVersion);
                JObject central = new JObject
                {
                    ["result"] = update ? 1 : 0,
                    ["force_update"] = Older(version, minimumVersion),
                    ["message"] = update ? "Version " + latestVersion + " is out. Please update." : "Up to date.",
                    ["link"] = "https://games.example/download",
                    ["central"] = "https://game-central.example/central",
                };
                foreach (string endpoint in Endpoints) central[endpoint] = Api + endpoint;
                return central;
            }
            if (route == "user_login") return Login(request);
            Player me = players.Find(p => p.bgid != null && p.bgid == (string)request["bgid"]);
            if (me == null) return Endpoints.Contains(route) ? new { result = 0, message = "Unknown player." } : null;
            switch (route)
            {
                case "get_booster_and_gem":
                    return new
                    {
                        result = 1, message = "", fbid = me.fbid, bgid = me.bgid, gem = me.gem, noti_message = notice,
                        booster_1 = me.boosters[0], booster_2 = me.boosters[1], booster_3 = me.boosters[2], booster_4 = me.boosters[3],
                        booster_5 = me.boosters[4], booster_6 = me.boosters[5], booster_7 = me.boosters[6], booster_8 = me.boosters[7],
                    };
                case "save_booster_and_gem":
                    me.gem = Keep(request["gem"], me.gem);
                    for (int i = 0; i < 8; i++) me.boosters[i] = Keep(request["booster_" + (i + 1)], me.boosters[i]);
                    return Done(me, "Saved.");
                case "save_player_progress":
                    int stage = int.Parse((string)request["stage_id"]);
                    int[] best = me.stages.TryGetValue(stage, out int[] s) ? s : new int[2];
                    me.stages[stage] = new[] { Math.Max(best[0], Keep(request["score"], best[0])), Math.Max(best[1], Keep(request["star_count"], best[1])) };
                    return Done(me, "Saved.");
                case "user_star_and_friend_by_stage":
                    return new
                    {
                        result = 1, message = "", fbid = me.fbid, bgid = me.bgid, total_stage = me.stages.Count,
                        stage_detail = me.stages.Select(p => new { star_by_user = p.Value[1], score_by_user = p.Value[0], stage_id = p.Key }),
                    };
                case "friend_list":
                    me.friends = ((string)request["friend_string"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
                    return new
                    {
                        result = 1, message = "", fbid = me.fbid, bgid = me.bgid,
                        friend_list = players.Where(p => me.friends.Contains(p.fbid)).Select(p => Friend(p, p.Level, p.TotalScore, p.TotalStars)),
                    };
                case "stage_detail":
                    int id = (int)request["stage_id"];
                    int[] mine = me.stages.TryGetValue(id, out int[] m) ? m : new int[2];
                    return new
                    {
                        result = 1, message = "", fbid = me.fbid, bgid = me.bgid, player_score = mine[0], player_star = mine[1],
                        friends = players.Where(p => (p == me || me.friends.Contains(p.fbid)) && p.stages.ContainsKey(id))
                            .OrderByDescending(p => p.stages[id][0]).Select(p => Friend(p, id, p.stages[id][0], p.stages[id][1])),
                    };
                case "leaderboard_by_level":
                    return new
                    {
                        result = 1, message = "", fbid = me.fbid, bgid = me.bgid,
                        leaderboard = players.OrderByDescending(p => p.Level).Select((p, i) => new
                        {
                            rank = i + 1, bgid = p.bgid, level = p.Level, is_me = p == me ? "true" : "false", name = p.name, profile_picture = p.picture,
                        }),
                    };
                case "leaderboard":
                    return new
                    {
                        result = 1, message = "", fbid = me.fbid, bgid = me.bgid,
                        leaderboard = players.OrderByDescending(p => p.TotalScore).Select((p, i) => new
                        {
                            rank = i + 1, score = p.TotalScore, bgid = p.bgid, total_stars = p.TotalStars, level = p.Level,
                            is_me = p == me ? "true" : "false", name = p.name, profile_picture = p.picture,
                        }),
                    };
                case "submit_topup_code":
                    string code = (string)request["topup_code"] ?? "";
                    if (!topUpCodes.TryGetValue(code, out int gems)) return new { result = 0, message = "This top-up code is not valid." };
                    topUpCodes.Remove(code);
                    me.gem += gems;
                    return Done(me, "Top-up done: " + gems + " gems added.");
            }
            return null;
        }

        static int Keep(JToken sent, int current)
        {
            return sent == null || (int)sent == -1 ? current : (int)sent;
        }

        static object Done(Player me, string message)
        {
            return new { result = 1, message = message, fbid = me.fbid, bgid = me.bgid };
        }

        static object Friend(Player p, int stage, int score, int stars)
        {
            return new { fb_name = p.name, fbid = p.fbid, bgid = p.bgid, profile_link = p.picture, score = score, star_count = stars, stage_id = stage };
        }

        object Login(JObject request)
        {
            string fbid = (string)request["fbid"];
            if (string.IsNullOrEmpty(fbid)) return new { result = 0, message = "No Facebook id." };
            // The real server checks the token with Facebook; this stand-in can only ask that one is sent.
            if (string.IsNullOrEmpty((string)request["access_token"])) return new { result = 0, message = "No access token." };
            Player player = players.Find(p => p.fbid == fbid);
            if (player == null)
            {
                player = new Player { fbid = fbid, bgid = "BG" + (100001 + players.Count), gem = (int?)request["gem"] ?? 0 };
                players.Add(player);
            }
            player.name = (string)request["fb_name"];
            player.gender = (string)request["gender"];
            player.picture = (string)request["ppurl"];
            return Done(player, "Login successful.");
        }
    }
}
