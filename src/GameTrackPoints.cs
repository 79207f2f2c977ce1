/*
 * Builds one track section at startup and answers position and heading queries along it. Both rely
 * on Interp, a Catmull-Rom spline over mPathPoints, where a fraction t runs from pts[1] at 0 to
 * pts[len-2] at 1. Start creates the coin height table first, because coin placement reads it. It
 * then spreads obstacle rows between fractions 0.2 and 0.95, with optional coin groups, and up to
 * two props. Every spawned object is snapped onto ground found by a downward line cast and
 * parented under a tagged group object. The SetNextMidPointandRotation methods turn a travelled
 * distance into a fraction of mPathLength and return the point and heading there.
 */
using UnityEngine;
using System.Collections.Generic;


/*las ultimas prueba de creacion de objetos en posiciones y rotaciones en base a la curva de bazier*/
public class GameTrackPoints : MonoBehaviour {

	public int mTrackIndex;
	public Transform[] mTrackPoints;
	public Vector3[] mPathPoints;
	
	public GameObject[] mBottomVinePrefabs;
	public GameObject[] mCoinPrefabs;
	public GameObject[] mPropPrefabs;
	
	private Vector3 mCurrentDir;
	private Vector2 mCurrentMidPoint;
	
	private float CurrentPercent;
	private float mPathLength;
	/// <summary>
	/// Start copies this into mPathLength, so every distance is divided by 4850 to get a spline
	/// fraction.
	/// </summary>
	private float mDefaultPathLength = 4850f;
	private float mCurrentAngle;

	private GameObject mObstacleGroupObj;
	private GameObject mCoinsGroup;
	private GameObject mPropsGroup;
	
	/// <summary>
	/// Number of coins in each generated group; only 5 and 7 get a height table in Start.
	/// </summary>
	private int mShoulBornCoinNumOnce = 5;

	private List<int> mPropRandomIndexs;

	public float mDrawSpherePercent;

	/// <summary>
	/// Setup must run in this order: mChildPointPosYs is filled before CreatObstacle, because
	/// Bridge coin groups index it by coin position.
	/// </summary>
	void Start() {
		mPathLength = mDefaultPathLength;
		
		mObstacleGroupObj = GameObject.FindWithTag("ObstacleGroup");
		mCoinsGroup = GameObject.FindWithTag("CoinGroup");
		mPropsGroup = GameObject.FindWithTag("PropGroup");
		
		
		
		// Any count other than 5 or 7 leaves mChildPointPosYs unset.
		switch(mShoulBornCoinNumOnce) {
			
			case 5:
				mChildPointPosYs = new float[]{0,0.6f,1,0.6f,0};
				break;
				
			case 7:
				mChildPointPosYs = new float[]{-0.8f,0,0.6f,1,0.6f,0,-0.8f};
				break;
		}
		
		
		//Creat Random Obstacle
		CreatObstacle();
		
		//Creat some props.
		CreatProps();
		
	}
	
	//Some by withOut Prop can add to Pool..
	public void CleanTrackAssets() {
		for(int i=0; i<mTrackPoints.Length; i++) {
			mTrackPoints[i] = null;
		}
		mTrackPoints = null;
		
		for(int i=0; i<mBottomVinePrefabs.Length; i++) {
			mBottomVinePrefabs[i] = null;
		}
		mBottomVinePrefabs = null;
		
		for(int i=0; i<mCoinPrefabs.Length; i++) {
			mCoinPrefabs[i] = null;
		}
		mCoinPrefabs = null;
		
		for(int i=0; i<mPropPrefabs.Length; i++) {
			mPropPrefabs[i] = null;
		}
		mPropPrefabs = null;
		
		mPropRandomIndexs.Clear();
	}
	
