using UnityEngine;


/// <summary>
/// Game scene content interaction datas.
/// You can refer to this from a interaction to get constant datas
/// </summary>
public class GameSceneContentInteractionDatas : MonoBehaviour {

	public GameObstacleType obstacleType;

}
