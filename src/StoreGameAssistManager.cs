/*
 * Links the game's track records to Google Play Games leaderboards. Start subscribes to connection
 * and leaderboard events. On the first connection the leaderboards are loaded once, and each track
 * with a stored best time gets its rank read into StagePlayManager through GetTrackRank. When no
 * global rank is held, GetTrackRank falls back to a friends rank and asks once for a
 * player-centered score reload. uploadLapTime submits a lap in milliseconds and records the
 * course, so the handler added on the next score-submit event can refresh that track's rank.
 * Reload replies are matched to their tracks through a first-in, first-out queue.
 */
using UnityEngine;
using System.Collections.Generic;
 
using SA.Common.Pattern;

public class StoreGameAssistManager : MonoBehaviour {
	#region Singleton	
	/// <summary>
	/// Set in Awake, so with several instances the last one to wake is kept.
	/// </summary>
	public static StoreGameAssistManager instance;
    string mCurrentLeaderBoardID;
    /// <summary>
    /// Course index of the last upload, which OnPlayerScoreUpdated reads to refresh that track's
    /// rank.
    /// </summary>
    int mCurrentTrackUID;
    /// <summary>
    /// Tracks waiting for a player-centered score reload, oldest first; each ActionScoresListLoaded
    /// reply dequeues one.
    /// </summary>
    Queue<int> mReloadTrackUIDs = new Queue<int>();
   
	#endregion

    /// <summary>
    /// Set only when a leaderboard load succeeds, so later connections skip reloading; a failed
    /// load leaves it false and the next connection retries.
    /// </summary>
    private bool mAlreadyGetLeaderBoardInfo = false;

    void Awake() 
	{
	    instance = this;
        Debug.Log("GameCenter Awake");
	}
    