	/// <summary>
	/// Example: distance 2420 plus speed 5 gives 2425/4850 = 0.5, the middle of the spline. The
	/// result is stored in the shared fields read by the getters, and the advanced distance is
	/// returned for the caller to pass back next frame.
	/// </summary>
	public float SetNextMidPointandRotation(float CurrentDistanceOnPath, float CurrentForwardSpeed) {
		
		CurrentPercent = (CurrentDistanceOnPath + CurrentForwardSpeed) / mPathLength;
		
		Vector3 posOnPath = Interp(mPathPoints, CurrentPercent);
		mCurrentMidPoint.x = posOnPath.x;
		// Stores world z in the Vector2's y, so the midpoint is a ground-plane (x, z) pair.
		mCurrentMidPoint.y = posOnPath.z;
		
		// The heading is a central difference across ±0.001 of the fraction. Interp clamps at 0,
		// so at the very start only the forward sample moves.
		Vector3 dir0 = Interp(mPathPoints, CurrentPercent + 0.001f);
		Vector3 dir1 = Interp(mPathPoints, CurrentPercent - 0.001f);
		mCurrentDir = dir0 - dir1;
		
		mCurrentAngle = PosAngleofVector(mCurrentDir);
		// Folds the 0..360 result into the range (-180, 180].
		if(mCurrentAngle > 180f) mCurrentAngle -= 360f;

		return (CurrentDistanceOnPath + CurrentForwardSpeed);
	}
	
	/// <summary>
	/// Same computation as above, but on a caller-owned ObjOnPathData. The instance is updated in
	/// place and returned, so several objects can move along the path independently.
	/// </summary>
	public ObjOnPathData SetNextMidPointandRotationNew(ObjOnPathData pData,float CurrentForwardSpeed) {
		
		pData.mCurrentPercent = (pData.mCurrentDistanceOnPath + CurrentForwardSpeed) / mPathLength;
		
	
		Vector3 posOnPath = Interp(mPathPoints, pData.mCurrentPercent);
		pData.mCurrentMidPoint.x = posOnPath.x;
		pData.mCurrentMidPoint.y = posOnPath.z;
		
		Vector3 dir0 = Interp(mPathPoints, pData.mCurrentPercent + 0.001f);
		Vector3 dir1 = Interp(mPathPoints, pData.mCurrentPercent - 0.001f);
		pData.mCurrentDir = dir0 - dir1;
		
		pData.mCurrentAngle = PosAngleofVector(pData.mCurrentDir);
		if(pData.mCurrentAngle > 180f) pData.mCurrentAngle -= 360f;
		
		pData.mCurrentDistanceOnPath = pData.mCurrentDistanceOnPath + CurrentForwardSpeed;
		
		return pData;
	}
	
	
	private Vector3 Interp(Vector3[] pts, float t) {
		// Values above 1 stay on the last section with u above 1, so the curve is extrapolated
		// past pts[len-2]. pts needs at least 4 entries.
		t = Mathf.Clamp(t, 0, 2);
 
		int numSections = pts.Length - 3;
		// Example: 10 points give 7 sections, and t = 0.5 gives 3.5, so currPt = 3 and u = 0.5,
		// blending pts[3]..pts[6].
		int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
		float u = t * numSections - currPt;
 
		Vector3 a = pts[currPt];
		Vector3 b = pts[currPt + 1];
		Vector3 c = pts[currPt + 2];
		Vector3 d = pts[currPt + 3];
 
		return .5f * (
			(-a + 3f * b - 3f * c + d) * (u * u * u)
			+ (2f * a - 5f * b + 4f * c - d) * (u * u)
			+ (-a + c) * u
			+ 2f * b
		);
	}
 
	float PosAngleofVector(Vector3 InputVector) {
		float dirAngle_Degrees = 0;
		// Atan2(x, z) measures from +Z toward +X, and 57.3 converts radians to degrees; negative
		// results are shifted into 0..360.
		dirAngle_Degrees = 57.3f * Mathf.Atan2(InputVector.x, InputVector.z);
		
		if (dirAngle_Degrees < 0f) {
			dirAngle_Degrees += 360f;
		}
		return dirAngle_Degrees;
	}
	
	public Vector3 GetCurrentDirection() {
		return mCurrentDir;
	}
	
	public Vector2 GetCurrentMidPoint() {
		return mCurrentMidPoint;
	}
	
