using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// 일정 간격으로 공격 or 다른 방향으로 이동
/// 대비해야 할 적.
/// </summary>
public class KillerWhale : Enemy
{
    // KillerWhale variable
    // 데이터 관련
    [SerializeField] private KillerWhaleData killerWhaleData;   // killerWhale 데이터
    // 체크 변수
    private bool nowTracking;      // 추적 유무
    /// <summary>
    /// True while a CoolTracking countdown is running, so losing sight of the player only starts
    /// one countdown.
    /// </summary>
    private bool coolTracking;     // 추적 해제 딜레이
    // 탐색 관련
    private CancellationTokenSource trackingTask;   // 공격 리페칭 실행 방지 토큰
    private (RaycastHit2D playerRay, RaycastHit2D wallRay, Vector2 dir) lastScan; // 캐싱을 통한 오브젝트 조회 최소화
    // 틱 변수
    private float tickTime;     // 틱 시간
    
    // killer Whale에서 사용하는 값들
    public enum EKillerWhaleDic
    {
        /// <summary>
        /// Left and Right are signs multiplied into the speed, so they must stay -1 and 1. Random
        /// is a marker that never reaches the multiply.
        /// </summary>
        Left = -1,
        Right = 1,
        Random = -101
    }

    /// <summary>
    /// Awake 시점에 수행할 작업입니다.
    /// </summary>
    public override void EnemyAwake()
    {
        // 초기화
        nowTracking = false;
        coolTracking = false;
        tickTime = 0;

        if (render.flipX)
        {
            rightCollider.enabled = true;
            col = rightCollider;
            ProcessMove(EKillerWhaleDic.Right);
        }
        else
        {
            leftCollider.enabled = true;
            col = leftCollider;
            ProcessMove(EKillerWhaleDic.Left);
        }
    }

    /// <summary>
    /// OnEnable 시점에 수행할 작업입니다.
    /// </summary>
    public override void EnemyOnEnable() { }
    /// <summary>
    /// Update 시점에서 수행할 작업입니다.
    /// </summary>
    public override void EnemyUpdate()
    {
        Tick();
    }
    /// <summary>
    /// FixedUpdate 시점에서 수행할 작업입니다.
    /// </summary>
    public override void EnemyFixedUpdate()
    {
        ProcessScanning(); // 탐색
        ApplyMove(); // 행동
    }

    /// <summary>
    /// KillerWhale의 방향성 처리
    /// </summary>
    /// <param name="move_dic">이동 방향성</param>
    private void ProcessMove(EKillerWhaleDic move_dic)
    {
        if (move_dic == EKillerWhaleDic.Random)
        {
            // The max of Range is exclusive, so this draws -1, 0 or 1. A 0 sets x speed to zero
            // and leaves the facing and colliders unchanged.
            move_dic = (EKillerWhaleDic)UnityEngine.Random.Range((int)EKillerWhaleDic.Left, (int)EKillerWhaleDic.Right + 1);
        }

        dic.x = killerWhaleData.speed * (int)move_dic;

        // 방향에 따른 콜라이더, 애니메이터 등 변경
        if (move_dic == EKillerWhaleDic.Left)
        {
            col = leftCollider;
            render.flipX = false;
            myScanRender.flipX = false;

            leftCollider.enabled = true;
            rightCollider.enabled = false;

            if (nowTracking)
                anim.SetBool("attack", true);
        }
        else if (move_dic == EKillerWhaleDic.Right)
        {
            col = rightCollider;
            render.flipX = true;
            myScanRender.flipX = true;

            leftCollider.enabled = false;
            rightCollider.enabled = true;

            if (nowTracking)
                anim.SetBool("attack", true);
        }
    }

