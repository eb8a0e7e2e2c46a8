/*
 * Switches a cloud-save message box between three views: an upload view, a download view listing
 * save details, and a network-error view. Start caches the child objects by path, recentres the
 * upload and download views and hides all three. Each public method then turns on exactly one view
 * and sets which of its parts appear. Start must have run, meaning the panel has been active once,
 * before any public method is called; otherwise the cached fields are still null.
 */
using UnityEngine;

public class MessagePanel : MonoBehaviour
{
    GameObject mDownload;
    GameObject mUpload;
    GameObject mNetwork;

    GameObject mDownloadComplete;
    GameObject mUploadComplete;

    GameObject mDownloadOkay;
    GameObject mUploadOkay;

    UILabel mSaveTimeLabel;
    UILabel mCoinLabel;
    UILabel mOpenCourseLabel;
    UILabel mOpenCarLabel;

    UILabel mDownloadContentLabel;
    UILabel mUploadContentLabel;

	void Start ()
    {
        mDownload = transform.Find("Download").gameObject;
        mUpload = transform.Find("Upload").gameObject;
        mNetwork = transform.Find("Network").gameObject;

        mDownloadComplete = mDownload.transform.Find("Complete").gameObject;
        mUploadComplete = mUpload.transform.Find("Complete").gameObject;

        mDownloadOkay = mDownload.transform.Find("OkButton").gameObject;
        mUploadOkay = mUpload.transform.Find("OkButton").gameObject;

        mSaveTimeLabel = mDownload.transform.Find("SaveTime").GetComponent<UILabel>();
        mCoinLabel = mDownload.transform.Find("Coin").GetComponent<UILabel>();
        mOpenCourseLabel = mDownload.transform.Find("OpenCourse").GetComponent<UILabel>();
        mOpenCarLabel = mDownload.transform.Find("OpenCar").GetComponent<UILabel>();
        
        mDownloadContentLabel = mDownload.transform.Find("Content").GetComponent<UILabel>();
        mUploadContentLabel = mUpload.transform.Find("Content").GetComponent<UILabel>();

        mDownloadComplete.SetActive(false);
        mUploadComplete.SetActive(false);

        mDownloadOkay.SetActive(false);
        mUploadOkay.SetActive(false);

        // Both views are put at the panel's origin so whichever one is shown appears in the same
        // place.
        mDownload.transform.localPosition = Vector3.zero;
        mUpload.transform.localPosition = Vector3.zero;

        mDownload.SetActive(false);
        mUpload.SetActive(false);
        mNetwork.SetActive(false);
    }


    void Update ()
    {
	
	}

    /// <summary>
    /// Shows the in-progress upload state: the content text is visible, while the completion mark
    /// and OK button stay hidden until UploadToCloudSuccess.
    /// </summary>
    public void UploadToCloud()
    {
        mUpload.SetActive(true);
        mDownload.SetActive(false);
        mNetwork.SetActive(false);


        mUploadContentLabel.gameObject.SetActive(true);
        mUploadComplete.SetActive(false);
        mUploadOkay.SetActive(false);
    }

    public void UploadToCloudSuccess()
    {
        // The other two views are hidden, as in UploadToCloud.
        mUpload.SetActive(true);
        mDownload.SetActive(false);
        mNetwork.SetActive(false);
        // The in-progress text is swapped for the completion mark and the OK button.
        mUploadContentLabel.gameObject.SetActive(false);
        mUploadComplete.SetActive(true);
        mUploadOkay.SetActive(true);
    }

    /// <summary>
    /// Fills and shows the save details: save time, coins, opened course and opened car. The
    /// strings are displayed exactly as passed. The completion mark and OK button stay hidden until
    /// DownloadFromCloudSuccess.
    /// </summary>
    public void DownloadFromCloud(string _saveTime, string _coin, string _course, string _car)
    {
        mUpload.SetActive(false);
        mDownload.SetActive(true);
        mNetwork.SetActive(false);

        mDownloadContentLabel.gameObject.SetActive(true);
        mSaveTimeLabel.gameObject.SetActive(true);
        mCoinLabel.gameObject.SetActive(true);
        mOpenCourseLabel.gameObject.SetActive(true);
        mOpenCarLabel.gameObject.SetActive(true);
        mSaveTimeLabel.text = _saveTime;
        
        mCoinLabel.text = _coin;
        mOpenCourseLabel.text = _course;
        mOpenCarLabel.text = _car;

        mDownloadComplete.SetActive(false);
        mDownloadOkay.SetActive(false);
    }

    public void DownloadFromCloudSuccess()
    {
        mUpload.SetActive(false);
        mDownload.SetActive(true);
        mNetwork.SetActive(false);
        // All detail labels are hidden again, so only the completion mark and OK button remain.
        mDownloadContentLabel.gameObject.SetActive(false);
        mSaveTimeLabel.gameObject.SetActive(false);
        mCoinLabel.gameObject.SetActive(false);
        mOpenCourseLabel.gameObject.SetActive(false);
        mOpenCarLabel.gameObject.SetActive(false);
        mDownloadComplete.SetActive(true);
        mDownloadOkay.SetActive(true);
    }

    public void NetworkProblem()
    {
        mUpload.SetActive(false);
        mDownload.SetActive(false);
        mNetwork.SetActive(true);
    }

    /// <summary>
    /// Hides the whole panel, leaving each view's own active state as it was for the next time the
    /// panel is opened.
    /// </summary>
    public void ClosePanel()
    {
        gameObject.SetActive(false);
    }
}
