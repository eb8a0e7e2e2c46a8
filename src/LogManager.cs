/*
 * Shows a rolling on-screen log in a UILabel on the same object, keeping at most the label's
 * maxLineCount messages and dropping the oldest once full.
 */
using UnityEngine;

public class LogManager : MonoBehaviour
{
    UILabel label;

    string[] writeList;
    public static LogManager instance = null;
    void Awake()
    {
        // A second instance logs an error and leaves the first one as the singleton.
        if (null != instance)
        {
            Debug.LogError(this.name + " Duplication Instance Return ");
            return;
        }
        instance = this;
    }

    // Use this for initialization

    public void Start()
    {
        label = GetComponent<UILabel>();
        if (null != label)
        {
            // Without a UILabel writeList stays null and Write does nothing.
            writeList = new string[label.maxLineCount];
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Write(string _content)
    {
        if (writeList == null)
            return;

        if (writeList.Length == 0)
            return;

        label.text = string.Empty;
        bool _isFull = true;
        for (int i = 0; i < label.maxLineCount; i++)
        {
            if (string.IsNullOrEmpty(writeList[i]))
            {
                writeList[i] = _content;
                _isFull = false;
                break;
            }
        }

        // When every slot is filled, lines shift up one and the new one goes last: three slots
        // holding a, b, c become b, c, d after writing d.
        if (_isFull)
        {
            for (int i = 0; i < label.maxLineCount; i++)
            {
                if (i + 1 == label.maxLineCount)
                {
                    writeList[i] = _content;
                    continue;
                }

                writeList[i] = writeList[i + 1];
            }
        }

        // Empty slots are skipped, and a newline follows each line except the one in the last
        // slot.
        for (int i = 0; i < label.maxLineCount; i++)
        {
            if (string.IsNullOrEmpty(writeList[i]))
                continue;

            label.text += writeList[i];
            if (i + 1 == label.maxLineCount)
                break;

            label.text += "\n";
        }
    }
}
