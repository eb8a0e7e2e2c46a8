// Stand-in for the Google Play games services and Game Center plug-in (sign-in and leaderboards).
// Not the plug-in, and no service is reached: Connect succeeds and raises the connection events; a
// board keeps in memory the scores submitted to it and ranks the player from them (-1 while the
// player has none); each call raises the event with which the service answers it, a submitted
// score and a player-centred load on the next frame of the engine stand-in, as over the network.
using System;
using System.Collections.Generic;

namespace SA.Common.Pattern
{
	public abstract class Singleton<T> where T : new()
	{
		static T sInstance;
		public static T Instance { get { if (sInstance == null) sInstance = new T(); return sInstance; } }
		public static bool IsDestroyed { get { return false; } }
	}
}

public enum GPConnectionState { STATE_UNCONFIGURED, STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }
public enum GPBoardTimeSpan { TODAY, WEEK, ALL_TIME }
public enum GPCollectionType { GLOBAL, FRIENDS }
public enum GK_TimeSpan { TODAY, WEEK, ALL_TIME }
public enum GK_CollectionType { GLOBAL, FRIENDS }

public class GooglePlayResult
{
	public bool IsSucceeded = true;
	public string Message = "Success";
}

public class GP_LeaderboardResult : GooglePlayResult
{
	public GPLeaderBoard Leaderboard;
}

public class GooglePlayConnectionResult
{
	public bool IsSuccess = true;
	public int code;
}

public class GPScore
{
	public int Rank = -1;
}

public class GPLeaderBoard
{
	public string Id;
	public readonly List<long> Scores = new List<long>();

	/// <summary>The player is the only one who submits here, so any score of theirs ranks first.</summary>
	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan span, GPCollectionType collection)
	{
		return new GPScore { Rank = Scores.Count == 0 ? -1 : 1 };
	}
}

public class GooglePlayConnection : SA.Common.Pattern.Singleton<GooglePlayConnection>
{
	public static event Action ActionPlayerConnected;
	public static event Action ActionPlayerDisconnected;
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	public static GPConnectionState State { get; private set; }
	public static GPConnectionState state { get { return State; } }

	public void Connect()
	{
		State = GPConnectionState.STATE_CONNECTED;
		if (ActionConnectionResultReceived != null) ActionConnectionResultReceived(new GooglePlayConnectionResult());
		if (ActionPlayerConnected != null) ActionPlayerConnected();
	}

	public void Disconnect()
	{
		State = GPConnectionState.STATE_DISCONNECTED;
		if (ActionPlayerDisconnected != null) ActionPlayerDisconnected();
	}
}

public class GooglePlayManager : SA.Common.Pattern.Singleton<GooglePlayManager>
{
	public static event Action<GP_LeaderboardResult> ActionScoreSubmited;
	public static event Action<GooglePlayResult> ActionScoresListLoaded;
	public static event Action<GooglePlayResult> ActionLeaderboardsLoaded;

	readonly Dictionary<string, GPLeaderBoard> mBoards = new Dictionary<string, GPLeaderBoard>();

	public void LoadLeaderBoards()
	{
		if (ActionLeaderboardsLoaded != null) ActionLeaderboardsLoaded(new GooglePlayResult());
	}

	public GPLeaderBoard GetLeaderBoard(string id)
	{
		GPLeaderBoard board;
		if (!mBoards.TryGetValue(id, out board)) mBoards[id] = board = new GPLeaderBoard { Id = id };
		return board;
	}

	public void LoadPlayerCenteredScores(string id, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
	{
		GooglePlayAnswers.NextFrame(() => { if (ActionScoresListLoaded != null) ActionScoresListLoaded(new GooglePlayResult()); });
	}

	public void SubmitScoreById(string id, long score)
	{
		GPLeaderBoard board = GetLeaderBoard(id);
		board.Scores.Add(score);
		GooglePlayAnswers.NextFrame(() => { if (ActionScoreSubmited != null) ActionScoreSubmited(new GP_LeaderboardResult { Leaderboard = board }); });
	}

	public void SubmitScore(string name, long score) { SubmitScoreById(name, score); }

	public void ShowLeaderBoardsUI() { }

	/// <summary>The service's state starts anew with a new scene, as in a new run of the program.</summary>
	internal static void Reset()
	{
		ActionScoreSubmited = null;
		ActionScoresListLoaded = null;
		ActionLeaderboardsLoaded = null;
		Instance.mBoards.Clear();
	}
}

/// <summary>Raises, in its Update, the answers asked for before this frame.</summary>
class GooglePlayAnswers : UnityEngine.MonoBehaviour
{
	static GooglePlayAnswers sInstance;
	readonly List<KeyValuePair<int, Action>> mAnswers = new List<KeyValuePair<int, Action>>();

	internal static void NextFrame(Action answer)
	{
		if (sInstance == null) sInstance = new UnityEngine.GameObject("GooglePlayAnswers").AddComponent<GooglePlayAnswers>();
		sInstance.mAnswers.Add(new KeyValuePair<int, Action>(UnityEngine.EngineHost.sFrame, answer));
	}

	void Update()
	{
		Predicate<KeyValuePair<int, Action>> asked = a => a.Key < UnityEngine.EngineHost.sFrame;
		List<KeyValuePair<int, Action>> due = mAnswers.FindAll(asked);
		mAnswers.RemoveAll(asked);
		foreach (KeyValuePair<int, Action> answer in due) answer.Value();
	}
}

public static class SA_StatusBar
{
	public static string text;
}

public static class AndroidMessage
{
	public static void Create(string title, string message) { UnityEngine.Debug.Log(title + ": " + message); }
}

public static class GameCenterManager
{
	public static void LoadCurrentPlayerScore(string leaderboardId, GK_TimeSpan span, GK_CollectionType collection) { }
}
