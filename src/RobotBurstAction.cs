/*
 * Launches four RobotBurstUnit objects one after another, about 0.2 s apart, each tweened to a
 * random x and a fixed height. The character stays unbreakable until 2.5 s after the last launch,
 * when the action recycles itself.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class RobotBurstAction : CharacterBurstAction
{

	public RobotBurstUnit[] burstUnitArray;

	Transform[] burstUnitTransformArray;

	int[] movePosY = { -8, 5, 18, 31 };

	void Awake()
	{
		if (burstUnitTransformArray == null)
		{
			// The array is sized for four units, the same count that goShot loops over and that
			// movePosY holds.
			burstUnitTransformArray = new Transform[4];
		}

		for (int i = 0; i < burstUnitArray.Length; ++i)
		{
			burstUnitTransformArray[i] = burstUnitArray[i].transform;
		}
	}

	protected override void OnEnableProc()
	{
		_characterHp.burstUnbreakableState( true);

		StartCoroutine("goShot");
	}

	public override void setParent(Transform parentTransform)
	{
		transform.position = parentTransform.position;
	}

	IEnumerator goShot()
	{
		Vector3 tempPos = Vector3.zero;

		float tempCoolTime = 0;

		for( int i = 0; i < 4; ++i)
		{
			burstUnitArray[i].gameObject.SetActive( true );
			burstUnitArray[i].setUnitInfo( getDamage() );
			burstUnitTransformArray[i].localPosition = Vector3.zero;

			// The integer Random.Range excludes the maximum, so x is -5 to 4 and, after doubling,
			// one of -10, -8, ..., 8.
			tempPos.x = Random.Range( -5, 5 );

			tempPos.x *= 2;
			tempPos.y = movePosY[i];

			burstUnitTransformArray[i].transform.DOMove(tempPos, 0.4f);

			tempCoolTime = 0;

			while( tempCoolTime <= 0.2f )
			{
				tempCoolTime += Time.deltaTime;
				yield return null;
			}
		}

		yield return new WaitForSeconds( 2.5f );

		_characterHp.burstUnbreakableState( false );

		this.Recycle();
	}
}
