/*
 * Stand-in for the sign-in, state and friends servers: answers a query at once from a small local
 * store kept in PlayerPrefs (keys "StateService/<user>/..."). Who is signed in and which accounts
 * exist come from the service config, Resources/StateService.xml (<user>, <accounts>); no user
 * means nobody is signed in. States are kept per user, stage and difficulty, friends per user. The
 * sign-in and state calls reply in XML (<root method="m"><data><username>u</username>...</data>
 * </root>, errors as <root method="error"><msg>text</msg></root>), the friends calls in JSON
 * ({"Status":0 or -1,"message":"text"}).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Text.Json;
using System.Xml;
using System.Xml.Linq;

using UnityEngine;

namespace GamesEnvironment
{
	internal static class StateServer
	{
		private const string CONFIG_NAME = "StateService";
		private const string STORE_KEY = "StateService/";
		private const string NOT_SIGNED_IN = "User is not signed in";

		/// <summary>
		/// query: the call's path, then "/" and each argument; body: the posted text. errorText
		/// names a call that no server serves.
		/// </summary>
		internal static string Answer(string query, string body, out string errorText)
		{
			string[] args = query.Split('/');
			XElement config = LoadConfig();
			string user = ConfigText(config, "user");
			bool signedIn = user.Length > 0;
			errorText = string.Empty;

			switch (args[0])
			{
				case "isusersignedin":
					return signedIn ? Reply(args[0], user, string.Empty) : Error(NOT_SIGNED_IN);

				case "savestate":
				case "getstate":
					int stageId, diffId;
					if (!signedIn)
						return Error(NOT_SIGNED_IN);
					if (args.Length != 3 || !int.TryParse(args[1], NumberStyles.None, CultureInfo.InvariantCulture, out stageId)
						|| !int.TryParse(args[2], NumberStyles.None, CultureInfo.InvariantCulture, out diffId))
						return Error("Bad stage or difficulty id: " + query);
					string stateKey = STORE_KEY + user + "/state/" + stageId + "/" + diffId;
					if (args[0] == "getstate")
						return Reply(args[0], user, "<node>" + PlayerPrefs.GetString(stateKey) + "</node>");
					if (!IsWellFormed(body))
						return Error("State is not well-formed XML");
					PlayerPrefs.SetString(stateKey, body);
					return Reply(args[0], user, string.Empty);

				case "getfriendshiplist":
					if (!signedIn)
						return Json(-1, NOT_SIGNED_IN, null);
					return Json(0, string.Empty, Friends(user));

				case "requestfriendship":
					if (!signedIn)
						return Json(-1, NOT_SIGNED_IN, null);
					string legoId = args.Length > 1 ? args[1] : string.Empty;
					List<string> friends = Friends(user);
					if (legoId == user)
						return Json(-1, "Cannot befriend yourself", null);
					if (Array.IndexOf(ConfigText(config, "accounts").Split((char[])null, StringSplitOptions.RemoveEmptyEntries), legoId) < 0)
						return Json(-1, "Unknown ID: " + legoId, null);
					if (friends.Contains(legoId))
						return Json(-1, "Already friends with " + legoId, null);
					friends.Add(legoId);
					PlayerPrefs.SetString(STORE_KEY + user + "/friends", string.Join("\n", friends));
					return Json(0, "friend request sent", null);

				default:
					errorText = "Not found: " + query;
					return string.Empty;
			}
		}

		private static XElement LoadConfig()
		{
			TextAsset config = Resources.Load(CONFIG_NAME, typeof(TextAsset)) as TextAsset;
			return config == null ? null : XElement.Parse(config.text);
		}

		private static string ConfigText(XElement config, string name)
		{
			XElement element = config == null ? null : config.Element(name);
			return element == null ? string.Empty : element.Value.Trim();
		}

		private static List<string> Friends(string user)
		{
			string friends = PlayerPrefs.GetString(STORE_KEY + user + "/friends");
			return new List<string>(friends.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
		}

		private static bool IsWellFormed(string xml)
		{
			try
			{
				XElement.Parse("<node>" + xml + "</node>");
				return true;
			}
			catch (XmlException)
			{
				return false;
			}
		}

		private static string Reply(string method, string user, string data)
		{
			return "<root method=\"" + method + "\"><data><username>" + SecurityElement.Escape(user) + "</username>" + data + "</data></root>";
		}

		private static string Error(string message)
		{
			return "<root method=\"error\"><msg>" + SecurityElement.Escape(message) + "</msg></root>";
		}

		private static string Json(int status, string message, List<string> friends)
		{
			Dictionary<string, object> reply = new Dictionary<string, object>();
			reply["Status"] = status;
			reply["message"] = message;
			if (friends != null)
			{
				reply["friends"] = friends;
			}
			return JsonSerializer.Serialize(reply);
		}
	}
}
