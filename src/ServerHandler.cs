using UnityEngine;

/// <summary>
/// Talks to the game server; with no server address set, nothing is sent.
/// </summary>
public class ServerHandler
{
	public string baseGHServerURL = string.Empty;
	public bool isConnectedToGHServer = true;
	public string gameVersion = "1.0";

	public void UpdatePlayerLastRatedVersion()
	{
		if (baseGHServerURL == string.Empty || !isConnectedToGHServer)
			return;
		WWWForm form = new WWWForm();
		form.AddField("GHID", GameModel.instance.playerInfo.GHID);
		form.AddField("lastRatedVersion", gameVersion);
		new WWW(baseGHServerURL + "update_player_last_rated_version.php", form);
	}
}
