using UnityEngine;
using System.Text;
using TapjoyUnity;

public class GoogleAnalyticsManager : MonoBehaviour
{
    public static GoogleAnalyticsManager instance;
    
    private string mCurrentRacingTrack;
    string mCurrentRacingCar;
    void Awake()
    {
        instance = this;
    }
    void Start ()
    {		
        // Tapjoy
        if(Tapjoy.IsConnected == false)
        {
            Tapjoy.Connect();
        }
    }

    #region Tapjoy
    void OnEnable()
    {
        Tapjoy.OnConnectSuccess += HandleConnectSuccess;    //tapjoy event attach
        Tapjoy.OnConnectFailure += HandleConnectFailure;    //tapjoy event attach

        TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
        TJPlacement.OnContentReady += HandlePlacementContentReady;
        TJPlacement.OnContentShow += HandlePlacementContentShow;
        TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;    
        
        TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
        TJPlacement.OnRewardRequest += HandleOnRewardRequest;
    }

    void OnDisable()
    {
        TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
        TJPlacement.OnContentReady -= HandlePlacementContentReady;
        TJPlacement.OnContentShow -= HandlePlacementContentShow;
        TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
        
        TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
        TJPlacement.OnRewardRequest -= HandleOnRewardRequest;

        Tapjoy.OnConnectSuccess -= HandleConnectSuccess;	// Tapjoy unattach, if don't you used before, it will be duplicated
        Tapjoy.OnConnectFailure -= HandleConnectFailure;	// Tapjoy unattch
    }

    #endregion

    private void OnDestroy()
    {
       
    }

    #region Tapjoy
    public void HandleConnectSuccess()
    {
        Debug.Log("Tapjoy Connect Success");

        TJPlacement.CreatePlacement("StageFailed");
    }

    public void HandleConnectFailure()
    {
        Debug.Log("Tapjoy Connect Failure");
    }
    #endregion

    public void Select(string type, int index)
    {
        Tapjoy.TrackEvent(@"SELECT", type, index.ToString());
    }

    public void Buying(string type)
    {
        // iap buy initate
    }

    public void BuyFailed(string type)
    {
        // iap buy falied
    }

    public void IAPSuccess(string transactionIdentifier, string productIdentifier)
    {
        
    }

    public void BuyCar(int carIndex, int amount)
    {
    }

    public void GetCoinAD(int value)
    {
        
    }

    public void GetCoinPlay(int value)
    {
        
    }

    public void Race(int track, string status, int selectedcar)
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("TRACK_{0:00}", track);
        mCurrentRacingTrack = sb.ToString();

        mCurrentRacingCar = selectedcar.ToString();
    }

    public void Replay(int track)
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("TRACK_{0:00}", track);
        mCurrentRacingTrack = sb.ToString();
    }

    public void RaceEnd(string status, int track)
    {
        mCurrentRacingCar = string.Empty;
        mCurrentRacingTrack = string.Empty;
    }

    public void Screen(string position)
    {
        
    }

    public void SetUserID(string id)
    {
       
    }

    // Called when the request to find content has succeeded
    public void HandlePlacementRequestSuccess(TJPlacement placement)
    {
        if (placement.IsContentAvailable())
        {
            Debug.Log("C#: Content available for " + placement.GetName());
        }
        else
        {
            Debug.Log("C#: No content available for " + placement.GetName());
        }
    }

    // Called when the request to find content has failed
    public void HandlePlacementRequestFailure(TJPlacement placement, string error)
    {
        Debug.Log("C#: HandlePlacementRequestFailure");

        Debug.Log("C#: Request for " + placement.GetName() + " has failed because: " + error);
    }

    // Called when the content for a placement is ready to be shown
    public void HandlePlacementContentReady(TJPlacement placement)
    {
        Debug.Log("C#: HandlePlacementContentReady");

        if (placement.IsContentAvailable())
        {
        }
        else
        {
            Debug.Log("C#: no content");
        }
    }

    // Called when the content for a placement is being shown
    public void HandlePlacementContentShow(TJPlacement placement)
    {
        Debug.Log("C#: HandlePlacementContentShow");
    }

    // Called when the content for a placement has dismissed
    public void HandlePlacementContentDismiss(TJPlacement placement)
    {
        Debug.Log("C#: HandlePlacementContentDismiss");
    }

    // Called when a placement requests a purchase
    private void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
    {
        Debug.Log("C#: HandleOnPurchaseRequest");

        request.Completed();
    }

    // Called when the custom reward for a normal or OfferWall placement has been received from the server
    private void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity)
    {
        Debug.Log("C#: HandleOnRewardRequest");
        request.Completed();
    }
}
