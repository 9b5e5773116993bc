using UnityEngine;
using System.Collections;

/// <summary>
/// Weapon_R_arrow 주위를 도는 얼음 송곳니. 무기가 이 위치에서 탄을 쏜다. RecycleObject
/// </summary>
public class iceDogtoothAction : WeaponAction
{
	public override void Clear()
	{
		StopAllCoroutines();
		transform.localRotation = Quaternion.identity;
	}

	// 부모(무기) 위치 + pivotPos 를 중심으로 매 프레임 speed 도씩 회전
	public void rotateAround( Vector3 pivotPos , float speed , Vector3 axis )
	{
		StartCoroutine( rotateAroundProc( pivotPos , speed , axis ) );
	}

	private IEnumerator rotateAroundProc( Vector3 pivotPos , float speed , Vector3 axis )
	{
		Transform parentTrans = _transform.parent;

		while( parentTrans != null )
		{
			_transform.RotateAround( parentTrans.position + pivotPos , axis , speed );

			yield return null;
		}
	}
}