	public float GetCurrentAngle() {
		return mCurrentAngle;
	}
	
	//*************************************Set Obsatcle Prefabs****************************
	
	private void CreatObstacle() {
		int pRandomNum = 0;
		
		//StartLine to finished Line bottom vines.
		pRandomNum = Random.Range(13, 17);
		// Range(13, 17) yields 13..16 rows. With 13 rows, spacing is 0.64/12 ≈ 0.053, so rows run
		// from 0.2 to 0.84 before the ±0.005 jitter.
		float pSlipNum = 0.64f/(pRandomNum-1);
		for(int i=0; i<pRandomNum; i++) {
			float pRandomOffet = Random.Range(-0.005f, 0.005f);
			float pPercentValue = 0.2f + i * pSlipNum + pRandomOffet;
			SetObstaclePos(pPercentValue, 1);
		}
		
		// Half the time, one extra row is placed near 0.95.
		pRandomNum = Random.Range(0, 2);
		if(pRandomNum > 0) {
			float offetV = Random.Range(-0.005f, 0.005f);
			float pPercentValue = 0.95f + offetV;
			SetObstaclePos(pPercentValue, 2);
		}
	}
	
	/// <summary>
	/// Computes a grounded position and heading at the fraction, then rolls the random three-lane
	/// layout inside InitObstacleData.
	/// </summary>
	private void SetObstaclePos(float pPercent, int pObjIndex) {
		var pData = new ObstacleBornData();
		
		//reset pos and rot
		
		Vector3 pPos = GetNextObstacleMidPos(pPercent);
		pPos = GetObstacleRayPos(pPos);
		
		float pRot = GetNextObstacleMidRot(pPercent);
		
		//post Random Data : (name, Pos, Rot)
		pData.InitObstacleData(pPercent, pPos, pRot);

		SetObstacleByData(pData);
		
	}
	
	private void SetObstacleByData(ObstacleBornData pData) {
		//Instace Bottom side Obstacles
		int totalLength = pData.mSideObsNames.Length;
		
		GameCoinBornType pShapeType = GameCoinBornType.None;
		GameObstacleType pObstacleType = GameObstacleType.None;
		GameObject pPrefab = null;
		GameObject pChildCoinPrefab = null;
		bool pIsShouldCoinAgain = false;
		bool pIsFirstCoinObs = false;
		
		// Loops over three lanes. Lane i indexes mBottomVinePrefabs and mCoinPrefabs, so each
		// array needs at least three entries.
		for(int i=0; i<totalLength; i++) {
			
			pObstacleType = pData.mSideObsNames[i];
			// The coin prefab for a lane's extra coin group is picked before the switch, whatever
			// the lane type.
			pChildCoinPrefab = GetFruitType(i);
			
			switch(pObstacleType) {
				case GameObstacleType.BottomVine:	
					pPrefab = mBottomVinePrefabs[i];
					
					//It's a bridge shape
					pShapeType = GameCoinBornType.Bridge;
					pIsShouldCoinAgain = IsShouldBornCoin();
					
					pIsFirstCoinObs = false;
					
					break;
					
				case GameObstacleType.MiddleVine:
					//It's a Line shape
					pShapeType = GameCoinBornType.Line;
					pIsShouldCoinAgain = IsShouldBornCoin();
					
					pIsFirstCoinObs = false;
					
					break;
					
				case GameObstacleType.None:
					pPrefab = null;
					
					//Random BornType
					pShapeType = RandomCoinBornType();
					pIsShouldCoinAgain = IsShouldBornCoin();
					
					pIsFirstCoinObs = false;
					
					break;
					
				// A Coin lane spawns its coin group directly as the lane content (pIsFirstCoinObs)
				// and gets no extra group.
				case GameObstacleType.Coin:
					
					pPrefab = GetFruitType(i);
					
					//Random BornType
					pShapeType = RandomCoinBornType();
					pIsShouldCoinAgain = false;
					
					pIsFirstCoinObs = true;
					
					break;
			}
			
			//Instance Source Obstacle Prefab(may be a source fruit, or obstacle prefab)
			InstanceObstacleObj(pPrefab, pData, pIsFirstCoinObs, pShapeType, pIsShouldCoinAgain, pChildCoinPrefab);
			
		}
	}
	
