// Stand-in for the game's online score server, on 127.0.0.1:PORT.
//   POST /scores  (form: type, score, level, id) keeps each id's best score per type and answers
//                 the stats of that id's score.
//   GET  /scores?type=T&id=I  answers the same stats without posting.
// Stats: {"top_scores":[{"score":"120","level":"3"},...], "rank":"12", "start_rank":"10",
// "rank_scores":[...]}: the ten best, and when the id has a score, its rank and the scores from
// start_rank to two past it. Kept in memory while the server runs.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

public static class ScoreServer
{
	class Entry
	{
		public string m_Id;
		public int m_Score;
		public int m_Level;
	}

	static readonly Dictionary<string, List<Entry>> s_Boards = new Dictionary<string, List<Entry>>();

	public static void Main(string[] args)
	{
		string port = args.Length > 0 ? args[0] : "8090";
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("score server on http://127.0.0.1:" + port);
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			int status = 200;
			string answer;
			try
			{
				answer = Handle(context.Request);
			}
			catch (Exception e)
			{
				status = 400;
				answer = e.Message;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(answer);
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	static string Handle(HttpListenerRequest request)
	{
		if (request.Url.AbsolutePath != "/scores")
		{
			throw new ArgumentException("unknown path " + request.Url.AbsolutePath);
		}
		NameValueCollection fields = request.QueryString;
		if (request.HttpMethod == "POST")
		{
			fields = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
		}
		List<Entry> board;
		if (!s_Boards.TryGetValue(fields["type"], out board))
		{
			board = s_Boards[fields["type"]] = new List<Entry>();
		}
		lock (board)
		{
			if (request.HttpMethod == "POST")
			{
				Post(board, fields["id"], int.Parse(fields["score"]), int.Parse(fields["level"]));
			}
			return Stats(board, fields["id"]);
		}
	}

	static void Post(List<Entry> board, string id, int score, int level)
	{
		Entry entry = board.Find(e => e.m_Id == id);
		if (entry == null)
		{
			entry = new Entry { m_Id = id, m_Score = int.MinValue };
			board.Add(entry);
		}
		if (score > entry.m_Score)
		{
			entry.m_Score = score;
			entry.m_Level = level;
		}
		board.Sort((a, b) => b.m_Score.CompareTo(a.m_Score));
	}

	static List<Dictionary<string, string>> Scores(List<Entry> board, int from, int count)
	{
		List<Dictionary<string, string>> scores = new List<Dictionary<string, string>>();
		for (int i = from; i < board.Count && i < from + count; i++)
		{
			scores.Add(new Dictionary<string, string> { { "score", board[i].m_Score.ToString() }, { "level", board[i].m_Level.ToString() } });
		}
		return scores;
	}

	static string Stats(List<Entry> board, string id)
	{
		Dictionary<string, object> stats = new Dictionary<string, object>();
		stats["top_scores"] = Scores(board, 0, 10);
		int index = board.FindIndex(e => e.m_Id == id);
		if (index >= 0)
		{
			int start = Math.Max(0, index - 2);
			stats["rank"] = (index + 1).ToString();
			stats["start_rank"] = (start + 1).ToString();
			stats["rank_scores"] = Scores(board, start, index - start + 3);
		}
		return JsonSerializer.Serialize(stats);
	}
}
