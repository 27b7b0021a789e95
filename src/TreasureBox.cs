/*
 * A box the player can open while standing in it with a key. Entering its trigger registers the
 * box on the Player and, if the player has a key, turns on the animator as a hint; leaving clears
 * both. Open plays a sound chosen by box type, swaps the sprite and completes the tutorial quest.
 * When a pool manager exists, it also pops out a random number of items picked by weight from
 * tresures.
 */
using Cysharp.Threading.Tasks;
using System;
using UnityEngine;

public class TreasureBox : InteractionObject
{
    [SerializeField] private EBoxType boxType;
    [SerializeField] private Sprite openSprite;
    [SerializeField] private Treasure[] tresures;
    [SerializeField] private ETutorialLevel tutorialLevel;

    [SerializeField] private Vector2 popOutCount;
    [SerializeField] private Vector2 popOutXRange;
    [SerializeField] private Vector2 popOutYRange;

    protected bool isOpen;

    public void NearInterface(bool active)
    {
        anim.enabled = active;
    }

    public void Open()
    {
        if(boxType == EBoxType.Normal)
        {
            SoundEvent.SendPlaySFXSound(EGameSoundType.BoxBroken, transform.position, true);
        }
        else if(boxType == EBoxType.Tresure) {
            SoundEvent.SendPlaySFXSound(EGameSoundType.TresureBoxOpen, transform.position, true);
        }

        isOpen = true;
        if (openSprite != null)
        {
            render.sprite = openSprite;
               
        }
        NearInterface(false);

        // Sent on every Open call, tagged with this box's tutorialLevel.
        TutorialEvent.SendQuestCompleted(tutorialLevel);

        // Without a pool manager the box still opens but spawns nothing.
        if(PoolManager.instance == null)
        { return; }

        // Float Random.Range can return its upper bound, and the cast drops the fraction. E.g.
        // popOutCount (2, 5) gives 2, 3 or 4, and 5 only at exactly the upper bound.
        int count = (int)UnityEngine.Random.Range(popOutCount.x, popOutCount.y);
        for (int i = 0; i < count; i++)
        {
            FishPopup();
        }
    }

    private void FishPopup()
    {
        if (!isOpen)
        { return; }

        // Weighted pick: with percents 50, 30 and 20 the total is 100. A roll of 65 passes the
        // first entry (65 > 50), drops to 15, and is taken by the second (15 <= 30).
        float total = 0f;


        for (int i = 0; i < tresures.Length; i++)
        {
            total += tresures[i].percent;
        }

        // The roll is scaled by the total, so the weights need not add up to 100.
        float value = UnityEngine.Random.value * total;

        GameObject fish = null;
        for (int i = 0; i < tresures.Length; i++)
        {
            if (value <= tresures[i].percent)
            {
                fish = PoolManager.instance.SpawnFromPool(tresures[i].item);
                fish.transform.position = gameObject.transform.position;
                fish.GetComponent<Fish>().IsSpit = false;
                break;
            }

            value -= tresures[i].percent;
        }

        // The spawned item must carry a Fish component; its impulse is random within the x and y
        // ranges.
        fish.GetComponent<Fish>().FishPopOut(new Vector2(UnityEngine.Random.Range(popOutXRange.x, popOutXRange.y), UnityEngine.Random.Range(popOutYRange.x, popOutYRange.y)));
    }

    public override void ObjectOnTriggerEnter2D(Collider2D collision)
    {
        base.ObjectOnTriggerEnter2D(collision);
        if (isOpen)
        { return; }

        if (collision.CompareTag("Player"))
        {
            Player player = collision.transform.parent.GetComponent<Player>();
            // The box is registered even without a key; only the hint animation depends on
            // KeyCount.
            player.Box = this;
            if (player.KeyCount > 0)
            {
                NearInterface(true);
            }
        }
    }

    public override void ObjectOnTriggerExit2D(Collider2D collision)
    {
        base.ObjectOnTriggerExit2D(collision);
        if (isOpen)
        { return; }

        if (collision.CompareTag("Player"))
        {
            collision.transform.parent.GetComponent<Player>().Box = null;
            // Rebind resets the animator before it is disabled, so the box is not left in the
            // middle of the hint animation.
            anim.Rebind();
            NearInterface(false);
        }    
    }

    private enum EBoxType
    {
        None = -1 , Tresure, Normal, Count
    }
}
