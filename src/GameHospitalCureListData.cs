/*
 * Shows overall cure progress as a slider with a percent label, and a pop-up checklist in which a
 * finished-marker object appears for each completed mission. Progress changes are tweened through
 * TweenSliderValue. The list grows in with ShowOrHideCureList(true), and after shrinking out,
 * SetCureLisetActive deactivates it and clears the shown flag.
 */
using UnityEngine;

public class GameHospitalCureListData : MonoBehaviour 
{
	public UISlider targetProgressSlider;
	public UILabel targetProgressLabel;
	
	public GameObject clipFinishObj;
	public GameObject injectionFinishObj;
	public GameObject washFinishObj;
	public GameObject xRayFinishObj;
	public GameObject medicineFinishObj;
	public GameObject woundplastFinishObj;
	public GameObject thermometerFinishObj;
	public GameObject sprayFinishObj;
	public GameObject echometerFinishObj;
	
	/// <summary>
	/// True from the moment the list starts showing until its hide tween has finished, so it stays
	/// true during the shrink.
	/// </summary>
	public bool IsCheckListShow 
	{
		get 
		{
			return isCheckListShow;
		}
	}
	
	// 功能按钮使用 用于记载开场list按钮 显示 or 缩放状态。默认为false
	public GameObject grayBgObj;
	public GameObject targetListParentObj;
	private bool isCheckListShow;
	
	void Start()
	{
		grayBgObj.SetActive(false);
		targetProgressSlider.value = 0f;
		// The label starts as "0%".
		targetProgressLabel.text = string.Format("{0}{1}", targetProgressSlider.value, "%"); 
		
		// The list starts shrunk to 0.01 and inactive, so the first show grows it from near zero.
		targetListParentObj.transform.localScale = Vector3.one * 0.01f;
		targetListParentObj.SetActive(false);
		
	}
	
	/// <summary>
	/// Tweens from the slider's current value to the new one over 0.3 s. Each step goes through
	/// TweenSliderValue by name.
	/// </summary>
	public void SetCureProgressValue(float pSliderValue)
	{
		float pValue = targetProgressSlider.value;
		
		iTween.ValueTo(gameObject, iTween.Hash("from", pValue, "to", pSliderValue, "time", 0.3f, "onupdate", "TweenSliderValue"));
	}
	
	private void TweenSliderValue( float pValue )
	{
		targetProgressSlider.value = pValue;
		// The percent is truncated, not rounded. For example, 0.456 shows as "45%".
		int showValue = (int)(pValue * 100);
		targetProgressLabel.text = string.Format("{0:}{1}", showValue, "%");
	}
	
	/// <summary>
	/// Activates the matching finished marker and scales it up from 0.01 over 0.3 s. Mission types
	/// without a case change nothing.
	/// </summary>
	public void ActiveCureStepFinishedObj(GameHospitalMessionType pType)
	{
		switch (pType)
		{
			case GameHospitalMessionType.ClipMession:
				clipFinishObj.SetActive(true);
				iTween.ScaleFrom(clipFinishObj, iTween.Hash("scale", Vector3.one * 0.01f, 
				                                             "time", 0.3f,
				                                             "easetype", iTween.EaseType.easeOutBack));
				break;
				
			case GameHospitalMessionType.InjectionMession:
				injectionFinishObj.SetActive(true);
				iTween.ScaleFrom(injectionFinishObj, iTween.Hash("scale", Vector3.one * 0.01f, 
				                                             "time", 0.3f,
				                                             "easetype", iTween.EaseType.easeOutBack));				
				break;
				
			case GameHospitalMessionType.WashMession:
				washFinishObj.SetActive(true);
				iTween.ScaleFrom(washFinishObj, iTween.Hash("scale", Vector3.one * 0.01f, 
				                                             "time", 0.3f,
				                                             "easetype", iTween.EaseType.easeOutBack));				

				break;
				
			case GameHospitalMessionType.XRayMession:
				xRayFinishObj.SetActive(true);
				iTween.ScaleFrom(xRayFinishObj, iTween.Hash("scale", Vector3.one * 0.01f, 
				                                             "time", 0.3f,
				                                             "easetype", iTween.EaseType.easeOutBack));				

				break;
				
			case GameHospitalMessionType.MedicineMession:
				medicineFinishObj.SetActive(true);
				iTween.ScaleFrom(medicineFinishObj, iTween.Hash("scale", Vector3.one * 0.01f, 
				                                             "time", 0.3f,
				                                             "easetype", iTween.EaseType.easeOutBack));				

				break;
				
			case GameHospitalMessionType.WoundplastMession:
				woundplastFinishObj.SetActive(true);
				// Only the woundplast marker uses easeOutQuad; the others use easeOutBack.
				iTween.ScaleFrom(woundplastFinishObj, iTween.Hash("scale", Vector3.one * 0.01f, 
				                                             "time", 0.3f,
				                                             "easetype", iTween.EaseType.easeOutQuad));				

				break;
				
			case GameHospitalMessionType.ThermometerMession:
				thermometerFinishObj.SetActive(true);
				iTween.ScaleFrom(thermometerFinishObj, iTween.Hash("scale", Vector3.one * 0.01f, 
				                                             "time", 0.3f,
				                                             "easetype", iTween.EaseType.easeOutBack));				

				break;
				
			case GameHospitalMessionType.SprayMession:
				sprayFinishObj.SetActive(true);
				iTween.ScaleFrom(sprayFinishObj, iTween.Hash("scale", Vector3.one * 0.01f, 
				                                             "time", 0.3f,
				                                             "easetype", iTween.EaseType.easeOutBack));				

				break;
				
			case GameHospitalMessionType.EchormeterMession:
				echometerFinishObj.SetActive(true);
				iTween.ScaleFrom(echometerFinishObj, iTween.Hash("scale", Vector3.one * 0.01f, 
				                                             "time", 0.3f,
				                                             "easetype", iTween.EaseType.easeOutBack));				

				break;
		}
	}
	
	public void ShowOrHideCureList(bool pIsShow)
	{
		// The gray background switches at once in both directions, while the list itself animates.
		grayBgObj.SetActive(pIsShow);
		
		if (pIsShow)
		{
			isCheckListShow = true;
			targetListParentObj.SetActive(true);
			
			iTween.ScaleTo(targetListParentObj, iTween.Hash("scale", Vector3.one, 
			                                       			 "time", 0.5f,
			                                        		"easetype", iTween.EaseType.easeOutBack));
		}
		else 
		{
			// Hiding shrinks the list over 0.5 s. Deactivation and clearing the flag wait for the
			// oncomplete callback on this object.
			iTween.ScaleTo(targetListParentObj, iTween.Hash("scale", Vector3.one * 0.01f, 
			                                       			 "time", 0.5f,
			                                        		 "easetype", iTween.EaseType.easeInBack,
			                                        		 "oncomplete", "SetCureLisetActive",
			                                        		 "oncompletetarget", gameObject));
		}
	}
	
	/// <summary>
	/// iTween invokes this by name when the hide tween completes.
	/// </summary>
	private void SetCureLisetActive()
	{
		targetListParentObj.SetActive(false);
		isCheckListShow = false;
	}
	
	
}
