/*
 * Fires one attack per interval from the pool that matches the current level, placing it at
 * fireFrom's position and rotation. Levels past the last pool keep reusing that pool and raise the
 * fire rate instead.
 */
using UnityEngine;

public class EyeverwingShoot : MonoBehaviour
{
    private EyeverwingAttackPooling currentAttackPool;
    private float lastCheckTime;

    [SerializeField]
    private Transform fireFrom; //子弹位置
    [SerializeField]
    private EyeverwingAttackPooling[] attackPools;

    [SerializeField]
    private int currentLevel; //当前子弹强度
    [SerializeField]
    private float roundsPerSecond = 10f; //每秒可以发射的子弹数
    private float rpsMultiplier = 1f; //发射速度级别

    private void Start()
    {
        SetAttackPool(GetAttackPool(currentLevel));
    }

    private void Update()
    {
        // 子弹发射时间限定。
        if (Time.time - lastCheckTime > 1f / (roundsPerSecond * rpsMultiplier))
        {
            lastCheckTime = Time.time;
            //子弹发射。
            EyeverwingAttack currentAttack = currentAttackPool.SpawnFromPool();
            currentAttack.transform.position = fireFrom.position;
            currentAttack.transform.rotation = fireFrom.rotation;
            currentAttack.Fire();
        }

    }

    public void SetAttackPool(EyeverwingAttackPooling pool)
    {
        currentAttackPool = pool;
    }

    public EyeverwingAttackPooling GetAttackPool(int level)
    {
        if (level >= attackPools.Length)
        {
            // With three pools at level 5, this gives 1 + (5 − 2) / 7.5 = 1.4, or 14 shots per
            // second at the default rate.
            rpsMultiplier = 1f + ((level - (attackPools.Length - 1)) / 7.5f);
        }
        return attackPools[Mathf.Min(attackPools.Length - 1, level)];
    }

    /// <summary>
    /// 收集ammo等级就升高。
    /// </summary>
    public void LevelUp()
    {
        currentLevel++;
        SetAttackPool(GetAttackPool(currentLevel));
    }
}
