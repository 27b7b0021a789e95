/*
 * Handles two play-scene effects. The background event toggles between indoor and outdoor: the two
 * boundary sets swap, and background images show only outdoors. On tracking loss, an outline
 * matching the player's current frame is placed over the player and faded out step by step, and a
 * new loss restarts the fade at full opacity.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class PlayManager : MonoBehaviour
{
    [SerializeField] private SpriteRenderer playerOutLineRender;
    [SerializeField] private Sprite[] playerOutLineSprites;

    [SerializeField] private float outLineFadeValue;
    [SerializeField] private float outLineFadeSpeed;
    
    [SerializeField] private GameObject[] backgroundImage;
    [SerializeField] private GameObject[] inBoundary;
    [SerializeField] private GameObject[] outBoundary;
    
    /// <summary>
    /// Starts false, so the first background event goes indoor: inBoundary off, outBoundary on and
    /// backgrounds hidden.
    /// </summary>
    private bool isInDoor;
    
    private SpriteRenderer playerRender;
    
    public static PlayManager instance;
    
    private void Awake()
    {
        instance = this;
        
        playerOutLineRender.enabled = false;
        // Requires an object tagged Player whose parent carries the player's sprite renderer;
        // otherwise this line throws.
        playerRender = GameObject.FindGameObjectWithTag("Player").transform.parent.GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        GameEvent.OnLost += TrackingLost;
        GameEvent.BackgroundActive += BackgroundActive;
    }

    private void OnDisable()
    {
        GameEvent.OnLost -= TrackingLost;
        GameEvent.BackgroundActive -= BackgroundActive;
    }

    private void Start()
    {
        SoundEvent.SendPlayBackgroundSound(EGameSoundType.GameBGM);
    }
    
    private void BackgroundActive()
    {
        if (isInDoor == true)
        {
            isInDoor = false;
            for (int i = 0; i < inBoundary.Length; i++)
            {
                inBoundary[i].SetActive(true);
            }

            for (int i = 0; i < outBoundary.Length; i++)
            {
                outBoundary[i].SetActive(false);
            }
        }
        else
        {
            isInDoor = true;
            for (int i = 0; i < inBoundary.Length; i++)
            {
                inBoundary[i].SetActive(false);
            }

            for (int i = 0; i < outBoundary.Length; i++)
            {
                outBoundary[i].SetActive(true);
            }
        }
        
        for (int i = 0; i < backgroundImage.Length; i++)
        {
            backgroundImage[i].SetActive(!isInDoor);
        }
    }

    private CancellationTokenSource outLineTask = null;
    private void TrackingLost()
    {
        var spriteName = playerRender.sprite.name;
        // The last character of the sprite name is the frame index, so a name ending in 3 picks
        // playerOutLineSprites[3]. A non-digit ending makes int.Parse throw.
        var idx = int.Parse(spriteName.Substring(spriteName.Length - 1));

        outLineTask?.Cancel();
        outLineTask?.Dispose();
        outLineTask = null;
        
        playerOutLineRender.enabled = true;
        playerOutLineRender.sprite = playerOutLineSprites[idx];
        playerOutLineRender.transform.position = playerRender.transform.position;
        playerOutLineRender.flipX = playerRender.flipX;
        playerOutLineRender.color = new Color(1 , 1 , 1 , 1);
        OffOutLine().Forget();
    }

    private async UniTaskVoid OffOutLine()
    {
        var cts = new CancellationTokenSource();
        outLineTask = cts;
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(this.GetCancellationTokenOnDestroy() , cts.Token);
        
        var token = linkedCts.Token;
        try
        {
            var outLineColor = playerOutLineRender.color;
        
            // Each step lowers alpha by outLineFadeValue and waits outLineFadeSpeed seconds. With
            // 0.25 and 0.1, alpha goes 0.75, 0.5, 0.25, 0 over four waits, 0.4 s in all, and then
            // the loop stops.
            while (outLineColor.a > 0)
            {
                outLineColor.a -= outLineFadeValue;
                playerOutLineRender.color = outLineColor;
                await UniTask.Delay(System.TimeSpan.FromSeconds(outLineFadeSpeed) , cancellationToken : token);
            }
        
            // Reached only when the fade completes; a cancelled fade leaves the renderer on for
            // the fade that replaced it.
            playerOutLineRender.enabled = false;
        }
        catch (System.OperationCanceledException)
        {
        }        
        finally
        {
            // Clears the field only if no newer fade has taken it over.
            if (outLineTask == cts)
                outLineTask = null;
        }
    }
}
