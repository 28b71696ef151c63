/*
 * Serializable holder for a single saved flag, unlock.
 */
using UnityEngine;

[System.Serializable]
class GameData {
    public bool unlock;
} 
