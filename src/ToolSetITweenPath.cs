/*
 * In the editor's gizmo pass, finds every child with a Collider, renames it to "p" plus its index,
 * stores its world position, draws a small sphere there and draws a green iTween path through the
 * children in that order. Setting mIsNeedStop keeps the arrays at their last built values.
 */
using UnityEngine;

public class ToolSetITweenPath : MonoBehaviour
{
    public Vector3[] mPathPos;
    public Transform[] mChildTrans;

    private iTweenPath selfItweenPath;

    public bool mIsNeedStop;
	void Start () {
	
	}

    private void OnDrawGizmos()
    {
        if (mIsNeedStop)
        {
            return;
        }
        Collider[] childPathCollider = GetComponentsInChildren<Collider>();
        Debug.LogWarning("child num : " + childPathCollider.Length);

        // The arrays are rebuilt on every redraw, so any edits made to them in the inspector are
        // replaced.
        mChildTrans = new Transform[childPathCollider.Length];
        mPathPos = new Vector3[childPathCollider.Length];

        for (int i = 0; i < childPathCollider.Length; i++)
        {
            mChildTrans[i] = childPathCollider[i].transform;
            mChildTrans[i].name = "p" + i;
            mPathPos[i] = childPathCollider[i].transform.position;
            Gizmos.DrawSphere(mPathPos[i], 0.01f);
        }
        iTween.DrawPath(mChildTrans, Color.green);
    }

}
