/*
 * Holds a map building's type, scene id, camera target and locked or unlocked colours, plus an
 * optional Animation whose default clip it plays or re-speeds. Every method returns at once when
 * targetAnimation is unset. Recolouring tints each MeshRenderer and SkinnedMeshRenderer under that
 * Animation's object.
 */
using UnityEngine;

/************************************************************
 * 地图中的建筑物
 * 
 * 文件说明：地图中的建筑脚本
 ***********************************************************/

public class GameMainMapBuildingData : MonoBehaviour
{
	//++定义物体类型
	public GameBuildingType bulidType;
	//++记录自己的动画
	public Animation targetAnimation;
	
	//++开启锁定背景使用
	public GameSceneId targetSceneId;
	//++定义相机位置
	public Vector3 cameraTargetPos;
	
	public Color sceneLockedColor;
	public Color sceneUnLockedColor;
	
	
	/// <summary>
	/// 设置大门动画播放速度
	/// </summary>
	public void SetAnimationSpeed(float pTargetSpeed)
	{
		if(!targetAnimation)
		{
			return;
		}
		
		// Speed is set on the state of the default clip, looked up by the clip's name.
		if(targetAnimation.clip == null)
		{
			return;
		}
		
		//--获取名称
		string hClipName = targetAnimation.clip.name;
		//++设置速度
		targetAnimation[hClipName].speed = pTargetSpeed;
	}
	
	/// <summary>
	/// 播放物体自身的动画
	/// </summary>
	public void PlayTargetAnimation()
	{
		//++判断是否包含animation物体
		if(!targetAnimation)
		{
			return ;
		}
		
		//++判断是否有动画可播放
		if(targetAnimation.clip == null)
		{
			return ;
		}
		
		//++如果动画正在播放中,不处理
		if(targetAnimation.isPlaying)
		{
			// A clip that is already playing is not restarted.
			return ;
		}
			
		//--播放动画
		targetAnimation.Play();
		
		return ;
	}
	
	/// <summary>
	/// 设置大门的颜色
	/// </summary>
	public void ChangeSceneBuildingColor(bool pIsLock)
	{
		//-- 判断目标gameobj 物体是否有对应的animtion组
		if(!targetAnimation)
		{
			return;
		}
	
		//--定义颜色
		Color hSelf = (pIsLock) ? sceneLockedColor : sceneUnLockedColor;
		//++变化颜色
		MeshRenderer[] hMeshRenderer = targetAnimation.GetComponentsInChildren<MeshRenderer>();
		if(hMeshRenderer.Length > 0)
		{
			for(int i = 0 ; i < hMeshRenderer.Length ; i ++)
			{
				// Reading material gives each renderer its own material instance, so only this
				// building's meshes change colour.
				hMeshRenderer[i].material.color = hSelf;
			}
		}
		
		SkinnedMeshRenderer[] hSkinnedMeshRenderer = targetAnimation.GetComponentsInChildren<SkinnedMeshRenderer>();
		if(hSkinnedMeshRenderer.Length > 0)
		{
			for(int i = 0 ; i < hSkinnedMeshRenderer.Length ; i ++)
			{
				hSkinnedMeshRenderer[i].material.color = hSelf;
			}
		}
	}
}
