using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// 적 오브젝트에 대한 기본 클래스입니다.
/// </summary>
public class Enemy : Mover
{
    // 적 variable
    [SerializeField] protected bool sleep;      // 잠자기 상태 확인
    [SerializeField] private float attackDamage; // 공격시 입히는 데미지
    [SerializeField] private bool isDamageable; // 공격 가능 유무

    /// <summary>
    /// Runtime sleep state. It copies the inspector sleep value at awake, then changes only through
    /// the Sleep property.
    /// </summary>
    protected bool nowSleep;    // 잠자기 여부(현재)
    protected bool upgrade;     // 업그레이드 여부
    /// <summary>
    /// 적이 공격시 입히는 데미지
    /// </summary>
    public float AttackDamage { get { return attackDamage; } set { attackDamage = value; } }
    /// <summary>
    /// 데미지 판정 유무
    /// </summary>
    public bool IsDamageable { get { return isDamageable; } set { isDamageable = value; } }

    /// <summary>
    /// Awake 시점에 수행할 작업입니다.
    /// </summary>
    public override void MoverAwake()
    {
        // Copied before EnemyAwake so subclasses see the starting sleep state.
        nowSleep = sleep;
        EnemyAwake();
    }

    /// <summary>
    /// Start 시점에 수행할 작업입니다.
    /// </summary>
    public override void MoverStart()
    {
        EnemyStart();
    }

    /// <summary>
    /// OnEnable 시점에 수행할 작업입니다.
    /// </summary>
    public override void MoverOnEnable()
    {
        // Every enabled enemy hears all broadcast sounds, upgrades and alerts; unsubscribing in
        // OnDisable stops a disabled enemy from reacting.
        EnemyEvent.HearSound += OnHearSound;    // 소리 감지
        EnemyEvent.UpgradeEnemy += Upgrade;     // 업그레이드 여부
        EnemyEvent.MaximumAlert += TriggerFullAlert;    // 초경계 여부

        EnemyOnEnable();
    }

    /// <summary>
    /// OnDisable 시점에 수행할 작업입니다.
    /// </summary>
    public override void MoverOnDisable()
    {
        EnemyEvent.HearSound -= OnHearSound;    // 소리 감지
        EnemyEvent.UpgradeEnemy -= Upgrade;     // 업그레이드 여부
        EnemyEvent.MaximumAlert -= TriggerFullAlert;    // 초경계 여부

        EnemyOnDisable();
    }

    /// <summary>
    /// Update 시점에서 수행할 작업입니다.
    /// </summary>
    public override void MoverUpdate()
    {
        EnemyUpdate();
    }

    /// <summary>
    /// FixedUpdate 시점에서 수행할 작업입니다.
    /// </summary>
    public override void MoverFixedUpdate()
    {
        EnemyFixedUpdate();
    }

    public override void MoverOnCollisionEnter2D(Collision2D collision)
    {
        EnemyOnCollisionEnter2D(collision);
    }

    public override void MoverOnCollisionStay2D(Collision2D collision)
    {
        EnemyOnCollisionStay2D(collision);
    }

    public override void MoverOnCollisionExit2D(Collision2D collision)
    {
        EnemyOnCollisionExit2D(collision);
    }

    public override void MoverOnTriggerEnter2D(Collider2D collision)
    {
        EnemyOnTriggerEnter2D(collision);
    }

    public override void MoverOnTriggerStay2D(Collider2D collision)
    {
        EnemyOnTriggerStay2D(collision);
    }

    public override void MoverOnTriggerExit2D(Collider2D collision)
    {
        EnemyOnTriggerExit2D(collision);
    }

    // 외부 호출 변수
    /// <summary>
    /// 잠자기 여부
    /// </summary>
    public bool Sleep { get { return nowSleep; } set { nowSleep = value; } }

    // 연장성 함수
    public virtual void EnemyAwake()
    {
        
    }

    public virtual void EnemyStart()
    {
        
    }

    public virtual void EnemyOnEnable()
    {
        
    }

    public virtual void EnemyOnDisable()
    {
        
    }

    public virtual void EnemyUpdate()
    {
        
    }

    public virtual void EnemyFixedUpdate()
    {
        
    }

    public virtual void EnemyOnCollisionEnter2D(Collision2D collision)
    {
        
    }

    public virtual void EnemyOnCollisionStay2D(Collision2D collision)
    {
        
    }

    public virtual void EnemyOnCollisionExit2D(Collision2D collision)
    {
        
    }

    public virtual void EnemyOnTriggerEnter2D(Collider2D collision)
    {
        
    }

    public virtual void EnemyOnTriggerStay2D(Collider2D collision)
    {
        
    }

    public virtual void EnemyOnTriggerExit2D(Collider2D collision)
    {
        
    }

    // 외부 호출 함수
    public virtual void TriggerFullAlert(bool active)
    {
        // This changes the inspector sleep field, not nowSleep, so the Sleep property does not
        // reflect the alert.
        sleep = !active;
    }

    public virtual void Move(int move_dic)
    {
        
    }

    public virtual void Sound(Vector2 pos, bool shout)
    {
        
    }

    /// <summary>
    /// soundValue works as a hearing radius in world units: a sound of value 5 reaches an enemy 4
    /// units away but not one 6 units away.
    /// </summary>
    public void OnHearSound(Vector2 soundVec, float soundValue, bool shout)
    {
        // 청각 이외로는 감지하지 않기
        if (!hearSound)
            return;

        // 적과 거리 계산
        var distance = Vector2.Distance(transform.position, soundVec);

        // 소리값 예외처리
        if (soundValue <= 0)
            return;

        if (distance > soundValue)
            return;

        // 방향성 재설정
        Sound(soundVec, shout);
    }

    // 내부 호출 함수
    protected void Upgrade(bool active)
    {
        // Only stores the flag; subclasses decide what an upgraded enemy does.
        upgrade = active;
    }
}
