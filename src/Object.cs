/*
 * Common base for game objects. Unity's message methods are private here and forward to virtual
 * Object hooks, so subclasses override the hooks instead. Awake resolves the layer indexes into
 * static fields shared by all subclasses and caches the scan renderer, Animator and
 * SpriteRenderer, and only then calls ObjectAwake, so overrides can use them. Scan sets the scan
 * sprite to full opacity and starts a chain of 0.1 s steps that fade it out; a new Scan cancels
 * the running chain and starts again from full.
 */
using Cysharp.Threading.Tasks;
using System;
using UnityEngine;
using System.Threading;

public class Object : MonoBehaviour
{
    public enum BoolType
    {
        False, True
    }
    /// <summary>
    /// -1 marks a layer not looked up yet; the first Object to wake fills each one in. A name with
    /// no matching layer makes NameToLayer return -1, so it is looked up again on every Awake.
    /// </summary>
    protected static int LAYER_DEFAULT = -1;
    protected static int LAYER_GROUND = -1;
    protected static int LAYER_OBJECT = -1;
    protected static int LAYER_ENEMY = -1;
    protected static int LAYER_IGNORE = -1;
    protected static int LAYER_PLAYER = -1;
    protected static int LAYER_FISH = -1;
    protected static int LAYER_WALL = -1;


    [SerializeField] protected GameObject myScanObj;
    protected SpriteRenderer myScanRender;
    protected SpriteRenderer render;
    protected Animator anim;

    private CancellationTokenSource scanTask;

    private void Awake()
    {
        if (LAYER_DEFAULT < 0)
        {
            LAYER_DEFAULT = LayerMask.NameToLayer("Default");
        }

        if (LAYER_GROUND < 0)
        {
            LAYER_GROUND = LayerMask.NameToLayer("Ground");
        }

        if (LAYER_OBJECT < 0)
        {
            LAYER_OBJECT = LayerMask.NameToLayer("Object");
        }

        if (LAYER_ENEMY < 0)
        {
            LAYER_ENEMY = LayerMask.NameToLayer("Enemy");
        }

        if (LAYER_IGNORE < 0)
        {
            LAYER_IGNORE = LayerMask.NameToLayer("Ignore");
        }

        if (LAYER_PLAYER < 0)
        {
            LAYER_PLAYER = LayerMask.NameToLayer("Player");
        }

        if (LAYER_FISH < 0)
        {
            LAYER_FISH = LayerMask.NameToLayer("Fish");
        }

        if (LAYER_WALL < 0)
        {
            LAYER_WALL = LayerMask.NameToLayer("Wall");
        }

        // myScanObj is optional, but Scan reads myScanRender without a check, so only objects with
        // myScanObj set can be scanned.
        if (myScanObj != null)
        {
            myScanRender = myScanObj.GetComponent<SpriteRenderer>();
        }

        anim = GetComponent<Animator>();
        render = GetComponent<SpriteRenderer>();
        ObjectAwake();
    }

    private void Start()
    {
        ObjectStart();
    }

    private void OnEnable()
    {
        ObjectOnEnable();
    }

    private void OnDisable()
    {
        ObjectOnDisable();
    }

    private void Update()
    {
        ObjectUpdate();
    }

    private void FixedUpdate()
    {
        ObjectFixedUpdate();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        ObjectOnCollisionEnter2D(collision);
    }    
    
    private void OnCollisionStay2D(Collision2D collision)
    {
        ObjectOnCollisionStay2D(collision);
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        ObjectOnCollisionExit2D(collision);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        ObjectOnTriggerEnter2D(collision);
    }
    
    private void OnTriggerStay2D(Collider2D collision)
    {
        ObjectOnTriggerStay2D(collision);
    }
    
    private void OnTriggerExit2D(Collider2D collision)
    {
        ObjectOnTriggerExit2D(collision);
    }

    /// <summary>
    /// Sets one bit per layer index, e.g. layers 3 and 6 give 8 | 64 = 72.
    /// </summary>
    protected static int LayerMaskFor(params int[] layers)
    {
        int mask = 0;
        foreach (int layer in layers)
        {
            mask |= (1 << layer);
        }
        return mask;
    }

    public void Scan(bool state)
    {
        // Stops the pending fade step of an earlier scan, so two chains never fade the same
        // sprite.
        if(scanTask != null)
        {
            scanTask.Cancel();
            scanTask.Dispose();
        }

        Color color = myScanRender.color;
        color.a = 1f;
        myScanRender.color = color;
        ScanDisappear().Forget();

    }

    private async UniTaskVoid ScanDisappear()
    {
        scanTask?.Dispose();
        scanTask = new CancellationTokenSource();
        // Linking with the destroy token ends the chain when the object is destroyed.
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(scanTask.Token, this.GetCancellationTokenOnDestroy());
        CancellationToken token = linkedCts.Token;
        // Example: starting at alpha 1, each 0.1 s step takes 0.1 off the alpha, so the fade lasts
        // about ten steps, roughly a second.
        await UniTask.Delay(TimeSpan.FromSeconds(0.1f), cancellationToken: token);
        Color color = myScanRender.color;
        if (color.a > 0f)
        {
            color.a -= 0.1f;
            myScanRender.color = color;
            // Each step calls itself again, so scanTask is replaced by a new source every step and
            // the old one is disposed.
            ScanDisappear().Forget();
        }
        else
        {
            // At zero alpha or below the chain stops and scanTask is cleared, so the next Scan has
            // nothing to cancel.
            scanTask.Dispose();
            scanTask = null;
        }
    }

    public virtual void ObjectAwake()
    { }

    public virtual void ObjectStart()
    { }

    public virtual void ObjectOnEnable()
    { }
    
    public virtual void ObjectOnDisable()
    { }
    
    public virtual void ObjectUpdate()
    { }
    
    public virtual void ObjectFixedUpdate()
    { }

    public virtual void ObjectOnCollisionEnter2D(Collision2D collision)
    { }

    public virtual void ObjectOnCollisionStay2D(Collision2D collision)
    { }
    
    public virtual void ObjectOnCollisionExit2D(Collision2D collision)
    { }
    
    public virtual void ObjectOnTriggerEnter2D(Collider2D collision)
    { }
    
    public virtual void ObjectOnTriggerStay2D(Collider2D collision)
    { }
    
    public virtual void ObjectOnTriggerExit2D(Collider2D collision)
    { }
}
