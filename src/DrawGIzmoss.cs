/*
 * Each gizmo pass draws a green line from this object to its assigned next target.
 */
using UnityEngine;

/// <summary>
/// 画线工具
/// </summary>
public class DrawGIzmoss : MonoBehaviour {

    public Transform mNextTrans;    //下一个目标
    /// <summary>
    /// Unity calls this on every scene redraw, selected or not.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;     //以颜色green绘图
        ////判断下一个目标是否为空
        if (mNextTrans != null)
        {
            Gizmos.DrawLine(transform.position, mNextTrans.position);   //画线方法，画本身位置到目标位置
        }
    }
}
