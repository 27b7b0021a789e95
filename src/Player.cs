/*
 * Drives a keyboard-controlled character through Mover's per-frame hooks: MoverUpdate turns key
 * presses and releases into direction flags and action calls, and MoverFixedUpdate checks the
 * ground with a box cast, settles the jump and fall animation, applies knockback and writes the
 * final velocity. Enemy contact runs a damage path that lowers health, throws fish, moves the
 * object to the Attacked layer and chains BlinkLoop with CoolAttacked, which restore layer and
 * alpha after two configured delays. Water triggers raise a signal that ApplyWaterPhysics turns
 * into entering or leaving swim mode. Slide, stealth and swim each swap the active collider, and
 * the shared dic vector carries direction from input, slide deceleration and swimming into
 * ApplyMovement.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class Player : Mover
{
    /// <summary>
    /// Horizontal direction set by the most recent horizontal key press or release;
    /// ProcessMovementSignals moves only when this agrees with the held flag for the same side.
    /// </summary>
    public enum EPlayerDirectionX
    {
        Left = -1,
        None = 0,
        Right = 1
    }

    /// <summary>
    /// Vertical direction, acted on only while swimming; Up and Down make ProcessMovementSignals
    /// set dic.y to plus or minus playerData.speed.
    /// </summary>
    public enum EPlayerDirectionY
    {
        Down = -1,
        None = 0,
        Up = 1
    }

    // ====================
    // Unity Inspector Fields
    // ====================

    [SerializeField] private PlayerData playerData;

    // ========================
    // Setting
    // ========================

    // 위
    private KeyCode upKeyCode = KeyCode.W;

    // 왼쪽
    private KeyCode leftKeyCode = KeyCode.A;

    // 아래
    private KeyCode downKeyCode = KeyCode.S;

    // 오른쪽
    private KeyCode rightKeyCode = KeyCode.D;

    // 점프
    private KeyCode jumpKeyCode = KeyCode.Space;

    // 미끄러지기
    private KeyCode slideKeyCode = KeyCode.S;

    // 설원 낮게 걷기
    private KeyCode slowKeyCode = KeyCode.LeftControl;

    // 은신
    private KeyCode stealthKeyCode = KeyCode.LeftShift;

    // 상자 열기
    private KeyCode boxOpenKeyCode = KeyCode.G;

    // 물고기 뱉기
    private KeyCode spitFishKeyCode = KeyCode.C;

    // 일시정지
    private KeyCode escKeyCode = KeyCode.Escape;

    // ========================
    // Cached input / movement flags
    // ========================

    // 점프 신호
    private bool jumpKey = false;

    // 왼쪽 누르고 있나
    private bool leftSignal = false;

    // 오른쪽 누르고 있나
    private bool rightSignal = false;

    // 위 신호
    private bool upSignal = false;

    // 아래 신호
    private bool downSignal = false;

    // ========================
    // Runtime flags
    // ========================

    // 인게임 시작신호
    private bool fly = false;

    // 공격 당했을 때 깜박 거리기
    private bool blink = false;

    // 은신바에 닿았을 때 신호
    private bool stealthSignal = false;

    // 미끄러지기 gizmo
    private bool nowSlide = false;

    // 점프 했나
    private bool nowJump = false;

    // 움직였나
    private bool nowMove = false;

    // 현재 공격 당하고 있나
    private bool nowAttacked = false;

    // 현재 은신 상태인가
    private bool nowStealth = false;

    // 느리게 걷기 활성화
    private bool slow = false;

    // 피격 이후 잠시동안 움직임 비활성화
    private bool movePossible = false;

    // 물속인가
    private bool nowSwim = false;

    // 수영 신호
    private bool swimSignal = false;

    // 적에게 잉크 공격 받았는가
    private bool attackedInk = false;

    // 중복 수영확인
    private bool swimColliding = false;

    // 소리
    private float soundValue = 0f;

    // 이동속도
    private float moverSliderValue = 0f;

    // 내 체력바
    private float myHpCount;

    // 레이어값
    private int layerValue;

    // 물고기 개수
    private int fishCount = 0;

    // 열쇠 개수
    private int keyCount = 0;

    // 공격받을 때 힘
    private Vector2 flyVec;

    // 보물상자 참조
    private TreasureBox box;

    // UniTask
    private CancellationTokenSource blinkTask;
    /// <summary>
    /// Held by ProcessSlideMotion while it decelerates dic.x; EnterSlide and ExitSlide cancel and
    /// dispose it, so at most one deceleration loop writes dic.x.
    /// </summary>
    private CancellationTokenSource slideTask;
    /// <summary>
    /// Created by CoolAttacked; BlinkLoop cancels any earlier one before starting a new cooldown,
    /// so a fresh hit restarts both cooldown delays.
    /// </summary>
    private CancellationTokenSource attackedTask;
    /// <summary>
    /// While this is non-null MoverFixedUpdate starts no new ApplyWaterPhysics, so only one water
    /// transition runs at a time; the finally block there clears it again.
    /// </summary>
    private CancellationTokenSource waterTask;

    // 방향
    private EPlayerDirectionX directionX;
    /// <summary>
    /// Written only by the swim branch of ProcessKeyboardInput and reset to None by ExitSwim.
    /// </summary>
    private EPlayerDirectionY directionY;

    #region Property
    /// <summary>
    /// Spent one at a time when the box-open key is pressed; a box opens only while this is above
    /// zero.
    /// </summary>
    public int KeyCount
    {
        get => keyCount;
        set => keyCount = value;
    }

    /// <summary>
    /// A null box makes the box-open key do nothing.
    /// </summary>
    public TreasureBox Box
    {
        get => box;
        set => box = value;
    }

    /// <summary>
    /// The setter broadcasts the new count through GameEvent.SendGetFish; SpitFish writes the field
    /// directly and sends the same event itself.
    /// </summary>
    public int FishCount
    {
        get => fishCount;
        set
        {
            fishCount = value;
            GameEvent.SendGetFish(fishCount);
        }
    }
    /// <summary>
    /// When true, ApplyMovement uses slowSpeed and an animation speed of 0.3, the same as slow
    /// walking.
    /// </summary>
    public bool AttackedInk
    {
        get => attackedInk;
        set => attackedInk = value;
    }
    #endregion

    #region Collision & Trigger
    /// <summary>
    /// Solid contact with an enemy-layer collider plays the hurt sound and zeroes the noise level
    /// before damage; nowAttacked stops this from repeating on every physics step until
    /// CoolAttacked clears it.
    /// </summary>
    public override void MoverOnCollisionStay2D(Collision2D collision)
    {
        if (collision.collider.gameObject.layer == Object.LAYER_ENEMY && !nowAttacked)
        {
            SoundEvent.SendPlaySFXSound(EGameSoundType.PenguinAttacked, transform.position);
            soundValue = 0f;
            HandleAttacked(collision.collider);
        }
    }

    public override void MoverOnTriggerEnter2D(Collider2D collision)
    {
        // 물에 빠지면 수영 시작
        if (collision.gameObject.CompareTag("Water") && !swimSignal)
        {
            if(swimColliding == true)
            {
                return;
            }

            // swimColliding stays true until the 0.5 second cooldown in ApplyWaterPhysics ends, so
            // more water contacts during a transition are ignored.
            swimColliding = true;
            swimSignal = true;
            return;
        }

        // 탈출
        if (collision.gameObject.CompareTag("End"))
        {
            // Reaching the End trigger reports the tutorial quest as finished and ends the game.
            TutorialEvent.SendQuestFinished();
            GameEvent.SendGameFinished();
        }
    }

    public override void MoverOnTriggerStay2D(Collider2D collision)
    {
        // 은신바에 닿으면 은신 활성화
        if (collision.gameObject.CompareTag("Stealth"))
        {
            // Re-set on every physics step inside a Stealth zone; Stealth(true) is accepted only
            // while this is true.
            stealthSignal = true;
        }

        // Enemy Layer에 닿으면
        if (collision.gameObject.layer == Object.LAYER_ENEMY && !nowAttacked)
        {
            // Trigger contacts hurt like solid ones but without the hurt sound.
            HandleAttacked(collision);
        }
    }

    public override void MoverOnTriggerExit2D(Collider2D collision)
    {
        // 은신바에서 떨어지면 은신 비활성화
        if (collision.gameObject.CompareTag("Stealth"))
        {
            stealthSignal = false;
        }

        // 참조된 필드를 벗어나면
        else if (collision.gameObject.CompareTag("Boundary"))
        {
            // Leaving a Boundary trigger asks listeners to re-activate the background.
            GameEvent.SendBackgroundActive();
        }
    }
    #endregion

    #region Attacked functions
    /// <summary>
    /// 일정시간동안 깜빡 거리는 함수
    /// </summary>
    private async UniTaskVoid BlinkLoop()
    {
        // The token source is made before the previous cooldown is cancelled and a new
        // CoolAttacked starts; that cooldown later stops this loop through blinkTask, and object
        // destruction stops it through the linked token.
        blinkTask = new CancellationTokenSource();
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(
            this.GetCancellationTokenOnDestroy(),
            blinkTask.Token);
        var token = linkedCts.Token;

        attackedTask?.Cancel();
        attackedTask?.Dispose();
        attackedTask = null;
        CoolAttacked().Forget();

        try
        {
            // The colour is copied once, so its RGB stays fixed and only alpha flips, between 0.8
            // and 0.5 every blinkTime seconds; with blinkTime 0.1 it changes ten times a second,
            // the first change one interval after the hit.
            Color color = render.color;

            while (!token.IsCancellationRequested)
            {
                await UniTask.Delay(
                    TimeSpan.FromSeconds(playerData.blinkTime),
                    cancellationToken: token);

                if (blink)
                {
                    blink = false;
                    color.a = 0.8f;
                }
                else
                {
                    blink = true;
                    color.a = 0.5f;
                }

                render.color = color;
            }
        }
        catch (OperationCanceledException)
        {
            // 정상 종료
        }
    }

    /// <summary>
    /// 피격 판정 쿨타임
    /// </summary>
    private async UniTaskVoid CoolAttacked()
    {
        // Two delays in a row: after movePossibleCoolTime the player can move again, and after a
        // further attackedCoolTime hits count again; with 0.5 and 1.0 control returns at 0.5 s and
        // vulnerability at 1.5 s. A cancel at either await skips everything after it.
        attackedTask = new CancellationTokenSource();
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(
            this.GetCancellationTokenOnDestroy(),
            attackedTask.Token);
        var token = linkedCts.Token;

        try
        {
            // 점멸 시간동안 잠시 무적
            await UniTask.Delay(
                TimeSpan.FromSeconds(playerData.movePossibleCoolTime),
                cancellationToken: token);
            movePossible = true;

            // 쿨타임 이후 다시 피격 가능
            await UniTask.Delay(
                TimeSpan.FromSeconds(playerData.attackedCoolTime),
                cancellationToken: token);

            // Blinking stops before alpha is restored, so the loop cannot overwrite the final
            // colour.
            if (blinkTask != null)
            {
                blinkTask?.Cancel();
                blinkTask?.Dispose();
                blinkTask = null;
            }
            nowAttacked = false;

            Color color = render.color;
            // Stealth and swimming each draw the sprite at half alpha, so the restored alpha
            // follows whichever is still active.
            if (nowStealth || nowSwim)
            {
                color.a = 0.5f;
            }
            else
            {
                color.a = 1f;
            }
            render.color = color;

            // While stealthed the object stays on the Attacked layer; ExitStealth switches it back
            // to Player.
            if (!nowStealth)
            {
                ChangeLayer("Player");
            }
        }
        catch (OperationCanceledException)
        {
            // 정상 취소 처리
        }
    }

    /// <summary>
    /// Enemy Attacked
    /// </summary>
    private void HandleAttacked(Collider2D collision)
    {
        // 피격 오브젝트 컴포넌트 가져오기
        Enemy enemy = collision.transform.parent.gameObject.GetComponent<Enemy>();
        // Both components come from the collider's parent, so the hit collider sits on a child
        // object; a parent with no Enemy, a sleeping enemy or a non-damageable one does no damage.
        Mover searcher = collision.transform.parent.gameObject.GetComponent<Mover>();

        // 상호작용 중이거나 무적 상대에게는 공격받지 않음
        if (enemy == null || enemy.Sleep || !enemy.IsDamageable)
        {
            // For a harmless contact, when moverSliderValue is above 0.4 the other Mover is moved
            // to the Ignore layer.
            if (moverSliderValue > 0.4f && searcher != null)
            {
                searcher.ChangeLayer("Ignore");
            }
            return;
        }

        // 피격 판정
        nowAttacked = true;
        // movePossible false makes ApplyMovement stop steering on land until the first cooldown
        // delay ends.
        movePossible = false;

        // 체력 감소
        if (myHpCount > 0f)
        {
            // Damage is applied only while health is positive and can push it below zero, e.g. 0.3
            // minus 0.5 gives -0.2, which the check below treats as death.
            myHpCount -= enemy.AttackDamage;
            GameEvent.SendPlayerAttacked(myHpCount);
        }

        // Switching to the Attacked layer also stops ApplyMovement from broadcasting noise to
        // enemies.
        ChangeLayer("Attacked");

        // 피격 시 물고기 튕김
        SpitFish(render.flipX ? Vector2.right : Vector2.left, 2.5f);
        SpitFish(render.flipX ? Vector2.left : Vector2.right, 2.5f);

        if (myHpCount <= 0)
        {
            // Death skips blinking, so the cooldown that would restore the layer never starts.
            HandleDeath();
        }
        else
        {
            // 점멸 시작
            blinkTask?.Cancel();
            blinkTask?.Dispose();
            blinkTask = null;
            BlinkLoop().Forget();
        }

        // 수영중엔 멀리 날라가지 않음
        if (nowSwim)
        {
            return;
        }

        // 뒤로 튕겨짐
        fly = true;
        if (collision.transform.position.x > transform.position.x)
        {
            flyVec.x = -playerData.attackedFlyPower;
        }
        else
        {
            flyVec.x = playerData.attackedFlyPower;
        }
    }

    /// <summary>
    /// UI에서 표시되는 파티클이랑 동기화
    /// </summary>
    private void HandleUIAttacked()
    {
        // Reached through the GameEvent.PlayerAttacked subscription; each event takes a fixed 0.2
        // from health and then runs the same death check.
        if (myHpCount > 0f)
        {
            myHpCount -= 0.2f;
            GameEvent.SendPlayerAttacked(myHpCount);
        }

        if (myHpCount <= 0)
        {
            HandleDeath();
        }
    }

    /// <summary>
    /// 체력 0일 때 처리
    /// </summary>
    private void HandleDeath()
    {
        // 충돌 끄기
        leftCollider.enabled = false;
        // Both standing colliders are turned off and only the slide collider for the facing side
        // stays on, so the body lies flat on the ground.
        rightCollider.enabled = false;

        if (render.flipX)
        {
            leftSlideCollider.enabled = false;
            rightSlideCollider.enabled = true;
        }
        else
        {
            leftSlideCollider.enabled = true;
            rightSlideCollider.enabled = false;
        }

        anim.enabled = false;
        // Turning off the animator keeps it from replacing dieSprite, and disabling this component
        // stops its per-frame updates.
        enabled = false;

        // Horizontal speed is zeroed but vertical speed is kept, so a player who dies in the air
        // still falls.
        rigid.linearVelocity = new Vector2(0f, rigid.linearVelocityY);
        render.sprite = playerData.dieSprite;

        // 인게임 종료
        GameEvent.SendGameOver();
    }

    /// <summary>
    /// 피격 시 뒤로 튕겨짐
    /// </summary>
    private void ProcessFlyIfNeeded()
    {
        // Velocity is cleared first, so the push does not add to the current motion. The impulse
        // is flyVec times fixedDeltaTime with an upward part of half jumpPower; e.g. jumpPower
        // 1000 and a 0.02 step give a vertical impulse of 10.
        if (!fly)
        {
            return;
        }

        fly = false;
        flyVec.y = playerData.jumpPower / 2f;
        rigid.linearVelocity = Vector2.zero;
        rigid.AddForce(flyVec * Time.fixedDeltaTime, ForceMode2D.Impulse);
    }
    #endregion

    #region Update & FixedUpdate
    public override void MoverAwake()
    {
        // col is picked from the current flip before all four colliders are turned off and it is
        // turned back on, so exactly one collider starts active.
        col = render.flipX ? rightCollider : leftCollider;

        // 충돌체 초기화
        leftCollider.enabled = false;
        rightCollider.enabled = false;
        leftSlideCollider.enabled = false;
        rightSlideCollider.enabled = false;
        col.enabled = true;

        // 초기값 설정
        myHpCount = playerData.hp;
        // The starting sorting order is stored so ExitStealth can restore it after stealth sets it
        // to 0.
        layerValue = render.sortingOrder;
        movePossible = true;

        // 시작 시 초기화
        dic = Vector2.zero;
    }

    public override void MoverOnEnable()
    {
        // Paired with the unsubscribe in MoverOnDisable, so UI hit events lower health only while
        // the component is enabled.
        GameEvent.PlayerAttacked += HandleUIAttacked;
    }

    public override void MoverOnDisable()
    {
        GameEvent.PlayerAttacked -= HandleUIAttacked;
    }

    public override void MoverUpdate()
    {
        ProcessKeyboardInput();
    }

    public override void MoverFixedUpdate()
    {
        // The order matters: ground is checked before ProcessJump uses it, and knockback comes
        // before ApplyMovement, which returns early while hit-locked and so does not overwrite the
        // push.
        var downHit = CheckGround();

        ProcessJump(downHit);
        ProcessFlyIfNeeded();
        ApplyMovement();

        // Water
        if (waterTask == null)
        {
            ApplyWaterPhysics().Forget();
        }
    }

    /// <summary>
    /// 아래 방향 레이로 바닥 체크
    /// </summary>
    private RaycastHit2D CheckGround()
    {
        // The cast box is as wide as the active collider and one fifth as tall, centred on its
        // bottom edge and moved 0.1 units down against ground and object layers; a 1 by 2 collider
        // casts a 1 by 0.4 box.
        Vector3 boxSize = col.bounds.size;
        Vector2 direction = Vector2.down;
        Vector2 origin = new Vector2(
            col.bounds.center.x,
            col.bounds.min.y);
        boxSize.y /= 5f;
        float distance = 0.1f;
        int rayMask = Object.LayerMaskFor(Object.LAYER_GROUND, Object.LAYER_OBJECT);

        return Physics2D.BoxCast(
            origin,
            boxSize,
            0f,
            direction,
            distance,
            rayMask);
    }

    /// <summary>
    /// 점프
    /// </summary>
    public void Jump(bool press)
    {
        // Only sets a latch; ProcessJump reads it on the next grounded fixed step, so several
        // presses before then count as one jump.
        if (press && !jumpKey)
        {
            jumpKey = true;
        }
    }

    /// <summary>
    /// 미끄러짐
    /// </summary>
    public void Slide(bool press)
    {
        // 은신중이라면
        if (nowStealth)
        {
            return;
        }

        // Ignored while stealthed; a press starts a slide and a release ends it.
        if (press)
        {
            EnterSlide();
        }
        else
        {
            ExitSlide();
        }
    }

    /// <summary>
    /// 춤추기
    /// </summary>
    public void Shout(bool press)
    {
        // Acts only on press and not while stealthed.
        if (!press)
        {
            return;
        }

        // 은신중이라면
        if (nowStealth)
        {
            return;
        }

        int scanMask = Object.LayerMaskFor(Object.LAYER_ENEMY, Object.LAYER_OBJECT);

        // Every enemy or object collider within scanRange has Scan(true) called on the Object
        // component of its parent; colliders with no parent are skipped, and a parent with several
        // hit colliders is scanned once per collider.
        Collider2D[] hits = Physics2D.OverlapCircleAll(
            transform.position,
            playerData.scanRange,
            scanMask);

        foreach (Collider2D hit in hits)
        {
            Transform enemyTr = hit.transform.parent;
            if (enemyTr == null)
            {
                continue;
            }

            Object targetObject = enemyTr.GetComponent<Object>();
            if (targetObject != null)
            {
                targetObject.Scan(true);
            }
        }
    }

    /// <summary>
    /// 은신
    /// </summary>
    public void Stealth(bool press)
    {
        // Stealth can be toggled only inside a Stealth zone; a release ends stealth only when
        // stealth is on.
        if (!stealthSignal)
        {
            return;
        }

        if (press)
        {
            EnterStealth();
        }
        else if (nowStealth)
        {
            ExitStealth();
        }
    }
    #endregion

    #region Input & Movement
    /// <summary>
    /// 키보드 입력 처리
    /// </summary>
    private void ProcessKeyboardInput()
    {
        // 수영 중일 때 수직 이동
        if (nowSwim)
        {
            // While swimming, the latest pressed vertical key wins, and releasing one falls back
            // to the other if it is still held; hold W, then S, and the direction is Down, then
            // release S and it returns to Up.
            if (Input.GetKeyDown(upKeyCode))
            {
                upSignal = true;

                directionY = EPlayerDirectionY.Up;
                ProcessMovementSignals();
            }
            else if (Input.GetKeyUp(upKeyCode))
            {
                upSignal = false;

                directionY = downSignal ? EPlayerDirectionY.Down : EPlayerDirectionY.None;

                ProcessMovementSignals();
            }

            if (Input.GetKeyDown(downKeyCode))
            {
                downSignal = true;

                directionY = EPlayerDirectionY.Down;

                ProcessMovementSignals();
            }
            else if (Input.GetKeyUp(downKeyCode))
            {
                downSignal = false;

                directionY = upSignal ? EPlayerDirectionY.Up : EPlayerDirectionY.None;
                ProcessMovementSignals();
            }
        }

        // 육지일 때 액션
        else
        {
            // The slide key and the down key are both S, and the swim or land branch decides which
            // meaning it has.
            if (Input.GetKeyDown(slideKeyCode))
            {
                Slide(true);
            }
            else if (Input.GetKeyUp(slideKeyCode))
            {
                Slide(false);
            }

            // During a slide, slow, jump and stealth keys are ignored, including their releases.
            if (!nowSlide)
            {
                if (Input.GetKeyDown(slowKeyCode))
                {
                    slow = true;
                    MoveSound();
                }
                else if (Input.GetKeyUp(slowKeyCode))
                {
                    slow = false;
                    MoveSound();
                }

                if (Input.GetKeyDown(jumpKeyCode))
                {
                    Jump(true);
                }

                if (Input.GetKeyDown(stealthKeyCode))
                {
                    Stealth(true);
                }
                else if (Input.GetKeyUp(stealthKeyCode))
                {
                    Stealth(false);
                }
            }
        }

        // 가로 이동
        if (Input.GetKeyDown(leftKeyCode))
        {
            leftSignal = true;

            directionX = EPlayerDirectionX.Left;
            ProcessMovementSignals(true);
        }
        else if (Input.GetKeyUp(leftKeyCode))
        {
            leftSignal = false;

            directionX = rightSignal ? EPlayerDirectionX.Right : EPlayerDirectionX.None;
            ProcessMovementSignals();
        }

        if (Input.GetKeyDown(rightKeyCode))
        {
            rightSignal = true;

            directionX = EPlayerDirectionX.Right;
            ProcessMovementSignals(true);
        }
        else if (Input.GetKeyUp(rightKeyCode))
        {
            rightSignal = false;

            directionX = leftSignal ? EPlayerDirectionX.Left : EPlayerDirectionX.None;
            ProcessMovementSignals();
        }

        // 상자 열기
        if (Input.GetKeyDown(boxOpenKeyCode) && box != null && keyCount > 0)
        {
            keyCount -= 1;
            box.Open();
        }

        // 물고기 뱉기
        if (Input.GetKeyDown(spitFishKeyCode) && fishCount > 0)
        {
            // The spit key throws one fish toward the facing side at power 5.
            SpitFish(render.flipX ? Vector2.right : Vector2.left, 5f);
        }

        // 세팅창 열기
        if (Input.GetKeyDown(escKeyCode))
        {
            // Escape sends SettingEvent.SendSettingActive(false).
            SettingEvent.SendSettingActive(false);
        }
    }

    /// <summary>
    /// 최종 움직임
    /// </summary>
    private void ApplyMovement()
    {
        // While hit-locked on land this returns and leaves the knockback alone; in water movement
        // continues during the lock.
        if (!movePossible && !nowSwim)
        {
            return;
        }

        // 속도 계산
        float animValue = slow || attackedInk ? 0.3f : 1f;
        anim.speed = animValue;

        float speed = slow || attackedInk ? playerData.slowSpeed : playerData.speed;

        // 소리
        if (gameObject.layer != LayerMask.NameToLayer("Attacked"))
        {
            EnemyEvent.SendHearSound(transform.position, soundValue);
        }

        // 최종 속도
        Vector2 vec = Vector2.zero;
        // dic.x is a unit direction scaled here, e.g. -1 at speed 3 gives -3; in water dic.y
        // already holds a speed, and on land gravity's vertical speed is kept.
        vec.x = dic.x * speed;
        if (nowSwim)
        {
            vec.y = dic.y;
        }
        else
        {
            vec.y = rigid.linearVelocity.y;
        }

        rigid.linearVelocity = vec;
    }

    /// <summary>
    /// Water
    /// </summary>
    private async UniTaskVoid ApplyWaterPhysics()
    {
        if (!swimSignal)
        {
            waterTask?.Cancel();
            waterTask?.Dispose();
            waterTask = null;
            return;
        }

        // waterTask is set before the first await, so MoverFixedUpdate sees a transition pending
        // and starts no second one.
        waterTask = new CancellationTokenSource();
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(
            this.GetCancellationTokenOnDestroy(),
            waterTask.Token);
        var token = linkedCts.Token;
        try
        {
            // The signal is used up at once, so one trigger contact causes one transition.
            swimSignal = false;

            // 수영중이라면 수영 종료, 뜨면서 쿨타임
            if (nowSwim)
            {
                // Leaving water gives a small upward impulse of jumpPower / 40, then waits 0.5 s
                // before water contacts count again.
                rigid.AddForce(Vector2.up * playerData.jumpPower / 40f, ForceMode2D.Impulse);
                ExitSwim();

                // 쿨타임
                await UniTask.Delay(
                    TimeSpan.FromSeconds(0.5f),
                    cancellationToken: token);
                swimColliding = false;
            }

            // 수영 시작
            else
            {
                // Entering water waits 0.3 s before swim mode starts, then ends any slide so slide
                // deceleration and slide colliders do not carry into the water.
                await UniTask.Delay(
                    TimeSpan.FromSeconds(0.3f),
                    cancellationToken: token);

                EnterSwim();

                if (nowSlide)
                {
                    ExitSlide();
                }

                // 쿨타임
                await UniTask.Delay(
                    TimeSpan.FromSeconds(0.5f),
                    cancellationToken: token);
                swimColliding = false;
            }
        }
        catch (OperationCanceledException)
        {
            // 정상 취소 처리
        }
        finally
        {
            // Clearing the source here, after success or cancel, lets the next fixed step start
            // another transition.
            waterTask.Dispose();
            waterTask = null;
        }
    }
    #endregion

    #region State transition
    // ===================================
    // 상태 전환 엔트리(동작별로 한 명만 연결)
    // ===================================
    private void EnterSlide()
    {
        // A second slide cannot start while one runs, and none starts in water.
        if (nowSlide || nowSwim) return;

        // The slide sound plays only on ground, but the slide itself also starts in the air.
        var ground = CheckGround();
        if (ground.collider != null)
            SoundEvent.SendPlaySFXSound(EGameSoundType.PenguinSliding, transform.position);

        SoundValue = 0f;
        nowSlide = true;
        slow = false;

        // nowSlide is already true here, so the slide collider for the facing side becomes active.
        SetFacingColliders(render != null && render.flipX);
        anim.SetBool("jump", false);
        anim.SetBool("slide", true);

        // Any earlier deceleration is stopped before a new one starts from the current dic.x.
        slideTask?.Cancel();
        slideTask?.Dispose();
        slideTask = null;

        ProcessSlideMotion().Forget();
    }

    private void ExitSlide()
    {
        // 슬라이드 코루틴 중지
        slideTask?.Cancel();
        slideTask?.Dispose();
        slideTask = null;

        // nowSlide is cleared before SetFacingColliders so the standing collider is chosen, and
        // ProcessMovementSignals rebuilds dic.x from held keys after the deceleration changed it.
        nowSlide = false;

        leftSlideCollider.enabled = false;
        rightSlideCollider.enabled = false;

        SetFacingColliders(render != null && render.flipX);

        ProcessMovementSignals();

        anim.SetBool("slide", false);

        // Ending a slide on the ground also ends any jump state.
        var ground = CheckGround();
        if (ground.collider != null && nowJump)
            nowJump = false;
    }

    private void EnterStealth()
    {
        // Stealth starts only when vertical speed is within 0.01, meaning standing or resting on
        // ground.
        if (Mathf.Abs(rigid.linearVelocityY) > 0.01f) return;

        TutorialEvent.SendQuestCompleted(ETutorialLevel.Stealth);

        // Horizontal motion stops and the animation freezes; ProcessMovementSignals ignores input
        // until ExitStealth.
        dic.x = 0f;
        anim.speed = 0f;
        anim.SetBool("move", false);

        SoundValue = 0f;
        nowStealth = true;

        var color = render.color;
        color.a = 0.5f;
        render.color = color;

        // The Attacked layer with sorting order 0 draws the player behind other sprites while
        // hidden.
        ChangeLayer("Attacked");
        render.sortingOrder = 0;
    }

    private void ExitStealth()
    {
        nowStealth = false;

        // Sorting order returns first, and ProcessMovementSignals resumes motion from keys still
        // held.
        render.sortingOrder = layerValue;
        ProcessMovementSignals();

        // During a hit lock, alpha and layer are left for CoolAttacked to restore.
        if (nowAttacked)
            return;

        var color = render.color;
        color.a = 1f;
        render.color = color;

        ChangeLayer("Player");
    }

    private void EnterSwim()
    {
        nowSwim = true;
        GameEvent.SendPlayerNowSwim(true);

        // Only alpha changes; the current RGB is kept.
        render.color = new Color(render.color.r, render.color.g, render.color.b, 0.5f);

        SetFacingColliders(render != null && render.flipX);
        // Every bool animator parameter is cleared before swim is set, so no land state stays
        // active in water.
        foreach (var param in anim.parameters)
        {
            if (param.type == AnimatorControllerParameterType.Bool)
                anim.SetBool(param.name, false);
        }
        anim.SetBool("swim", true);
    }

    private void ExitSwim()
    {
        // Vertical flags, direction and dic.y are all cleared, so no leftover vertical speed
        // carries onto land.
        nowSwim = false;
        upSignal = false;
        downSignal = false;
        GameEvent.SendPlayerNowSwim(false);

        directionY = EPlayerDirectionY.None;
        dic.y = 0f;

        render.color = new Color(render.color.r, render.color.g, render.color.b, 1f);

        SetFacingColliders(render != null && render.flipX);
        // Setting jump on leaving water lets ProcessJump handle the landing.
        anim.SetBool("jump", true);
        anim.SetBool("up", false);
        anim.SetBool("swim", false);
    }
    #endregion

    #region Jump
    private void JumpActive(bool active)
    {
        // A jump clears vertical speed, then adds an impulse of jumpPower times fixedDeltaTime;
        // e.g. 500 and 0.02 give 10.
        if (active)
        {
            SoundEvent.SendPlaySFXSound(EGameSoundType.PenguinJumpUp, transform.position);
            SoundValue = 0f;

            rigid.linearVelocityY = 0f;
            rigid.AddForce(
                Vector2.up * playerData.jumpPower * Time.fixedDeltaTime,
                ForceMode2D.Impulse);

            nowJump = true;
            return;
        }

        // Landing raises the noise level to jumpSoundValue, and JumpSoundDecay brings it back to
        // the walking level 0.3 s later.
        SoundEvent.SendPlaySFXSound(EGameSoundType.PenguinLanding, transform.position);
        SoundValue = playerData.jumpSoundValue;
        JumpSoundDecay().Forget();

        nowJump = false;
    }
    #endregion

    #region States & Movement
    /// <summary>
    /// 수평 이동 방향 갱신
    /// </summary>
    private void ProcessMovementSignals(bool move = false)
    {
        // isMoving records whether a horizontal key drives motion, and picks the swim collider
        // shape below.
        bool isMoving = false;

        // While stealthed, input changes nothing in dic.
        if (nowStealth)
        {
            return;
        }

        // dic.x is set only when the flag and the direction agree, and it holds a unit direction
        // of -1, 0 or 1 that ApplyMovement scales.
        if (leftSignal && directionX == EPlayerDirectionX.Left)
        {
            isMoving = true;

            dic.x = -1f;
            UpdateFacingAndMovement(false, true);
        }
        else if (rightSignal && directionX == EPlayerDirectionX.Right)
        {
            isMoving = true;

            dic.x = 1f;
            UpdateFacingAndMovement(true, true);
        }
        else if (directionX == EPlayerDirectionX.None)
        {
            dic.x = 0f;
            UpdateFacingAndMovement(render.flipX, false);
        }

        // dic.y holds a full speed instead of a unit; on land it is written but ApplyMovement does
        // not read it, and the swim helper returns at once.
        if (downSignal && directionY == EPlayerDirectionY.Down)
        {
            dic.y = -playerData.speed;
            UpdateSwimFacingAndMovement(false, isMoving);
        }
        else if (upSignal && directionY == EPlayerDirectionY.Up)
        {
            dic.y = playerData.speed;
            UpdateSwimFacingAndMovement(true, isMoving);
        }
        else if (directionY == EPlayerDirectionY.None)
        {
            dic.y = 0f;
            UpdateSwimFacingAndMovement(false, isMoving);
        }
    }

    /// <summary>
    /// 남은 슬라이드 감속 처리
    /// </summary>
    private async UniTaskVoid ProcessSlideMotion()
    {
        // Runs only after EnterSlide has set nowSlide.
        if (!nowSlide)
        {
            return;
        }

        slideTask = new CancellationTokenSource();
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(
            this.GetCancellationTokenOnDestroy(),
            slideTask.Token);
        var token = linkedCts.Token;

        try
        {
            // Each Update frame moves dic.x toward zero by deltaTime / slideDecreaseTime, so a
            // full slide of 1 lasts slideDecreaseTime seconds; with 0.5 that is about 0.033 per
            // frame at 60 fps. Overshoot is clamped to zero and ends the loop, and a zero start
            // ends it at once.
            while (true)
            {
                if (dic.x > 0f)
                {
                    dic.x -= Time.deltaTime / playerData.slideDecreaseTime;

                    if (dic.x < 0f)
                    {
                        dic.x = 0f;
                        break;
                    }

                    await UniTask.Yield(
                        PlayerLoopTiming.Update,
                        cancellationToken: token);
                }
                else if (dic.x < 0f)
                {
                    dic.x += Time.deltaTime / playerData.slideDecreaseTime;

                    if (dic.x > 0f)
                    {
                        dic.x = 0f;
                        break;
                    }

                    await UniTask.Yield(
                        PlayerLoopTiming.Update,
                        cancellationToken: token);
                }
                else
                {
                    break;
                }
            }
        }
        catch (OperationCanceledException)
        {
            // 정상 취소 처리
        }
    }

    /// <summary>
    /// 점프 및 낙하 처리
    /// </summary>
    private void ProcessJump(RaycastHit2D downHit)
    {
        // Gravity-based jump and fall logic is skipped in water.
        if (nowSwim)
        {
            return;
        }

        bool isGrounded = downHit.collider != null;

        if (isGrounded)
        {
            if (jumpKey)
            {
                // The latch is cleared even when the jump is refused, so a refused press does not
                // fire later.
                jumpKey = false;

                // A jump needs no stealth, slide or jump already running, and vertical speed above
                // downAnimChangeValue.
                if (!nowStealth && !nowSlide && !nowJump &&
                    rigid.linearVelocityY > playerData.downAnimChangeValue)
                {
                    anim.SetBool("slide", false);
                    anim.SetBool("jump", true);

                    JumpActive(true);
                }
            }
            else if (anim.GetBool("down"))
            {
                // A fall counts as landed only once vertical speed rises back above the threshold,
                // and then the landing sound and noise play.
                if (rigid.linearVelocityY > playerData.downAnimChangeValue)
                {
                    anim.SetBool("down", false);
                    JumpActive(false);
                }
            }
            else if (rigid.linearVelocityY <= 0f)
            {
                // A grounded player with no fall animation ends the jump state once it is no
                // longer rising.
                anim.SetBool("jump", false);
                nowJump = false;
            }
        }
        else
        {
            // Once the fall animation is set, nothing more happens until landing.
            if (anim.GetBool("down"))
            {
                return;
            }

            // Jump presses made in the air are dropped, so they do not fire on landing.
            jumpKey = false;

            // The fall animation starts when falling faster than the threshold, or when a jump has
            // stopped rising.
            bool isFastFall = rigid.linearVelocityY < playerData.downAnimChangeValue;
            bool isFallingAfterUp = rigid.linearVelocityY <= 0f && nowJump;

            if (isFastFall || isFallingAfterUp)
            {
                SoundEvent.SendPlaySFXSound(EGameSoundType.PenguinJumpDown, transform.position);
                anim.SetBool("jump", false);
                anim.SetBool("down", true);
            }
        }
    }
    #endregion

    #region Collider & Animation
    /// <summary>
    /// 방향에 따라 활성 콜라이더 전환
    /// </summary>
    private void SetFacingColliders(bool facingRight)
    {
        // Each branch turns on exactly one of the four colliders and points col at it, so
        // CheckGround measures the shape in use.
        if (nowSlide)
        {
            if (facingRight)
            {
                col = rightSlideCollider;

                rightSlideCollider.enabled = true;
                leftSlideCollider.enabled = false;

                leftCollider.enabled = false;
                rightCollider.enabled = false;
            }
            else
            {
                col = leftSlideCollider;

                leftSlideCollider.enabled = true;
                rightSlideCollider.enabled = false;

                leftCollider.enabled = false;
                rightCollider.enabled = false;
            }
        }
        else
        {
            if (facingRight)
            {
                col = rightCollider;

                rightCollider.enabled = true;
                leftCollider.enabled = false;

                leftSlideCollider.enabled = false;
                rightSlideCollider.enabled = false;
            }
            else
            {
                col = leftCollider;

                leftCollider.enabled = true;
                rightCollider.enabled = false;

                leftSlideCollider.enabled = false;
                rightSlideCollider.enabled = false;
            }
        }
    }

    /// <summary>
    /// 수영방향에 따라 활성 콜라이더 전환
    /// </summary>
    private void SetSwimFacingColliders(bool facingRight, bool horizon)
    {
        // In water, horizontal movement uses the flat slide-shaped collider and vertical-only or
        // no movement uses the standing one; the side comes from the current flip.
        if (horizon)
        {
            if (facingRight)
            {
                col = rightSlideCollider;

                rightSlideCollider.enabled = true;
                leftSlideCollider.enabled = false;

                leftCollider.enabled = false;
                rightCollider.enabled = false;
            }
            else
            {
                col = leftSlideCollider;

                leftSlideCollider.enabled = true;
                rightSlideCollider.enabled = false;

                leftCollider.enabled = false;
                rightCollider.enabled = false;
            }
        }
        else
        {
            if (facingRight)
            {
                col = rightCollider;

                rightCollider.enabled = true;
                leftCollider.enabled = false;

                leftSlideCollider.enabled = false;
                rightSlideCollider.enabled = false;
            }
            else
            {
                col = leftCollider;

                leftCollider.enabled = true;
                rightCollider.enabled = false;

                leftSlideCollider.enabled = false;
                rightSlideCollider.enabled = false;
            }
        }
    }
    #endregion

    #region Fish & Facing
    /// <summary>
    /// 물고기 배출
    /// </summary>
    private void SpitFish(Vector2 vec, float power)
    {
        // Nothing spawns in water or with no fish left.
        if (nowSwim)
        {
            return;
        }

        if (fishCount <= 0)
        {
            return;
        }

        // A pooled fish is placed on the player, marked as spat and launched with vec * power; the
        // count drops by one and is broadcast, and the spit tutorial step is reported.
        GameObject obj = PoolManager.instance.SpawnFromPool(EPoolKey.Fish);
        Fish fish = obj.GetComponent<Fish>();

        obj.transform.position = transform.position;
        fish.IsSpit = true;
        fish.FishPopOut(vec * power);

        fishCount -= 1;
        GameEvent.SendGetFish(fishCount);
        TutorialEvent.SendQuestCompleted(ETutorialLevel.Spit);
    }

    /// <summary>
    /// 방향 반영 이동
    /// </summary>
    private void UpdateFacingAndMovement(bool facingRight, bool moving)
    {
        // facingRight maps to flipX true, and the collider swap follows the flip.
        render.flipX = facingRight;
        SetFacingColliders(facingRight);

        anim.SetBool("move", moving);
        nowMove = moving;
        // The noise level is refreshed whenever movement starts or stops.
        MoveSound();
    }

    /// <summary>
    /// 수영 방향 반영 이동
    /// </summary>
    private void UpdateSwimFacingAndMovement(bool up, bool horizon)
    {
        // Only affects swimming; keeps the current facing and changes the collider shape and the
        // up animation.
        if (!nowSwim)
        {
            return;
        }

        SetSwimFacingColliders(render.flipX, horizon);
        anim.SetBool("up", up);
    }
    #endregion

    #region Sound
    public float SoundValue
    {
        // Read by ApplyMovement every fixed step as the noise level heard by enemies.
        get => soundValue;
        set => soundValue = value;
    }

    private async UniTaskVoid JumpSoundDecay()
    {
        // Waits 0.3 s of scaled time in the Update loop, then replaces the landing noise with the
        // normal movement level.
        await UniTask.Delay(
            TimeSpan.FromSeconds(0.3f),
            ignoreTimeScale: false,
            delayTiming: PlayerLoopTiming.Update);

        MoveSound();
    }

    private void MoveSound()
    {
        // Normal walking gives walkSoundValue, while slow walking or standing still gives 0.
        if (nowMove)
        {
            SoundValue = slow ? 0f : playerData.walkSoundValue;
        }
        else
        {
            SoundValue = 0f;
        }
    }
    #endregion
}
