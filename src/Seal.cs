/*
 * Drives a seal enemy that can wander, guard a spot or sleep, and reacts to the player, spat fish,
 * sounds and walls. Each physics step, unless asleep, Scan box-casts ahead and ProcessFixedUpdate
 * picks a reaction; a first sighting starts ShoutAlert, which freezes movement, broadcasts the
 * alarm, then hands over to OnPlayerDetected. Losing sight starts StopTracking, which after
 * trackingTime sends the seal wandering, back to its guard post, or toward sleep through GoSleep.
 * Each delay owns a CancellationTokenSource field linked to the destroy token, and creating,
 * cancelling and clearing these fields is how the paths hand control to each other.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Threading;
using UnityEngine;

public class Seal : Enemy
{
    /// <summary>
    /// Values double as the x sign written into dic.x; Random is a sentinel that PerformMove
    /// resolves to -1, 0 or 1.
    /// </summary>
    public enum ESealDic
    {
        Left = -1,
        Stop,
        Right,
        Random = -101
    }

    [SerializeField] private SealData sealData;
    /// <summary>
    /// Guards never wander and walk back to their Awake position after a chase; TriggerFullAlert
    /// clears this.
    /// </summary>
    [SerializeField] private bool isGuard;
    [SerializeField] private GameObject suspicionIcon;
    [SerializeField] private GameObject alertIcon;

    private bool nowTracking;
    /// <summary>
    /// True from the stop in ShoutAlert until OnPlayerDetected; while set, Move and Sound do
    /// nothing.
    /// </summary>
    private bool nowShout;
    private bool nowDetected;
    private bool isReturn;
    private bool nonDetectedTracking;
    private float gameTime;
    private GameObject player;
    private CancellationTokenSource trackingTask;
    private CancellationTokenSource sleepTask;
    private CancellationTokenSource soundTask;
    private CancellationTokenSource shoutTask;
    private float trackingTime;
    private float goSleepTime;
    private float moveChangeTime;
    private bool returnFlipX;
    /// <summary>
    /// Post and facing recorded at Awake, which ReturnMove restores for guards.
    /// </summary>
    private float returnPosX;
    private (RaycastHit2D playerRay, RaycastHit2D wallRay, RaycastHit2D fishRay, Vector2 dir) lastScan;

    public override void EnemyOnTriggerEnter2D(Collider2D collision)
    {
        base.EnemyOnTriggerEnter2D(collision);

        if (collision.CompareTag("Fish"))
        {
            if (!collision.transform.parent.GetComponent<Fish>().IsSpit)
            {
                return;
            }

            // A spat fish wakes a sleeping seal before it turns toward the fish.
            if (nowSleep)
            {
                Wake();
            }

            var move = (this.gameObject.transform.position.x > collision.transform.position.x) ? -1 : 1;
            Move(move);
        }
    }

    public override void EnemyAwake()
    {
        myScanAnim = myScanObj.GetComponent<Animator>();
        trackingTime = sealData.trackingTime;
        goSleepTime = sealData.goSleepTime;
        moveChangeTime = sealData.moveChangeTime;
        gameTime = 0.0f;
        trackingTask = null;
        sleepTask = null;
        returnFlipX = render.flipX;
        returnPosX = transform.position.x;

        player = GameObject.FindGameObjectWithTag("Player");
    }

    public override void EnemyOnEnable()
    {
        base.EnemyOnEnable();
        MovementOnEnable(nowSleep);
        anim.SetBool("sleep", nowSleep);

        // sleep marks a seal that starts asleep on enable and falls asleep again after tracking;
        // nowSleep is its current state.
        if (sleep)
        {
            ForceSleepState();
        }
        else
        {
            ForceWakeState();
        }
    }

    public override void EnemyOnDisable()
    {
        base.EnemyOnDisable();
    }

    private void OnDestroy()
    {
        trackingTask?.Cancel();
        sleepTask?.Cancel();
        soundTask?.Cancel();
        shoutTask?.Cancel();
        trackingTask?.Dispose();
        sleepTask?.Dispose();
        soundTask?.Dispose();
        shoutTask?.Dispose();
        trackingTask = null;
        sleepTask = null;
        soundTask = null;
        shoutTask = null;
    }

    public override void EnemyUpdate()
    {
        ProcessStateUpdate(Time.deltaTime);
    }

    public override void EnemyFixedUpdate()
    {
        ProcessFixedUpdate();
        ApplyMovement();
    }

    private void ApplyMovement()
    {
        var speedVal = upgrade ? sealData.upgradedSpeed : sealData.speed;
        var velocity = Vector2.zero;

        velocity.x = dic.x * speedVal;
        velocity.y = rigid.linearVelocityY;

        rigid.linearVelocity = velocity;
    }

    public override void Move(int move_dic)
    {
        // Every request, including Stop, wall turns and full alerts, is dropped while shouting, so
        // the seal stays still for the whole shout.
        if (nowShout)
        {
            return;
        }

        PerformMove(move_dic);
    }

    public void MovementOnEnable(bool nowSleep)
    {
        // A sleeping seal uses the left slide collider, and col points at it so Scan still has
        // bounds.
        if (nowSleep)
        {
            col = leftSlideCollider;
            leftSlideCollider.enabled = true;
            leftCollider.enabled = false;
            rightCollider.enabled = false;
            rightSlideCollider.enabled = false;
        }
        else
        {
            col = leftCollider;
            leftCollider.enabled = true;
            leftSlideCollider.enabled = false;
            rightCollider.enabled = false;
            rightSlideCollider.enabled = false;
        }
    }

    public void PerformMove(int move_dic)
    {
        if (move_dic == (int)ESealDic.Random)
        {
            // The integer Range upper bound is exclusive, so the roll covers -1, 0 and 1.
            move_dic = UnityEngine.Random.Range((int)ESealDic.Left, (int)ESealDic.Right + 1);
        }

        dic.x = move_dic;

        if (move_dic == (int)ESealDic.Left)
        {
            col = leftCollider;
            render.flipX = false;
            myScanRender.flipX = false;

            leftCollider.enabled = true;
            rightCollider.enabled = false;

            anim.SetBool("move", true);
        }
        else if (move_dic == (int)ESealDic.Right)
        {
            col = rightCollider;
            render.flipX = true;
            myScanRender.flipX = true;

            leftCollider.enabled = false;
            rightCollider.enabled = true;

            anim.SetBool("move", true);
        }
        else if (move_dic == (int)ESealDic.Stop)
        {
            // Stop keeps the last facing and collider and only ends the move animation.
            anim.SetBool("move", false);
        }
    }

    private void ReturnMove()
    {
        // Non-guards never walk back, even if isReturn is set.
        if (!isGuard)
        {
            return;
        }

        if (nowTracking)
        {
            return;
        }

        // A 0.1 dead zone around returnPosX. Example: post at x=2, a seal at 1.85 walks right, one
        // at 2.05 stops and takes back its Awake facing.
        if (this.transform.position.x < returnPosX - 0.1f)
        {
            Move((int)ESealDic.Right);
        }
        else if (this.transform.position.x > returnPosX + 0.1f)
        {
            Move((int)ESealDic.Left);
        }
        else
        {
            isReturn = false;
            Move((int)ESealDic.Stop);
            render.flipX = returnFlipX;
        }
    }

    private void ProcessFixedUpdate()
    {
        // A sleeping seal casts nothing; in this class it wakes through a sound, a spat fish
        // touching it, a full alert, or on enable.
        if (nowSleep)
        {
            return;
        }

        lastScan = Scan();

        // Once detected, a seen player only keeps the chase going. A first sighting outside a
        // shout clears any earlier shout source and starts ShoutAlert; during a shout nothing more
        // happens.
        if (lastScan.playerRay.collider != null)
        {
            var dirX = (lastScan.playerRay.transform.position.x < this.transform.position.x) ? -1 : 1;

            if (nowDetected)
            {
                OnPlayerDetected(dirX);
            }
            else if (!nowShout)
            {
                shoutTask?.Cancel();
                shoutTask?.Dispose();
                shoutTask = null;
                ShoutAlert(dirX).Forget();
            }
        }
        else if (lastScan.fishRay.collider != null && !nowDetected)
        {
            if (lastScan.fishRay.collider.transform.parent.GetComponent<Fish>().IsSpit)
            {
                var dirX = (lastScan.fishRay.transform.position.x < this.transform.position.x) ? -1 : 1;
                Move(dirX);
            }
        }
        else if (nowTracking)
        {
            OnPlayerLost();
        }
        else if (nonDetectedTracking && trackingTask == null)
        {
            StopTracking().Forget();
        }

        // Checked last so a wall within 0.2 units turns the seal around, unless a shout blocks
        // Move.
        if (lastScan.wallRay.collider != null)
        {
            Move(render.flipX ? -1 : 1);
        }
    }

    public (RaycastHit2D playerRay, RaycastHit2D wallRay, RaycastHit2D fishRay, Vector2 dir) Scan()
    {
        var center = col.bounds.center;
        var size = col.bounds.size;
        var dir = Vector2.left;
        // Player, sight-wall and fish casts use the full tracking distance; the last wall cast
        // reuses the variable with 0.2 to catch only walls directly ahead.
        var distance = upgrade ? sealData.upgradedTrakingDistance : sealData.trackingDistance;

        if (render.flipX)
        {
            dir = Vector2.right;
        }
        else
        {
            dir = Vector2.left;
        }

        var playerRay = Physics2D.BoxCast(center, size, 0, dir, distance, LayerMaskFor(LAYER_PLAYER));
        // This long wall cast is used for line of sight only. A wall hides the player only when
        // it is nearer than the player.
        var sightWallRay = Physics2D.BoxCast(center, size, 0, dir, distance, LayerMaskFor(LAYER_WALL));
        var fishRay = Physics2D.BoxCast(center, size, 0, dir, distance, LayerMaskFor(LAYER_FISH));
        distance = 0.2f;
        var wallRay = Physics2D.BoxCast(center, size, 0, dir, distance, LayerMaskFor(LAYER_WALL));

        // A default RaycastHit2D has no collider, so ProcessFixedUpdate treats the player as
        // unseen. Example: wall hit at 1.5 and player at 3 hides the player; player at 1 stays
        // seen.
        if (sightWallRay.collider != null && sightWallRay.distance < playerRay.distance)
        {
            playerRay = new RaycastHit2D();
        }

        return (playerRay, wallRay, fishRay, dir);
    }

    public override void Sound(Vector2 pos, bool shout)
    {
        if (nowShout)
        {
            return;
        }

        if (shout)
        {
            pos = player.transform.position;
        }

        // One sound reaction waits at a time; later sounds are dropped until it ends.
        if (soundTask == null)
        {
            SoundAsync(pos).Forget();
        }
    }

    private async UniTask SoundAsync(Vector3 pos)
    {
        // A sound level with the seal gives no side, so it is ignored without claiming soundTask.
        if (pos.x == this.transform.position.x)
        {
            return;
        }

        var posX = (pos.x < this.transform.position.x) ? -1 : 1;
        soundTask = new CancellationTokenSource();
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(this.GetCancellationTokenOnDestroy(), soundTask.Token);

        try
        {
            var token = linkedCts.Token;

            isReturn = false;
            // Freezes Tick's wandering and lets ProcessFixedUpdate start a tracking countdown,
            // which ends the investigation after trackingTime.
            nonDetectedTracking = true;

            if (!alertIcon.activeSelf)
            {
                suspicionIcon.SetActive(true);
            }

            // Pending countdowns for losing sight and for falling asleep are both dropped, so the
            // seal stays awake to investigate.
            trackingTask?.Cancel();
            trackingTask?.Dispose();
            trackingTask = null;

            sleepTask?.Cancel();
            sleepTask?.Dispose();
            sleepTask = null;

            await UniTask.Delay(TimeSpan.FromSeconds(sealData.soundResponseTime), cancellationToken: token);

            suspicionIcon.SetActive(false);

            // A sleeping seal is woken only after the response delay, so it reacts late.
            if (nowSleep)
            {
                TutorialEvent.SendQuestRestarted();
                Wake();
            }

            // Restarting the wander timer gives a full moveChangeTime toward the sound before Tick
            // may turn.
            gameTime = 0.0f;

            Move(posX);
        }
        catch (OperationCanceledException)
        {
            return;
        }
        finally
        {
            soundTask?.Dispose();
            soundTask = null;
        }
    }

    public void ForceSleepState()
    {
        nowSleep = true;
        // The pair switches the object's layer by name: "Ignore" while asleep, "Enemy" while
        // awake.
        ChangeLayer("Ignore");
    }

    public void ForceWakeState()
    {
        nowSleep = false;
        ChangeLayer("Enemy");
    }

    public void OnPlayerDetected(int dirX)
    {
        // Runs every physics step while the detected player is seen; clearing nowShout first is
        // what lets the Move below and later moves work after a shout. Pending lost-sight and
        // fall-asleep countdowns are cancelled.
        nowTracking = true;
        nowDetected = true;
        nowShout = false;
        isReturn = false;

        Move(dirX);

        if (trackingTask != null)
        {
            trackingTask.Cancel();
            trackingTask.Dispose();
            trackingTask = null;
        }

        if (sleepTask != null)
        {
            sleepTask.Cancel();
            sleepTask.Dispose();
            sleepTask = null;
        }
    }

    public void OnPlayerLost()
    {
        alertIcon.SetActive(false);

        // While a countdown is pending, repeated calls only hide the icon, so the lost event is
        // sent once per countdown.
        if (trackingTask == null)
        {
            GameEvent.SendOnLost();
            StopTracking().Forget();
        }
    }

    private void ProcessStateUpdate(float delta)
    {
        Tick(delta);

        if (isReturn)
        {
            ReturnMove();
            return;
        }
    }

    private async UniTaskVoid ShoutAlert(int dirX)
    {
        shoutTask = new CancellationTokenSource();
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(shoutTask.Token, this.GetCancellationTokenOnDestroy());

        try
        {
            var token = linkedCts.Token;

            SoundEvent.SendPlaySFXSound(EGameSoundType.SealCrying, transform.position, true);

            suspicionIcon.SetActive(false);
            alertIcon.SetActive(true);
            Move((int)ESealDic.Stop);

            // nowShout is set after this stop, because Move is blocked once nowShout is true.
            nowShout = true;

            anim.SetBool("shout", true);
            myScanAnim.SetBool("shout", true);

            GameEvent.SendOnDetected();
            // The broadcast carries the shout flag; a receiver's Sound with shout true, as in this
            // class, moves toward the player's position instead.
            EnemyEvent.SendHearSound(this.transform.position, sealData.shoutSoundValue, true);

            // Waits one frame before reading the length, so the animator is on the shout state set
            // above.
            await UniTask.NextFrame();
            var nextTime = anim.GetCurrentAnimatorStateInfo(0).length;

            // Cancelling shoutTask or destroying the object ends the shout here, before
            // OnPlayerDetected runs.
            await UniTask.WaitForSeconds(nextTime, cancellationToken: token);

            // Tracking is set before the last frame wait so Tick stays frozen.
            nowTracking = true;
            isReturn = false;

            anim.SetBool("shout", false);
            myScanAnim.SetBool("shout", false);
            anim.SetBool("angry", true);

            // One more frame passes before OnPlayerDetected clears nowShout and turns toward dirX,
            // the player's side when the shout began.
            await UniTask.Yield(token);

            OnPlayerDetected(dirX);
        }
        catch (OperationCanceledException)
        {
            return;
        }
    }

    public void Tick(float delta)
    {
        // Neither sleepers nor guards wander; guards move only through reactions and ReturnMove.
        if (sleep || isGuard)
        {
            return;
        }

        if (nowTracking || nonDetectedTracking)
        {
            return;
        }

        gameTime += delta;

        if (gameTime >= moveChangeTime)
        {
            gameTime = 0.0f;
            Move((int)ESealDic.Random);
        }
    }

    private async UniTaskVoid GoSleep()
    {
        sleepTask = new CancellationTokenSource();
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(sleepTask.Token, this.GetCancellationTokenOnDestroy());

        try
        {
            var token = linkedCts.Token;
            await UniTask.Delay(TimeSpan.FromSeconds(goSleepTime), cancellationToken: token);

            // After goSleepTime the seal sleeps: layer switch, stop, and animator flags reset to
            // the sleep pose.
            ForceSleepState();

            Move((int)ESealDic.Stop);

            anim.SetBool("move", false);
            anim.SetBool("angry", false);
            anim.SetBool("shout", false);
            anim.SetBool("sleep", true);

            leftCollider.enabled = false;
            rightCollider.enabled = false;
            leftSlideCollider.enabled = false;
            rightSlideCollider.enabled = false;

            // All four colliders were turned off above; only the slide collider on the facing side
            // comes back.
            if (render.flipX)
            {
                rightSlideCollider.enabled = true;
            }
            else
            {
                leftSlideCollider.enabled = true;
            }
        }
        catch (OperationCanceledException)
        {
            return;
        }
    }

    private async UniTaskVoid StopTracking()
    {
        trackingTask = new CancellationTokenSource();
        // Kept locally so the finally block clears the field only while it still holds this
        // countdown.
        CancellationTokenSource cts = trackingTask;
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(trackingTask.Token, this.GetCancellationTokenOnDestroy());

        try
        {
            var token = linkedCts.Token;
            await UniTask.Delay(TimeSpan.FromSeconds(trackingTime), cancellationToken: token);

            nowTracking = false;
            nonDetectedTracking = false;
            nowDetected = false;

            // Wanderers roll a random direction; guards set isReturn so ProcessStateUpdate walks
            // them back to the post.
            if (!isGuard)
            {
                Move((int)ESealDic.Random);
            }
            else
            {
                isReturn = true;
            }

            anim.SetBool("angry", false);

            // A seal marked to sleep restarts its fall-asleep countdown, replacing any one already
            // pending.
            if (sleep)
            {
                sleepTask?.Cancel();
                sleepTask?.Dispose();
                sleepTask = null;

                GoSleep().Forget();
            }
        }
        catch (OperationCanceledException)
        {
            return;
        }
        finally
        {
            // Only this countdown's own source is cleared; the one that cancelled it has already
            // disposed it, and a newer countdown keeps its own.
            if (trackingTask == cts)
            {
                trackingTask.Dispose();
                trackingTask = null;
            }
        }
    }

    public override void TriggerFullAlert(bool active)
    {
        // The player's side is taken before the state changes below.
        var posX = (player.transform.position.x < this.transform.position.x) ? -1 : 1;

        // Clearing isGuard lets Tick wander and stops any later walk back to the post.
        isGuard = false;
        base.TriggerFullAlert(active);
        Wake();

        // Mid-shout the move would be dropped anyway; the shout's own OnPlayerDetected call turns
        // the seal when it ends.
        if (!nowShout)
        {
            Move(posX);
        }
    }

    public void Wake()
    {
        ForceWakeState();
        leftSlideCollider.enabled = false;
        rightSlideCollider.enabled = false;
        // nowSleep is false after ForceWakeState, so this ends the sleep animation.
        anim.SetBool("sleep", nowSleep);
    }
}
