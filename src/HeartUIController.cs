/*
 * Whenever the player's heart value changes, spreads that health value across an array of heart
 * images, filling each heart in order by up to one unit.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 하트 갯수를 표시
/// </summary>
public class HeartUIController : MonoBehaviour
{
    [SerializeField] private Image[] heart;
    
    private void OnEnable()
    {
        GameEvent.PlayerHeartValueChanged += UpdateHeartUI;
    }

    private void OnDisable()
    {
        GameEvent.PlayerHeartValueChanged -= UpdateHeartUI;
    }

    /// <summary>
    /// 체력 UI 갱신
    /// </summary>
    /// <param name="health">갱신될 체력</param>
    private void UpdateHeartUI(float health)
    {
        float remain = health; // 남은 체력

        // For example, health 2.5 over three hearts fills them 1, 1 and 0.5; health beyond the
        // array length is ignored, and zero or negative health empties every heart.
        for (int i = 0; i < heart.Length; i++)
        {
            if(remain <= 0)  // 비어있는 공간
            {
                heart[i].fillAmount = 0f;
            }
            else
            {
                if(remain <= 1f) // 부분칸
                {
                    heart[i].fillAmount = remain;
                }
                else // 가득찬칸
                {
                    heart[i].fillAmount = 1f;
                }
                
                remain -= heart[i].fillAmount;
            }
        }
    }
}
