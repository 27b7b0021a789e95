/*
 * A door that opens for activeTime, sets a linked FurSeal object active or inactive, then closes.
 * Activation comes from CallActiveDoor or from the AddFurSeal enemy event. For the event, true
 * moves the seal to the door and opens it unless the seal is already active, while false only sets
 * the seal's IsReturn flag. Destroying the object also ends a pending wait.
 */
using Cysharp.Threading.Tasks;
using System;
using UnityEngine;
using System.Threading;

public class Door : Object
{
    [SerializeField] private Sprite openSprite;
    [SerializeField] private Sprite closeSprite;
    [SerializeField] private float activeTime;
    [SerializeField] private GameObject furSeal;

    private EDoorState doorState;
    private FurSeal furSealScript;

    private CancellationTokenSource activeDoorTask;

    public override void ObjectAwake()
    {
        base.ObjectAwake();
        render.sprite = closeSprite;
        // Looked up once here, so SpawnFurSeal relies on furSeal carrying a FurSeal component.
        furSealScript = furSeal.GetComponent<FurSeal>();
    }

    public override void ObjectOnEnable()
    {
        base.ObjectOnEnable();
        EnemyEvent.AddFurSeal += SpawnFurSeal;
    }

    public override void ObjectOnDisable()
    {
        base.ObjectOnDisable();
        EnemyEvent.AddFurSeal -= SpawnFurSeal;
    }

    private void OnDestroy()
    {
        activeDoorTask?.Cancel();
        activeDoorTask?.Dispose();
        activeDoorTask = null;
    }

    public void CallActiveDoor(bool active)
    {
        ActiveDoor(active).Forget();
    }

    private async UniTaskVoid ActiveDoor(bool active)
    {
        // A new activation cancels the wait of the one before, so only the newest closes the door.
        activeDoorTask?.Cancel();
        activeDoorTask?.Dispose();
        activeDoorTask = new CancellationTokenSource();
        // Keeps this call's own source so the finally block can tell whether a newer activation
        // has replaced it.
        CancellationTokenSource cts = activeDoorTask;
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(this.GetCancellationTokenOnDestroy(), activeDoorTask.Token);
        CancellationToken token = linkedCts.Token;

        try
        {
            doorState = EDoorState.Open;
            render.sprite = openSprite;
            SoundEvent.SendPlaySFXSound(EGameSoundType.DoorOpen, transform.position, true);

            // The seal follows the argument, so CallActiveDoor(false) still opens the door but
            // hides the seal.
            furSeal.SetActive(active);

            await UniTask.Delay(TimeSpan.FromSeconds(activeTime), cancellationToken: token);

            // Reached only if the wait completes; a cancelled wait skips the closing sound and
            // sprite.
            doorState = EDoorState.Close;
            render.sprite = closeSprite;
            SoundEvent.SendPlaySFXSound(EGameSoundType.DoorClose, transform.position, true);
        }
        catch (OperationCanceledException)
        {}
        finally
        {
            // The source is cleared once its wait ends, so OnDestroy never cancels a disposed
            // source; a newer activation's source is kept.
            if (activeDoorTask == cts)
            {
                activeDoorTask.Dispose();
                activeDoorTask = null;
            }
        }
    }

    private void SpawnFurSeal(bool active)
    {
        if (active)
        {
            // An already active seal is left where it is and the door is not reopened.
            if(furSeal.activeSelf)
            { return; }

            furSeal.transform.position = transform.position;
            furSealScript.IsReturn = false;
            ActiveDoor(active).Forget();
        }
        else
        {
            furSealScript.IsReturn = true;
        }
    }

    public enum EDoorState
    {
        None = -1 , Open, Close, Count
    }
}
