/*
 * Forwards each lifecycle, collision and trigger callback from the Object base to a matching empty
 * virtual Mover hook, so subclasses override only the Mover hooks they need. On awake it caches
 * the Rigidbody2D, Animator and SpriteRenderer, enables one side collider to match the sprite's
 * facing, and then calls MoverAwake. ChangeLayer moves the object and its side colliders onto one
 * named layer.
 */
using UnityEngine;

public class Mover : Object
{
    [SerializeField] protected BoxCollider2D leftCollider;
    [SerializeField] protected BoxCollider2D rightCollider;
    [SerializeField] protected BoxCollider2D leftSlideCollider;
    [SerializeField] protected BoxCollider2D rightSlideCollider;
    [SerializeField] protected bool hearSound;

    protected Rigidbody2D rigid;
    protected BoxCollider2D col;
    protected Animator myScanAnim;
    protected Vector2 dic;

    public bool HearSound => hearSound;
    
    public override void ObjectAwake()
    {
        rigid = GetComponent<Rigidbody2D>();
        // Fills the inherited anim and render members; a SpriteRenderer must be on this GameObject
        // because render.flipX is read below.
        anim = GetComponent<Animator>();
        render = GetComponent<SpriteRenderer>();

        if (myScanObj != null)
        {
            myScanAnim = myScanObj.GetComponent<Animator>();
        }

        // A flipped sprite enables rightCollider, otherwise leftCollider; the other collider is
        // left as the scene set it, since this code never disables either.
        if(render.flipX == true)
        {
            rightCollider.enabled = true;
        }
        else
        {
            leftCollider.enabled = true;
        }

        // Runs after the caching above, so subclass setup can use rigid, anim, render and
        // myScanAnim.
        MoverAwake();
    }
    public override void ObjectStart()
    {
        MoverStart();
    }
    public override void ObjectOnEnable()
    {
        MoverOnEnable();
    }
    public override void ObjectOnDisable()
    {
        MoverOnDisable();
    }
    public override void ObjectUpdate()
    {
        MoverUpdate();
    }
    public override void ObjectFixedUpdate()
    {
        MoverFixedUpdate();
    }
    public override void ObjectOnCollisionEnter2D(Collision2D collision)
    {
        MoverOnCollisionEnter2D(collision);
    }
    public override void ObjectOnCollisionStay2D(Collision2D collision)
    {
        MoverOnCollisionStay2D(collision);
    }
    public override void ObjectOnCollisionExit2D(Collision2D collision)
    {
        MoverOnCollisionExit2D(collision);
    }
    public override void ObjectOnTriggerEnter2D(Collider2D collision)
    {
        MoverOnTriggerEnter2D(collision);
    }
    public override void ObjectOnTriggerStay2D(Collider2D collision)
    {
        MoverOnTriggerStay2D(collision);
    }
    public override void ObjectOnTriggerExit2D(Collider2D collision)
    {
        MoverOnTriggerExit2D(collision);
    }
    public void ChangeLayer(string layerName)
    {
        // layerName must name a defined layer; leftCollider and rightCollider are required here,
        // while the slide colliders are optional and skipped when unset.
        gameObject.layer = LayerMask.NameToLayer(layerName);
        leftCollider.gameObject.layer = LayerMask.NameToLayer(layerName);
        rightCollider.gameObject.layer = LayerMask.NameToLayer(layerName);

        if(leftSlideCollider != null)
        {
            leftSlideCollider.gameObject.layer = LayerMask.NameToLayer(layerName);
        }
        
        if(rightSlideCollider != null)
        {
            rightSlideCollider.gameObject.layer = LayerMask.NameToLayer(layerName);
        }
    }

    /// <summary>
    /// The default hooks do nothing, so a subclass that overrides none of them runs no per-frame
    /// logic.
    /// </summary>
    public virtual void MoverAwake() { }
    public virtual void MoverStart() { }
    public virtual void MoverOnEnable() { }
    public virtual void MoverOnDisable() { }
    public virtual void MoverUpdate() { }
    public virtual void MoverFixedUpdate() { }
    public virtual void MoverOnCollisionEnter2D(Collision2D collision) { }
    public virtual void MoverOnCollisionStay2D(Collision2D collision) { }
    public virtual void MoverOnCollisionExit2D(Collision2D collision) { }
    public virtual void MoverOnTriggerEnter2D(Collider2D collision) { }
    public virtual void MoverOnTriggerStay2D(Collider2D collision) { }
    public virtual void MoverOnTriggerExit2D(Collider2D collision) { }
}
