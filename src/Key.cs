/*
 * Key pickup: touching a player-tagged collider plays the item sound, adds one to the parent
 * Player's KeyCount and hides the key.
 */
using UnityEngine;

public class Key : Object
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            SoundEvent.SendPlaySFXSound(EGameSoundType.ItemGet, transform.position, true);
            collision.transform.parent.GetComponent<Player>().KeyCount += 1;
            gameObject.SetActive(false);
        }    
    }
    }
