// Stand-in for the Facebook SDK (no Facebook on this machine): signs in only a local user named by
// the environment variables FB_LOCAL_USER_ID and FB_LOCAL_USER_NAME, and prints feed posts.
using System;
using System.Collections.Generic;
using System.Text.Json;
using Facebook;

/// <summary>
/// The answer to a call: Text on success, Error otherwise.
/// </summary>
public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }

	public FBResult (string text, string error = null)
	{
		Text = text;
		Error = error;
	}
}

public sealed class FB
{
	static string mUserId;
	static string mFirstName;
	static int mPostCount;

	public static bool IsLoggedIn { get { return mUserId != null; } }

	public static string UserId { get { return mUserId; } }

	/// <summary>
	/// Nothing to set up; onInitComplete is called at once.
	/// </summary>
	public static void Init (InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		if (onInitComplete != null) onInitComplete();
	}

	/// <summary>
	/// Succeeds when FB_LOCAL_USER_ID and FB_LOCAL_USER_NAME (the first name) name a local user.
	/// </summary>
	public static void Login (string scope = "", FacebookDelegate callback = null)
	{
		string id = Environment.GetEnvironmentVariable("FB_LOCAL_USER_ID");
		string name = Environment.GetEnvironmentVariable("FB_LOCAL_USER_NAME");
		FBResult result;

		if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(name))
		{
			mUserId = null;
			mFirstName = null;
			result = new FBResult(null, "login refused: no local user configured");
		}
		else
		{
			mUserId = id;
			mFirstName = name;
			result = new FBResult(JsonSerializer.Serialize(new Dictionary<string, string> { { "access_token", "local" }, { "user_id", id } }));
		}
		if (callback != null) callback(result);
	}

	/// <summary>
	/// Answers "/me" (optionally "?fields=...") with the logged-in user's id and first_name.
	/// </summary>
	public static void API (string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		FBResult result;
		string path = query;
		string fields = null;
		int q = query != null ? query.IndexOf('?') : -1;

		if (q >= 0)
		{
			path = query.Substring(0, q);
			foreach (string part in query.Substring(q + 1).Split('&'))
				if (part.StartsWith("fields=")) fields = part.Substring(7);
		}

		if (!IsLoggedIn)
		{
			result = new FBResult(null, "API refused: not logged in");
		}
		else if (method != HttpMethod.GET || path != "/me")
		{
			result = new FBResult(null, "API: unsupported request " + method + " " + query);
		}
		else
		{
			Dictionary<string, string> profile = new Dictionary<string, string> { { "id", mUserId }, { "first_name", mFirstName } };
			Dictionary<string, string> answer = profile;

			if (fields != null)
			{
				answer = new Dictionary<string, string>();
				foreach (string f in fields.Split(','))
					if (profile.ContainsKey(f)) answer[f] = profile[f];
			}
			result = new FBResult(JsonSerializer.Serialize(answer));
		}
		if (callback != null) callback(result);
	}

	/// <summary>
	/// Prints the post it would publish and answers with the new post's id.
	/// </summary>
	public static void Feed (string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
	{
		FBResult result;

		if (!IsLoggedIn)
		{
			result = new FBResult(null, "feed refused: not logged in");
		}
		else
		{
			Console.WriteLine("[FB] feed post to " + toId
				+ "\n  link: " + link
				+ "\n  linkName: " + linkName
				+ "\n  caption: " + linkCaption
				+ "\n  description: " + linkDescription
				+ "\n  picture: " + picture
				+ "\n  mediaSource: " + mediaSource
				+ "\n  action: " + actionName + " " + actionLink
				+ "\n  reference: " + reference);
			mPostCount++;
			result = new FBResult(JsonSerializer.Serialize(new Dictionary<string, string> { { "id", toId + "_" + mPostCount } }));
		}
		if (callback != null) callback(result);
	}
}

public class Util
{
	/// <summary>
	/// The top-level string and number properties of a JSON object.
	/// </summary>
	public static Dictionary<string, string> DeserializeJSONProfile (string response)
	{
		Dictionary<string, string> profile = new Dictionary<string, string>();

		using (JsonDocument doc = JsonDocument.Parse(response))
		{
			foreach (JsonProperty p in doc.RootElement.EnumerateObject())
			{
				if (p.Value.ValueKind == JsonValueKind.String) profile[p.Name] = p.Value.GetString();
				else if (p.Value.ValueKind == JsonValueKind.Number) profile[p.Name] = p.Value.GetRawText();
			}
		}
		return profile;
	}
}
