// Stand-in for the game's servers, all on one port (127.0.0.1:17480 by default): the game HTTP server
// (/g/<cmd>), the auth server (applyMobilePhoneIdentifyingCode, authenUserA, authenUser), the clock
// (/time/), the push/notice WebSocket server, the resource/CDN server (/res/ = StreamingAssets/res), the map
// tile server (/osm/roads,buildings/z/x/y.json and /map/), and the picture store (the upload form posted to
// "/", pictures served back at /pic/h/<key> and /pic/f/<key>).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    /// <summary>
    /// Starts and stops the stand-in (in-process for tests, or from Main) and gives tests the state, the
    /// reply conditions and the pushes they may send.
    /// </summary>
    public static class GameServerHost
    {
        public const int DefaultPort = 17480;

        static WebApplication sApp;
        static Commands sCommands;

        public static ServerState State { get; private set; }
        public static Conditions Conditions { get; private set; }
        public static PushHub Hub { get; private set; }
        /// <summary>The repo root: resources are served from its StreamingAssets/res.</summary>
        public static string ContentRoot { get; private set; }
        /// <summary>Where uploaded pictures are stored (a fresh temp folder unless one is given).</summary>
        public static string PictureDir { get; private set; }

        public static WebApplication Start(int port, string contentRoot)
        {
            return Start("http://127.0.0.1:" + port, contentRoot, null);
        }

        public static WebApplication Start(string urls, string contentRoot, string pictureDir)
        {
            Stop();
            ContentRoot = Path.GetFullPath(contentRoot);
            PictureDir = pictureDir ?? Path.Combine(Path.GetTempPath(), "gameserver-pics-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(PictureDir);
            State = new ServerState();
            Conditions = new Conditions();
            Hub = new PushHub(State);
            sCommands = new Commands(State, Hub);

            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls(urls);
            WebApplication app = builder.Build();
            app.UseWebSockets();
            app.Run(Handle);
            app.StartAsync().GetAwaiter().GetResult();
            sApp = app;
            return app;
        }

        public static void Stop()
        {
            if (sApp != null)
            {
                // Open push sockets would hold the shutdown for its 30 s timeout; they are cut after 1 s.
                sApp.StopAsync(new System.Threading.CancellationTokenSource(1000).Token).GetAwaiter().GetResult();
                ((IDisposable)sApp).Dispose();
                sApp = null;
            }
        }

        /// <summary>Sends push id (e.g. 1007, 1032-1037, 3500) with the message JSON to one player's socket.</summary>
        public static void Push(int playerId, int pushId, string json)
        {
            Hub.Send(playerId, pushId, (JsonObject)JsonNode.Parse(json));
        }

        public static void PushAll(int pushId, string json)
        {
            Hub.SendAll(pushId, (JsonObject)JsonNode.Parse(json));
        }

        /// <summary>Push 1026 (KickOffPlayerMsg): the client shows the notice with time, drops its token and quits.</summary>
        public static void Kick(int playerId, string time)
        {
            Hub.Send(playerId, 1026, new JsonObject { ["time"] = time });
        }

        /// <summary>Closes the player's push socket with a close code (3500: the server-closed notice, then quit).</summary>
        public static void CloseSocket(int playerId, int code)
        {
            Hub.Close(playerId, code);
        }

        public static bool HasPicture(string key)
        {
            return File.Exists(PicturePath(key));
        }

        static string PicturePath(string key)
        {
            string safe = new string(key.Select(c => char.IsLetterOrDigit(c) || c == '_' || c == '-' || c == '.' ? c : '_').ToArray());
            return Path.Combine(PictureDir, safe);
        }

        static async Task Handle(HttpContext ctx)
        {
            string path = ctx.Request.Path.Value ?? "/";
            if (ctx.WebSockets.IsWebSocketRequest)
            {
                await Hub.Run(ctx);
            }
            else if (path.StartsWith("/g/"))
            {
                await Game(ctx, path.Substring(3).Trim('/'));
            }
            else if (path == "/applyMobilePhoneIdentifyingCode" || path == "/authenUserA" || path == "/authenUser")
            {
                await Auth(ctx, path);
            }
            else if (path == "/time" || path == "/time/")
            {
                await ctx.Response.WriteAsync(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString());
            }
            else if (path.StartsWith("/res/"))
            {
                byte[] served = Conditions.ResFile(Path.GetFileName(path));
                if (served != null)
                {
                    await ctx.Response.Body.WriteAsync(served);
                }
                else
                {
                    await SendFile(ctx, Path.Combine(ContentRoot, "StreamingAssets", "res", Path.GetFileName(path)), "application/octet-stream");
                }
            }
            else if (path.StartsWith("/osm/") || path.StartsWith("/map"))
            {
                await Tile(ctx, path);
            }
            else if (path.StartsWith("/pic/"))
            {
                await SendFile(ctx, PicturePath(Uri.UnescapeDataString(path.Substring(path.LastIndexOf('/') + 1))), "image/jpeg");
            }
            else if (HttpMethods.IsPost(ctx.Request.Method) && ctx.Request.HasFormContentType)
            {
                await Upload(ctx);
            }
            else
            {
                ctx.Response.StatusCode = 404;
            }
        }

        /// <summary>Waits as the conditions say; false if the request must stay unanswered.</summary>
        static async Task<bool> Hold(HttpContext ctx, int cmd)
        {
            int delay = Conditions.DelayFor(cmd);
            if (delay > 0)
            {
                await Task.Delay(delay);
            }
            while (Conditions.Silent(cmd))
            {
                if (ctx.RequestAborted.IsCancellationRequested)
                {
                    return false;
                }
                await Task.Delay(50);
            }
            return true;
        }

        /// <summary>
        /// GET /g/<cmd> with the JSON as body (read on GET too). The player is the one whose login token the
        /// body carries (cmds 1, 101-105), else the one the X-Token header names, else the "tk" cookie set on
        /// login, else the player who last logged in without an X-Token header (the game client's own player).
        /// </summary>
        static async Task Game(HttpContext ctx, string cmdText)
        {
            int cmd;
            if (!int.TryParse(cmdText, NumberStyles.Integer, CultureInfo.InvariantCulture, out cmd))
            {
                ctx.Response.StatusCode = 404;
                return;
            }
            string body;
            using (StreamReader reader = new StreamReader(ctx.Request.Body, Encoding.UTF8))
            {
                body = await reader.ReadToEndAsync();
            }
            if (!await Hold(ctx, cmd))
            {
                return;
            }
            JsonObject q = null;
            try
            {
                q = JsonNode.Parse(body) as JsonObject;
            }
            catch (Exception)
            {
            }
            q = q ?? new JsonObject();

            JsonObject reply;
            string header = ctx.Request.Headers["X-Token"];
            string bodyToken = Commands.TokenCmds.Contains(cmd) ? Commands.Str(q, "token") : string.Empty;
            int forced;
            if (Conditions.TakeNextStatus(cmd, out forced))
            {
                reply = new JsonObject { ["status"] = forced, ["info"] = new JsonObject() };
                if (forced == 279)
                {
                    reply["playerTrajectoryStatus"] = Conditions.TrajectoryStatus;
                    reply["playerStatusTimeStamp"] = ServerState.Now();
                }
            }
            else
            {
                lock (State.Lock)
                {
                    Player p;
                    if (bodyToken.Length > 0)
                    {
                        p = State.FindByToken(bodyToken);
                        if (p != null && string.IsNullOrEmpty(header))
                        {
                            State.LastLoggedIn = p;
                        }
                    }
                    else
                    {
                        p = !string.IsNullOrEmpty(header) ? State.FindByToken(header)
                            : State.FindByToken(ctx.Request.Cookies["tk"]) ?? State.LastLoggedIn;
                    }
                    if (p != null && bodyToken.Length > 0)
                    {
                        ctx.Response.Cookies.Append("tk", p.Token);
                    }
                    try
                    {
                        reply = new JsonObject { ["status"] = 0, ["info"] = sCommands.Run(cmd, p, q) };
                    }
                    catch (Fail f)
                    {
                        reply = new JsonObject { ["status"] = f.Status, ["info"] = new JsonObject() };
                    }
                }
            }
            ctx.Response.ContentType = "application/json; charset=utf-8";
            await ctx.Response.WriteAsync(reply.ToJsonString());
        }

        /// <summary>The sign-in stand-in: the SMS code of a phone number is its last four digits.</summary>
        static async Task Auth(HttpContext ctx, string path)
        {
            int cmd = path == "/applyMobilePhoneIdentifyingCode" ? -1 : 0;
            if (!await Hold(ctx, cmd))
            {
                return;
            }
            string phone = ctx.Request.Query["mobileNumber"].ToString();
            JsonObject reply;
            if (cmd == -1)
            {
                reply = new JsonObject { ["applyStatus"] = phone.Length == 11 && phone.All(char.IsDigit) ? 200 : 1 };
            }
            else
            {
                string account = path == "/authenUser" ? "device:" + ctx.Request.Query["un"] : phone;
                bool right = path == "/authenUser" || (phone.Length == 11 && ctx.Request.Query["code"].ToString() == phone.Substring(7));
                if (right)
                {
                    Player p;
                    lock (State.Lock)
                    {
                        p = State.FindByPhone(account) ?? State.CreatePlayer(account);
                    }
                    ctx.Response.Cookies.Append("tk", p.Token);
                    reply = new JsonObject { ["authenStatus"] = 200, ["tk"] = p.Token };
                }
                else
                {
                    reply = new JsonObject { ["authenStatus"] = 1 };
                }
            }
            ctx.Response.ContentType = "application/json; charset=utf-8";
            await ctx.Response.WriteAsync(reply.ToJsonString());
        }

        static async Task SendFile(HttpContext ctx, string file, string contentType)
        {
            if (!File.Exists(file))
            {
                ctx.Response.StatusCode = 404;
                return;
            }
            ctx.Response.ContentType = contentType;
            await ctx.Response.SendFileAsync(file);
        }

        /// <summary>The upload form: fields token and key, the picture in the part named "file".</summary>
        static async Task Upload(HttpContext ctx)
        {
            IFormCollection form = await ctx.Request.ReadFormAsync();
            string key = form["key"].ToString();
            IFormFile file = form.Files["file"];
            if (key.Length == 0 || file == null)
            {
                ctx.Response.StatusCode = 400;
                return;
            }
            using (FileStream fs = File.Create(PicturePath(key)))
            {
                await file.CopyToAsync(fs);
            }
            ctx.Response.ContentType = "application/json; charset=utf-8";
            await ctx.Response.WriteAsync(new JsonObject { ["hash"] = key, ["key"] = key }.ToJsonString());
        }

        /// <summary>One map tile: a road across the tile's middle and a square building near its centre.</summary>
        static async Task Tile(HttpContext ctx, string path)
        {
            int z, x, y;
            if (path.StartsWith("/osm/"))
            {
                string[] parts = path.Split('/');
                if (parts.Length < 3 || !int.TryParse(parts[parts.Length - 3], out z) || !int.TryParse(parts[parts.Length - 2], out x)
                    || !int.TryParse(Path.GetFileNameWithoutExtension(parts[parts.Length - 1]), out y))
                {
                    ctx.Response.StatusCode = 404;
                    return;
                }
            }
            else
            {
                int.TryParse(ctx.Request.Query["zoom"], out z);
                int.TryParse(ctx.Request.Query["x"], out x);
                int.TryParse(ctx.Request.Query["y"], out y);
            }
            double west = TileLng(x, z);
            double east = TileLng(x + 1, z);
            double north = TileLat(y, z);
            double south = TileLat(y + 1, z);
            double midLat = (north + south) / 2;
            double midLng = (west + east) / 2;
            double dLat = (north - south) / 8;
            double dLng = (east - west) / 8;
            JsonObject road = new JsonObject
            {
                ["type"] = "Feature",
                ["properties"] = new JsonObject { ["id"] = 1, ["kind"] = "major_road" },
                ["geometry"] = new JsonObject
                {
                    ["type"] = "LineString",
                    ["coordinates"] = new JsonArray(Coord(west, midLat), Coord(midLng, midLat), Coord(east, midLat)),
                },
            };
            JsonObject building = new JsonObject
            {
                ["type"] = "Feature",
                ["properties"] = new JsonObject { ["id"] = 2, ["kind"] = "building" },
                ["geometry"] = new JsonObject
                {
                    ["type"] = "Polygon",
                    ["coordinates"] = new JsonArray(new JsonArray(
                        Coord(midLng + dLng, midLat + dLat), Coord(midLng + 2 * dLng, midLat + dLat), Coord(midLng + 2 * dLng, midLat + 2 * dLat),
                        Coord(midLng + dLng, midLat + 2 * dLat), Coord(midLng + dLng, midLat + dLat))),
                },
            };
            JsonObject tile = new JsonObject
            {
                ["roads"] = new JsonObject { ["type"] = "FeatureCollection", ["features"] = new JsonArray(road) },
                ["buildings"] = new JsonObject { ["type"] = "FeatureCollection", ["features"] = new JsonArray(building) },
            };
            ctx.Response.ContentType = "application/json; charset=utf-8";
            await ctx.Response.WriteAsync(tile.ToJsonString());
        }

        static JsonArray Coord(double lng, double lat)
        {
            return new JsonArray(Math.Round(lng, 7), Math.Round(lat, 7));
        }

        static double TileLng(int x, int z)
        {
            return x / Math.Pow(2, z) * 360.0 - 180.0;
        }

        static double TileLat(int y, int z)
        {
            double n = Math.PI - 2.0 * Math.PI * y / Math.Pow(2, z);
            return 180.0 / Math.PI * Math.Atan(Math.Sinh(n));
        }
    }

    public static class Program
    {
        /// <summary>
        /// dotnet run --project stubs/GameServer [--port N | --urls URL] [--root REPO] [--pics DIR]
        /// The repo root defaults to the nearest folder above the working directory holding Assembly-CSharp.csproj.
        /// </summary>
        public static void Main(string[] args)
        {
            string urls = "http://127.0.0.1:" + GameServerHost.DefaultPort;
            string root = null;
            string pics = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port")
                {
                    urls = "http://127.0.0.1:" + args[i + 1];
                }
                else if (args[i] == "--urls")
                {
                    urls = args[i + 1];
                }
                else if (args[i] == "--root")
                {
                    root = args[i + 1];
                }
                else if (args[i] == "--pics")
                {
                    pics = args[i + 1];
                }
            }
            if (root == null)
            {
                DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory());
                while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Assembly-CSharp.csproj")))
                {
                    dir = dir.Parent;
                }
                root = dir != null ? dir.FullName : Directory.GetCurrentDirectory();
            }
            WebApplication app = GameServerHost.Start(urls, root, pics);
            Console.WriteLine("Game server stand-in on " + urls + ", resources from " + root);
            app.WaitForShutdown();
        }
    }
}
