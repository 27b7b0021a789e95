/*
 * Breaks a bottle when it lands hard on the ground. After the base collision handling it needs a
 * ground hit from the downward ray and a vertical impact speed above breakPower.
 */
using UnityEngine;

public class Bottle : InteractionObject
{
    [SerializeField] private Sprite breakSprite;
    [SerializeField] private ParticleSystem breakEffect;
    [SerializeField] private float breakPower;
    [SerializeField] private float breakSoundRange;

    public override void ObjectOnCollisionEnter2D(Collision2D collision)
    {
        base.ObjectOnCollisionEnter2D(collision);

        if (CheckPlatform().collider == null)
        { return; }

        if (Mathf.Abs(collision.relativeVelocity.y) > breakPower)
        {
            transform.rotation = Quaternion.identity;
            // The body is made static and its collider disabled, so the broken bottle stays put.
            // It is made fully transparent rather than given a new sprite, and the break is sent
            // both as a sound effect and as a noise enemies hear within breakSoundRange.
            rigid.bodyType = RigidbodyType2D.Static;
            col.enabled = false;
            breakEffect.Play();
            SoundEvent.SendPlaySFXSound(EGameSoundType.GlassBroken, transform.position, true);
            EnemyEvent.SendHearSound(transform.position, breakSoundRange, false);
            render.color = new Color(render.color.r, render.color.g, render.color.b, 0);
        }        
    }
}
