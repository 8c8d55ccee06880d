// Stand-in for the game's server: sign-in and leaderboards over loopback HTTP, kept in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

/// <summary>
/// Serves http://127.0.0.1:port/. "/API/index.php?methodName=..." answers user.signin,
/// leaderboard.saveScore, leaderboard.detail and leaderboard.get as URL-escaped JSON
/// {"responseCode": 1|0, "responseMsg": ...}; a path ending in GamePlay.unity3d gives a placeholder
/// bundle; profile pictures (".../picture") and other files (a name with a dot) give 404; any other
/// path answers 200 "OK" (the connection check). Each Start begins with no users.
/// </summary>
public static class GameServer
{
	class User
	{
		public int id;
		public string facebookId, name, thumbnail, token;
		public Dictionary<int, long> best = new Dictionary<int, long>();
	}

	class Row
	{
		public User user;
		public long score;
		public bool self;
	}

	static readonly byte[] bundle = Encoding.ASCII.GetBytes("UnityWeb placeholder bundle");
	static readonly object gate = new object();
	static HttpListener listener;
	static Thread thread;
	static List<User> users = new List<User>();
	static User lastUser;

	public static int Start(int port = 0)
	{
		Stop();
		if (port == 0)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		lock (gate)
		{
			users = new List<User>();
			lastUser = null;
		}
		HttpListener l = new HttpListener();
		l.Prefixes.Add("http://127.0.0.1:" + port + "/");
		l.Start();
		listener = l;
		thread = new Thread(() => Serve(l)) { IsBackground = true, Name = "GameServer" };
		thread.Start();
		return port;
	}

	public static void Stop()
	{
		if (listener == null)
			return;
		listener.Close();
		thread.Join();
		listener = null;
		thread = null;
	}

	static void Serve(HttpListener l)
	{
		while (true)
		{
			HttpListenerContext ctx;
			try { ctx = l.GetContext(); }
			catch (Exception) { return; }
			try { Answer(ctx); }
			catch (Exception) { ctx.Response.Abort(); }
		}
	}

	static void Answer(HttpListenerContext ctx)
	{
		string path = ctx.Request.Url.AbsolutePath;
		HttpListenerResponse res = ctx.Response;
		byte[] body;
		if (path.EndsWith("/API/index.php"))
		{
			JsonObject answer;
			lock (gate)
				answer = Api(HttpUtility.ParseQueryString(ctx.Request.Url.Query));
			body = Encoding.UTF8.GetBytes(Uri.EscapeDataString(answer.ToJsonString()));
		}
		else if (path.EndsWith("GamePlay.unity3d"))
		{
			body = bundle;
			res.ContentType = "application/octet-stream";
		}
		else if (path.EndsWith("/picture") || path.Substring(path.LastIndexOf('/') + 1).Contains('.'))
		{
			res.StatusCode = 404;
			body = Encoding.ASCII.GetBytes("Not Found");
		}
		else
			body = Encoding.ASCII.GetBytes("OK");
		res.ContentLength64 = body.Length;
		res.OutputStream.Write(body, 0, body.Length);
		res.Close();
	}

	static JsonObject Reply(int code, JsonNode msg)
	{
		return new JsonObject { ["responseCode"] = code, ["responseMsg"] = msg };
	}

	static User FindUser(string id)
	{
		int n;
		return int.TryParse(id, out n) ? users.FirstOrDefault(u => u.id == n) : null;
	}

	static JsonObject Api(NameValueCollection q)
	{
		switch (q["methodName"])
		{
			case "user.signin": return SignIn(q);
			case "leaderboard.saveScore": return SaveScore(q);
			case "leaderboard.detail": return Detail(q);
			case "leaderboard.get": return Totals(q);
		}
		return Reply(0, "unknown methodName");
	}

