using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 用户数据类。
/// </summary>
public class GameGlobelUserData
{
    //用户拥有道具。
    private static  Dictionary<string,int> mStartToolList;
    //用户装备道具。
    private static  Dictionary<string,int> mEquipToolList;

    /// <summary>
    /// Sets the user data int.
    /// </summary>
    /// <param name='pNeedSetValueName'>
    /// p need set value name.(要设置的参数名称)
    /// </param>
    /// <param name='pValue'>
    /// P value.(设置的值)
    /// </param>
    public void SetUserData(string pNeedSetValueName,int pValue)
    {
        switch (pNeedSetValueName)
        {
            case "mGoldValue":
            mGoldValue=pValue;
            PlayerPrefs.SetInt(pNeedSetValueName,pValue);
            break;

            case "mCarrotValue":
            mCarrotNumValue=pValue;
            PlayerPrefs.SetInt(pNeedSetValueName,pValue);
            break;

            case "mStrawberryValue":
            mStrawberryNumValue=pValue;
            PlayerPrefs.SetInt(pNeedSetValueName,pValue);
            break;

            case "mIceCreamValue":
            mIceCreamNumValue=pValue;
            PlayerPrefs.SetInt(pNeedSetValueName,pValue);
            break;
        }
    }
	
    /// <summary>
    /// Sets the user data float.
    /// </summary>
    /// <param name='pValue'>
    /// P value.
    /// </param>
    public void SetStatusValue(float pValue=float.NaN)
    {
        if(float.IsNaN(pValue))
        {
            PlayerPrefs.SetFloat("mStatusValue",this.mStatusValue);
        }
        else
        {
            mStatusValue=pValue;
            PlayerPrefs.SetFloat("mStatusValue",pValue);
        }
    }
	
    /// <summary>
    /// Inits the user data.
    /// </summary>
    public void InitUserData()
    {
        if(PlayerPrefs.HasKey("mStatusValue"))
        {
            mStatusValue=PlayerPrefs.GetFloat("mStatusValue");
        }
        else
        {
            mStatusValue=10;
            this.SetStatusValue();
        }
		
        if(PlayerPrefs.HasKey("mGoldValue"))
        {
            mGoldValue=PlayerPrefs.GetInt("mGoldValue");
        }
        else
        {
            mGoldValue=100;
            this.SetUserData("mGoldValue",100);
        }
		
        if(PlayerPrefs.HasKey("mCarrotValue"))
        {
            mCarrotNumValue=PlayerPrefs.GetInt("mCarrotValue");
        }
        else
        {
            mCarrotNumValue=3;
            this.SetUserData("mCarrotValue",3);
        }
		
        if(PlayerPrefs.HasKey("mStrawberryValue"))
        {
            mStrawberryNumValue=PlayerPrefs.GetInt("mStrawberryValue");
        }
        else
        {
            mStrawberryNumValue=1;
            this.SetUserData("mStrawberryValue",1);
        }
		
        if(PlayerPrefs.HasKey("mIceCreamValue"))
        {
            mIceCreamNumValue=PlayerPrefs.GetInt("mIceCreamValue");
        }
        else
        {
            mIceCreamNumValue=1;
            this.SetUserData("mIceCreamValue",1);
        }

        this.StatusReduceValue=0.4f;
        this.StopStatusReduce=true;
        this.StatusReduceDuration=1;
    }
	
    /// <summary>
    /// Gets the user data value.
    /// </summary>
    /// <param name='pNeedGetValueName'>
    /// P need get value name.
    /// </param>
    public void GetUserDataValue(string pNeedGetValueName)
    {
        switch(pNeedGetValueName)
        {
            case "mGoldValue":
            mGoodsNum=mGoldValue;
            break;

            case "mCarrotValue":
            mGoodsNum=mCarrotNumValue;
            break;

            case "mStrawberryValue":
            mGoodsNum=mStrawberryNumValue;
            break;

            case "mIceCreamValue":
            mGoodsNum=mIceCreamNumValue;
            break;

            default:
            mGoodsNum=0;
            break;
        }
    }

    /// <summary>
    /// Gets or sets the m status value.
    /// </summary>
    /// <value>
    /// The m status value.
    /// </value>
    public float mStatusValue
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the m gold value.
    /// </summary>
    /// <value>
    /// The m gold value.
    /// </value>
    public int mGoldValue
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the m carrot number value.
    /// </summary>
    /// <value>
    /// The m carrot number value.
    /// </value>
    public int mCarrotNumValue
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the m strawberry number value.
    /// </summary>
    /// <value>
    /// The m strawberry number value.
    /// </value>
    public int mStrawberryNumValue
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the m ice cream number value.
    /// </summary>
    /// <value>
    /// The m ice cream number value.
    /// </value>
    public int mIceCreamNumValue
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the m goods number.
    /// </summary>
    /// <value>
    /// The m goods number.
    /// </value>
    public int mGoodsNum
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the status reduce value.
    /// </summary>
    /// <value>
    /// The status reduce value.
    /// </value>
    public float StatusReduceValue
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="GameGlobelUserData"/> stop status reduce.
    /// </summary>
    /// <value>
    /// <c>true</c> if stop status reduce; otherwise, <c>false</c>.
    /// </value>
    public bool StopStatusReduce
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the duration of the status reduce.
    /// </summary>
    /// <value>
    /// The duration of the status reduce.
    /// </value>
    public float StatusReduceDuration
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the name of the flight scene model.
    /// </summary>
    /// <value>
    /// The name of the flight scene model.
    /// </value>
    public string FlySceneModelName
    {
        get;
        set;
    }
}
