/*
 * Keeps the on-screen fish count in step with the PlayerFishCountChanged event and stores the last
 * value in FishCount for other UI to read.
 */
using TMPro;
using UnityEngine;

public class FishUIController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI fishCountTxt;
    private int fishCount;
    public int FishCount { get => fishCount; set => fishCount = value; }

    private void Awake()
    {
        // Sets the label to " X 0" before any event arrives.
        UpdateFishCount(0);
    }

    private void OnEnable()
    {
        GameEvent.PlayerFishCountChanged += UpdateFishCount;
    }

    private void OnDisable()
    {
        GameEvent.PlayerFishCountChanged -= UpdateFishCount;
    }

    private void UpdateFishCount(int count)
    {
        FishCount = count;
        fishCountTxt.text = $" X {count}";
    }
}
