/*
 * Tracks a stealth gauge that rises one step on each detection event and, after a delay, falls
 * back one step at a time, driving a slider, a thumbnail and enemy events. ShowGauge raises the
 * gauge, cancels any pending decrease and sends an enemy event when a threshold is reached. Update
 * starts DecreaseGaugeAsync whenever the gauge is above None and no decrease is running, so the
 * drops chain until the gauge is empty. The nowDecreasing flag is shared between the two paths.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 스텔스 게이지 관리
/// </summary>
public class StealthGaugeUIController : MonoBehaviour
{
    [SerializeField] private Slider stealthSlider;
    [SerializeField] private Image thumbnailImage;

    [SerializeField] private Sprite[] thumbnailSprites;

    [SerializeField] private float activeTime = 0f;
    [SerializeField] private float decreaseTime = 0f;
    
    private bool nowDecreasing = false;

    /// <summary>
    /// Thresholds are even numbers, so each band spans two gauge steps; starting from None, it
    /// takes two detections to reach First.
    /// </summary>
    public enum EStealthGaugeState
    {
        None = 0,
        First = 2,
        Second = 4,
        Third = 6,
        Last = 8,
        Count,
    }

    private EStealthGaugeState currentGauge = EStealthGaugeState.None;

    private CancellationTokenSource decreaseGaugeTask = null;

    private void Awake()
    {
        stealthSlider.value = 0;
        stealthSlider.maxValue = (int)EStealthGaugeState.Last;
    }

    private void OnEnable()
    {
        GameEvent.OnDetected += ShowGauge;
    }

    private void OnDisable()
    {
        GameEvent.OnDetected -= ShowGauge;
    }

    private void Update()
    {
        if (nowDecreasing)
        {
            return;
        }

        if (currentGauge > EStealthGaugeState.None)
        {
            decreaseGaugeTask?.Cancel();
            decreaseGaugeTask?.Dispose();
            
            decreaseGaugeTask = null;

            DecreaseGaugeAsync().Forget();
        }
    }

    /// <summary>
    /// 은신시 보이는 썸네일 이미지 변경해주는 함수
    /// </summary>
    /// <param name="eThumbnail">썸네일 타입</param>
    private void ChangeThumbnailImage(EThumbnail eThumbnail)
    {
        // The sprite array is indexed by the enum's integer value, so its order must follow
        // EThumbnail.
        thumbnailImage.sprite = thumbnailSprites[(int)eThumbnail];
    }

    private async UniTaskVoid DecreaseGaugeAsync()
    {
        nowDecreasing = true;

        CancellationTokenSource cts = new CancellationTokenSource();

        decreaseGaugeTask = cts;
        using CancellationTokenSource linkedCts = CancellationTokenSource.CreateLinkedTokenSource(this.GetCancellationTokenOnDestroy(), cts.Token);

        CancellationToken token = linkedCts.Token;

        try
        {
            // 시간 지연
            float elapsed = 0;
            // Waits activeTime seconds before any drop; a detection during this wait cancels the
            // run and the gauge stays where it is.
            await UniTask.Delay(TimeSpan.FromSeconds(activeTime), false, PlayerLoopTiming.Update, token);

            // 썸네일 이미지 변경
            ChangeThumbnailImage(EThumbnail.Normal);

            // 스텔스 게이지 1칸 감소
            currentGauge -= 1;

            float startValue = stealthSlider.value;
            float targetValue = (int)currentGauge;

            // 시간에 걸쳐서 Lerp
            while (decreaseTime > elapsed)
            {
                elapsed += Time.deltaTime;
                // Moves from the current slider value to the new step over decreaseTime; with
                // decreaseTime 2 and elapsed 1, a drop from 6 to 5 shows 5.5. If decreaseTime is
                // 0, the loop is skipped and the value snaps.
                stealthSlider.value = Mathf.Lerp(startValue, targetValue, elapsed / decreaseTime);

                await UniTask.Yield(PlayerLoopTiming.Update, token);
            }

            stealthSlider.value = targetValue;

            // 게이지당 기능 비활성화
            if (currentGauge < EStealthGaugeState.First)
            {
                EnemyEvent.SendUpgradeEnemy(false);
            }

            else if (currentGauge < EStealthGaugeState.Second)
            {
                EnemyEvent.SendActiveOctopus(false);
            }

            else if (currentGauge < EStealthGaugeState.Third)
            {
                EnemyEvent.SendAddFurSeal(false);
            }
        }
        catch (System.OperationCanceledException) {}
        finally
        {
            // Clears the field only while it still holds this run's source; resetting
            // nowDecreasing lets Update start the next step.
            if (decreaseGaugeTask == cts)
            {
                decreaseGaugeTask = null;
            }

            nowDecreasing = false;
        }
    }

    /// <summary>
    /// 은신 성공 시, 게이지 증가
    /// </summary>
    private void ShowGauge()
    {
        // At Last the event is ignored entirely, so a running decrease is not cancelled.
        if (currentGauge == EStealthGaugeState.Last)
        {
            return;
        }
        
        ChangeThumbnailImage(EThumbnail.Angry);

        currentGauge += 1;

        stealthSlider.value = (int)currentGauge;

        decreaseGaugeTask?.Cancel();
        decreaseGaugeTask?.Dispose();
        
        decreaseGaugeTask = null;

        // 게이지 당 기능 수행
        if (currentGauge == EStealthGaugeState.First)
        {
            EnemyEvent.SendUpgradeEnemy(true);
        }

        else if(currentGauge == EStealthGaugeState.Second)
        {
            EnemyEvent.SendActiveOctopus(true);
        }

        else if(currentGauge == EStealthGaugeState.Third)
        {
            EnemyEvent.SendAddFurSeal(true);
        }

        else if(currentGauge == EStealthGaugeState.Last)
        {
            EnemyEvent.SendMaximumAlert(true);
        }
    }
}