	static JsonObject SignIn(NameValueCollection q)
	{
		string fbId = q["facebookId"];
		if (string.IsNullOrEmpty(fbId))
			return Reply(0, "facebookId missing");
		User u = users.FirstOrDefault(x => x.facebookId == fbId);
		if (u == null)
		{
			u = new User { id = users.Count + 1, facebookId = fbId, token = Guid.NewGuid().ToString("N") };
			users.Add(u);
		}
		u.name = q["name"] ?? string.Empty;
		u.thumbnail = q["thumbnail"] ?? string.Empty;
		lastUser = u;
		return Reply(1, new JsonObject { ["userId"] = u.id, ["access_token"] = u.token });
	}

	static JsonObject SaveScore(NameValueCollection q)
	{
		User u = FindUser(q["userId"]);
		if (u == null || q["accessToken"] != u.token)
			return Reply(0, "invalid user or access token");
		int type;
		long value, old;
		if (!int.TryParse(q["type"], out type) || type < 1 || type > 4 || !long.TryParse(q["value"], out value))
			return Reply(0, "invalid type or value");
		if (!u.best.TryGetValue(type, out old) || value > old)
			u.best[type] = value;
		lastUser = u;
		return Reply(1, new JsonObject { ["type"] = type, ["score"] = u.best[type] });
	}

	/// <summary>
	/// Top ten of the type by score, each {normal_rank score name facebook_id}; the asker's row
	/// (the userId's best, or a row for the given score when no userId) carries "self" and is
	/// added as an eleventh row when it is outside the top ten.
	/// </summary>
	static JsonObject Detail(NameValueCollection q)
	{
		int type;
		long mine;
		if (!int.TryParse(q["type"], out type) || type < 1 || type > 4)
			return Reply(0, "invalid type");
		User asker = null;
		if (!string.IsNullOrEmpty(q["userId"]) && (asker = FindUser(q["userId"])) == null)
			return Reply(0, "unknown user");
		List<Row> rows = users.Where(u => u.best.ContainsKey(type))
			.Select(u => new Row { user = u, score = u.best[type], self = u == asker }).ToList();
		if (asker == null && long.TryParse(q["score"], out mine))
			rows.Add(new Row { score = mine, self = true });
		rows = rows.OrderByDescending(r => r.score).ThenBy(r => r.user == null ? 0 : r.user.id).ToList();
		List<Row> shown = rows.Take(10).ToList();
		Row selfRow = rows.FirstOrDefault(r => r.self);
		if (selfRow != null && !shown.Contains(selfRow))
			shown.Add(selfRow);
		JsonArray data = new JsonArray();
		foreach (Row r in shown)
		{
			long fb;
			JsonObject o = new JsonObject
			{
				["normal_rank"] = 1 + rows.Count(x => x.score > r.score),
				["score"] = r.score,
				["name"] = r.user == null ? string.Empty : r.user.name,
				["facebook_id"] = r.user != null && long.TryParse(r.user.facebookId, out fb) ? JsonValue.Create(fb) : null
			};
			if (r.self)
				o["self"] = true;
			data.Add(o);
		}
		string location = q["location"];
		return Reply(1, new JsonObject { ["leaderboardType"] = string.IsNullOrEmpty(location) ? "global" : location, ["leaderboardData"] = data });
	}

	/// <summary>
	/// The user's total and, per type "1".."4", the best score and its place among the user's four
	/// armies. The scripts send no user, so it is the given userId, else the last one that signed in
	/// or saved a score; with none, every score is 0.
	/// </summary>
	static JsonObject Totals(NameValueCollection q)
	{
		User u = FindUser(q["userId"]) ?? lastUser ?? new User();
		long total = 0;
		JsonObject msg = new JsonObject();
		List<int> order = new[] { 1, 2, 3, 4 }.OrderByDescending(t => u.best.GetValueOrDefault(t)).ThenBy(t => t).ToList();
		foreach (int t in new[] { 1, 2, 3, 4 })
		{
			long s = u.best.GetValueOrDefault(t);
			total += s;
			msg[t.ToString()] = new JsonObject { ["score"] = s, ["rank"] = order.IndexOf(t) + 1 };
		}
		msg["totalScore"] = total;
		return Reply(1, msg);
	}
}
