/*
 * A pickup fish that can pop out of a box, land, and then be collected. FishPopOut only stores an
 * impulse. The next FixedUpdate moves the fish to the ignore layer, makes its collider solid,
 * turns on gravity and applies the impulse. Update then waits for the ground ray to hit and starts
 * ReturnItem, which holds the fish still and, after returnItemTime, makes it a trigger on the fish
 * layer. Touching the player adds getCount to the player's fish count and returns the fish to the
 * pool.
 */
using Cysharp.Threading.Tasks;
using System;
using UnityEngine;

public class Fish : InteractionObject, IPoolable
{
    [SerializeField] private EPoolKey key;
    [SerializeField] private int getCount;
    [SerializeField] private bool inWater;
    [SerializeField] private float returnItemTime;

    private bool isPoppedOut;
    private bool returnItem;
    private bool isSpit;
    private Vector2 popOutVec;

    public int GetCount { get => getCount; set => getCount = value; }
    public bool IsSpit { get => isSpit; set => isSpit = value; }

    public override void ObjectAwake()
    {
        base.ObjectAwake();

        // Fish placed in water keep the animator off; all others animate.
        if (inWater)
        {
            anim.enabled = false;
        }
        else
        {
            anim.enabled = true;
        }
    }

    public override void ObjectUpdate()
    {
        base.ObjectUpdate();

        if (!returnItem)
        {
            return;
        }

        // returnItem is cleared before ReturnItem starts, so landing starts it only once per
        // pop-out.
        if(CheckPlatform().collider != null)
        {
            returnItem = false;
            ReturnItem().Forget();
        }
    }

    public override void ObjectFixedUpdate()
    {
        base.ObjectFixedUpdate();

        if (!isPoppedOut)
        { return; }

        // Cleared first so each FishPopOut call applies its impulse only once.
        isPoppedOut = false;
        col.gameObject.layer = LAYER_IGNORE;
        col.isTrigger = false;
        rigid.gravityScale = 1.0f;
        rigid.AddForce(popOutVec, ForceMode2D.Impulse);
        returnItem = true;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            // Assumes the player-tagged collider sits on a child of the object that holds the
            // Player component.
            Player player = collision.transform.parent.GetComponent<Player>();
            SoundEvent.SendPlaySFXSound(EGameSoundType.ItemGet, transform.position, true);
            player.FishCount += getCount;
            // The layer is reset to the object layer before pooling, so a reused fish starts from
            // it.
            col.gameObject.layer = LAYER_OBJECT;
            PoolManager.instance.ReturnToPool(key, gameObject);
        }
        else if(collision.CompareTag("Enemy")|| collision.CompareTag("Water"))
        {
            // Fish spawned by a box have IsSpit set to false, so only spat fish vanish on touching
            // an enemy or water.
            if (isSpit)
            {
                col.gameObject.layer = LAYER_OBJECT;
                PoolManager.instance.ReturnToPool(key, gameObject);
            }
        }
    }

    public void FishPopOut(Vector2 vec)
    {
        isPoppedOut = true;
        popOutVec = vec;
    }

    public void OnSpawn()
    {}

    public void ReturnToPool()
    {
                
    }

    private async UniTaskVoid ReturnItem()
    {
        // Zero gravity and velocity hold the fish where it landed while the delay runs.
        rigid.gravityScale = 0;
        rigid.linearVelocity = Vector2.zero;
        await UniTask.Delay(TimeSpan.FromSeconds(returnItemTime));
        col.gameObject.layer = LAYER_FISH;
        col.isTrigger = true;
    }
}
