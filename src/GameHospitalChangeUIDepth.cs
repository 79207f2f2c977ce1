/*
 * Raises a set of NGUI widgets to preset depths while a tool is dragged and restores them
 * afterwards. The depth arrays are read at the same index as the widget array.
 */
using UnityEngine;

public class GameHospitalChangeUIDepth : MonoBehaviour 
{
	public UIWidget[] targetUIWidgets;		// 需要改变层级的 UIWidgets
	public int[] targetUIDepths;			// 改变后的层级数据
	public int[] resumeUIDepths;			// 恢复后的层级数据

	void Start()
	{
		// 默认初始化数据
		if (targetUIWidgets.Length == 0)
		{
			targetUIWidgets = new UIWidget[1];
			targetUIWidgets[0] = transform.GetComponent<UIWidget>();
			
			targetUIDepths = new int[1];
			targetUIDepths[0] = targetUIWidgets[0].depth + 10;
			
			resumeUIDepths = new int[1];
			resumeUIDepths[0] = targetUIWidgets[0].depth;
		}
	}
	
	public void ChangeUIDepth(bool pIsChangeOrResume)
	{
		int pCount = targetUIWidgets.Length;
		
		if (pIsChangeOrResume)
		{
			// true 改变层级
			for (int i=0; i<pCount; i++)
			{
				targetUIWidgets[i].depth = targetUIDepths[i];
			}
		}
		else 
		{
			// resume 恢复层级
			for (int i=0; i<pCount; i++)
			{
				targetUIWidgets[i].depth = resumeUIDepths[i];
			}
		}
	}
	
}
