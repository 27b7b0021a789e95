using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes, optionally behind a transition animation, and tracks the current scene.
/// </summary>
public class LoadManager : Singleton<LoadManager>
{
    [SerializeField] private Animator loadingAnimator;
    [SerializeField] private Animator objAnimator;
    
    private bool isLoading = false;
    private ESceneType currentScene;
    private CancellationTokenSource loadSceneTask;

    public bool IsLoading => isLoading;
    public ESceneType CurrentScene => currentScene;

    public override void SingletonAwake()
    {
        base.SingletonAwake();

        currentScene = ESceneType.Main;
    }

    public override void SingletonOnEnable()
    {
        base.SingletonOnEnable();
        
        LoadEvent.LoadScene += CallLoadScene;
    }

    public override void SingletonOnDisable()
    {
        base.SingletonOnDisable();
        
        LoadEvent.LoadScene -= CallLoadScene;
    }

    private void CallLoadScene(ESceneType sceneType , bool loading)
    {
        // A new request cancels any load still in progress, so only the newest one starts play
        // and clears the loading flag.
        loadSceneTask?.Cancel();
        loadSceneTask?.Dispose();
        loadSceneTask = null;
        
        LoadScene(sceneType, loading).Forget();
    }
    private async UniTaskVoid LoadScene(ESceneType sceneType , bool loading)
    {
        loadSceneTask = new CancellationTokenSource();
        CancellationTokenSource cts = loadSceneTask;
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(this.GetCancellationTokenOnDestroy() , loadSceneTask.Token);
        
        var token = linkedCts.Token;
        try
        {
            // Closes the settings panel before loading so it does not stay open across the
            // transition.
            SettingEvent.SendSettingActive(false, true);
            isLoading = true;
        
            if (loading == true)
            {
                objAnimator.Rebind();
                loadingAnimator.SetBool("isLoad", true);
                SoundEvent.SendActiveBackgroundSound(false);
                SoundEvent.SendPlaySFXSound(EGameSoundType.SceneTransition , transform.position , false);
        
                AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneType.ToString());
                // Holds activation so the new scene waits until the transition animation has
                // covered the screen.
                asyncLoad.allowSceneActivation = false;
        
                // With activation held, Unity's async load progress stops at 0.9, so 0.9 means the
                // load is ready.
                while (asyncLoad.progress < 0.9f)
                {
                    await UniTask.Yield();
                }
                
                // Waits a fixed 10 seconds after loading, before the transition may finish.
                await UniTask.WaitForSeconds(10f);
                // Switches scenes only when the transition object's animation is 80% through.
                await UniTask.WaitUntil(() => objAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.8f);
                asyncLoad.allowSceneActivation = true;
        
                loadingAnimator.SetBool("isLoad", false);
                SoundEvent.SendPlaySFXSound(EGameSoundType.SceneTransition , transform.position , false);
                // Play starts only when the closing animation is 80% done, so the play timer
                // excludes the transition. The engine cannot call off a held scene load, which
                // would stall every later one, so a load that a newer request replaced stops only
                // here, after its activation was allowed.
                await UniTask.WaitUntil(() => loadingAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.8f, cancellationToken: token);
                GameEvent.SendGameStart(true);
            }
            else
            {
                // Loads at once with no animation, no GameStart and no change to the background
                // sound.
                SceneManager.LoadScene(sceneType.ToString());
            }
        
            currentScene = sceneType;
        }
        catch (System.OperationCanceledException)
        {
        }
        finally
        {
            // Clears the flag unless a newer load replaced this one and goes on loading.
            if (loadSceneTask == cts)
            {
                isLoading = false;
            }
        }
    }
}
