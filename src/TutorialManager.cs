/*
 * Steps the player through the quests array in order, starting from the stored static level so a
 * reload resumes where it left off. A completion event for the current level waits for that
 * quest's nextQuestTime, hides the quest, advances the level in both the field and the static, and
 * shows the next quest. The completing flag drops duplicate completions in the meantime. Restart
 * reloads the tutorial scene without a loading screen. Finish hides the last quest, shows the
 * ending text and returns to the main scene.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
using TMPro;

public class TutorialManager : MonoBehaviour
{
    [SerializeField] private Quest[] quests;
    [SerializeField] private TextMeshProUGUI endingText;
    private bool completing;
    private bool finished;
    
    private int tutorialLevel;
    
    private void Start()
    {
        tutorialLevel = TutorialEvent.TutorialLevel;
        
        // Unlike an advance, Start shows target points whether or not triggerSetting is set.
        quests[tutorialLevel].text.enabled = true;
        
        for (int i = 0; i < quests[tutorialLevel].targetPoint.Length; i++)
        {
            quests[tutorialLevel].targetPoint[i].SetActive(true);
        }

        for (int i = 0; i < quests[tutorialLevel].activeObject.Length; i++)
        {
            quests[tutorialLevel].activeObject[i].SetActive(true);
        }
        
        SoundEvent.SendPlayBackgroundSound(EGameSoundType.TutorialBGM);
    }

    private void OnEnable()
    {
        TutorialEvent.QuestCompleted += CallQuestCompleted;
        TutorialEvent.QuestRestarted += CallQuestRestarted;
        TutorialEvent.QuestFinished += CallQuestFinished;
    }


    private void OnDisable()
    {
        TutorialEvent.QuestCompleted -= CallQuestCompleted;
        TutorialEvent.QuestRestarted -= CallQuestRestarted;
        TutorialEvent.QuestFinished -= CallQuestFinished;
    }

    private void CallQuestCompleted(ETutorialLevel level)
    {
        // Events for any other level are ignored, for example a level 2 trigger while level 1 is
        // active.
        if ((int)level != tutorialLevel)
            return;

        if (completing == true)
            return;
        
        completing = true;
        QuestCompleted(level).Forget();
    }

    private void CallQuestRestarted()
    {
        // Restarting is allowed only on the seal quest.
        if(tutorialLevel != (int)ETutorialLevel.Seal)
            return;

        if (completing == true)
            return;
        
        QuestRestarted().Forget();
    }

    private void CallQuestFinished()
    {
        if (finished == true)
            return;
        
        finished = true;
        QuestFinished().Forget();
    }

    private async UniTaskVoid QuestCompleted(ETutorialLevel level)
    {
        // The delay is read from the quest being left, not from the next one.
        await UniTask.Delay(System.TimeSpan.FromSeconds(quests[tutorialLevel].nextQuestTime));
        
        quests[tutorialLevel].isCompleted = true;
        quests[tutorialLevel].text.enabled = false;

        for (int i = 0; i < quests[tutorialLevel].activeObject.Length; i++)
        {
            quests[tutorialLevel].activeObject[i].SetActive(false);
        }

        // The last quest must not raise a completion, since the next index would fall outside
        // quests.
        tutorialLevel++;
        TutorialEvent.TutorialLevel = tutorialLevel;

        quests[tutorialLevel].text.enabled = true;

        // The next quest's target points appear only if its triggerSetting is set. The quest being
        // left keeps its own target points active.
        if (quests[tutorialLevel].triggerSetting == true)
        {
            for (int i = 0; i < quests[tutorialLevel].targetPoint.Length; i++)
            {
                quests[tutorialLevel].targetPoint[i].SetActive(true);
            }
        }
            
        for (int i = 0; i < quests[tutorialLevel].activeObject.Length; i++)
        {
            quests[tutorialLevel].activeObject[i].SetActive(true);
        }
        completing = false;
    }

    private async UniTaskVoid QuestRestarted()
    {
        await UniTask.Delay(TimeSpan.FromSeconds(0.6f));
        
        LoadEvent.SendLoadScene(ESceneType.Tutorial , false);
    }
    
    private async UniTaskVoid QuestFinished()
    {
        await UniTask.Delay(TimeSpan.FromSeconds(0.5));
        
        quests[tutorialLevel].text.enabled = false;

        for (int i = 0; i < quests[tutorialLevel].activeObject.Length; i++)
        {
            quests[tutorialLevel].activeObject[i].SetActive(false);
        }
        
        for (int i = 0; i < quests[tutorialLevel].targetPoint.Length; i++)
        {
            quests[tutorialLevel].targetPoint[i].SetActive(false);
        }

        endingText.enabled = true;
        
        // Reset before leaving, so the next tutorial run starts at the first quest.
        TutorialEvent.TutorialLevel = 0;
        
        await UniTask.Delay(TimeSpan.FromSeconds(4));
        LoadEvent.SendLoadScene(ESceneType.Main);
    }
}
