/*
 * Base for physics objects. It fetches the Rigidbody2D on wake and provides CheckPlatform, a
 * downward ray of length rayDistance from the collider's centre that hits only the ground layer.
 */
using UnityEngine;

public class InteractionObject : Object
{
    [SerializeField] protected Collider2D col;
    [SerializeField] private float rayDistance;

    protected Rigidbody2D rigid;

    public Collider2D Col { get => col; set => col = value; }

    public override void ObjectAwake()
    {
        base.ObjectAwake();
        rigid = GetComponent<Rigidbody2D>();
    }

    protected RaycastHit2D CheckPlatform()
    {
        Vector2 direction = Vector2.down;
        int layerMask = LayerMaskFor(LAYER_GROUND);

        return Physics2D.Raycast(col.bounds.center, direction, rayDistance, layerMask);
    }
}
