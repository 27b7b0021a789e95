/*
 * Shakes a Cinemachine camera on each camera-shake event. Both noise gains are set to shakePower
 * for shakeTime seconds and then zeroed. A new shake cancels the wait of the one in flight, so
 * repeated shakes extend the shake rather than cutting it short.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Unity.Cinemachine;
using UnityEngine;

public class CameraShakeController : MonoBehaviour
{
    [SerializeField] private CinemachineBasicMultiChannelPerlin perlin;
    [SerializeField] private float shakePower;
    [SerializeField] private float shakeTime;
    [SerializeField] private float zoomValue;
    [SerializeField] private float zoomTime;

    
    /// <summary>
    /// Holds the source of the running shake, so a finished shake can tell whether a newer one has
    /// taken over.
    /// </summary>
    private CancellationTokenSource shakeTask , zoomTask;
    
    private void OnEnable()
    {
        GameEvent.CameraShaking += CallShakeCamera;
    }

    private void OnDisable()
    {
        GameEvent.CameraShaking -= CallShakeCamera;
    }
    
    private void CallShakeCamera() => ShakeCamera().Forget();
    private async UniTaskVoid ShakeCamera()
    {
        // Ends the previous shake's wait early. This shake then sets the gains again and starts a
        // fresh timer.
        shakeTask?.Cancel();
        shakeTask?.Dispose();
        
        shakeTask = new CancellationTokenSource();
        CancellationTokenSource cts = shakeTask;
        // Either a newer shake or destroying this object cancels the delay below.
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(this.GetCancellationTokenOnDestroy() , shakeTask.Token);
        
        var token = linkedCts.Token;

        try
        {
            perlin.AmplitudeGain = shakePower;
            perlin.FrequencyGain = shakePower;
        
            await UniTask.Delay(System.TimeSpan.FromSeconds(shakeTime) , cancellationToken : token);
        }
        catch (System.OperationCanceledException)
        {
            
        }
        finally
        {
            // A shake that a newer one replaced leaves the gains to it.
            if (shakeTask == cts)
            {
                perlin.AmplitudeGain = 0f;
                perlin.FrequencyGain = 0f;
            }
        }
    }
}