	private void InstanceObstacleObj(GameObject pPrefab, ObstacleBornData pObsData, bool pIsFirstCoinObs, GameCoinBornType pShapeType, 
										bool pIsShouldCoinAgain, GameObject pChildCoinPrefab) {
		
		//Start born coin FromObstacle
		if(pIsShouldCoinAgain) {
			InstanceCoinObjs(pChildCoinPrefab, pShapeType, pObsData.mPathPercentValue, mShoulBornCoinNumOnce);
		}
		
		if(pPrefab == null) {
			return;
		}
		
		if(pIsFirstCoinObs == false) {
			Vector3 pPos = GetNextObstacleMidPos(pObsData.mPathPercentValue);
			pPos = GetObstacleRayPos(pPos);
			
			float pRot = GetNextObstacleMidRot(pObsData.mPathPercentValue);
			
			GameObject obj = Instantiate(pPrefab, pPos, Quaternion.identity) as GameObject;
			obj.transform.localEulerAngles = new Vector3(0, pRot, 0);
			
			//Link Parent to ObstacleGroup......
			obj.transform.parent = mObstacleGroupObj.transform;	
			
		} else {
		//Inject CoinObj for Next Dot.
			InstanceCoinObjs(pPrefab, pShapeType, pObsData.mPathPercentValue, mShoulBornCoinNumOnce);
		}
	}
	
	/// <summary>
	/// (pCoinNum-1)/2 gives 2 for 5 coins, so i runs -2..2; an even count would produce one coin
	/// fewer. Each coin prefab needs a child at index 0 carrying GameRaceObstacleData.
	/// </summary>
	private void InstanceCoinObjs(GameObject pCoinPrefab, GameCoinBornType pType, float pCenterPercent, int pCoinNum) {
		GameObject pObj = null;
		Vector3 pPos = Vector3.zero;
		float pRot = 0f;
		int pCenterIndex = (pCoinNum-1)/2;
		int children = 0;
		
		switch(pType) {
			case GameCoinBornType.Line:
				pCenterPercent += Random.Range(-0.005f, 0.005f);
				for(int i=-pCenterIndex; i<=pCenterIndex; i++) {
					// Line coins sit 0.0018 of the path apart, with the whole group jittered by up
					// to ±0.005.
					float newSlipPercent = pCenterPercent + i * 0.0018f;
					
					//Instance Coin Obj
					pPos = GetNextObstacleMidPos(newSlipPercent);
					pPos = GetObstacleRayPos(pPos);
					pRot = GetNextObstacleMidRot(newSlipPercent);
					
					pObj = Instantiate(pCoinPrefab, pPos, Quaternion.identity) as GameObject;
					
					pObj.transform.localEulerAngles = new Vector3(0, pRot, 0);
					
					//Link Parent to CoinGroup......
					pObj.transform.parent = mCoinsGroup.transform;	
					
					Transform pTransCoin = pObj.transform.GetChild(0);
					
					InitCoinStartRotation(pTransCoin, children);
					
					
					children++;
				}
				
				break;
			case GameCoinBornType.Bridge:
				
				// Bridge coins skip the ground cast and keep the spline height; their child
				// heights are then set from mChildPointPosYs to form an arch.
				pCenterPercent += Random.Range(-0.002f, 0.002f);
				List<Transform> tChildCoins= new List<Transform>();
				for(int i=-pCenterIndex; i<=pCenterIndex; i++) {
					float newSlipPercent = pCenterPercent + i * 0.0015f;
					
					//Instance Coin Obj
					pPos = GetNextObstacleMidPos(newSlipPercent);
					pRot = GetNextObstacleMidRot(newSlipPercent);
					
					//Pos, Angle Default
					pObj = Instantiate(pCoinPrefab, pPos, Quaternion.identity) as GameObject;
					
					pObj.transform.localEulerAngles = new Vector3(0, pRot, 0);
					
					//Link Parent to CoinGroup......
					pObj.transform.parent = mCoinsGroup.transform;	
					
					Transform pTransCoin = pObj.transform.GetChild(0);
					
					InitCoinStartRotation(pTransCoin, children);
					
					children++;
					
					tChildCoins.Add(pTransCoin);
				}
				
				//pos
				SortTransPosition(tChildCoins);
				
				break;
		}
	}
	
