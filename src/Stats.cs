/// <summary>
/// The online score server's answer: its top list, and the player's rank with the scores around it
/// (m_RankScores starts at rank m_StartRank). Ranks are null when the player has no score there.
/// </summary>
public class Stats
{
	public SimpleJson.JsonArray m_TopScores;
	public SimpleJson.JsonArray m_RankScores;
	public string m_Rank;
	public string m_StartRank;
}
