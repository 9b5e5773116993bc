/*
 * Runs the Marionette burst. It spawns 15 pooled units around the character, about 0.2 seconds
 * apart. Each unit picks one of six preset offsets, scales and tilts, and alternates between the
 * right side and a mirrored left side. A large explosion follows the last unit. Each spawned
 * BurstCollision gets damage from getDamage. The character stays in the burst unbreakable state
 * until 0.5 seconds after the last spawn, and then the action returns itself to the pool.
 */
using UnityEngine;
using System.Collections;

public class MarionetteBurstAction : CharacterBurstAction {
    private Transform _transform;


    /// <summary>
    /// 미리 정해진 생성 위치
    /// </summary>
    Vector3[] bookedPosArray = new Vector3[] {
        new Vector3(-1, -4),
        new Vector3(-3, -4),
        new Vector3(-5.5f, -3),
        new Vector3(-3.5f, -9),
        new Vector3(-4, -5),
        new Vector3(1, -5),
    };

    /// <summary>
    /// 위치별 적용 크기
    /// </summary>
    Vector3[] bookedScaleArray = new Vector3[] {
        new Vector3(1, 1),
        new Vector3(1.3f, 1.8f),
        new Vector3(1.2f, 1.6f),
        new Vector3(1, 1.8f),
        new Vector3(1.2f, 1.4f),
        new Vector3(1.2f, 1)
    };

    /// <summary>
    /// Holds tilts in degrees that match bookedPosArray index by index. They are turned into
    /// quaternions once, in OnEnableInit.
    /// </summary>
    float[] bookedRotateZArray = new float[] {
        0, -10, -10, 10, -5, 20
    };
    Quaternion[] bookedRotateArray;

    SpriteAniSupport _unitPrefab = null;
    SpriteAniSupport _unitExplosionPrefab = null;

    /// <summary>
    /// Loads and pools both prefabs only on the first enable, because the base class calls this
    /// once per instance.
    /// </summary>
    protected override void OnEnableInit() {
        _unitPrefab = ManagedAssetManager.getAsset(ManagedAssetNames.marionetteBurstUnit, typeof(SpriteAniSupport)) as SpriteAniSupport;
        _unitPrefab.CreatePool();

        _unitExplosionPrefab = ManagedAssetManager.getAsset(ManagedAssetNames.MarionetteBurstExplosion, typeof(SpriteAniSupport)) as SpriteAniSupport;
        _unitExplosionPrefab.CreatePool();

        _transform = transform;

        bookedRotateArray = new Quaternion[bookedRotateZArray.Length];
        for (int i = 0; i < bookedRotateZArray.Length; i++) {
            bookedRotateArray[i] = Quaternion.Euler(0, 0, bookedRotateZArray[i]);
        }
    }

    protected override void OnEnableProc() {
        _characterHp.burstUnbreakableState(true);

        StartCoroutine("goShot");
    }

    IEnumerator goShot() {
        float curTime = 0.0f;

        bool isLeft = true;
        int count = 15;
        for (int i = 0; i < count; i++) {
            // One random index picks the offset, tilt and scale together, so the three arrays must
            // stay the same length.
            int randomIndex = Random.Range(0, bookedPosArray.Length);

            Vector3 bookedPos = bookedPosArray[randomIndex];
            Quaternion bookedRotate = bookedRotateArray[randomIndex];

            // isLeft starts true and is flipped before use, so units 1, 3, 5… go right and units
            // 2, 4, 6… go left.
            isLeft = !isLeft;
            if (isLeft == true) {
                bookedPos.x *= -1;
                // For a pure Z rotation, negating the quaternion's z mirrors the angle. For
                // example, a tilt of -10° becomes 10°, which matches the negated x offset.
                bookedRotate.z *= -1;
            }

            var _unitObj = _unitPrefab.Spawn(_transform.position + bookedPos, bookedRotate);
            _unitObj.DefaultPlay();
            _unitObj.setScale(bookedScaleArray[randomIndex]);
            if (isLeft == true) {
                _unitObj.hFlip();
            }

            BurstCollision burstCollision = _unitObj.GetComponent<BurstCollision>();
            burstCollision.burstDamage = getDamage();

            curTime = 0.0f;
            // Waits by summing frame times rather than using WaitForSeconds, so each gap is just
            // over 0.2 seconds. The 15 gaps take about 3 seconds.
            while (curTime <= 0.2f) {
                curTime += Time.deltaTime;
                yield return null;
            }

            // 마지막 폭발 연출
            if (i+1 == count) {
                // Places the final explosion 15 units above the last unit's offset, at double
                // size.
                bookedPos.y += 15;
                var _unitExplosionObj = _unitExplosionPrefab.Spawn(_transform.position + bookedPos);
                _unitExplosionObj.DefaultPlay();
                _unitExplosionObj.setScale(2.0f);

                BurstCollision _unitExplosionCollision = _unitExplosionObj.GetComponent<BurstCollision>();
                _unitExplosionCollision.burstDamage = getDamage();
            }
        }

        yield return new WaitForSeconds(0.5f);

        _characterHp.burstUnbreakableState(false);

        this.Recycle();
    }
}