	private void InitCoinStartRotation(Transform pTrans, int pIndex) {
		var pRaceObstacleData = pTrans.GetComponent<GameRaceObstacleData>();
		// The running index is passed on, so each coin in a group starts its animation with a
		// different index.
		pRaceObstacleData.StartCoinAnimation(pIndex);
	}
	
	private float[] mChildPointPosYs;
	/// <summary>
	/// Entry i of mChildPointPosYs becomes coin i's local height, so the table length must match
	/// the coin count.
	/// </summary>
	private void SortTransPosition(List<Transform> pTrans) {
		for(int i=0; i<pTrans.Count; i++) {
			float pXValue = pTrans[i].localPosition.x;
			float pYValue = mChildPointPosYs[i];
			float pZValue = pTrans[i].localPosition.z;
			
			pTrans[i].localPosition = new Vector3(pXValue, pYValue, pZValue); 
		}
	}
	
	private bool IsShouldBornCoin() {
		// Range(0, 9) yields 0..8, and 0..2 succeeds, giving a 3-in-9 (one third) chance.
		int pRandomIndex = Random.Range(0,9);
		if(pRandomIndex <= 2) {
			return true;
		}
		
		return false;
	}
	
	private GameCoinBornType RandomCoinBornType() {
		int pRandomIndex = Random.Range(0,2);
		if(pRandomIndex == 0) {
			return GameCoinBornType.Bridge;
		} else {
			return GameCoinBornType.Line;
		}
	} 
	
	/// <summary>
	/// Every branch of the random switch returns mCoinPrefabs[pCurIndex], so the result depends
	/// only on the lane index.
	/// </summary>
	private GameObject GetFruitType(int pCurIndex) {
		int pRandomIndex = Random.Range(0, 3);
		GameObject prefab = null;
		switch(pRandomIndex) {
			case 0:
				prefab = mCoinPrefabs[pCurIndex];
				break;
				
			case 1:
				prefab = mCoinPrefabs[pCurIndex];
				break;	
			case 2:
				prefab = mCoinPrefabs[pCurIndex];
				break;
		}
		
		return prefab;
	}
	
	//*************************************Set Props Prefabs********************************
	
	private void CreatProps() {
		
		mPropRandomIndexs = new List<int>();
		
		// Tries one prop at the fixed fraction 0.157 and one somewhere between 0.4 and 0.6; either
		// may be skipped.
		SetPropsPos(0.157f);
		
		float pRandomNumArea = Random.Range(0.4f,0.6f);
		SetPropsPos(pRandomNumArea);
	}
	
	private void SetPropsPos(float pPercent) {
		//set random index
		int pRandomIndex = Random.Range(0, mPropPrefabs.Length+1);
		
		if(pRandomIndex >= mPropPrefabs.Length) {
			return;
		}
		
		//Never repeat one append.
		if(mPropRandomIndexs.Count >= 1) {
			// Redraws until the index differs from every one already used. A free index must
			// exist, so mPropPrefabs needs more entries than props already placed.
			bool hasConflict = true;
			while(hasConflict) {
				hasConflict = false;
				foreach(int pOldIndex in mPropRandomIndexs) {
					if(pOldIndex == pRandomIndex) {
						pRandomIndex = Random.Range(0, mPropPrefabs.Length);
						hasConflict = true;
						break;
					}
				}	
			}
		}
		
		//set random instance pos
		GameObject obj = (GameObject)Instantiate(mPropPrefabs[pRandomIndex]);
		obj.transform.parent = mPropsGroup.transform;
		
		Vector3 pPos = GetNextObstacleMidPos(pPercent);
		pPos = GetObstacleRayPos(pPos);
		obj.transform.position = pPos;
		
		// Adding 180 turns the prop to face against the direction of travel.
		float pRot = GetNextObstacleMidRot(pPercent)+180;
		obj.transform.eulerAngles = new Vector3(0, pRot, 0);
		
		mPropRandomIndexs.Add(pRandomIndex);
	}
	
