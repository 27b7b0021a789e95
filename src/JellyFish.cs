using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// 플레이어를 감지하면 고속으로 침투하여 기습 공격을 합니다.
/// 대비해야 할 적.
/// </summary>
public class JellyFish : Enemy
{
    // JellyFish variable
    [SerializeField] private JellyFishData jellyFishData;           // JellyFish 데이터
    [SerializeField] private BoxCollider2D leftAttackCollider;      // 왼쪽 공격 콜라이더
    [SerializeField] private BoxCollider2D rightAttackCollider;     // 오른쪽 공격 콜라이더

    private bool nowAttack;     // 공격 유무

    /// <summary>
    /// Awake 시점에 수행할 작업입니다.
    /// </summary>
    public override void EnemyAwake()
    {
        // The body collider on the side the sprite faces becomes active; flipX true means facing
        // right.
        col = render.flipX ? rightCollider : leftCollider;
        col.enabled = true;
        dic = Vector2.zero;
    }

    /// <summary>
    /// OnEnable 시점에 수행할 작업입니다.
    /// </summary>
    public override void EnemyOnEnable()
    {
    }

    /// <summary>
    /// Start 시점에 수행할 작업입니다.
    /// </summary>
    public override void EnemyStart()
    {
        ApplyMovement().Forget();
    }

    // 코루틴 토큰
    private CancellationTokenSource attackTask; // 공격 중복실행 방지 토큰
    private CancellationTokenSource moveTask;   // 이동 중복실행 방지 토큰

    /// <summary>
    /// Each cycle waits moveCoolTime, then adds an upward impulse scaled by the fixed step, so the
    /// push happens in spurts rather than continuously.
    /// </summary>
    private async UniTaskVoid ApplyMovement()
    {
        moveTask = new CancellationTokenSource();
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(this.GetCancellationTokenOnDestroy(), moveTask.Token);
        var ct = linkedCts.Token;

        try
        {
            while (!ct.IsCancellationRequested)
            {
                await UniTask.Delay(TimeSpan.FromSeconds(jellyFishData.moveCoolTime), cancellationToken: ct);

                // The x component of dic stays zero from awake, so only the vertical component is
                // applied.
                dic.y = jellyFishData.speed * Time.fixedDeltaTime;
                rigid.AddForce(dic, ForceMode2D.Impulse);
            }
        }
        catch (OperationCanceledException) { }
    }

    public override void EnemyOnTriggerStay2D(Collider2D collision)
    {
        base.EnemyOnTriggerStay2D(collision);

        // 공격 처리
        if (collision.CompareTag("Player") && !nowAttack)
        {
            // Set before starting the routine so later stay events during this attack are ignored
            // until the cooldown ends.
            nowAttack = true;

            attackTask?.Cancel();
            attackTask?.Dispose();
            attackTask = null;

            ProcessAttack(collision).Forget();
        }
    }

    /// <summary>
    /// JellyFish의 Attack 처리 루틴입니다.
    /// </summary>
    /// <param name="collision">충돌 대상(Player)</param>
    private async UniTaskVoid ProcessAttack(Collider2D collision)
    {
        attackTask = new CancellationTokenSource();
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(this.GetCancellationTokenOnDestroy(), attackTask.Token);
        var ct = linkedCts.Token;

        // 공격 준비 애니메이션
        anim.SetBool("ready", true);

        // 방향성 조작
        if (this.gameObject.transform.position.x < collision.transform.position.x)
        {
            render.flipX = true;
        }
        else
        {
            render.flipX = false;
        }

        // These delays are not wrapped in try, so a cancel on destroy throws out of this method at
        // the await.
        await UniTask.Delay(TimeSpan.FromSeconds(jellyFishData.attackDelay), cancellationToken: ct);

        // 공격 누적 상태
        anim.SetBool("ready", false);
        anim.SetBool("attack", true);

        // 공격 시작
        SwitchAttackCollider(true);
        // The attack collider stays live for attckTime, replacing the body collider on that side.
        await UniTask.Delay(TimeSpan.FromSeconds(jellyFishData.attckTime), cancellationToken: ct);

        // 공격 종료
        anim.SetBool("attack", false);
        SwitchAttackCollider(false);

        // 공격 쿨타임
        await UniTask.Delay(TimeSpan.FromSeconds(jellyFishData.attackCoolTime), cancellationToken: ct);

        // 공격 해제
        nowAttack = false;
    }

    /// <summary>
    /// 공격 콜라이더 스위치
    /// </summary>
    /// <param name="active">활성화 유무</param>
    private void SwitchAttackCollider(bool active)
    {
        // The side is read from flipX at each call, so turning between the on and off calls would
        // restore the other side's colliders.
        if (active)
        {
            if (render.flipX) // 오른쪽이면
            {
                rightCollider.enabled = false;
                rightAttackCollider.enabled = true;
            }
            else
            {
                leftCollider.enabled = false;
                leftAttackCollider.enabled = true;
            }
        }
        else
        {
            // 공격 종료시 원래의 컨디션으로
            if (render.flipX) // 오른쪽이면
            {
                rightCollider.enabled = true;
                rightAttackCollider.enabled = false;
            }
            else
            {
                leftCollider.enabled = true;
                leftAttackCollider.enabled = false;
            }
        }
    }
}
