/*
 * Slides a menu to a preset local position when this NGUI button is clicked, or to any position
 * passed to MoveToolMenu. Both moves take 0.8 seconds with an overshooting ease.
 */
using UnityEngine;

public class GameScrollViewArrawController : MonoBehaviour
{

    public Vector3 targetPos;
    public Transform targetMoveTrans;

    // Use this for initialization
    void Start()
    {
        // Assigning onClick replaces any handler already on this object instead of adding another
        // one.
        UIEventListener.Get(gameObject).onClick = OnItemClicked;
    }

    /// <summary>
    /// 左右按钮点击回调函数
    /// </summary>
    /// <param name="pObj"></param>
    void OnItemClicked(GameObject pObj)
    {

        iTween.MoveTo(targetMoveTrans.gameObject, iTween.Hash("position", targetPos, "time", 0.8f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
    }

    public void MoveToolMenu(Vector3 pTargetPos)
    {
        iTween.MoveTo(targetMoveTrans.gameObject, iTween.Hash("position", pTargetPos, "time", 0.8f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
    }

}
