// Stand-in for the Facebook SDK's FB class: no real sign-in, a user exists only after FB.HostSignIn.
using System.Collections.Generic;
using System.Text.Json;
using Facebook;

public static class FB
{
	static string userId, userName, pictureUrl;
	static int postCount;

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }

	// Host: the account the next Login signs in with; HostSignOut removes it and logs out.
	public static void HostSignIn(string id, string name, string picture)
	{
		userId = id; userName = name; pictureUrl = picture;
	}

	public static void HostSignOut()
	{
		userId = userName = pictureUrl = null;
		IsLoggedIn = false;
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
	{
		IsInitialized = true;
		if (onInitComplete != null) onInitComplete();
	}

	/// <summary>
	/// No sign-in dialog, unlike the SDK: the account given to HostSignIn is logged in at once, and
	/// the scope asked for comes back as granted.
	/// </summary>
	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		IsLoggedIn = userId != null;
		Dictionary<string, object> answer = new Dictionary<string, object>();
		answer["is_logged_in"] = IsLoggedIn;
		if (IsLoggedIn) { answer["user_id"] = userId; answer["granted_scopes"] = scope; }
		if (callback != null) callback(new FBResult(JsonSerializer.Serialize(answer)));
	}

	public static void Logout()
	{
		IsLoggedIn = false;
	}

	// Answers "me?fields=..." for the logged-in user with the fields asked for (id, name, picture).
	public static void API(string query, HttpMethod method, FacebookDelegate callback)
	{
		string[] parts = query.Split('?');
		if (!IsLoggedIn || parts[0] != "me")
		{
			string error = IsLoggedIn ? "unknown path " + parts[0] : "not logged in";
			if (callback != null) callback(new FBResult("{\"error\":{\"message\":\"" + error + "\"}}", error));
			return;
		}
		Dictionary<string, object> me = new Dictionary<string, object>();
		string fields = parts.Length > 1 && parts[1].StartsWith("fields=") ? parts[1].Substring(7) : "id,name";
		foreach (string field in fields.Split(','))
		{
			string f = field.Split('.')[0];
			if (f == "id") me["id"] = userId;
			else if (f == "name") me["name"] = userName;
			else if (f == "picture")
				me["picture"] = new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", pictureUrl }, { "is_silhouette", pictureUrl == null } } } };
		}
		if (callback != null) callback(new FBResult(JsonSerializer.Serialize(me)));
	}

	/// <summary>
	/// Every argument but callback is ignored and no dialog opens; a logged-in user gets a post id
	/// of user id, underscore and a running count, such as 42_1.
	/// </summary>
	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "",
		string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "",
		string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null,
		FacebookDelegate callback = null)
	{
		FBResult result = IsLoggedIn
			? new FBResult(JsonSerializer.Serialize(new Dictionary<string, object> { { "id", userId + "_" + (++postCount) } }))
			: new FBResult("{\"error\":\"not logged in\"}", "not logged in");
		if (callback != null) callback(result);
	}
}
