/*
 * Marks its tutorial level complete when the player enters, but only once no zone in activeTrigger
 * is still active. Each zone hides itself on entry.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
    [SerializeField] private ETutorialLevel tutorialLevel;
    [SerializeField] private GameObject[] activeTrigger;
    
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.CompareTag("Player"))
        {
            // Hidden before the check, so the last zone entered in a linked group is the one that
            // reports.
            gameObject.SetActive(false);
            for (int i = 0; i < activeTrigger.Length; i++)
            {
                if (activeTrigger[i].activeSelf == true)
                    return;
            }
            
            TutorialEvent.SendQuestCompleted(tutorialLevel);
            SoundEvent.SendPlaySFXSound(EGameSoundType.ItemGet , transform.position , false);
        }
    }
}
