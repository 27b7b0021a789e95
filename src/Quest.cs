/*
 * Inspector-editable data for one tutorial step, read and updated by the tutorial manager.
 */
using UnityEngine;
using TMPro;

[System.Serializable]
public class Quest
{
    public TextMeshProUGUI text;
    public GameObject[] activeObject;
    public GameObject[] targetPoint;
    public float nextQuestTime;
    public bool triggerSetting;

    public bool isCompleted;
}
