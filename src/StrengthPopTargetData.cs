using UnityEngine;

/// <summary>
/// One screen-bottom slot where a power or feeling pop rests, and the pop that holds it.
/// </summary>
public struct StrengthPopTargetData
{
	public int index;
	public Vector3 pos;
	public Transform trans;

	public StrengthPopTargetData(int pIndex, Vector3 pPos, Transform pTrans)
	{
		index = pIndex;
		pos = pPos;
		trans = pTrans;
	}
}