    void Start() 
	{ 
		GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
        GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
        GooglePlayManager.ActionScoreSubmited += OnScoreSubmited;
        GooglePlayManager.ActionScoresListLoaded += ActionScoreRequestReceived;

        // A connection made before these subscriptions would raise no connected event here, so the
        // handler is called directly.
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            OnPlayerConnected();
            Debug.Log("CURRENT GooglePlayGame State CONNECTED");
        }
    }
    void OnDestroy() 
	{
        if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            GooglePlayConnection.Instance.Disconnect();
        }

        // Handlers are detached only while the singleton is not marked destroyed.
        if(!Singleton<GooglePlayConnection>.IsDestroyed) {
			GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
			GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
            GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
        }
        
        if(!Singleton<GooglePlayManager>.IsDestroyed) 
		{
            GooglePlayManager.ActionScoreSubmited -= OnScoreSubmited;
            GooglePlayManager.ActionScoresListLoaded -= ActionScoreRequestReceived;
            GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderBoardsLoaded;
        }
        
    }       

    /// <summary>
    /// Public entry for starting a connection; its results come back through the handlers
    /// subscribed in Start.
    /// </summary>
    public void GooglePlayManagerConnect()
    {
        if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            Debug.Log("ALREADY CONNECTTED GOOGLE PLAY GAME");
            return;
        }

        // Without network reachability nothing happens and no message is shown.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            GooglePlayConnection.Instance.Connect();
            Debug.Log("GooglePlayGame Connectting...");
        }
    }

    void OnPlayerConnected() 
	{
        Debug.Log("GooglePlayGame Player Connected");

        // Leaderboards load on the first connection only; once a load has succeeded, reconnects
        // just log.
        if (!mAlreadyGetLeaderBoardInfo)
        {
            loadLeaderBoards();
        }
    }
    
    void OnPlayerDisconnected() 
	{
        Debug.Log("Player Disconnected");        
    }  


    private void loadLeaderBoards()
    {
        // Removed before it is added, so a load after a failed one leaves a single subscription.
        GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderBoardsLoaded;
        GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;
        GooglePlayManager.Instance.LoadLeaderBoards();
        Debug.Log("Loading Leader Boards Data...");
    }

    void OnLeaderBoardsLoaded(GooglePlayResult result) 
    {
        Debug.Log("Get Leader Boards Data" + result.IsSucceeded);
        if (result.IsSucceeded)
        {
            // Only tracks with a nonzero stored best time get a rank request; zero counts as no
            // record.
            foreach (DB.TrackInfo CurrentData in DB.kTrackInfoList)
            {
                string tKey = CurrentData.prefab + StrDef.TRACK_BEST_TIME;
                float RecordTime = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat(tKey);
                if(RecordTime != 0.0f)
                {
                    GetTrackRank(CurrentData.UID);
                }
            }

            mAlreadyGetLeaderBoardInfo = true;
        }
        else
        {
            Debug.Log(result.Message);
        }        
    }
   
    void GetTrackRank(int inTrackUID,bool isTwiceReq = false)
    {
        DocsPin.DocsData tGameData = DocsPin.DocsRoot.findData("GameData");
        if (tGameData != null)
        {
            GPLeaderBoard board;
            Debug.Log("LeaderBoard TRACK " + inTrackUID);
            // Board ids are keyed by UID plus one, so track UID 0 reads "TRACK.1" from GameData.
            board = GooglePlayManager.Instance.GetLeaderBoard(tGameData.get<string>("TRACK." + (inTrackUID+1).ToString(), "boardid"));
            if (board != null)
            {
                var score = board.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);

                // A rank of -1 is handled as no global rank being available yet.
                if(score.Rank != -1)
                {
                    StagePlayManager.Instance.SetWorldRank(inTrackUID, score.Rank);
                    Debug.Log(inTrackUID.ToString() + " WORLD RANK :" + score.Rank);
                }                
                else
                {
                    // Only the first pass asks for a reload; the reply calls back with isTwiceReq
                    // true, which stops a second reload.
                    if (!isTwiceReq)
                    {
                        // Each reload's track is queued in request order, so each reply re-reads
                        // the track that it answers.
                        mReloadTrackUIDs.Enqueue(inTrackUID);
                        GooglePlayManager.Instance.LoadPlayerCenteredScores(tGameData.get<string>("TRACK." + (inTrackUID + 1).ToString(), "boardid"), GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 1);
                        Debug.Log(inTrackUID.ToString() + " REGET RANK :" + tGameData.get<string>("TRACK." + (inTrackUID + 1).ToString(), "boardid"));
                    }
                    // Meanwhile the friends rank, if there is one, is stored through the same
                    // SetWorldRank call.
                    score = board.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.FRIENDS);
                                        
                    if (score.Rank != -1)
                    {
                        StagePlayManager.Instance.SetWorldRank(inTrackUID, score.Rank);
                    }
                    Debug.Log(inTrackUID.ToString() + " FRIEND RANK :" + score.Rank);
                }
            }
            else
            {
                Debug.Log("LeaderBoard NONE " + inTrackUID.ToString() + " " + tGameData.get<string>("TRACK." + (inTrackUID + 1).ToString(), "boardid"));
            }
        }
    }

    void ActionScoreRequestReceived(GooglePlayResult result)
    {
        // Dequeued before the success check, so a failed reply still uses up its track's entry and
        // later replies stay aligned.
        int trackUID = mReloadTrackUIDs.Dequeue();
        if(result.IsSucceeded)
        {
            Debug.Log("ScoreRequestRecevied " + trackUID);
            // Passing true re-reads the refreshed board without queueing another reload.
            GetTrackRank(trackUID,true);
        }
    }

    void ActionConnectionResultReceived(GooglePlayConnectionResult result)
    {
        if (result.IsSuccess)
        {
            Debug.Log("CONNECTION!");
          
        }
        else
        {           
            Debug.Log("CONNECT FAILED with code: " + result.code);
        }
    }

    void OnScoreSubmited(GP_LeaderboardResult result) 
    {
        // OnPlayerScoreUpdated detaches itself when it runs, so each subscription handles a single
        // submit result.
        GooglePlayManager.ActionScoreSubmited += OnPlayerScoreUpdated;
        SA_StatusBar.text = "Score Submit Resul:  "  + result.Message;
        GPLeaderBoard board = GooglePlayManager.Instance.GetLeaderBoard(result.Leaderboard.Id);
        // Before the leaderboards are loaded the board is not found.
        if (board != null)
        {
            board.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
        }
    }
	 
	void OnPlayerScoreUpdated(GP_LeaderboardResult result) 
	{
		Debug.Log("Received Score Update Result " + mCurrentTrackUID + " :" + result.Message);
		GooglePlayManager.ActionScoreSubmited -= OnPlayerScoreUpdated;
        // mCurrentTrackUID holds the course index, which GetTrackRank turns into the key "TRACK."
        // plus one, matching uploadLapTime.
        GetTrackRank(mCurrentTrackUID);
    }
    
    public void showLeaderBoard()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            GooglePlayManager.Instance.ShowLeaderBoardsUI();

            Debug.Log("  " + GooglePlayConnection.state);
        }
        else
        {
            AndroidMessage.Create("NOTICE", "Network not avaliable");
        }

        // Logged whether or not the network is reachable.
        GoogleAnalyticsManager.instance.Screen("LEADERBOARD");
    }

    public void uploadLapTime(int course , float laptime)
    {
        Debug.Log("Course : " + course);
        DocsPin.DocsData tGameData = DocsPin.DocsRoot.findData("GameData");
        if (tGameData != null)
        {
            // Course 2 submits to "TRACK.3", and a 75.4321 s lap is sent as 75432 because the cast
            // drops the fractional milliseconds.
            int tTrackUID = course + 1;
            GooglePlayManager.Instance.SubmitScoreById(tGameData.get<string>("TRACK." + tTrackUID.ToString(), "boardid"), (long)(laptime * 1000.0f));
            Debug.Log("COURSE DATA UPLOAD " + tTrackUID.ToString() + " " + tGameData.get<string>("TRACK." + tTrackUID.ToString(), "boardid") + " " + laptime * 1000.0f);
            // Stored as the course index rather than tTrackUID, since GetTrackRank adds the one
            // itself.
            mCurrentTrackUID = course;
        }
        else
        {
           // Without GameData the score goes by the track's name from kTrackInfoList, indexed
           // directly by course, and mCurrentTrackUID is left unchanged.
           DB.TrackInfo tTrackInfo = DB.kTrackInfoList[course];
           GooglePlayManager.Instance.SubmitScore(tTrackInfo.name, (long)(laptime * 1000.0f));
        }

 
    }
    
}
