using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The pony's power and feeling, each 0 to 100. One instance lives across the scenes: SharedController
/// creates it on first use. While a feed scene allows it, power goes down by one point every few
/// seconds, so a full pony stays full (and glowing) for a while.
/// </summary>
public class GameStrengthController : MonoBehaviour
{
    public const float MaxStrengthValue = 100f;
    public const float AutoReducePowerInterval = 5f;

    private static GameStrengthController mSharedController = null;

    private float mPowerValue = 50f;
    private float mFeelingValue = 0f;
    private bool mAllowAutoReducePower = false;
    private float mAutoReducePassedTime = 0f;
    private bool mInteractSleepFirstTime = true;

    public List<EventDelegate> onPowerChanged = new List<EventDelegate>();
    public List<EventDelegate> onFeelingChanged = new List<EventDelegate>();

    public static GameStrengthController SharedController
    {
        get
        {
            if (mSharedController == null)
            {
                GameObject tGameObject = new GameObject("Strength Controller");
                DontDestroyOnLoad(tGameObject);
                mSharedController = tGameObject.AddComponent<GameStrengthController>();
            }
            return mSharedController;
        }
    }

    public float CurrentPowerValue
    {
        get { return mPowerValue; }
    }

    public float CurrentPowerPercent
    {
        get { return mPowerValue / MaxStrengthValue; }
    }

    public float CurrentFeelingValue
    {
        get { return mFeelingValue; }
    }

    public float CurrentFeelingPercent
    {
        get { return mFeelingValue / MaxStrengthValue; }
    }

    public bool IsCharacterPowerFull
    {
        get { return mPowerValue >= MaxStrengthValue; }
    }

    public bool IsCharacterFeelingFull
    {
        get { return mFeelingValue >= MaxStrengthValue; }
    }

    public bool AllowAutoReducePower
    {
        set
        {
            mAllowAutoReducePower = value;
            mAutoReducePassedTime = 0f;
        }
    }

    public bool InteractSleepFirstTime
    {
        set { mInteractSleepFirstTime = value; }
    }

    // sleeping only adds power while the pony is not yet full
    public bool SleepShouldAddPower
    {
        get { return !IsCharacterPowerFull; }
    }

    public void AddStrengthValue(float pPowerValue, float pFeelingValue)
    {
        float tPowerValue = Mathf.Clamp(mPowerValue + pPowerValue, 0f, MaxStrengthValue);
        float tFeelingValue = Mathf.Clamp(mFeelingValue + pFeelingValue, 0f, MaxStrengthValue);
        bool tPowerChanged = (tPowerValue != mPowerValue);
        bool tFeelingChanged = (tFeelingValue != mFeelingValue);
        mPowerValue = tPowerValue;
        mFeelingValue = tFeelingValue;
        if (tPowerChanged)
        {
            EventDelegate.Execute(onPowerChanged);
        }
        if (tFeelingChanged)
        {
            EventDelegate.Execute(onFeelingChanged);
        }
    }

    // At home (the food set) low power asks for sleep and full power for the race; otherwise, and
    // always in the park, a random item of the scene's feeding set.
    public GameFeedCategory GetFeedPromptCategory(GameFeedMainCategory pMainCategory)
    {
        if ((pMainCategory == GameFeedMainCategory.Fish) && (mPowerValue < 20f))
        {
            return GameFeedCategory.Sleep;
        }
        if ((pMainCategory == GameFeedMainCategory.Fish) && IsCharacterPowerFull)
        {
            return GameFeedCategory.WantToRace;
        }
        List<GameFeedCategory> tFoodCategorys = new List<GameFeedCategory>();
        foreach (GameFeedCategory tCategory in GameData.SharedData.FeedStepOrderCategorys(pMainCategory))
        {
            if ((tCategory != GameFeedCategory.Gift) && (tCategory != GameFeedCategory.Sleep) && (tCategory < GameFeedCategory.WantToRace))
            {
                tFoodCategorys.Add(tCategory);
            }
        }
        return GenerateRandomCategory(tFoodCategorys);
    }

    public GameFeedCategory GenerateRandomCategory(List<GameFeedCategory> pCategorys)
    {
        if (pCategorys == null || pCategorys.Count == 0)
        {
            return GameFeedCategory.Non;
        }
        return pCategorys[Random.Range(0, pCategorys.Count)];
    }

    private void Update()
    {
        if (!mAllowAutoReducePower)
        {
            return;
        }
        mAutoReducePassedTime += Time.deltaTime;
        if (mAutoReducePassedTime >= AutoReducePowerInterval)
        {
            mAutoReducePassedTime = 0f;
            AddStrengthValue(-1f, 0f);
        }
    }
}
