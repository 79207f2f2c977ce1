/*
 * Two plain records, each filled by its constructor and read through public fields: one links a
 * scene id to a manager name and an additive flag, the other links a transition name to three
 * animation clip names.
 */
using UnityEngine;

/// <summary>
/// Game scene data.　游戏场景数据表,包括场景ID,场景对应的场景管理器名称,是否叠加加载。
/// </summary>
class GameSceneData
{
    /// <summary>
    /// Omitting pIsAdditive leaves the entry non-additive.
    /// </summary>
    public GameSceneData(GameSceneId pSceneId,string pManagerName,bool pIsAdditive = false)
    {
        this.sceneId=pSceneId;
        this.managerNameInResources=pManagerName;
        this.isAdditive=pIsAdditive;
    }

    public GameSceneId sceneId;
    public string managerNameInResources;
    public bool isAdditive;
}

/// <summary>
/// 场景转场动画数据表,包括转场动画名称与动画片段名称。
/// </summary>
class GameTransitionData
{
    public GameTransitionData(string pName,string pInAnim,string pIdleAnim,string pOutAnim)
    {
        this.nameInResources=pName;
        this.inAnimationName=pInAnim;
        this.idleAnimationName=pIdleAnim;
        this.outAnimationName=pOutAnim;
    }

    public string nameInResources;
    public string inAnimationName;
    public string idleAnimationName;
    public string outAnimationName;
}
