using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Rendering.Universal;

/// <summary>
/// 잠수 중에는 시야가 짧아짐, 잠수 중 공격 불가
/// </summary>
public class Octopus : Enemy
{
    // Octopus variable
    [SerializeField] private OctopusData octopusData; // 데이터

    private bool nowAttack;   // 공격 여부
    private CancellationTokenSource attackTask; // 중복 실행 방지 토큰

    /// <summary>
    /// Awake 시점에 수행할 작업입니다.
    /// </summary>
    public override void EnemyAwake()
    {
        base.EnemyAwake();

        // 현재 문어 투명 값 가져오기
        Color temp = render.color;
        // Starts invisible with both body colliders off, so it cannot be touched until
        // ActiveOctopus(true).
        temp.a = 0; // 투명
        render.color = temp;

        leftCollider.enabled = false;
        rightCollider.enabled = false;
    }

    /// <summary>
    /// OnEnable 시점에 수행할 작업입니다.
    /// </summary>
    public override void EnemyOnEnable()
    {
        base.EnemyOnEnable();

        // 문어가 활성화되면 해당 함수 호출
        EnemyEvent.ActiveOctopus += ActiveOctopus;
    }

    /// <summary>
    /// OnDisable 시점에 수행할 작업입니다.
    /// </summary>
    public override void EnemyOnDisable()
    {
        base.EnemyOnDisable();

        EnemyEvent.ActiveOctopus -= ActiveOctopus;
    }

    /// <summary>
    /// 문어 활성화 함수
    /// </summary>
    /// <param name="active">활성화 여부</param>
    private void ActiveOctopus(bool active)
    {
        if (active)
        {
            // 현재 문어 투명 값 가져오기
            Color temp = render.color;
            temp.a = 1; // 투명 해제
            render.color = temp;

            // Only the collider on the facing side is enabled; flipX true means right.
            if (render.flipX) // 오른쪽이면
            {
                rightCollider.enabled = true;
            }
            else
            {
                leftCollider.enabled = true;
            }
        }
        else
        {
            // 현재 문어 투명 값 가져오기
            Color temp = render.color;
            temp.a = 0; // 투명
            render.color = temp;

            // 공격 방지
            leftCollider.enabled = false;
            rightCollider.enabled = false;
            nowAttack = false;

            attackTask?.Cancel();
            attackTask?.Dispose();
            attackTask = null;
        }
    }

    public override void EnemyOnTriggerStay2D(Collider2D collision)
    {
        base.EnemyOnTriggerStay2D(collision);

        // 공격 처리
        if (collision.CompareTag("Player") && !nowAttack)
        {
            // Blocks repeat attacks until reAttackTime passes or the octopus is hidden.
            nowAttack = true;

            attackTask?.Cancel();
            attackTask?.Dispose();
            attackTask = null;

            ProcessAttack(collision).Forget();
        }
    }

    /// <summary>
    /// Octopus의 Attack 처리 루틴
    /// </summary>
    /// <param name="collision">충돌 대상(Player)</param>
    private async UniTaskVoid ProcessAttack(Collider2D collision)
    {
        attackTask = new CancellationTokenSource();
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(this.GetCancellationTokenOnDestroy(), attackTask.Token);
        var ct = linkedCts.Token;

        try
        {
            SetAttackAnim(Object.BoolType.True);

            // 방향성 조작
            if (collision.transform.position.x > gameObject.transform.position.x)
            {
                render.flipX = true;
            }
            else
            {
                render.flipX = false;
            }

            // 문어 이펙트 활성화
            SoundEvent.SendPlaySFXSound(EGameSoundType.OctopusInk, transform.position, true);
            // Ink is triggered on the attack itself; the attack animation flag is never turned off
            // in this routine.
            GameEvent.SendOnInk();

            await UniTask.Delay(TimeSpan.FromSeconds(octopusData.reAttackTime), cancellationToken: ct);

            // 공격 재개
            nowAttack = false;
        }
        catch (OperationCanceledException) { }
    }

    /// <summary>
    /// Octopus의 공격 여부에 따른 애니메이션 처리
    /// </summary>
    /// <param name="active">활성화 유무</param>
    public void SetAttackAnim(Object.BoolType active)
    {
        if(active == BoolType.False)
        {
            anim.SetBool("attack", false);
        }
        else if(active == BoolType.True)
        {
            anim.SetBool("attack", true);
        }
    }
}
