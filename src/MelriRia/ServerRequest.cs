using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Posts its fields to a page of the game server and hands the reply to its completion, in a
	/// coroutine, then removes itself.
	/// </summary>
	public class ServerRequest : MonoBehaviour
	{
		/// <summary>
		/// The game server's address, to which the page name is added.
		/// </summary>
		public static string serverAddress = "http://localhost/";

		public delegate void OnCompletion(WWW www);

		WWWForm _form = new WWWForm();

		public void addField(string name, object value)
		{
			_form.AddField(name, value.ToString());
		}

		public void addFields(Dictionary<string, object> fields)
		{
			foreach (KeyValuePair<string, object> field in fields)
			{
				addField(field.Key, field.Value);
			}
		}

		public void sendRequest(string page, OnCompletion onCompletion)
		{
			StartCoroutine(_send(serverAddress + page, onCompletion));
		}

		IEnumerator _send(string url, OnCompletion onCompletion)
		{
			WWW www = new WWW(url, _form);
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				LogManager.sharedManager.LogError("request failed: " + www.error);
			}
			onCompletion(www);
			Destroy(gameObject);
		}
	}

	public class LogManager
	{
		static LogManager _sharedManager = new LogManager();

		public static LogManager sharedManager
		{
			get { return _sharedManager; }
		}

		public void Log(string message)
		{
			Debug.Log(message);
		}

		public void LogError(string message)
		{
			Debug.LogError(message);
		}
	}
}