	//Get Positions and Rotations...
	
	//Get pos
	Vector3 GetNextObstacleMidPos(float pPercent) {
		return Interp(mPathPoints, pPercent);
	}
	//Get angle
	float GetNextObstacleMidRot(float pPercent) {
		Vector3 dir0 = Interp(mPathPoints, pPercent + 0.001f);
		Vector3 dir1 = Interp(mPathPoints, pPercent - 0.001f);
		Vector3 pCloseDir = dir0 - dir1;
		
		float pAngle = PosAngleofVector(pCloseDir);
		if(pAngle > 180f) pAngle -= 360f;
		
		return pAngle;		
	}
	
	//GetRayPos
	Vector3 GetObstacleRayPos(Vector3 pInputPos) {
		// Casts from 80 above to 80 below the point against layer 12 only. A hit lifts the point
		// 0.01 above the surface; with no hit, y becomes 0.
		Vector3 pFuturePos = pInputPos + Vector3.up * 80;
		Vector3 pCurrentRayPos = pInputPos - Vector3.up * 80;
		float yValue = 0f;
		RaycastHit hit;
		
		if (Physics.Linecast( pFuturePos, pCurrentRayPos, out hit, 1 << 12)) {
			yValue = hit.point.y + 0.01f;
		}
		
		pInputPos = new Vector3(pInputPos.x, yValue, pInputPos.z);
		return pInputPos;
	}
	
	private void SetChildCoinsTrans(List<Transform> pTrans) {
		
		for(int i=0; i<pTrans.Count; i++) {
			float pXValue = pTrans[i].position.x;
			float pYValue = pTrans[i].position.y + mChildPointPosYs[i];
			float pZValue = pTrans[i].position.z;
			
			pTrans[i].position = new Vector3(pXValue, pYValue, pZValue); 
		}

	}
	
}


/// <summary>
/// Per-object travel state for SetNextMidPointandRotationNew. Objects start 5 units along the path
/// with angle -180 until the first update.
/// </summary>
public class ObjOnPathData {
	
 	public float mCurrentPercent;
 	public float mCurrentDistanceOnPath = 5f;
 	public float mCurrentAngle = -180f;

	public Vector2 mCurrentMidPoint = Vector2.zero;
	public Vector3 mCurrentDir = Vector3.zero;
	
}

/// <summary>
/// One obstacle row. Its lane types are rolled in InitObstacleData, which must run before
/// SetObstacleByData reads mSideObsNames.
/// </summary>
public class ObstacleBornData {
	
	public float mPathPercentValue;
	
	public Vector3 mObstaclePosition = Vector3.zero;
	public float mObstacleAngle;
	
	public GameObstacleType[] mSideObsNames;
	
	public void InitObstacleData(float pPercent, Vector3 pPosition, float pLocalAngle) {
		mPathPercentValue = pPercent;
		mObstaclePosition = pPosition;
		mObstacleAngle = pLocalAngle;
		mSideObsNames = new GameObstacleType[3];
		
		for(int i=0;i<mSideObsNames.Length; i++) {
			// Range(0, 7) yields 0..6: 0..2 gives BottomVine (3/7), 3..5 gives None (3/7), and 6
			// gives Coin (1/7).
			int pRandomIndex = Random.Range(0,7);
			
			if(pRandomIndex <= 2) {
				mSideObsNames[i] = GameObstacleType.BottomVine;
			} else if(pRandomIndex <= 5) {
				mSideObsNames[i] = GameObstacleType.None;
			} else if(pRandomIndex <= 6) {
				mSideObsNames[i] = GameObstacleType.Coin;
			}
		}
	}
}
