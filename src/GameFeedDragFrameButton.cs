/*
 * A feed category button: a drag button that also shows how many uses of its item are left. When
 * none are left, the item allows getting it free and a rewarded video is ready, it shows the "get
 * free" badge in place of the count.
 */
using UnityEngine;

public class GameFeedDragFrameButton : GameUIDragButton
{
    public UILabel countLabel;
    public GameObject getFreeObject;

    private bool mShowRemainingCount = false;
    private bool mAllowGetFree = false;
    private int mRemainingCount = 0;
    private bool mIsGetFreeShowing = false;

    public bool ShowRemainingCount
    {
        set
        {
            mShowRemainingCount = value;
            UpdateCountView();
        }
    }

    public bool AllowGetFree
    {
        get { return mAllowGetFree; }
        set
        {
            mAllowGetFree = value;
            UpdateCountView();
        }
    }

    public int RemainingCount
    {
        set
        {
            mRemainingCount = value;
            UpdateCountView();
        }
    }

    public bool IsGetFreeShowing
    {
        get { return mIsGetFreeShowing; }
    }

    private void UpdateCountView()
    {
        mIsGetFreeShowing = mAllowGetFree && mRemainingCount == 0 && TallenorAdRewardController.SharedController.IsAdReady();

        if (getFreeObject != null)
        {
            getFreeObject.SetActive(mIsGetFreeShowing);
        }

        if (countLabel != null)
        {
            countLabel.gameObject.SetActive(mShowRemainingCount && !mIsGetFreeShowing);
            // Like the gift count: above 99 (or unlimited) it reads "99+".
            countLabel.text = mRemainingCount > 99 ? "99+" : mRemainingCount.ToString();
        }
    }
}
