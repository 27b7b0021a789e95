/*
 * Breakable box: a player who lands on it from above with a vertical impact speed over breakPower
 * breaks and opens it. It reuses TreasureBox.Open for the sound, tutorial event and pop-out items,
 * and ignores collisions once opened.
 */
using UnityEngine;

public class SmallWoodBox : TreasureBox
{
    [SerializeField] private float breakPower;
    [SerializeField] private ParticleSystem breakEffect;
    [SerializeField] private float breakSoundRange;
    public override void ObjectAwake()
    {
        base.ObjectAwake();
    }

    public override void ObjectOnCollisionEnter2D(Collision2D collision)
    {
        base.ObjectOnCollisionEnter2D(collision);
        if (isOpen)
        { return; }

        if (collision.gameObject.layer == LAYER_PLAYER)
        {
            if(Mathf.Abs(collision.relativeVelocity.y) > breakPower)
            {
                // Only a hit with the player above the box counts; a fast impact from below is
                // ignored.
                if (collision.transform.position.y > transform.position.y)
                {
                    // The collider is off and the body static before Open spawns its items, so
                    // they start inside a box that no longer collides. The box then turns
                    // transparent and sends a noise enemies hear within breakSoundRange.
                    col.enabled = false;
                    rigid.bodyType = RigidbodyType2D.Static;
                    breakEffect.Play();
                    Open();
                    render.color = new Color(render.color.r, render.color.g, render.color.b, 0);
                    EnemyEvent.SendHearSound(transform.position, breakSoundRange, false);
                }
            }
        }
    }

    public override void ObjectOnCollisionExit2D(Collision2D collision)
    {
        base.ObjectOnCollisionExit2D(collision);
    }
}
