/*
 * Drives a patrolling enemy that wanders, watches ahead for the player and spat fish, turns toward
 * sounds, and can walk back to a door. Each physics step Scan box-casts ahead from the active side
 * collider, ProcessFixedUpdate picks a reaction from the hits, and ApplyMovement turns the
 * direction in dic.x into velocity. Each frame Tick may roll a random direction while idle, and
 * ReturnMove steers toward returnDoor while returning. Losing the player or hearing a sound starts
 * a cancellable delay, and the flags nowTracking, nowDetected and isReturn plus the trackingTask
 * source are shared by all these paths.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Threading;
using UnityEngine;

public class FurSeal : Enemy
{
    /// <summary>
    /// Values are written straight into dic.x, so Left and Right act as the sign of the x velocity
    /// and Stop gives zero. Random is a sentinel that only PerformMove resolves.
    /// </summary>
    public enum ESealDic
    {
        Left = -1,
        Stop,
        Right,
        Random = -101
    }

    [SerializeField] private FurSealData sealData;
    [SerializeField] private GameObject returnDoor;
    [SerializeField] private GameObject suspicionIcon;
    [SerializeField] private GameObject alertIcon;

    private bool nowTracking;
    private bool nowDetected;
    private bool isReturn;
    private float gameTime;
    private GameObject player;
    /// <summary>
    /// Non-null while a lost-sight countdown is pending; null tells OnPlayerLost and
    /// ProcessFixedUpdate that a new countdown may start.
    /// </summary>
    private CancellationTokenSource trackingTask;
    /// <summary>
    /// Non-null while a sound reaction is waiting, which makes Sound drop further sounds until it
    /// finishes.
    /// </summary>
    private CancellationTokenSource soundTask;
    private float trackingTime;
    private float moveChangeTime;
    private bool nonDetectedTracking;
    /// <summary>
    /// Written only through IsReturn and read when a tracking countdown ends, so a return request
    /// survives detection or a sound clearing isReturn.
    /// </summary>
    private bool returnSignal;
    private (RaycastHit2D playerRay, RaycastHit2D wallRay, RaycastHit2D fishRay, Vector2 dir) lastScan;

    public override void EnemyOnTriggerEnter2D(Collider2D collision)
    {
        base.EnemyOnTriggerEnter2D(collision);

        if (collision.CompareTag("Fish"))
        {
            // Fish colliders sit on a child, so the Fish component is read from the parent; fish
            // that were not spat are ignored.
            if (!collision.transform.parent.GetComponent<Fish>().IsSpit)
            {
                return;
            }

            // Turns toward the side the fish came from: a fish at x=2 touching a seal at x=5 gives
            // -1, left.
            var move = (this.gameObject.transform.position.x > collision.transform.position.x) ? -1 : 1;
            Move(move);
        }
    }

    public bool IsReturn
    {
        get { return isReturn; }
        set
        {
            isReturn = value;
            returnSignal = value;
        }
    }

    public override void EnemyAwake()
    {
        myScanAnim = myScanObj.GetComponent<Animator>();
        trackingTime = sealData.trackingTime;
        moveChangeTime = sealData.moveChangeTime;
        gameTime = 0.0f;
        trackingTask = null;

        // Sound aims at this object when a shout is heard, so a Player-tagged object must exist at
        // Awake.
        player = GameObject.FindGameObjectWithTag("Player");
    }

    public override void EnemyOnEnable()
    {
        base.EnemyOnEnable();
        MovementOnEnable();
    }

    public override void EnemyOnDisable()
    {
        base.EnemyOnDisable();
    }

    private void OnDestroy()
    {
        trackingTask?.Cancel();
        soundTask?.Cancel();
        trackingTask?.Dispose();
        soundTask?.Dispose();
        trackingTask = null;
        soundTask = null;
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
        // Only x is driven; y keeps the body's current vertical velocity so gravity still acts.
        // Example: dic.x = -1 with speed 2 gives (-2, current y).
        var speedVal = upgrade ? sealData.upgradedSpeed : sealData.speed;
        var velocity = Vector2.zero;

        velocity.x = dic.x * speedVal;
        velocity.y = rigid.linearVelocityY;

        rigid.linearVelocity = velocity;
    }

    public override void Move(int move_dic)
    {
        PerformMove(move_dic);
    }

    public void MovementOnEnable()
    {
        col = leftCollider;
        leftCollider.enabled = true;
        rightCollider.enabled = false;
    }

    public void PerformMove(int move_dic)
    {
        if (move_dic == (int)ESealDic.Random)
        {
            // The integer Range upper bound is exclusive, so Right + 1 makes the roll cover -1, 0
            // and 1, which includes stopping.
            move_dic = UnityEngine.Random.Range((int)ESealDic.Left, (int)ESealDic.Right + 1);
        }

        dic.x = move_dic;

        // Facing lives in the sprite flip (false faces left, true faces right), and Scan reads it
        // for its cast direction; col becomes the collider for that side.
        if (move_dic == (int)ESealDic.Left)
        {
            col = leftCollider;
            render.flipX = false;
            myScanRender.flipX = false;

            leftCollider.enabled = true;
            rightCollider.enabled = false;

            anim.SetBool("move", true);
            myScanAnim.SetBool("move", true);
        }
        else if (move_dic == (int)ESealDic.Right)
        {
            col = rightCollider;
            render.flipX = true;
            myScanRender.flipX = true;

            leftCollider.enabled = false;
            rightCollider.enabled = true;

            anim.SetBool("move", true);
            myScanAnim.SetBool("move", true);
        }
        else if (move_dic == (int)ESealDic.Stop)
        {
            anim.SetBool("move", false);
            myScanAnim.SetBool("move", false);
        }
    }

    public void ReturnMove()
    {
        if (!isReturn)
        {
            return;
        }

        // A chase takes priority; the walk back resumes once the tracking countdown restores
        // isReturn from returnSignal.
        if (nowTracking)
        {
            return;
        }

        // A 0.1 dead zone keeps the seal from jittering at the door. Example: door at x=5, a seal
        // at 4.8 walks right, one at 5.05 stops.
        if (this.transform.position.x < returnDoor.transform.position.x - 0.1f)
        {
            Move((int)ESealDic.Right);
        }
        else if (this.transform.position.x > returnDoor.transform.position.x + 0.1f)
        {
            Move((int)ESealDic.Left);
        }
        else
        {
            isReturn = false;
            Move((int)ESealDic.Stop);
            returnDoor.GetComponent<Door>().CallActiveDoor(false);
        }
    }

    private void ProcessFixedUpdate()
    {
        // Branches run in priority order: a seen player, then a spat fish only before detection,
        // then handling a lost player.
        lastScan = Scan();

        if (lastScan.playerRay.collider != null)
        {
            var dirX = (lastScan.playerRay.transform.position.x < this.transform.position.x) ? -1 : 1;
            OnPlayerDetected(dirX);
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

        // Checked after the branches so a wall within 0.2 units reverses whatever was chosen:
        // facing right (flipX true) sends the seal left, and the reverse.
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
        // Player and fish use the full tracking distance, larger when upgraded; the wall cast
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
        var fishRay = Physics2D.BoxCast(center, size, 0, dir, distance, LayerMaskFor(LAYER_FISH));
        distance = 0.2f;
        var wallRay = Physics2D.BoxCast(center, size, 0, dir, distance, LayerMaskFor(LAYER_WALL));

        return (playerRay, wallRay, fishRay, dir);
    }

    public override void Sound(Vector2 pos, bool shout)
    {
        // A shout sends the seal toward the player rather than the reported position.
        if (shout)
        {
            pos = player.transform.position;
        }

        if (soundTask == null)
        {
            SoundAsync(pos).Forget();
        }
    }

    private async UniTask SoundAsync(Vector3 pos)
    {
        // A sound level with the seal gives no side to turn to, so it is ignored and soundTask
        // stays null.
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

            if (!alertIcon.activeSelf)
            {
                suspicionIcon.SetActive(true);
            }

            // A pending lost-sight countdown is dropped so it cannot override the sound reaction.
            trackingTask?.Cancel();
            trackingTask?.Dispose();
            trackingTask = null;

            await UniTask.Delay(TimeSpan.FromSeconds(sealData.soundResponseTime), cancellationToken: token);

            suspicionIcon.SetActive(false);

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

    public void OnPlayerDetected(int dirX)
    {
        // Runs every physics step the player stays in the cast; it re-faces the player and cancels
        // any countdown started while sight was briefly lost.
        nowTracking = true;
        nowDetected = true;
        isReturn = false;

        suspicionIcon.SetActive(false);
        alertIcon.SetActive(true);

        Move(dirX);
        anim.SetBool("angry", true);
        myScanAnim.SetBool("angry", true);

        if (trackingTask != null)
        {
            trackingTask.Cancel();
            trackingTask.Dispose();
            trackingTask = null;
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

    public void Tick(float delta)
    {
        if (isReturn)
        {
            return;
        }

        if (nowTracking || nonDetectedTracking)
        {
            return;
        }

        gameTime += delta;

        // Example: moveChangeTime 3 at 60 frames per second gives a random move about every 180
        // frames of idle time.
        if (gameTime >= moveChangeTime)
        {
            gameTime = 0.0f;
            Move((int)ESealDic.Random);
        }
    }

    private async UniTaskVoid StopTracking()
    {
        trackingTask = new CancellationTokenSource();
        CancellationTokenSource cts = trackingTask;
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(trackingTask.Token, this.GetCancellationTokenOnDestroy());

        try
        {
            var token = linkedCts.Token;
            await UniTask.Delay(TimeSpan.FromSeconds(trackingTime), cancellationToken: token);

            nowTracking = false;
            nowDetected = false;
            nonDetectedTracking = false;

            // A pending return request sends the seal back toward the door instead of rolling a
            // random direction.
            if (returnSignal)
            {
                isReturn = true;
            }
            else
            {
                Move((int)ESealDic.Random);
            }

            anim.SetBool("angry", false);
            myScanAnim.SetBool("angry", false);
        }
        catch (OperationCanceledException)
        {
            return;
        }
        finally
        {
            // Runs on both completion and cancel, so the next loss of sight can start a new
            // countdown. Only this countdown's own source is cleared; a newer one keeps its own.
            if (trackingTask == cts)
            {
                trackingTask.Dispose();
                trackingTask = null;
            }
        }
    }
}
