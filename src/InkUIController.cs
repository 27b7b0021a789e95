/*
 * On the ink event, turns on a fully opaque ink overlay, fades it out over about seven seconds and
 * marks the player as inked for that time. ShowInkUI ignores the event while a fade is running.
 * Otherwise it cancels any earlier fade source and starts HideInkUI without awaiting it. The fade
 * runs on a token linked to both the object's destroy token and its own cancellation source, so
 * either one stops it.
 */
using Cysharp.Threading.Tasks;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 시야를 하얗게 잠식시키자
/// </summary>
public class InkUIController : MonoBehaviour
{
    [SerializeField] private GameObject inkUI;
    
    private bool attackCool = false;

    private Image inkUIImage;
    private Player playerScript;

    private CancellationTokenSource hideInkTask = null;
    
    private void Awake()
    {
        inkUIImage = inkUI.GetComponent<Image>();
        // Needs an object tagged Player whose parent carries the Player component.
        playerScript = GameObject.FindWithTag("Player").transform.parent.GetComponent<Player>();
    }

    private void OnEnable()
    {
        GameEvent.OnInk += ShowInkUI;
    }

    private void OnDisable()
    {
        GameEvent.OnInk -= ShowInkUI;
    }

    /// <summary>
    /// 잉크UI를 활성화 시키자
    /// </summary>
    private void ShowInkUI()
    {
        if (attackCool)
        {
            return;
        }

        attackCool = true;
        inkUI.SetActive(true);

        // Fire and Forget + 취소 토큰 토큰에 보관
        hideInkTask?.Cancel();
        hideInkTask?.Dispose();
        
        hideInkTask = null;

        HideInkUI().Forget();
    }

    /// <summary>
    /// 잉크UI를 7초 위에 걸쳐서 숨기자
    /// </summary>
    private async UniTaskVoid HideInkUI()
    {
        hideInkTask = new CancellationTokenSource();
        using CancellationTokenSource linkedCts = CancellationTokenSource.CreateLinkedTokenSource(this.GetCancellationTokenOnDestroy(), hideInkTask.Token);
        CancellationToken token = linkedCts.Token;

        try
        {
            Color color = inkUIImage.color;
            color.a = 1f;
            
            inkUIImage.color = color;

            playerScript.AttackedInk = true;

            // Alpha drops by deltaTime/7 each frame, so the fade lasts about seven seconds at any
            // frame rate; at 60 fps each frame removes roughly 0.0024.
            while (color.a > 0f)
            {
                await UniTask.Yield(token);
                
                if(inkUIImage == null) return;

                color.a -= Time.deltaTime / 7f;
                inkUIImage.color = color;
            }

            attackCool = false;
            
            color.a = 0f;
            inkUIImage.color = color;
            
            playerScript.AttackedInk = false;
        }
        catch (System.OperationCanceledException) { }
    }
}
