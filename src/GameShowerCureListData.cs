/*
 * Drives the grooming checklist UI: a progress slider and percent label that tween toward new
 * values, a badge for each finished tool step that pops in from a tiny scale, and a popup list
 * that scales open or shut behind a gray blocker. Start must run first, because it hides the list
 * and shrinks it to 0.01 so that the first opening grows from small. Opening sets isCheckListShow
 * at once. Closing clears it only after the shrink tween ends, through the SetCureLisetActive
 * callback, so IsCheckListShow stays true while the list is closing.
 */
using UnityEngine;

public class GameShowerCureListData : MonoBehaviour
{

    /// <summary>
    /// 美容进度条
    /// </summary>
    public UISlider targetProgressSlider;

    /// <summary>
    /// 进度文本
    /// </summary>
    public UILabel targetProgressLabel;

    /// <summary>
    /// 梳子完成提示
    /// </summary>
    public GameObject combFinishObj;
    /// <summary>
    /// 沐浴露完成提示对象
    /// </summary>
    public GameObject shampooFinishObj;
    /// <summary>
    /// 流水喷头完成提示对象
    /// </summary>
    public GameObject nozzleFinishObj;
    /// <summary>
    /// 毛巾完成提示对象
    /// </summary>
    public GameObject towelFinishObj;
    /// <summary>
    /// 吹风机完成提示对象
    /// </summary>
    public GameObject blowerFinishObj;
    /// <summary>
    /// 猪蹄刷完成提示对象
    /// </summary>
    public GameObject brushFinishObj;
    /// <summary>
    /// 玫瑰花瓣粉粉末对象
    /// </summary>
    public GameObject flourFinishObj;
    /// <summary>
    /// 玫瑰香水完成提示对象
    /// </summary>
    public GameObject perfumeFinishObj;

    /// <summary>
    /// 点击灰色屏蔽点击
    /// </summary>
    public GameObject grayBgObj;
    /// <summary>
    /// Parent of the checklist entries; this is the object that is scaled and toggled when the list
    /// opens or closes.
    /// </summary>
    public GameObject targetListParentObj;

    /// <summary>
    /// 避免移动鼠标造成的不断开合
    /// </summary>
    private bool isCheckListShow;
    // Use this for initialization
    void Start()
    {
        grayBgObj.SetActive(false);
        targetProgressSlider.value = 0f;
        targetProgressLabel.text = string.Format("{0}{1}", targetProgressSlider.value, "%");

        targetListParentObj.transform.localScale = Vector3.one * 0.01f;
        targetListParentObj.SetActive(false);
    }

    /// <summary>
    /// 设置进度条的值 增量设置
    /// </summary>
    /// <param name="pSliderValue"></param>
    public void SetCureProgressValue(float pSliderValue)
    {
        // Tweens from the slider's current value to pSliderValue as an absolute target over 0.3 s,
        // calling TweenSliderValue by name on each step. For example, from 0.2, passing 0.5 runs
        // 0.2 to 0.5.
        float startValue = targetProgressSlider.value;

        iTween.ValueTo(gameObject, iTween.Hash("from", startValue, "to", pSliderValue, "time", 0.3f, "onupdate", "TweenSliderValue"));
    }

    void TweenSliderValue(float pValue)
    {
        targetProgressSlider.value = pValue;
        // Truncates instead of rounding, so 0.376 shows 37%; the label reads 0 to 100 only when
        // values lie between 0 and 1.
        int tPercent = (int)(pValue * 100);
        targetProgressLabel.text = string.Format("{0:}{1}", tPercent, "%");
    }

    /// <summary>
    /// 激活某项工具的完成提示对象
    /// </summary>
    /// <param name="pType"></param>
    public void ActiveCureStepFinishedObj(ShowerToolType pType)
    {

        // Each case shows that step's badge and scales it up from 0.01 to its scene scale over 0.3
        // s. Only the brush badge uses easeOutQuad instead of the overshooting ease, and a type
        // with no case does nothing.
        switch (pType)
        {
            case ShowerToolType.Shower_MessionComb:
                combFinishObj.SetActive(true);
                iTween.ScaleFrom(combFinishObj, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
                break;

            case ShowerToolType.Shower_MessionShampoo:
                shampooFinishObj.SetActive(true);
                iTween.ScaleFrom(shampooFinishObj, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
                break;
            case ShowerToolType.Shower_MessionNozzle:
                nozzleFinishObj.SetActive(true);
                iTween.ScaleFrom(nozzleFinishObj, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
                break;
            case ShowerToolType.Shower_MessionTowel:
                towelFinishObj.SetActive(true);
                iTween.ScaleFrom(towelFinishObj, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
                break;
            case ShowerToolType.Shower_MessionBlower:
                blowerFinishObj.SetActive(true);
                iTween.ScaleFrom(blowerFinishObj, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
                break;
            case ShowerToolType.Shower_MessionBrush:
                brushFinishObj.SetActive(true);
                iTween.ScaleFrom(brushFinishObj, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad));
                break;
            case ShowerToolType.Shower_MessionFlour:
                flourFinishObj.SetActive(true);
                iTween.ScaleFrom(flourFinishObj, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
                break;
            case ShowerToolType.Shower_MessionPerfume:
                perfumeFinishObj.SetActive(true);
                iTween.ScaleFrom(perfumeFinishObj, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
                break;

        }
    }

    /// <summary>
    /// 显示美容工单 隐藏摄像机移动标记
    /// </summary>
    /// <param name="pIsShow"></param>
    public void ShowOrHideCureList(bool pIsShow)
    {
        // The gray background is toggled first, so clicks are blocked for the whole opening
        // animation and released as soon as closing starts.
        grayBgObj.SetActive(pIsShow);
        if (pIsShow)
        {
            isCheckListShow = true;
            targetListParentObj.SetActive(true);
            // Grows the list to full size over 0.5 s with an overshoot, starting from the 0.01
            // scale left by Start or by a previous close.
            iTween.ScaleTo(targetListParentObj, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        }
        else
        {
            // oncompletetarget sends the callback to this object, so SetCureLisetActive runs here
            // after the 0.5 s shrink.
            iTween.ScaleTo(targetListParentObj, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.5f, "easetype", iTween.EaseType.easeInBack,"oncomplete", "SetCureLisetActive","oncompletetarget", gameObject));
        }
    }

    void SetCureLisetActive()
    {
        targetListParentObj.SetActive(false);
        isCheckListShow = false;
    }

    public bool IsCheckListShow
    {
        get {
            return isCheckListShow;
        }
    }
}