    /// <summary>
    /// 적 개체 공격, 이동 처리
    /// </summary>
    private void ApplyMove()
    {
        // 최종 이동 변수
        Vector2 setMove = Vector2.zero;

        // X축 이동
        setMove.x = dic.x * Time.fixedDeltaTime;
        // 플레이어 추적 중이면 가속
        if (nowTracking)
        {
            // Chasing moves 1.85 times the normal speed, so a speed of 2 becomes 3.7 units per
            // second.
            setMove.x *= 1.85f;
        }

        // Y축은 rigidbody에서 제어
        setMove.y = rigid.linearVelocityY;

        // 적 개체 이동
        rigid.linearVelocity = setMove;
    }

    /// <summary>
    /// 플레이어와 벽 감지
    /// </summary>
    public (RaycastHit2D playerRay, RaycastHit2D wallRay, Vector2 dir) Scan()
    {
        // 충돌체의 현재 정보
        Vector3 originPosition = col.bounds.center;
        Vector3 originSize = col.bounds.size;
        Vector2 dir = Vector2.zero;
        // 길이
        float trackingRange = 4.5f;
        // 방향성 조회
        if (render.flipX) // flip이 true이면 오른쪽을 본다는 조건 하에
        {
            dir = Vector2.right;
        }
        else
        {
            dir = Vector2.left;
        }

        var playerRay = Physics2D.BoxCast(originPosition, originSize, 0f, dir, trackingRange, LayerMask.GetMask("Player"));
        // 벽 감지
        trackingRange = 1.5f;
        var wallRay = Physics2D.BoxCast(originPosition, originSize, 0f, dir, trackingRange, LayerMask.GetMask("Wall"));

        return (playerRay, wallRay, dir);
    }

    /// <summary>
    /// KillerWhale의 추적 해제 딜레이
    /// </summary>
    /// <returns></returns>
    private async UniTaskVoid CoolTracking()
    {
        trackingTask = new CancellationTokenSource();
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(this.GetCancellationTokenOnDestroy(), trackingTask.Token);
        var ct = linkedCts.Token;

        try
        {
            // After trackingTime without a new start, the chase ends and the whale turns a random
            // way.
            await UniTask.Delay(TimeSpan.FromSeconds(killerWhaleData.trackingTime), cancellationToken: ct);
            nowTracking = false;
            anim.SetBool("attack", false);
            ProcessMove(EKillerWhaleDic.Random);
        }
        catch (OperationCanceledException) { }
        finally
        {
            // Clears the flag in every outcome, so a later loss of sight can start a new
            // countdown.
            coolTracking = false;
            trackingTask?.Dispose();
            trackingTask = null;
        }
    }

    /// <summary>
    /// 주변 감지
    /// </summary>
    private void ProcessScanning()
    {
        lastScan = Scan();
        // 감지 유무
        if(lastScan.playerRay.collider != null)
        {
            nowTracking = true;
            TickReset();
            // Seeing the player again ends a give-up countdown that is running.
            trackingTask?.Cancel();

            if(render.flipX) // 오른쪽이면
            {
                ProcessMove(EKillerWhaleDic.Right);
            }
            else
            {
                ProcessMove(EKillerWhaleDic.Left);
            }
        }
        else if(nowTracking && !coolTracking)
        {
            coolTracking = true;
            CoolTracking().Forget();
        }

        // 벽 감지
        if (lastScan.wallRay.collider != null)
        {
            TickReset();

            if(render.flipX)
            {
                ProcessMove(EKillerWhaleDic.Left);
            }
            else
            {
                ProcessMove(EKillerWhaleDic.Right);
            }
        }
    }

    /// <summary>
    /// 일정 시간마다 Move 함수 호출
    /// </summary>
    private void Tick()
    {
        // 추척 중이면 종료
        if (nowTracking)
            return;

        tickTime += Time.deltaTime;

        if(tickTime >= killerWhaleData.moveChangeTime)
        {
            tickTime = 0;
            ProcessMove(EKillerWhaleDic.Random);
        }
    }

    /// <summary>
    /// 틱 사용 변수 초기화
    /// </summary>
    private void TickReset()
    {
        tickTime = 0;
    }
}
