/*
 * Keeps the ten best scores of each game type in PlayerPrefs, one string per type in
 * "score,level;" form, read back by ReadScores. AddScore also records which type just ended, for
 * the leaderboard to read with GetCameFrom and clear with RemoveCameFrom. The online part sends
 * requests through WWW coroutines with a stored player id. It hands the parsed answer to the
 * Leaderboard as Stats, or calls ConnectError on failure.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HighScore
{
	public int m_Type;
	public int m_Score;
	public int m_Level;

	public HighScore(int type, int score, int level)
	{
		m_Type = type;
		m_Score = score;
		m_Level = level;
	}
}

/// <summary>
/// Keeps the ten best local scores of each game type in PlayerPrefs and talks to the online score
/// server, whose address the scene sets.
/// </summary>
public class HighScores : MonoBehaviour
{
	/// <summary>
	/// The scores key is suffixed by the type's number, so ARCADE, the first member, is stored
	/// under "HighScores0".
	/// </summary>
	private const string m_ScoresKey = "HighScores";
	private const string m_CameFromKey = "CameFromValue";
	private const string m_PlayerKey = "PlayerId";
	private const int m_MaxScores = 10;

	public string m_ServerUrl;

	/// <summary>
	/// The type of the last game recorded, or -1 when none is waiting for the leaderboard.
	/// </summary>
	public static int GetCameFrom()
	{
		if (!PlayerPrefs.HasKey(m_CameFromKey))
		{
			return -1;
		}
		return PlayerPrefs.GetInt(m_CameFromKey);
	}

	public static void RemoveCameFrom()
	{
		PlayerPrefs.DeleteKey(m_CameFromKey);
		PlayerPrefs.Save();
	}

	public static void AddScore(AdriftGame.GameType type, int score, int level)
	{
		List<HighScore> scores = ReadScores(type);
		scores.Add(new HighScore((int)type, score, level));
		// Sorted descending, so the list is written best first and readers need not sort again.
		scores.Sort((a, b) => b.m_Score.CompareTo(a.m_Score));
		if (scores.Count > m_MaxScores)
		{
			scores.RemoveRange(m_MaxScores, scores.Count - m_MaxScores);
		}

		string saved = "";
		foreach (HighScore s in scores)
		{
			// For example, 500 at wave 3 and 200 at wave 1 are saved as "500,3;200,1;".
			saved += s.m_Score + "," + s.m_Level + ";";
		}
		PlayerPrefs.SetString(m_ScoresKey + (int)type, saved);
		PlayerPrefs.SetInt(m_CameFromKey, (int)type);
		PlayerPrefs.Save();
	}

	private static List<HighScore> ReadScores(AdriftGame.GameType type)
	{
		List<HighScore> scores = new List<HighScore>();
		foreach (string entry in PlayerPrefs.GetString(m_ScoresKey + (int)type).Split(';'))
		{
			string[] parts = entry.Split(',');
			// The trailing ";" leaves an empty entry, which splits into one part and is skipped. A
			// missing key reads as empty and gives an empty list.
			if (parts.Length == 2)
			{
				scores.Add(new HighScore((int)type, int.Parse(parts[0]), int.Parse(parts[1])));
			}
		}
		return scores;
	}

	/// <summary>
	/// Best first.
	/// </summary>
	public List<HighScore> GetLocalScores(AdriftGame.GameType type)
	{
		return ReadScores(type);
	}

	public HighScore GetHighestScoreOfType(AdriftGame.GameType type)
	{
		List<HighScore> scores = ReadScores(type);
		if (scores.Count == 0)
		{
			return null;
		}
		return scores[0];
	}

	private string GetPlayerId()
	{
		if (!PlayerPrefs.HasKey(m_PlayerKey))
		{
			// Created once as 32 hexadecimal digits and saved, so every later request sends the
			// same id.
			PlayerPrefs.SetString(m_PlayerKey, System.Guid.NewGuid().ToString("N"));
			PlayerPrefs.Save();
		}
		return PlayerPrefs.GetString(m_PlayerKey);
	}

	public void PostScore(int type, int score, int level, Leaderboard board)
	{
		WWWForm form = new WWWForm();
		form.AddField("type", type);
		form.AddField("score", score);
		form.AddField("level", level);
		form.AddField("id", GetPlayerId());
		// Passing a form makes WWW send a POST.
		StartCoroutine(Fetch(new WWW(m_ServerUrl + "/scores", form), board));
	}

	public void GetOnlineScores(int type, Leaderboard board)
	{
		StartCoroutine(Fetch(new WWW(m_ServerUrl + "/scores?type=" + type + "&id=" + GetPlayerId()), board));
	}

	private IEnumerator Fetch(WWW www, Leaderboard board)
	{
		// The coroutine resumes only when the request has finished.
		yield return www;

		if (www.error != null)
		{
			board.ConnectError();
			yield break;
		}

		Dictionary<string, object> answer = ((SimpleJson.JsonObject)SimpleJson.DeserializeObject(www.text)).GetDictionary();
		Stats stats = new Stats();
		stats.m_TopScores = Field(answer, "top_scores") as SimpleJson.JsonArray;
		stats.m_RankScores = Field(answer, "rank_scores") as SimpleJson.JsonArray;
		stats.m_Rank = Field(answer, "rank") as string;
		stats.m_StartRank = Field(answer, "start_rank") as string;
		board.PopulateOnlineScores(stats);
	}

	/// <summary>
	/// A missing key gives null. The callers' "as" casts also give null for a value of another
	/// type, so any Stats field may be null.
	/// </summary>
	private static object Field(Dictionary<string, object> answer, string key)
	{
		object value;
		answer.TryGetValue(key, out value);
		return value;
	}
}
