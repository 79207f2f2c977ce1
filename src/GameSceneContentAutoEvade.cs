/*
 * Moves a root transform by an offset in viewport units, measured from where that transform was on
 * screen when it was assigned. Assigning EvadedRootTrans, which Start does and which defaults to
 * this transform, records the root's world position, the camera that renders its layer, and its
 * viewport point. Update then reapplies the offset only when evadedOffset differs from the last
 * offset it applied. An axis whose evaded flag is off keeps the transform's current coordinate.
 */
using UnityEngine;

using TallenorCommon.GlobalCommon;

[AddComponentMenu("Game/Common/Scene Content Auto-Evade")]
public class GameSceneContentAutoEvade : MonoBehaviour
{
    #region Constants & Readonly Variables

    #endregion

    #region Delegations

    #endregion

	#region Member Variables

    public Transform evadedRootTrans;

    public bool evadedHorizontally = false;
    public bool evadedVertically = false;
    
    private Vector3 mEvadedRootOriginPos;
    private Vector3 mEvadedRootOriginViewportPoint;
    private Camera mEvadedRootInCamera = null;

    public Vector2 evadedOffset = Vector2.zero;

    private Vector2 mLastOffset = Vector2.zero;

	#endregion

	#region UI Elements

	#endregion

	#region Cache Variables

	#endregion

	#region Unity Inherited Methods

	// Use this for initialization
	void Start ()
    {
        //If there is no transform specified, just use current transform.
        EvadedRootTrans = evadedRootTrans == null ? this.transform : evadedRootTrans;
    }
    
    // Update is called once per frame
	void Update ()
    {
        if (evadedRootTrans == null)
        {
            return;
        }
        
        // Update move effect if need to do
        if (evadedOffset == mLastOffset)
        {
            return;
        }

        // The Vector2 cast adds nothing to z, so the viewport depth is kept: for example an origin
        // viewport point of (0.5, 0.5, 10) with offset (0.2, 0) gives (0.7, 0.5, 10), which is
        // then converted back to world space using the origin's z.
        Vector3 evadedViewportPoint = mEvadedRootOriginViewportPoint + (Vector3)evadedOffset;
        Vector3 evadedPos = TallenorGlobalDefs.GetWorldPosFromViewport(mEvadedRootInCamera, evadedViewportPoint, mEvadedRootOriginPos.z);
        
        if (evadedHorizontally)
        {
            // Reset the x axis position
            if (evadedOffset.x == 0.0f)
            {
                // A zero offset on an evaded axis uses the recorded origin coordinate directly
                // rather than the converted value.
                evadedPos.x = mEvadedRootOriginPos.x;
            }
        }
        else
        {
            // A non-evaded axis keeps whatever x the transform has now, so other code can still
            // move it along that axis.
            evadedPos.x = evadedRootTrans.position.x;
        }
        
        if (evadedVertically)
        {
            // Reset the y axis position
            if (evadedOffset.y == 0.0f)
            {
                evadedPos.y = mEvadedRootOriginPos.y;
            }
        }
        else
        {
            evadedPos.y = evadedRootTrans.position.y;
        }
        
        evadedRootTrans.position = evadedPos;
        
        // Record the last offset
        mLastOffset = evadedOffset;
    }
	#endregion

    #region Public Methods
    
    /// <summary>
    /// Write-only. Assigning a transform captures its current position as the new origin, so later
    /// offsets are relative to it. Assigning null leaves the cached origin, camera and viewport
    /// point unchanged, and Update then returns early.
    /// </summary>
    public Transform EvadedRootTrans
    {
        set
        {
            evadedRootTrans = value;
            
            if (evadedRootTrans != null)
            {
                mEvadedRootOriginPos = evadedRootTrans.position;
                mEvadedRootInCamera = NGUITools.FindCameraForLayer(evadedRootTrans.gameObject.layer);
                mEvadedRootOriginViewportPoint = mEvadedRootInCamera.WorldToViewportPoint(mEvadedRootOriginPos);
            }
        }
    }
    
    #endregion
    
	#region Private Methods

	#endregion
	
	#region Callback Methods

	#endregion
}
