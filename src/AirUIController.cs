/*
 * Shows the player's air as a row of UI objects that drain while the player swims and refill when
 * they don't. Each PlayerNowSwim event sets useAir and restarts one loop. While swimming, each
 * pass waits airOffTime and then hides one object, or raises a player-attacked event once none are
 * left. Out of water, each pass shows one object, and once all are back it hides them all and
 * ends. currentAir counts the shown objects from the front of the array and carries over between
 * restarts.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public class AirUIController : MonoBehaviour
{
    [SerializeField] private GameObject[] air;
    [SerializeField] private float airOffTime;
    [SerializeField] private float airOnTime;

    private bool useAir;
    private int currentAir;
    private CancellationTokenSource airTask;

    private void Awake()
    {
        useAir = false;
        // Starts full, so indexes 0 to currentAir-1 are the objects that count as filled air.
        currentAir = air.Length;
    }

    private void OnEnable()
    {
        GameEvent.PlayerNowSwim += UseAir;
    }

    private void OnDisable()
    {
        GameEvent.PlayerNowSwim -= UseAir;
    }

    private void UseAir(bool nowSwim)
    {
        useAir = nowSwim;
        UpdateAirUI().Forget();
    }

    private async UniTaskVoid UpdateAirUI()
    {
        // Cancelling the previous source stops the older loop, so only one loop changes currentAir
        // at a time; the linked token also ends it when this object is destroyed.
        airTask?.Cancel();
        airTask?.Dispose();
        airTask = new CancellationTokenSource();
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(this.GetCancellationTokenOnDestroy(), airTask.Token);
        CancellationToken token = linkedCts.Token;
        // Re-shows the filled objects, since a finished refill hides them all.
        for (int i = 0; i < currentAir; i++)
        {
            air[i].SetActive(true);
        }
        try
        {
            while(true)
            {
                await UniTask.Delay(TimeSpan.FromSeconds(airOffTime), cancellationToken: token);
                if (useAir)
                {
                    // With no air left, every further tick sends a player-attacked event and
                    // currentAir stays at zero.
                    if (currentAir <= 0)
                    {
                        GameEvent.SendPlayerAttacked();
                    }
                    else
                    {
                        currentAir -= 1;
                        air[currentAir].SetActive(false);
                    }
                }
                else
                {
                    // Example with 5 objects starting at 3: two ticks show air[3] and air[4] to
                    // reach 5, and the next tick hides all five and leaves the loop.
                    if (currentAir >= air.Length)
                    {
                        currentAir = air.Length;
                        for (int i = 0; i < currentAir; i++)
                        {
                            air[i].SetActive(false);
                        }
                        break;
                    }
                    else
                    {
                        air[currentAir].SetActive(true);
                        currentAir += 1;
                    }
                }
            }

        }
        catch (OperationCanceledException)
        { }
    }
}
